using UnityEngine;

/// <summary>
/// Forwards trigger contact to onTriggerEnter, which starts as an empty delegate so it can be
/// called with no subscriber.
/// </summary>
[RequireComponent(typeof(Collider))]
public class TrapColliderMono : MonoBehaviour {
	public delegate void OnTriggerEnterEvent (Collider coll);

	Collider myCollider;

	public OnTriggerEnterEvent onTriggerEnter = delegate (Collider coll) { };

	public void EnableTrapCollider ()
		{
		myCollider.enabled = true;
		}

	public void DisableTrapCollider ()
		{
		myCollider.enabled = false;
		}

	void OnTriggerEnter (Collider coll)
		{
		onTriggerEnter(coll);
		}

	void Awake ()
		{
		myCollider = GetComponent<Collider>();
		}
	}

public class TrapBulletTrigger : MonoBehaviour {
	TrapItemMono trapItemMono;

	public void TriggerTrap ()
		{
		trapItemMono.ActivatedManually();
		}


	void Awake ()
		{
		// Looks up the owning TrapItemMono among the parents so a shot at this part can set off
		// the trap.
		trapItemMono = gameObject.GetComponentInParentRecursive<TrapItemMono>();
		}
	}
