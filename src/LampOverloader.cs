/*
 * When this component is enabled, it finds every furniture collider within effectRadius whose
 * object has a Lamp among its children. It adds a LampOverloadEffect to that collider's object and
 * starts it with the configured prefabs, durations and emission ranges. Start delay, overload
 * delay and flicker phase are randomised per lamp so the lamps do not act in unison. The editor
 * gizmo shows the radius only while the object is selected.
 */
using System;
using UnityEngine;

public class LampOverloader : MonoBehaviour
{
	[SerializeField]
	private float effectRadius;

	[SerializeField]
	private GameObject spawnAtStart;

	[SerializeField]
	private FloatRange flickerStartDelay;

	[SerializeField]
	private float flickerRate;

	[SerializeField]
	private FloatRange lampFlickerEmissionRange;

	[SerializeField]
	private FloatRange delayBeforeOverload;

	[SerializeField]
	private GameObject spawnAtRisingStart;

	[SerializeField]
	private float risingOverloadDuration;

	[SerializeField]
	private float sinkingOverloadDuration;

	[SerializeField]
	private FloatRange overloadEmissionRange;

	[SerializeField]
	private GameObject spawnAtPeakOverload;

	private void OnEnable()
	{
		// Only colliders on the Furniture layer are collected. The sphere is centred on this
		// object's position.
		Collider[] array = Physics.OverlapSphere(base.transform.position, this.effectRadius, LayerMask.GetMask(new string[]
		{
			Layers.Furniture
		}));
		for (int i = 0; i < array.Length; i++)
		{
			Lamp componentInChildren = array[i].gameObject.GetComponentInChildren<Lamp>();
			// Colliders whose object has no Lamp in its children are skipped.
			if (!(componentInChildren == null))
			{
				LampOverloadEffect lampOverloadEffect = array[i].gameObject.AddComponent<LampOverloadEffect>();
				// The offset spans one full flicker period, because LampOverloadEffect's flicker
				// repeats every flickerRate seconds.
				float flickerOffset = UnityEngine.Random.Range(0f, this.flickerRate);
				// One random factor drives both delays, so a lamp that starts flickering late also
				// overloads late. Example: num 0.5 with start range 1..3 and overload range 4..6
				// gives 2 and 5.
				float num = UnityEngine.Random.Range(0f, 1f);
				float flickerStartDelay = Mathf.Lerp(this.flickerStartDelay.min, this.flickerStartDelay.max, num);
				float delayBeforeOverload = Mathf.Lerp(this.delayBeforeOverload.min, this.delayBeforeOverload.max, num);
				lampOverloadEffect.DoEffect(componentInChildren, this.spawnAtStart, flickerStartDelay, flickerOffset, this.flickerRate, this.lampFlickerEmissionRange, delayBeforeOverload, this.spawnAtRisingStart, this.risingOverloadDuration, this.sinkingOverloadDuration, this.overloadEmissionRange, this.spawnAtPeakOverload);
			}
		}
	}

	/// <summary>
	/// Drawing happens only when selected is true. OnDrawGizmos passes false, so nothing is drawn
	/// for unselected objects. The gizmo matrix places the sphere at the local origin and scales it
	/// with the transform.
	/// </summary>
	private void DrawGizmo(bool selected)
	{
		Color color = new Color(0f, 0.7f, 1f, 0.15f);
		if (selected)
		{
			Gizmos.color = color;
			Gizmos.matrix = base.transform.localToWorldMatrix;
			Gizmos.DrawSphere(Vector3.zero, this.effectRadius);
			color.a = 0.5f;
			Gizmos.DrawWireSphere(Vector3.zero, this.effectRadius);
			Gizmos.color = color;
		}
	}

	private void OnDrawGizmos()
	{
		this.DrawGizmo(false);
	}

	private void OnDrawGizmosSelected()
	{
		this.DrawGizmo(true);
	}
}
