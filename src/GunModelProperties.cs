/*
 * Gun model settings plus a torch halo: turning the torch on replaces any existing halo with a new
 * one under the TorchAttacher child and plays the torch audio, and turning it off destroys the
 * halo.
 */
using UnityEngine;

public class GunModelProperties : MonoBehaviour {
	public Vector3 holsterOffset;
	public GameObject gunTorchHaloPrefab;
	public float equipRifleTorchOnDelay;
	public MyAudioEventData torchTurnOnAudio;

	private GameObject torchHaloGo;

	public void TurnTorchOn() {
		if (torchHaloGo != null) {
			Destroy(torchHaloGo);
		}
		torchHaloGo = Instantiate(gunTorchHaloPrefab, transform.FindByName("TorchAttacher")) as GameObject;
		torchHaloGo.transform.ZeroOut(false);

		if(torchTurnOnAudio)
			MyEventController.PlayAudioEvent(torchTurnOnAudio, transform.position);
	}

	public void TurnTorchOff() {
		if (torchHaloGo != null) {
			Destroy(torchHaloGo);
		}
	}
}
