/*
 * Singleton component whose Awake only runs the base singleton registration.
 */
using UnityEngine;

public class Sounds : Singleton<Sounds>{
	
	protected override void Awake(){
		base.Awake();

	}
}
