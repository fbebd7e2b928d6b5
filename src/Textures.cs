/*
 * Singleton that loads the journal marker sprites from Resources on Awake, after the base
 * singleton setup has run.
 */
using UnityEngine;

public class Textures : Singleton<Textures>
{
	[HideInInspector] public Sprite Marker;
	[HideInInspector] public Sprite MarkerRemove;

	protected override void Awake()
	{
		base.Awake();

		this.Marker = Resources.Load<Sprite>("Textures/Journal/Marker");
		this.MarkerRemove = Resources.Load<Sprite>("Textures/Journal/MarkerRemove");
	}
}
