/*
 * Prototype boss sequence driven by debug keys. Pressing V damages and throws the player, swaps
 * the wall for a shatter clone, respawns the wall wraith and starts State1Co. Pressing V again
 * while the clone exists tears it down instead. After State1Co's wait, Update moves the wraith to
 * the attack position, destroys it and shows the attack object. Then State2Co plays the attack
 * animation and State3Co spawns four minion ghosts. E applies a sliding hit to the player.
 */
using UnityEngine;
using System.Collections;

public class WraithBattle : MonoBehaviour
{
	public GameObject wallWraith = null;
	public GameObject wallWraithDisp = null;
	public GameObject wallWraithPrefab = null;
	public GameObject shatterObj = null;
	public Transform attackPositionWraith = null;
	public float movespeedToAttackPosition = 0;
	public GameObject minionGhost = null;
	public float timeBetweenMinionSpawn = 0;
	public float state1WaitTime = 0;
	public float state2WaitTime = 0;
	public float state3WaitTime = 0;

	/// <summary>
	/// A non-null shatterClone is what makes the next V press a teardown rather than a new start.
	/// </summary>
	private GameObject shatterClone = null;

	private int state = 0;
	private bool movingToAttackPosition = false;

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.V)) {
			state++;
			if (shatterClone != null) {
				Destroy (shatterClone);
				shatterObj.SetActive (true);
				if (wallWraith != null) {
					wallWraith.SetActive (false);
				}
				return;
			} else {
				Singleton<PlayerController>.instance.TakeDamage (0.1f, null, false, MeleeAttackPlayerFeedbackType.Throw, -Singleton<PlayerController>.instance.transform.forward, -1, false);
				shatterClone = Instantiate (shatterObj) as GameObject;
				shatterObj.SetActive (false);
				shatterClone.GetComponent<SequenceActivator> ().enabled = true;
				if(wallWraithPrefab != null)
				{
					// Keeps the old wraith's parent so the respawned copy sits at the same place
					// in the hierarchy.
					Transform parent = wallWraith != null ? wallWraith.transform.parent : null;
					if(wallWraith != null)
					{
						Destroy(wallWraith);
					}
					wallWraith = Instantiate (wallWraithPrefab, wallWraithPrefab.transform.position, wallWraithPrefab.transform.rotation) as GameObject;
					wallWraith.transform.SetParent(parent);
				}
				wallWraith.GetComponent<MatFade> ().Reset ();
				wallWraith.SetActive (true);
				wallWraithDisp.GetComponent<TranslateFollow> ().target = wallWraith;
				wallWraithDisp.SetActive (true);
				StartCoroutine (State1Co ());
			}
		}
		if (Input.GetKeyDown (KeyCode.E)) {
			Singleton<PlayerController>.instance.TakeDamage (0.1f, null, false, MeleeAttackPlayerFeedbackType.Slide, Singleton<PlayerController>.instance.transform.position + Singleton<PlayerController>.instance.transform.forward * 10);
		} 

		if (movingToAttackPosition) {
			wallWraith.transform.MoveTowards (attackPositionWraith.position, Time.deltaTime * movespeedToAttackPosition);
			if (wallWraith.transform.position == attackPositionWraith.position) {
				movingToAttackPosition = false;
				Destroy (wallWraith);
				attackPositionWraith.gameObject.SetActive (true);
				StartCoroutine (State2Co ());
			}
		}
	}

	IEnumerator State1Co()
	{
		yield return new WaitForSeconds (state1WaitTime);
		movingToAttackPosition = true;
		state++;
	}

	IEnumerator State2Co()
	{
		yield return new WaitForSeconds (state2WaitTime);
		movingToAttackPosition = false;
		attackPositionWraith.GetComponent<Animator> ().SetInteger ("State", 2);
		// StopAttackCo sets the animator State back to 0 after half a second, so attack state 2
		// holds only briefly.
		StartCoroutine (StopAttackCo ());
		state++;
		StartCoroutine (State3Co ());
	}

	IEnumerator State3Co()
	{
		yield return new WaitForSeconds (state3WaitTime);
		StartCoroutine (SpawnMinionsCo ());
	}

	IEnumerator StopAttackCo()
	{
		yield return new WaitForSeconds (.5f);
		attackPositionWraith.GetComponent<Animator> ().SetInteger ("State", 0);
	}

	IEnumerator SpawnMinionsCo()
	{
		// Spawns four ghosts at the attack position, one every timeBetweenMinionSpawn seconds.
		for (int i = 0; i < 4; i++) {
			GameObject go = Instantiate (minionGhost) as GameObject;
			go.SetActive (true);
			go.transform.position = attackPositionWraith.transform.position;
			yield return new WaitForSeconds (timeBetweenMinionSpawn);
		}
	}
}
