/*
 * Throwable gear item: equipping shows a hand model when any remain, and using it launches a copy
 * of the throw prefab from the hand after the player's throw delay, using up one. The launched
 * object gets the gear stats before its own Start runs, and the last throw empties the slot and
 * notifies the player inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowableItem : BaseItem {
	private ExtraGearStats extraGearStats;

	public override void Equipped() {
		extraGearStats = (ExtraGearStats)inventoryItem.itemStats;
		if (inventoryItem.quantity > 0) {
			go = Object.Instantiate(inventoryItem.itemStats.handModelPrefab);
		}
		base.Equipped();
	}

	public override void Use() {
		if (inventoryItem.quantity > 0) {
			// The coroutine runs on the player controller because this item is not a component.
			PlayerController.instance.StartCoroutine(ThrowItemCo());
		}
	}

	private IEnumerator ThrowItemCo() {
		yield return new WaitForSeconds(PlayerController.instance.GetInventory().throwItemDelayUntilThrown);
		PlayerController.instance.GetAnimationController().EndThrowItem();
		var clone = GameObject.Instantiate(extraGearStats.throwPrefab, go.transform.position, go.transform.rotation) as GameObject;
		go.SetActive(false);
		var statsReceiver = clone.GetComponentInChildren<ExtraGearStatsReceiver>();
		if (statsReceiver) {
			var mouseScreenPos = CameraController.instance.GetMousePositionOnPlane();
			statsReceiver.SetExtraGearStats(extraGearStats);
		}
		Rigidbody rb = clone.GetOrAddComponent<Rigidbody>();
		if (extraGearStats.grenadeThrowStraight) {
			rb.useGravity = false;
		}
		Vector3 direction = PlayerController.instance.transform.forward;
		Quaternion rot = Quaternion.AngleAxis(extraGearStats.throwAngle, PlayerController.instance.transform.right);
		direction = rot * direction;
		// Throw force is the distance to the mouse point on the plane, clamped to 1–10; for
		// example, 15 gives 10 and 0.4 gives 1.
		float force = Mathf.Clamp(Vector3.Distance(clone.transform.position, CameraController.instance.GetMousePositionOnPlane()), 1, 10);
		rb.AddForce(direction * force, ForceMode.Impulse);

		// Remove inventory item from slot
		inventoryItem.quantity--;
		if (inventoryItem.quantity > 0) {
			inventoryItem.inventorySlot.UpdateSlot();
		}
		else {
			inventoryItem.inventorySlot.RemoveInventoryItem();
			PlayerController.instance.GetInventory().ThrewLastExtraGearThrowable(inventoryItem);
		}
		UIController.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(inventoryItem);

		GameObject.Destroy(go);
	}
}
