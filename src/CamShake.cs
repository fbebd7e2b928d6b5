/*
 * Action that sets length and fade time on the CameraShake on the main camera's parent, disabling
 * it before the changes and re-enabling it after.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category ("Prototype")]
public class CamShake : ActionTask {

	public float shakeAmplitude = 0;
	public float shakeLength = 0.1f;
	public float shakeLengthFade = 1;


	protected override void OnExecute () {
		var cam = UnityEngine.Camera.main.transform.parent.GetComponent<CameraShake> ();
		cam.enabled = false;
		cam.length = shakeLength; 
		cam.fadeTime = shakeLengthFade;
		// A value of zero or less keeps whatever amplitude the component already has.
		if (shakeAmplitude > 0) {
			cam.amplitude = shakeAmplitude;
		}
		cam.enabled = true;
		EndAction (true);
	}
}
