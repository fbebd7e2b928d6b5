/*
 * Shows recently lost health. removedHealthObj's image is filled to removedHealth at once, and
 * after fadeDelay seconds without change this object's mask image drains at healthRemoveSpeed per
 * second toward the level matching removedHealth. Nothing updates while removedHealth is 0 or
 * less.
 */
using UnityEngine;

public class UiPlayerHealthRemoved : MonoBehaviour {
	public GameObject removedHealthObj;
	private UnityEngine.UI.Image maskImage;
	private float fill = 0.933f;

	[Range(0f, 1f)]
	public float removedHealth;
	private float removedHealthPrevious;
	public float healthRemoveSpeed = 0.2f;
	public float fadeDelay = 0.3f;

	private float delayTimer;

	// Use this for initialization
	void Start () {
		maskImage = GetComponent<UnityEngine.UI.Image>();
	}
	
	// Update is called once per frame
	void Update () {
		if (removedHealth <= 0f) return;

		removedHealthObj.GetComponent<UnityEngine.UI.Image>().fillAmount = removedHealth;
		if (removedHealth != removedHealthPrevious) {
			// Any new value restarts the delay before draining begins.
			delayTimer = fadeDelay;
			removedHealthPrevious = removedHealth;
		}
		
		if (delayTimer > 0f) {
			delayTimer -= Time.deltaTime;
		} else {
			// removedHealth 0.5 gives a target of about 0.487; the fill drains toward this target
			// but never below it.
			float newFill = Mathf.Lerp(0.933f, 0.04f, removedHealth);
			fill -= Time.deltaTime * healthRemoveSpeed;
			fill = Mathf.Max(fill, newFill);
			maskImage.fillAmount = fill;
		}
	}
}
