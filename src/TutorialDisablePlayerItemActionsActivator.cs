/*
 * When enabled, applies the gun, torch and throwing permissions to the player, but only for
 * categories whose affect flag is set; the others stay unchanged.
 */
using UnityEngine;

public class TutorialDisablePlayerItemActionsActivator : MonoBehaviour {

	public bool affectGun;
	public bool canDrawGun;
	public bool affectTorch;
	public bool canToggleTorch;
	public bool affectThrowing;
	public bool canThrowThrowables;

	void OnEnable() {

		if (affectGun) {
			Singleton<PlayerController>.instance.CanDrawGun(canDrawGun);
		}

		if (affectTorch) {
			Singleton<PlayerController>.instance.CanToggleTorch(canToggleTorch);
		}

		if (affectThrowing) {
			Singleton<PlayerController>.instance.CanThrowThrowables(canThrowThrowables);
		}

	}

}
