/*
 * Moves and rotates this object toward serialized targets, or back to the pose captured in Awake,
 * in coroutines that advance once per physics step. Animate starts one coroutine for each enabled
 * channel, and the two run independently. Each step lerps from the current value toward the target
 * by a fraction taken from a curve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransformObject : MonoBehaviour
{
	[SerializeField] bool processPosition = false;
	[SerializeField] AnimationCurve curve = null;
	[SerializeField] Space space;
	[SerializeField] Vector3 position;

	[SerializeField] bool processEulerAngles = false;
	[SerializeField] Space eulerSpace;
	[SerializeField] float eulerAnglesDuration;
	[SerializeField] AnimationCurve eulerCurve = null;
	[SerializeField] Vector3 eulerAngles;

	Transform myTransform;
	Vector3 startPosition;
	Vector3 startEulerAngles;
	Coroutine coroutine;
	Coroutine eulerCoroutine;


	/// <summary>
	/// The start pose is captured once, in the frame chosen by space for both position and
	/// rotation, and Animate(false) returns to it.
	/// </summary>
	void Awake()
	{
		this.myTransform = this.transform;
		this.startPosition = this.space == Space.Self ? this.transform.localPosition : this.transform.position;
		this.startEulerAngles = this.space == Space.Self ? this.transform.localEulerAngles : this.transform.eulerAngles;
	}

	/// <summary>
	/// Each call starts new coroutines without stopping those already running, and only the latest
	/// handles are kept for Stop.
	/// </summary>
	public void Animate(bool forwards = true)
	{
		if (processPosition)
		{
			this.coroutine = StartCoroutine(ProcessCo(forwards));
		}

		if (processEulerAngles)
		{
			this.eulerCoroutine = StartCoroutine(ProcessEulerAnglesCo(forwards));
		}
	}


	public void Pause()
	{

	}


	public void Stop()
	{
		if (coroutine != null)
		{
			StopCoroutine(this.coroutine);
		}

		if (eulerCoroutine != null)
		{
			StopCoroutine(this.eulerCoroutine);
		}
	}


	IEnumerator ProcessCo(bool forwards)
	{
		var elapsedTime = 0f;

		// global
		if (this.space == Space.World)
		{
			var targetPosition = !forwards ? this.startPosition : this.position;

			// Unity's Vector3 inequality is approximate, so the loop ends once the position is
			// within a tiny tolerance of the target.
			while (this.myTransform.position != targetPosition)
			{
				// The fraction applies to the remaining gap: a curve value of 0.5 halves it on
				// each step. The curve is sampled in elapsed seconds, not in normalized time.
				this.myTransform.position = Vector3.Lerp(this.myTransform.position, targetPosition, this.curve.Evaluate(elapsedTime));

				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
		// local
		else
		{
			var targetPosition = !forwards ? this.startPosition : this.position;

			while (this.myTransform.localPosition != targetPosition)
			{
				this.myTransform.localPosition = Vector3.Lerp(this.myTransform.localPosition, targetPosition, this.curve.Evaluate(elapsedTime));

				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
	}


	IEnumerator ProcessEulerAnglesCo(bool forwards)
	{
		var elapsedTime = 0f;

		// global
		if (this.space == Space.World)
		{
			var targetEulerAngles = !forwards ? startEulerAngles : this.eulerAngles;
			targetEulerAngles = new Vector3(Mathf.Repeat(targetEulerAngles.x, 360f), Mathf.Repeat(targetEulerAngles.y, 360f), Mathf.Repeat(targetEulerAngles.z, 360f));

			// Euler angles are normalized to 0..360 on read, so the target is wrapped into the
			// same range before it is compared.
			while (this.myTransform.eulerAngles != targetEulerAngles)
			{
				this.myTransform.eulerAngles = Vector3.Lerp(this.myTransform.eulerAngles, targetEulerAngles, this.eulerCurve.Evaluate(elapsedTime));

				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
		// local
		else
		{
			var targetEulerAngles = !forwards ? startEulerAngles : this.eulerAngles;

			// This branch runs for a fixed duration rather than until arrival. With 1 s and a 0.02
			// s fixed step, about 50 steps run, sampling the curve from 0 to 0.98.
			while (elapsedTime < this.eulerAnglesDuration)
			{
				this.myTransform.localEulerAngles = Vector3.Lerp(this.myTransform.localEulerAngles, targetEulerAngles, this.eulerCurve.Evaluate(elapsedTime / this.eulerAnglesDuration));

				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
