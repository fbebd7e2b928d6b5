/*
 * Replaces a piece with a pre-split prefab when it hits a Floor-layer collider faster than
 * minCollisionMag, handing its motion to the new parts and destroying itself.
 */
using UnityEngine;

public class DestructionSubSplitter : MonoBehaviour {
	
	public GameObject SplitterPrefab;
	public float minCollisionMag = 1f;
	
	void OnCollisionEnter(Collision col)
	{
		if (col.relativeVelocity.magnitude <= minCollisionMag)
			return;
		
		if (col.collider.gameObject.layer != LayerMask.NameToLayer(Layers.Floor))
			return;
		
		GameObject go = Instantiate(SplitterPrefab, this.transform.position, this.transform.rotation) as GameObject;
		
		if (transform.parent != null)
			go.transform.parent = transform.parent;
		
		Rigidbody rb = GetComponent<Rigidbody>();
		
		foreach (Transform sub in go.transform)
		{
			Rigidbody subrb = sub.GetComponent<Rigidbody>();
			
			if (subrb == null)
				continue;
			
			// Each part gets half the mass, so rat is 2: a piece moving at 3 m/s yields parts
			// moving at 6 m/s.
			subrb.mass = rb.mass / 2f;

			if (subrb != null)
			{
				float rat = rb.mass / subrb.mass;
				
				subrb.velocity = rb.velocity * rat;
				subrb.angularVelocity = rb.angularVelocity * rat;
				
				subrb.collisionDetectionMode = CollisionDetectionMode.Continuous;
				subrb.gameObject.AddComponent<RigidbodyCleaner>();
			}
		}
		
		Destroy(gameObject);
	}
	
}
