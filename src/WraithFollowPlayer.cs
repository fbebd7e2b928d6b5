/*
 * Debug helper where C toggles following. While following, the object moves toward the player at
 * followSpeed units per second and turns to face them at its own height.
 */
using UnityEngine;

public class WraithFollowPlayer : MonoBehaviour
{
	[SerializeField] private Transform player = null;
	[SerializeField] private float followSpeed = 0;

	private bool following = false;

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.C)) {
			following = !following;
		}

		if (following) {
			transform.position = Vector3.MoveTowards (transform.position, player.position, followSpeed * Time.deltaTime);
			transform.LookAt (new Vector3 (player.position.x, transform.position.y, player.position.z));
		}
	}
}
