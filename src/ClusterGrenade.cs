/*
 * Grenade with no fuse that bursts on reaching the floor, spawning its explosion effect and a set
 * number of child grenades flung upward and sideways, each given this grenade's gear stats.
 */
using UnityEngine;

public class ClusterGrenade : Grenade {
	public GameObject childGrenade;
	public int grenadeCount;
	public float verticalForce;
	public float horizontalForce;

	public override void Start() {
		
	}

	protected override void Explode() {
		Instantiate(explosionPrefab, transform.position, transform.rotation);
		for(int i = 0; i < grenadeCount; i++) {
			GameObject go = Instantiate(childGrenade, transform.position, Random.rotation);
			Rigidbody rb = go.GetOrAddComponent<Rigidbody>();
			go.GetComponent<Grenade>().SetExtraGearStats(extraGearStats);
			// Each horizontal axis gets its own random share of horizontalForce; for example, 4
			// gives x and z each between -4 and 4.
			rb.AddForce(Vector3.up * verticalForce + Vector3.right * Random.Range(-1f, 1f) * horizontalForce + Vector3.forward * Random.Range(-1f, 1f) * horizontalForce, ForceMode.Impulse);
		}
		Destroy(gameObject);
	}

	public override void OnCollisionEnter(Collision coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor)) {
			Explode();
		}
		base.OnCollisionEnter(coll);
	}
}
