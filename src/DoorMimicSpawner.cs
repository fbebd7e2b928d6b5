/*
 * Turns a door into a mimic enemy once, driven by OnTriggerStay events forwarded from child
 * DoorMimicSpawnerTrigger components. The mimic appears only when the player is on one particular
 * side of the door, inside, and the door is in the player's current room. It may turn itself to
 * face the player before showing the mimic. DestroyMimic later kills the mimic after a delay,
 * restores the door and reports completion. doorObject comes from Setup or, failing that, from
 * Start's search of the parents.
 */
using System.Collections;
using UnityEngine;

public class DoorMimicSpawner : MonoBehaviour
{
	public GameObject doorMimicGo;
	private bool hasTriggered;
	private DoorObject doorObject;

	public int packId { get; private set; }
	public void SetPackId(int packId)
	{
		this.packId = packId;
	}

	private void Awake()
	{
		Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.DoorMimic));

		DoorMimicSpawnerTrigger[] doorMimicSpawnerTriggers = GetComponentsInChildren<DoorMimicSpawnerTrigger>();
		foreach (DoorMimicSpawnerTrigger doorMimicSpawnerTrigger in doorMimicSpawnerTriggers)
		{
			// The colliders live on child objects, so their stay events are forwarded here rather
			// than received directly.
			doorMimicSpawnerTrigger.onTriggerStay += this.OnTriggerStay;
		}
	}

	private void OnTriggerStay(Collider coll)
	{
		if (!hasTriggered && coll.CompareTag(Tags.Player))
		{
			// With a door forward of (0,0,1), x rounds to 0, so the player needs a smaller z than
			// this object; with (1,0,0), the player needs a larger x.
			bool facesZAxis = Mathf.RoundToInt(this.doorObject.transform.forward.x) == 0;
			if ((facesZAxis && Singleton<PlayerController>.instance.transform.position.z < transform.position.z) || (facesZAxis == false && Singleton<PlayerController>.instance.transform.position.x > transform.position.x))
			{
				if (Singleton<PlayerController>.instance.IsPlayerInside() && Singleton<HazardController>.instance.CanActivate(EnemyMinionType.DoorMimic))
				{
					// Checks if the same door is in the current room
					bool doorInRoom = Singleton<RoomController>.instance.GetRoom(Singleton<PlayerController>.instance.GetCurrentRoomNumber()).GetDoors().Exists(door => door != null && door.HasBeenDestroyed() == false && door.doorTransform.gameObject == this.doorObject.doorTransform.gameObject);
					// The door counts only if the current room lists a non-destroyed door whose
					// doorTransform is the same GameObject.
					if (doorInRoom)
					{
						WasTriggered();
					}
				}
			}
		}
	}

	private void WasTriggered()
	{
		hasTriggered = true;

		SequenceActivator sequenceActivator = GetComponent<SequenceActivator>();
		if (sequenceActivator)
		{
			sequenceActivator.enabled = true;
		}

		this.doorObject.IsDoorMimicActive(true);
		this.doorObject.doorProperties.doorShadowGo.SetActive(false);

		// If the player is more than 90 degrees off this object's forward, it turns 180 degrees
		// and shifts back by twice the attacher's local z; for example, z = 0.1 moves it 0.2.
		if (Vector3.Angle(transform.forward, Singleton<PlayerController>.instance.transform.position - transform.position) > 90)
		{
			transform.localEulerAngles += new Vector3(0, 180, 0);
			transform.localPosition -= new Vector3(0, 0, this.doorObject.doorProperties.doorMimicAttacherGo.transform.localPosition.z * 2);
		}
		this.doorObject.doorProperties.doorMimicKnobFix.SetActive(true);

		doorMimicGo.SetActive(true);
		this.doorMimicGo.GetComponentInChildren<Enemy>().SetPackId(this.packId);
	}

	public void Setup(DoorObject doorObject)
	{
		this.doorObject = doorObject;
	}

	public void DestroyMimic(float delay)
	{
		StartCoroutine(DestroyMimicCo(delay));
	}

	private IEnumerator DestroyMimicCo(float delay)
	{
		yield return new WaitForSeconds(delay);

		this.doorObject.doorProperties.doorShadowGo.SetActive(true);
		this.doorObject.IsDoorMimicActive(false);

		// The enemy is first killed through TakeDamage with a very large amount, and its parent
		// object is destroyed afterwards.
		this.doorMimicGo.GetComponentInChildren<Enemy>().TakeDamage(9999999f, 0, default(RaycastHit), default(Vector3), false, false);
		Destroy(doorMimicGo.transform.parent.gameObject);

		Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.DoorMimic);
	}

	private void Start()
	{
		// When Setup was not called first, the door is found among the ancestors and marked as a
		// mimic.
		if (this.doorObject == null)
		{
			this.doorObject = gameObject.GetComponentInParentRecursive<DoorObject>();
			this.doorObject.MakeDoorMimic(true);
		}
	}
}
