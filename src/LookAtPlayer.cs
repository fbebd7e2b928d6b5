/*
 * Keeps a private player field and an empty Update, so the component does nothing per frame.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{

	private GameObject player;

	private void Update()
	{
	}

}
