/*
 * Drives an item's placement silhouette. While the item wants the silhouette to follow the mouse,
 * each frame raycasts from the mouse, moves to the nearest usable hit, and tests the floor, door
 * and wall surfaces enabled by the public flags. The result is a status that CanPlace reports.
 * Door and furniture placers can snap the transform, and player distance and countermeasure limits
 * can override the status. The renderers switch between their cached materials and a shared red
 * silhouette material. Awake caches the transform and ray mask that Setup and Update rely on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemPlacerStats : MonoBehaviour
{
	public bool canPlaceOnFloor;
	public bool canPlaceOnWall;
	public bool canPlaceOnDoor;
	public float collisionCheckRadius;
	
	/// <summary>
	/// Reassigned by each ToList, so Clear only empties the previous list.
	/// </summary>
	private List<RaycastHit> hits = new List<RaycastHit>();

	private Transform myTransform;

	private List<ItemRenderers> itemRenderers = new List<ItemRenderers>();

	private Material silhouetteMaterial;

	/// <summary>
	/// Pairs a renderer with the materials read from it in Awake, which are restored whenever
	/// placement is valid.
	/// </summary>
	private struct ItemRenderers
	{
		public Renderer rend;
		public Material[] mats;
	}

	private ItemStats itemStats;
	private BaseItem baseItem;
	private bool useItemPlacer;
	private Vector3 snapPosition;
	private Quaternion snapRotation;
	private Vector3 snapScale;

	//canplace stuff
	private ItemPlacerStatsPlacingStatusType canPlaceStatus;
	/// <summary>
	/// These per-frame surface results are reset only inside their own flag's branch.
	/// </summary>
	private bool onFloor;
	private bool onWall;
	private RaycastHit onWallHitInfo;
	private bool onDoor;
	private DoorItemPlacer onDoorItemPlacer;

	/// <summary>
	/// Built in Awake and used by both mouse raycasts.
	/// </summary>
	private int ignoreMask;

	public void Setup(ItemStats itemStats, BaseItem baseItem)
	{
		this.itemStats = itemStats;
		this.baseItem = baseItem;

		hits.Clear();
		hits = Physics.RaycastAll(Singleton<CameraController>.instance.GetMouseScreenToRay(), 100, ignoreMask).ToList();
		//if we hit stuff
		if (hits.Count > 0)
		{
			//remove any hits that have shadow only shadow caster types (This should fix the silhouette problem)
			hits = hits.Where(hit => hit.transform.GetComponent<Renderer>() == null || hit.transform.GetComponent<Renderer>().shadowCastingMode != UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
				//sort everything by the shortest distance
				.OrderBy(hit => hit.distance).ToList();
		}

		// Casting to the nullable type makes FirstOrDefault return null instead of a zeroed hit,
		// so a miss, or hitting only paintings, leaves the position unchanged.
		RaycastHit? firstHit = null;
		//if we have any hit
		if (hits.Count > 0)
			//get the first hit, which are sorted by shortest distance, that is not painting
			firstHit = hits.Where(x => x.transform.GetComponentInChildren<WallPainting>() == null).Cast<RaycastHit?>().FirstOrDefault();

		if (firstHit.HasValue)
		{
			myTransform.position = firstHit.Value.point;
		}
	}

	public ItemPlacerStatsPlacingStatusType CanPlace()
	{
		return canPlaceStatus;
	}

	private void Update()
	{
		// Placement status is frozen while the silhouette is not following the mouse.
		if (!baseItem.silhoutteShouldFollowMouse)
			return;
		
		hits.Clear();
		hits = Physics.RaycastAll(Singleton<CameraController>.instance.GetMouseScreenToRay(), 100, ignoreMask).ToList();

		// Unlike Setup, this drops tentacle controller hits before the shadow filter.
		hits.RemoveAll(x => x.transform.CompareTag(Tags.TentacleController));
		
		//if we hit stuff
		if (hits.Count > 0)
		{
			//remove any hits that have shadow only shadow caster types (This should fix the silhouette problem)
			hits = hits.Where(hit => hit.transform.GetComponent<Renderer>() == null || hit.transform.GetComponent<Renderer>().shadowCastingMode != UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
				//sort everything by the shortest distance
				.OrderBy(hit => hit.distance).ToList();
		}

		// A default RaycastHit is the "no hit" sentinel tested below; it stays default when there
		// are no hits or every hit is a painting.
		RaycastHit firstHit = new RaycastHit();
		//if we have any hit
		if (hits.Count > 0)
			//get the first hit, which are sorted by shortest distance, that is not painting
			firstHit = hits.FirstOrDefault(x => x.transform.GetComponentInChildren<WallPainting>() == null);

		//if we didn't hit anything, return
		if (firstHit.Equals(new RaycastHit()))
		{
			// This return and the combat one below skip UpdateGraphics, so renderers keep the
			// materials from the last completed frame.
			canPlaceStatus = ItemPlacerStatsPlacingStatusType.Unknown;
			return;
		}

		myTransform.position = firstHit.point;

		if (PlayerController.IsPlayerInCombat(false))
		{
			canPlaceStatus = ItemPlacerStatsPlacingStatusType.InCombat;
			return;
		}

		if (canPlaceOnFloor)
		{
			onFloor = false;

			// A 0.1 sphere at the hit point detects floor, and the item then yaws to face the
			// player at its own height.
			Collider[] c = Physics.OverlapSphere(myTransform.position, 0.1f, LayerMask.GetMask(Layers.Floor));

			if (c.Length > 0)
			{
				myTransform.LookAt(new Vector3(Singleton<PlayerController>.instance.transform.position.x, myTransform.position.y, Singleton<PlayerController>.instance.transform.position.z));
				onFloor = true;
			}
		}
		
		if (canPlaceOnDoor)
		{
			onDoor = false;
			// Door placers live on the IgnoreRaycast layer, which ignoreMask excludes, so a
			// separate ray is cast. The loop does not break, so the last matching placer wins.
			Ray ray = Singleton<CameraController>.instance.GetCamera().ScreenPointToRay(Input.mousePosition);
			RaycastHit[] doorHits = Physics.RaycastAll(ray, 100f, LayerMask.GetMask(Layers.IgnoreRaycast));
			foreach (RaycastHit hit2 in doorHits)
			{
				DoorItemPlacer p = hit2.transform.GetComponent<DoorItemPlacer>();
				if (p != null)
				if (p.itemStats.Exists(x => x.Equals(itemStats)))
				{
					onDoor = true;
					onDoorItemPlacer = p;
				}
			}
		}

		if (canPlaceOnWall)
		{
			onWall = false;

			Collider[] c = Physics.OverlapSphere(myTransform.position, 0.1f, LayerMask.GetMask(Layers.Walls));
			if (c.Length > 0)
			{
				// Only a wall renderer with shadow casting fully On counts; other modes are
				// skipped.
				bool foundNonPaintingWall = false;
				foreach (var collider in c)
				{
					var renderer = collider.GetComponentInChildren<Renderer>();
					if (renderer != null)
					if (renderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.On)
					{
						foundNonPaintingWall = true;
						break;
					}
				}
				
				if (foundNonPaintingWall)
				{
					// LookRotation of the normal makes the item's forward point out of the wall.
					myTransform.rotation = Quaternion.LookRotation(firstHit.normal);
					onWall = true;
				}
			}
		}

		// Only the branches below set CanPlace, in priority door, then wall, then floor.
		canPlaceStatus = ItemPlacerStatsPlacingStatusType.Unknown;

		if ((onDoor && canPlaceOnDoor) || (onWall && canPlaceOnWall) || (onFloor && canPlaceOnFloor))
		{
			if (onDoor && canPlaceOnDoor)
			{
				// The player is on the door's forward side when the angle is under 90 degrees. A
				// player straight in front gives 0 and the left snap; straight behind gives 180
				// and the right snap.
				bool left = Vector3.Angle(Singleton<PlayerController>.instance.transform.position - onDoorItemPlacer.doorObject.transform.position, onDoorItemPlacer.doorObject.transform.forward) < 90;
				myTransform.position = left ? onDoorItemPlacer.leftPositionSnap.position : onDoorItemPlacer.rightPositionSnap.position;
				myTransform.rotation = left ? onDoorItemPlacer.leftPositionSnap.rotation : onDoorItemPlacer.rightPositionSnap.rotation;
				myTransform.localScale = left ? onDoorItemPlacer.leftPositionSnap.localScale : onDoorItemPlacer.rightPositionSnap.localScale;

				canPlaceStatus = ItemPlacerStatsPlacingStatusType.CanPlace;
			}
			else if (onWall && canPlaceOnWall)
			{
				//check if are walls intersecting floors
				//if so, show unable to place indicator
				RaycastHit hit2;
				// A wall spot is valid only if floor lies within 5 units below and a wall collider
				// sits 0.75 above that floor point. Otherwise the status stays Unknown.
				bool castHit = Physics.Raycast(myTransform.position, Vector3.down, out hit2, 5, LayerMask.GetMask(Layers.Floor)); // if hits the floor
				if (castHit)
				{
					myTransform.position = firstHit.point;
					myTransform.rotation = Quaternion.LookRotation(firstHit.normal);

					Collider[] c = Physics.OverlapSphere(hit2.point + new Vector3(0f, 0.75f, 0f), 0.1f, LayerMask.GetMask(Layers.Walls));
					if (c.Length > 0)
					{
						canPlaceStatus = ItemPlacerStatsPlacingStatusType.CanPlace;
					}
				}
			}
			else if (onFloor && canPlaceOnFloor)
			{
				bool foundSomethingIllegal = false;

				//overlapsphere the collision detection sphere
				Collider[] colliders = Physics.OverlapSphere(firstHit.point, collisionCheckRadius, LayerMask.GetMask(Layers.Player, Layers.Furniture, Layers.Walls, Layers.Doors, Layers.Highlight));
				if (colliders.Length > 0)
				{
					bool foundHighCollider = false;
					//loop through the found colliders
					foreach (var collider in colliders)
					{
						//if anything has a big enough collider and is in the right layer
						if (collider.bounds.extents.y > 0.25f)
						{
							foundHighCollider = true;
							break;
						}
					}

					if (foundHighCollider)
						foundSomethingIllegal = true;
				}

				//if we didn't find anything we shouldn't be placing near
				if (!foundSomethingIllegal)
				{
					//first find out if we are moused over a furniture item
					Ray ray = Singleton<CameraController>.instance.GetCamera().ScreenPointToRay(Input.mousePosition);
					// Furniture placers are also on IgnoreRaycast. A matching one snaps position,
					// rotation and scale, with the last match winning.
					RaycastHit[] placerHits = Physics.RaycastAll(ray, 100f, LayerMask.GetMask(Layers.IgnoreRaycast));
					foreach (RaycastHit hit2 in placerHits)
					{
						ItemPlacer p = hit2.transform.GetComponent<ItemPlacer>();
						if (p != null)
						if (p.itemStats.Exists(x => x.Equals(itemStats)))
						{
							myTransform.position = p.positionSnap.position;
							myTransform.rotation = p.positionSnap.rotation;
							myTransform.localScale = p.positionSnap.localScale;
						}
					}
					
					canPlaceStatus = ItemPlacerStatsPlacingStatusType.CanPlace;
				}
			}
		}

		// Runs after every surface check, so distance overrides even CanPlace. It measures from
		// the snapped position.
		if (Vector3.Distance(myTransform.position, Singleton<PlayerController>.instance.transform.position) > Singleton<GameSettings>.instance.TrapMaxPlacementDistance)
		{
			canPlaceStatus = ItemPlacerStatsPlacingStatusType.NotCloseEnough;
		}

		if (baseItem.inventoryItem.itemStats.itemType == ItemType.Countermeasure)
		{
			// One unactivated trap with equal stats blocks another countermeasure. The return
			// skips both the fallback move and UpdateGraphics.
			if (TrapItem.AllTraps.Exists(x => x != null && !x.hasBeenActivated && x.item.inventoryItem.itemStats.IsEqualTo(baseItem.inventoryItem.itemStats)))
			{
				canPlaceStatus = ItemPlacerStatsPlacingStatusType.OnlyOneCountermeasure;
				return;
			}
		}

		if (canPlaceStatus != ItemPlacerStatsPlacingStatusType.CanPlace)
		{
			// When placement is not valid, the silhouette follows the camera's world hit point
			// instead, unless that returns the NullVector sentinel.
			Vector3 newSilPosition = Singleton<CameraController>.instance.GetMouseWorldHitPoint();
			if (newSilPosition != MyExtensions.NullVector)
			{
				transform.position = newSilPosition;
				transform.LookAt(new Vector3(Singleton<PlayerController>.instance.transform.position.x, myTransform.position.y, Singleton<PlayerController>.instance.transform.position.z));
			}
		}
		
		UpdateGraphics(canPlaceStatus == ItemPlacerStatsPlacingStatusType.CanPlace);
	}

	/// <summary>
	/// On success, restores each renderer's cached materials. Otherwise, every renderer gets one
	/// shared silhouette material, created once as a copy of ItemSilhoutte tinted dark red with
	/// 0.99 alpha.
	/// </summary>
	private void UpdateGraphics(bool canPlace)
	{
		foreach (var rend in itemRenderers)
		{
			if (canPlace)
			{
				rend.rend.materials = rend.mats;
			}
			else
			{
				if (silhouetteMaterial == null)
				{
					silhouetteMaterial = new Material(Singleton<Materials>.instance.ItemSilhoutte);
					silhouetteMaterial.color = new Color(0.5f, 0f, 0f, 0.99f);
				}
				rend.rend.sharedMaterial = silhouetteMaterial;
			}
		}
	}

	private void Awake()
	{
		myTransform = transform;

		// Inverting the OR of the six layer bits gives a mask of every other layer.
		ignoreMask = ~(1 << LayerMask.NameToLayer(Layers.RoomColliders)
			| 1 << LayerMask.NameToLayer(Layers.IgnoreInteraction)
			| 1 << LayerMask.NameToLayer(Layers.Player)
			| 1 << LayerMask.NameToLayer(Layers.IgnoreRaycast)
			| 1 << LayerMask.NameToLayer(Layers.Enemies)
			| 1 << LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors));

		var rends = transform.gameObject.GetAllComponents<Renderer>(false);
		foreach (var rend in rends)
		{
			ItemRenderers ir = new ItemRenderers();
			ir.rend = rend;
			// Reading materials yields this renderer's own instances, kept to restore in
			// UpdateGraphics.
			ir.mats = rend.materials;
			
			itemRenderers.Add(ir);
		}
	}
	
	private void OnDestroy()
	{
		// The silhouette material was created at runtime with new Material, so this component
		// destroys it.
		if (silhouetteMaterial != null)
			Destroy(silhouetteMaterial);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// Shows the radius used by the floor collision check.
		Gizmos.DrawWireSphere(transform.position, collisionCheckRadius);
	}
}
