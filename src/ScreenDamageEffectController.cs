/*
 * Flashes a full-screen Image whose alpha grows with accumulated damage, then fades it back to
 * zero. Each ShowEffect call adds to damageTracker and restarts EffectCo. EffectCo holds the alpha
 * for a delay, then drains both the alpha and the tracker at a rate that empties the current alpha
 * in ScreenDamageFadeDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenDamageEffectController : Singleton<ScreenDamageEffectController> {

	[SerializeField] Image screenImage;

	float damageTracker;

	Coroutine effectCoroutine;

	public void ShowEffect(float percentageHealthLost) {
		// e.g. losing 0.1 with a max of 0.5 adds 0.2; the sum itself is clamped only while fading,
		// but Lerp clamps its t anyway.
		this.damageTracker += Mathf.Clamp01(percentageHealthLost / GameSettings.instance.ScreenDamageMaxDamageAlpha);

		float alpha = Mathf.Lerp(GameSettings.instance.ScreenDamageAlphaRange.min, GameSettings.instance.ScreenDamageAlphaRange.max, this.damageTracker);

		if (effectCoroutine != null) {
			this.StopCoroutine(effectCoroutine);
		}

		effectCoroutine = StartCoroutine(EffectCo(alpha));
	}

	IEnumerator EffectCo(float alpha) {
		screenImage.color = new Color(screenImage.color.r, screenImage.color.g, screenImage.color.b, alpha);

		yield return new WaitForSeconds(GameSettings.instance.ScreenDamageDelayTillFade);

		float speed = screenImage.color.a / GameSettings.instance.ScreenDamageFadeDuration;

		while (screenImage.color.a > 0) {
			this.damageTracker -= speed * Time.fixedDeltaTime;
			this.damageTracker = Mathf.Clamp01(this.damageTracker);
			screenImage.color -= new Color(0, 0, 0, speed * Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
	}
}
