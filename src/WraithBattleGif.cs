/*
 * Keyboard-driven wraith encounter. Pressing V alternates between two steps. The spawning step
 * deals 0.1 damage to the player with Throw feedback, swaps shatterObj for an active clone,
 * respawns the wall wraith from its prefab and starts it moving. The next V destroys the clone,
 * restores shatterObj and hides the wraith. E deals a Slide hit. While movingToAttackPosition is
 * set, the wraith moves each frame toward a point 20 units back on z from attackPositionWraith.
 * State2Co chains the attack animation, its reset after half a second and, through State3Co, four
 * minion spawns.
 */
using System.Collections;
using UnityEngine;

public class WraithBattleGif : MonoBehaviour
{
	public GameObject wallWraith;
	public GameObject wallWraithDisp;
	public GameObject wallWraithPrefab;
	public GameObject shatterObj;
	public Transform attackPositionWraith;
	public float movespeedToAttackPosition;
	public GameObject minionGhost;
	public float timeBetweenMinionSpawn;
	public float state1WaitTime;
	public float state2WaitTime;
	public float state3WaitTime;
	public GameObject walltoggle1;

	private GameObject shatterClone;

	private int state;

	private bool movingToAttackPosition;

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.V))
		{
			// Camera control is switched off and walltoggle1 hidden on every V press, in both
			// branches.
			Singleton<CameraController>.instance.enabled = false;
			walltoggle1.SetActive(false);
			// state rises by one on each press and by one more on the spawning press, so a full V
			// cycle adds 3.
			state++;
			// After Destroy, Unity's null check reports the clone as null on later frames, so the
			// next press takes the spawning branch.
			if (shatterClone != null)
			{
				UnityEngine.Object.Destroy(shatterClone);
				shatterObj.SetActive(true);
				wallWraith.SetActive(false);
				// Returning here skips the E check and the movement step for this frame.
				return;
			}
			else
			{
				// The last argument here is the negated forward vector. The E press below passes a
				// point 10 units ahead of the player instead.
				Singleton<PlayerController>.instance.TakeDamage(0.1f, null, false, MeleeAttackPlayerFeedbackType.Throw, -Singleton<PlayerController>.instance.transform.forward);
				shatterClone = UnityEngine.Object.Instantiate(shatterObj);
				shatterObj.SetActive(false);
				shatterClone.GetComponent<SequenceActivator>().enabled = true;
				if (wallWraithPrefab != null)
				{
					// The old wraith's parent is read before it is destroyed, so the new one can
					// take its place in the hierarchy.
					Transform parent = wallWraith.transform.parent;
					if (wallWraith != null)
					{
						UnityEngine.Object.Destroy(wallWraith);
					}
					wallWraith = UnityEngine.Object.Instantiate(wallWraithPrefab, wallWraithPrefab.transform.position, wallWraithPrefab.transform.rotation);
					Vector3 localPosition = wallWraith.transform.localPosition;
					// The new wraith has no parent yet, so this sets its world z to 18. SetParent
					// keeps the world position by default.
					localPosition.z = 18f;
					wallWraith.transform.localPosition = localPosition;
					wallWraith.transform.SetParent(parent);
				}
				wallWraith.GetComponent<MatFade>().Reset();
				wallWraith.SetActive(true);
				// The displacement object is pointed at the new wraith, since the old one is
				// destroyed.
				wallWraithDisp.GetComponent<TranslateFollow>().target = wallWraith;
				wallWraithDisp.SetActive(true);
				movingToAttackPosition = true;
				state++;
			}
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			Singleton<PlayerController>.instance.TakeDamage(0.1f, null, false, MeleeAttackPlayerFeedbackType.Slide, Singleton<PlayerController>.instance.transform.position + Singleton<PlayerController>.instance.transform.forward * 10f);
		}
		if (movingToAttackPosition)
		{
			Vector3 position = attackPositionWraith.position;
			// Example: an attack point at z 5 gives a target z of -15. The step is scaled by frame
			// time, so the speed is per second.
			position.z -= 20f;
			wallWraith.transform.MoveTowards(position, Time.deltaTime * movespeedToAttackPosition);
		}
	}

	private IEnumerator State1Co()
	{
		yield return new WaitForSeconds(state1WaitTime);
		movingToAttackPosition = true;
		state++;
	}

	private IEnumerator State2Co()
	{
		yield return new WaitForSeconds(state2WaitTime);
		// Ends the approach and sets the attack animator's State to 2. StopAttackCo returns it to
		// 0 half a second later.
		movingToAttackPosition = false;
		attackPositionWraith.GetComponent<Animator>().SetInteger("State", 2);
		StartCoroutine(StopAttackCo());
		state++;
		StartCoroutine(State3Co());
	}

	private IEnumerator State3Co()
	{
		yield return new WaitForSeconds(state3WaitTime);
		StartCoroutine(SpawnMinionsCo());
	}

	private IEnumerator StopAttackCo()
	{
		yield return new WaitForSeconds(0.5f);
		attackPositionWraith.GetComponent<Animator>().SetInteger("State", 0);
	}

	/// <summary>
	/// Spawns exactly four minions at the attack position, waiting timeBetweenMinionSpawn after
	/// each one, the last included.
	/// </summary>
	private IEnumerator SpawnMinionsCo()
	{
		int i = 0;
		while (i < 4)
		{
			GameObject go = UnityEngine.Object.Instantiate(minionGhost);
			go.SetActive(true);
			go.transform.position = attackPositionWraith.transform.position;
			yield return new WaitForSeconds(timeBetweenMinionSpawn);
			int num = i + 1;
			i = num;
		}
	}
}
