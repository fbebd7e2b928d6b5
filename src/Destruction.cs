/*
 * Breaks an object apart when enabled. It spawns random debris prefabs inside a box or sphere
 * under a new "debris" child, and gives the children of each explosion's object a convex mesh
 * collider and a rigidbody. Every such rigidbody goes into one list. FixedUpdate pushes the list
 * away from the explosion point while explodeTime is positive, then strips the physics once
 * cleanTime runs out. FixedUpdate does nothing until Init has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class Destruction : MonoBehaviour {

	public float explosionForce = 30f;
	
	public float debrisMass = 0.3f;
	
	public float debrisScaleMulti = 1f;
	public float debrisScaleRangeMin = .5f;
	
	public float debrisSpawnRadius = 1.0f;
	
	public enum DebrisSpawnVolume
	{
		Box,
		Sphere
	}
	
	[System.Serializable]
	public class Explosion
	{
		public GameObject obj;
		
		public float mass = 1.0f;
		
		public float massMinMulti = 0f;
		
		public int debrisCountMin;
		public int debrisCountMax;

		public float skipPerc = 0f;
		
		public float splitPerc = 0f;
		public GameObject subSplitPrefab;
	}
	
	[Header("Explosion")]
	public List<Explosion> explosions;
	
	public Space explosionSpace;
	public float explodeTime;
	public Vector3 explosionPoint;
	
	
	[Header("Debris")]
	public GameObject[] debrisPrefabs;
	
	public DebrisSpawnVolume debrisSpawnVolume;
	public Vector3 debrisPosMin;
	public Vector3 debrisPosMax;
	
	public Bounds debrisDeadZone;
	
	public GameObject trailPrefab;
	
	public float cleanTime;
	
	public bool debug;
	/// <summary>
	/// Entries turn null when a piece is destroyed, for example by DestructionSubSplitter, hence
	/// the null checks on this list.
	/// </summary>
	List<Rigidbody> rigidbodies;
	
	bool init;
	
	void OnEnable()
	{
		Init();
		if (debug)
			Debug.Break();
	}
	
	void Init()
	{
		rigidbodies = new List<Rigidbody>();
		GameObject obj = new GameObject("debris");
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		foreach (Explosion ex in explosions)
		{
			// The int Random.Range excludes its maximum, so min 2 and max 4 give 2, 3 or 4 pieces.
			float count = Random.Range(ex.debrisCountMin, ex.debrisCountMax + 1);
			for (int i = 0; i < count; ++i)
			{
				GameObject prefab = debrisPrefabs[Random.Range(0,debrisPrefabs.Length)];
				
				Vector3 pos = Vector3.zero;
				
				// ok stays true only when no position was found; a false value is what lets the
				// piece spawn.
				bool ok = true;
				
				if (debrisSpawnVolume == DebrisSpawnVolume.Sphere)
				{
					pos = Random.insideUnitSphere * debrisSpawnRadius;
					ok = false;
				}
				else
				{
					
					// Box mode samples each axis between debrisPosMin and debrisPosMax, and gives up
					// after 10 tries.
					for(int try1 = 0; try1 < 10; try1++)
					{
						for(int try2 = 0; try2 < 3; try2++)
							pos[try2] = Random.Range(debrisPosMin[try2], debrisPosMax[try2]);
						
						// If all 10 samples land in the dead zone the piece is skipped, so fewer
						// pieces than rolled may spawn.
						if (!debrisDeadZone.Contains(pos))
						{
							ok = false;
							break;
						}
					}
				}
					
				if (!ok)
				{
					
					GameObject debris = Instantiate(prefab, obj.transform.TransformPoint(pos), Random.rotation) as GameObject;
					debris.transform.parent = obj.transform;
				
					float s = Random.Range(debrisScaleRangeMin, 1) * debrisScaleMulti;
					debris.transform.localScale = Vector3.one * s;
				
					// Mass follows only the random factor: s = 1.5 with multi 2 gives .75 times
					// debrisMass.
					float m = (s/debrisScaleMulti) * debrisMass;
				
					SetupRigidBody(debris, m);
				}
			}
			
			if (ex.obj != null)
			{
				// setup rigidbodies
				foreach(Transform t in ex.obj.transform)
				{
					
					// skipPerc is a percent chance: 25 hides about a quarter of the children, and
					// 0 hides none.
					if (Random.Range(.1f,100f) < ex.skipPerc)
					{
						t.gameObject.SetActive(false);
						// skip disabled pieces
						continue;
					}
					
					float m = ex.mass;
					
					// Mass 2 with massMinMulti .5 becomes anything from 1 to 2.
					if (ex.massMinMulti > 0)
					{
						m *= Random.Range(ex.massMinMulti, 1f);
					}
					
					
					SetupRigidBody(t.gameObject, m);
					if (ex.subSplitPrefab != null && Random.Range(.1f,100f) < ex.splitPerc)
					{
						DestructionSubSplitter s = t.gameObject.AddComponent<DestructionSubSplitter>();
						s.SplitterPrefab = ex.subSplitPrefab;
					}
				}
			}
		}
		
		init = true;
	}
	
	void FixedUpdate () {
		if (!init)
			return;
		
		// Pushes every fixed step until explodeTime is used up: .1 seconds at a .02 step gives
		// five pushes.
		if (init && explodeTime > 0)
		{
			ShatterExplode();
		}
		
		if (cleanTime > 0)
		{
			// Only the step that takes cleanTime below zero cleans, and it does so once.
			cleanTime -= Time.deltaTime;
			
			if (cleanTime < 0)
				CleanRigidbodies();
		}
	}
	
	void SetupRigidBody(GameObject obj, float mass) {
		
		// enable the mesh collider for each object
		MeshCollider mc = obj.AddComponent<MeshCollider>() as MeshCollider;
		// Unity needs convex mesh colliders on non-kinematic rigidbodies.
		mc.convex = true;
		
		
		// setup all the rigid bodies (important!)
		Rigidbody rb = obj.GetComponent<Rigidbody>();
		if (rb == null)
			rb = obj.AddComponent<Rigidbody>() as Rigidbody;
		rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
		rb.mass = mass;
		rb.maxAngularVelocity = 30;
		rb.angularDrag = .2f;
		// Debris and broken children share the list, so explosion and cleanup reach both.
		rigidbodies.Add(rb);
	}
	
	public void ShatterExplode()
	{
		explodeTime -= Time.deltaTime;
		
		float f = explosionForce;
		Vector3 pos = explosionPoint;
		
		// In Self space the point is relative to this object; otherwise it is a world position.
		if (explosionSpace == Space.Self)
		{
			pos = transform.TransformPoint( explosionPoint );
		}
		
		foreach (Rigidbody r in rigidbodies)
		{
			if (r != null)
				r.AddExplosionForce(f, pos, 50f);
		}
	}
	
	/// <summary>
	/// Leaves the pieces where they lie; the list itself is not cleared.
	/// </summary>
	public void CleanRigidbodies()
	{
		foreach (Rigidbody r in rigidbodies)
		{
			if (r != null)
			{
				Destroy(r.gameObject.GetComponent<MeshCollider>());
				Destroy(r);
			}
		}
	}
	
	void DrawGizmo(bool selected)
	{
		Color gizColor = new Color(0f, 0.7f, 1f, 1f);
		
		// Nothing is drawn unless the object is selected.
		if (!selected)
			return;
		
		gizColor.a = .3f;
		
		Gizmos.color = gizColor;
		Gizmos.matrix = transform.localToWorldMatrix;
		
		if (debrisSpawnVolume == DebrisSpawnVolume.Box)
		{
			
			Vector3 pos = (debrisPosMax + debrisPosMin) * .5f;
			Vector3 size = debrisPosMax - debrisPosMin;
			
			Gizmos.DrawCube(pos, size);
			
			gizColor.a = .5f;
			Gizmos.DrawWireCube(pos, size);
		}
		else
		{
			Gizmos.DrawSphere(Vector3.zero, debrisSpawnRadius);
			gizColor.a = .5f;
			Gizmos.DrawWireSphere(Vector3.zero, debrisSpawnRadius);
		}
		
		Gizmos.color = gizColor;
		
		if (debrisSpawnVolume == DebrisSpawnVolume.Box)
		{
			gizColor = new Color(1f, 0.2f, 0.2f, 0.3f);
			Gizmos.color = gizColor;
			Gizmos.DrawCube(debrisDeadZone.center, debrisDeadZone.extents);
			
			gizColor.a = .5f;
			Gizmos.DrawWireCube(debrisDeadZone.center, debrisDeadZone.extents);
		
			Gizmos.color = gizColor;
		}
		
		gizColor = new Color(1f, 0.7f, 0.2f, 0.3f);
		Gizmos.color = gizColor;
		Gizmos.DrawSphere(explosionPoint, 0.2f);
		
	}
	
	public void OnDrawGizmos()
	{
		DrawGizmo(false);
	}
	
	public void OnDrawGizmosSelected()
	{
		DrawGizmo(true);
	}
	
}
