/*
 * Loads the bullet spark prefab from Resources when the class is first initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class Particles : MonoBehaviour {
	public static readonly GameObject BulletSpark = Resources.Load<GameObject>("Prefabs/Particles/BulletSpark");
}
