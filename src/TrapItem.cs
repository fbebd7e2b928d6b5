/*
 * Handles traps that the player places from the inventory. While a trap is equipped and in stock,
 * Update creates a placement silhouette; Use asks its ItemPlacerStats whether placement is allowed
 * and either runs the placement coroutine or shows a message. Placement locks player control for
 * the placing delay, spawns the level trap at the silhouette's pose, registers it in the shared
 * trap list, decrements the stock and raises OnTrapPlaced. Picking up an unactivated trap removes
 * it from the list and restores one unit of stock; the collider and bullet-trigger components
 * forward trigger events and manual activation to the trap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The required Collider is cached in Awake, so Enable and Disable must not be called before Awake
/// has run.
/// </summary>
[RequireComponent(typeof(Collider))]
public class TrapColliderMono : MonoBehaviour {
	public delegate void OnTriggerEnterEvent (Collider coll);

	Collider myCollider;

	/// <summary>
	/// Initialised to an empty delegate, so trigger events can be forwarded with no subscriber.
	/// </summary>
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

	/// <summary>
	/// Forwards to the TrapItemMono that Awake found in the parent hierarchy.
	/// </summary>
	public void TriggerTrap ()
		{
		trapItemMono.ActivatedManually();
		}


	void Awake ()
		{
		trapItemMono = gameObject.GetComponentInParentRecursive<TrapItemMono>();
		}
	}

public class TrapItem : BaseItem
{
    private TrapStats trapStats;
    private GameObject silhoutteObject;
    private ItemPlacerStats placerStats;
    private GameObject trapActivatedObject;
    private bool canUseTrap;

    public TrapType trapType { get; protected set; }

    public delegate void OnTrapPlacedEvent(TrapStats trapStats);
    public static OnTrapPlacedEvent OnTrapPlaced = (trapStats) => { };
    /// <summary>
    /// Static and shared by every TrapItem: PlaceTrapCo adds each placed trap and PickupItem
    /// removes it.
    /// </summary>
    public static List<TrapItemMono> AllTraps = new List<TrapItemMono>();

    #region IEquipment_Implementation

    /// <summary>
    /// Player interaction stays disabled while a trap is equipped; Unequipped turns it back on.
    /// </summary>
    public override void Equipped()
    {
        this.silhoutteShouldFollowMouse = true;

        EquipTrap();
        Singleton<PlayerController>.instance.CanInteract(false);
        base.Equipped();
    }

    public override void Unequipped(bool skipUnequipAnimation = false)
    {
        // The silhouette exists only once Update has created it, so this check covers unequipping
        // before the mouse ever hit the world.
        if (silhoutteObject)
        {
            GameObject.Destroy(silhoutteObject);        
        }
        
        Singleton<PlayerController>.instance.CanInteract(true);
        base.Unequipped(skipUnequipAnimation);
    }

    /// <summary>
    /// Does nothing until Update has created a silhouette; any placer status not listed here shows
    /// the generic message.
    /// </summary>
    public override void Use()
    {
        if (inventoryItem.quantity > 0)
        {
            if (silhoutteObject)
            {
                ItemPlacerStatsPlacingStatusType status = placerStats.CanPlace();
                if (status == ItemPlacerStatsPlacingStatusType.CanPlace)
                {
                    // Runs on the GameController, which also hosts the other items' coroutines.
                    Singleton<GameController>.instance.StartCoroutine(PlaceTrapCo());
                }
                else if (status == ItemPlacerStatsPlacingStatusType.NotCloseEnough)
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Trying to place trap too far");
                }
                else if (status == ItemPlacerStatsPlacingStatusType.InCombat)
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Can't place trap during combat");
                }
                else if (status == ItemPlacerStatsPlacingStatusType.OnlyOneCountermeasure)
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Can only place 1 countermeasure, to avoid electro-magnetic field disruption");
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage("Can't place trap there");
                }
            }
        }
    }

    /// <summary>
    /// The silhouette is created lazily, once, on the first frame the mouse ray hits something;
    /// NullVector marks a miss. A trap asset with no placing model throws here instead of failing
    /// later.
    /// </summary>
    public override void Update()
    {
        if (inventoryItem.quantity > 0)
        {
            Vector3 hit = Singleton<CameraController>.instance.GetMouseWorldHitPoint();

            if (hit != MyExtensions.NullVector)
            {
                if (!silhoutteObject)
                {
                    if (!trapStats.placingModelPrefab)
                    {
                        throw new UnityException("Need to assign the placing model for trap SO: " + trapStats.name);
                    }

                    silhoutteObject = GameObject.Instantiate(trapStats.placingModelPrefab, Singleton<PlayerController>.instance.transform.position, Quaternion.identity);
                    placerStats = silhoutteObject.GetOrAddComponent<ItemPlacerStats>();
                    placerStats.Setup(trapStats, this);
                }
            }
        }
    }

    /// <summary>
    /// An activated trap cannot be picked up. Otherwise the trap leaves the shared list and the
    /// scene, one unit returns to stock and the inventory slot is re-enabled.
    /// </summary>
    public override void PickupItem(ItemMono itemMono)
    {
        TrapItemMono trapMono = (TrapItemMono)itemMono;

        if (trapMono.hasBeenActivated)
        {
            return;
        }

        if (trapActivatedObject)
        {
            GameObject.Destroy(trapActivatedObject);
        }

        canUseTrap = false;

        AllTraps.Remove((TrapItemMono)itemMono);

        GameObject.Destroy(itemMono.gameObject);

        inventoryItem.quantity++;
        inventoryItem.inventorySlot.DisableSlot(false);
    }

    #endregion

    public bool IsAutomatic()
    {
        return trapStats.trapTriggerType == TrapTriggerType.Auto;
    }

    /// <summary>
    /// Returns canUseTrap, which PickupItem clears.
    /// </summary>
    public bool IsReadyToActivate()
    {
        if (canUseTrap)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Control, menus and silhouette following are off for placingDelay seconds and restored
    /// afterwards.
    /// </summary>
    IEnumerator PlaceTrapCo()
    {
        MyEventController.PlayAudioEvent(trapStats.placingAudio, silhoutteObject.transform.position);

        this.silhoutteShouldFollowMouse = false;

        Singleton<PlayerController>.instance.CanControl(false);
        Singleton<PlayerController>.instance.CanToggleMenus(false);

        Singleton<PlayerController>.instance.GetAnimationController().PlaceItem(0);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(go, trapStats.placingDelay);

        yield return new WaitForSeconds(trapStats.placingDelay);

        MyEventController.PlayAudioEvent(trapStats.readyAudio, silhoutteObject.transform.position);
        Singleton<PlayerController>.instance.GetAnimationController().EndPlaceItem();

        // The level trap copies the silhouette's position, rotation and scale before the
        // silhouette is destroyed; the next Update creates a fresh one if stock remains.
        GameObject trapObjectInLevel = GameObject.Instantiate(trapStats.levelModelPrefab, silhoutteObject.transform.position, silhoutteObject.transform.rotation);
        trapObjectInLevel.transform.localScale = silhoutteObject.transform.localScale;

        trapObjectInLevel.layer = LayerMask.NameToLayer(Layers.Default);

        GameObject.Destroy(silhoutteObject);

        TrapItemMono trapMono = trapObjectInLevel.GetComponent<TrapItemMono>();
        trapMono.SetTrapStats(trapStats);
        trapMono.Setup(this);

        AllTraps.Add(trapMono);

        inventoryItem.quantity--;

        // Automatic traps have their collider armed as soon as they are placed.
        if (IsAutomatic())
        {
            trapMono.ActivateTrapCollider();
        }

        Singleton<PlayerController>.instance.CanControl(true);
        Singleton<PlayerController>.instance.CanToggleMenus(true);

        this.silhoutteShouldFollowMouse = true;

        UpdateQuantity(inventoryItem.quantity, inventoryItem.startingQuantity);

        TrapItem.OnTrapPlaced(this.trapStats);

        // Placing the last unit takes stock from 1 to 0 and unequips the item, and with stock at 0
        // Use and Update do nothing.
        if (inventoryItem.quantity == 0)
        {
            Singleton<PlayerController>.instance.GetInventory().UnequipRHandItem();
        }
    }

    /// <summary>
    /// The hand model is spawned, and the equip sound played, only when at least one trap is in
    /// stock.
    /// </summary>
    void EquipTrap()
    {
        trapStats = (TrapStats)inventoryItem.itemStats;

        if (inventoryItem.quantity > 0)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedTrap);
            go = GameObject.Instantiate(trapStats.handModelPrefab);
        }
    }
}
