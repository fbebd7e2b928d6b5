/*
 * Headgear that toggles the player's nightvision on its key binding while the player has control,
 * and switches it off when unequipped.
 */
using UnityEngine;

public class NightvisionItem : HeadgearItem
{
	public override void Equipped()
	{
		base.Equipped();
	}

	public override void Unequipped(bool skipUnequipAnimation = false)
	{
		//turn off nightvision if currently enabled
		if (Singleton<PlayerLightsController>.instance.GetPlayerLightMode() == PlayerLightMode.Nightvision)
			Singleton<PlayerLightsController>.instance.ToggleNightvision();

		base.Unequipped(skipUnequipAnimation);
	}

	public override void Update()
	{
		base.Update();
		
		if (Singleton<PlayerController>.instance.CanControl() && Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ToggleHeadgearItem)))
		{
			Singleton<PlayerLightsController>.instance.ToggleNightvision();
		}
	}
}
