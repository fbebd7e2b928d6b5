/*
 * When its trigger touches the Floor layer, it removes its own collider. After a random delay it
 * casts a ray up to 5 units down and spawns the prefab at the floor hit, either parented to the
 * touched collider or handed to LocalSettings' garbage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorCollisionSpawner : MonoBehaviour {
	
	public GameObject prefab;
	public FloatRange spawnDelay;

	public int limitSpawns = -1;
	private int spawns;
	
	public bool attach;

	void Start () {
		
	}
	private void OnTriggerEnter(Collider coll) {
		
		// Unity sends trigger messages to disabled components, so this guard is needed.
		if(!this.enabled) return;
		
		if(coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor)) {
			Destroy(GetComponent<Collider>());
			
			// The default limitSpawns of -1 means there is no limit on spawns.
			if(limitSpawns < 0 || spawns < limitSpawns) {
				StartCoroutine(SpawnCo(coll));
			}
		}
	}
	
	private IEnumerator SpawnCo(Collider coll) {
		
		yield return new WaitForSeconds(spawnDelay.GetRandom(true));
		
		RaycastHit rChit;
		
		if(Physics.Raycast(transform.position, Vector3.down, out rChit, 5f, LayerMask.GetMask(Layers.Floor))) {
			
			GameObject go = GameObject.Instantiate(prefab, rChit.point, Quaternion.LookRotation(rChit.normal));
			
			if(attach)
				go.transform.SetParent(coll.transform);
			else 
				Singleton<LocalSettings>.instance.PutObjectInGarbage(go.transform);
			
		}
		
		spawns += 1;
		
	}
}
