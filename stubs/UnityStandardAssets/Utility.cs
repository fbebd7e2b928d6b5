// Stand-in for Standard Assets' UnityStandardAssets.Utility (ParticleSystemDestroyer, TimedObjectDestructor): once enabled, they destroy their object after a while.
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	// Destroys its object a random time between minDuration and maxDuration seconds after it is enabled.
	public class ParticleSystemDestroyer : MonoBehaviour
	{
		public float minDuration = 8f;
		public float maxDuration = 10f;

		void OnEnable()
		{
			StartCoroutine(DestroyCo());
		}

		IEnumerator DestroyCo()
		{
			yield return new WaitForSeconds(Random.Range(minDuration, maxDuration));
			Destroy(gameObject);
		}
	}

	// Destroys its object timeOut seconds after it is enabled.
	public class TimedObjectDestructor : MonoBehaviour
	{
		public float timeOut = 1f;
		public bool detachChildren;

		void OnEnable()
		{
			Invoke("DestroyNow", timeOut);
		}

		void DestroyNow()
		{
			if (detachChildren)
				transform.DetachChildren();
			Destroy(gameObject);
		}
	}
}
