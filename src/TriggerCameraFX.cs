/*
 * After delay on enable, reapplies one camera effect by disabling and then enabling it on
 * CameraController; on disable it turns the effect off again, unless the application is quitting
 * or the mission has ended.
 */
using UnityEngine;

public class TriggerCameraFX : MonoBehaviour {
	public CameraFXEnum cameraFxType;
	public float delay;

	/// <summary>
	/// Set in OnApplicationQuit so the OnDisable that follows during shutdown leaves
	/// CameraController alone.
	/// </summary>
	private bool isApplicationQuitting;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			if (CameraController.HasInstance()) {
				CameraController.instance.DisableCameraFX(new System.Collections.Generic.List<CameraFXEnum> {cameraFxType}, true);
				CameraController.instance.EnableCameraFX(new System.Collections.Generic.List<CameraFXEnum> {cameraFxType});
			}
		});
	}

	void OnDisable() {
		if (isApplicationQuitting) return;
		if (!GameController.HasEndedMission && CameraController.HasInstance()) {
			CameraController.instance.DisableCameraFX(new System.Collections.Generic.List<CameraFXEnum> {cameraFxType}, false);
		}
	}

	void OnApplicationQuit() {
		isApplicationQuitting = true;
	}
}
