/*
 * After delay on each enable, disrupts three gadgets at once with the same duration and intensity,
 * each with its own audio event: the EMF reader and parabolic mic through EquipmentStatsUIPanel,
 * and thermal vision through CameraController.
 */
using UnityEngine;

public class TriggerGadgetDisruption : MonoBehaviour {
	[SerializeField]
	private float delay;
	[SerializeField]
	private float duration;
	[SerializeField]
	private float intensity = 1f;
	[SerializeField]
	private MyAudioEventData emfAudio;
	[SerializeField]
	private MyAudioEventData parabolicAudio;
	[SerializeField]
	private MyAudioEventData thermalAudio;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			UIController.instance.GetPanel<EquipmentStatsUIPanel>().DisruptEmf(emfAudio, duration, intensity);
			UIController.instance.GetPanel<EquipmentStatsUIPanel>().DisruptParabolicMic(parabolicAudio, duration, intensity);
			CameraController.instance.DisruptThermalVision(thermalAudio, duration, intensity);
		});
	}
}
