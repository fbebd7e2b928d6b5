using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// General helpers and extension methods shared by the whole game: delayed calls, list picks,
/// component lookups through a hierarchy, transform resets, UI alpha and fades, and the save file
/// encryption. Game-specific lookups that follow the self/parents/children search order sit here
/// too, next to the ones in GameExtensions.
/// </summary>
public static class MyExtensions
{
	/// <summary>
	/// Sentinel for "no position", e.g. a mouse ray that hit nothing. Compare against it rather
	/// than against Vector3.zero, which is a valid world position.
	/// </summary>
	public static readonly Vector3 NullVector = new Vector3(float.MinValue, float.MinValue, float.MinValue);

	#region Time and coroutines

	/// <summary>
	/// Runs action after delay seconds of scaled time, as a coroutine on this MonoBehaviour. A delay
	/// of zero still waits for the next frame. The call is dropped if the MonoBehaviour is disabled
	/// or destroyed before it runs, so callers that must outlive an object run it on a controller
	/// that stays (GameController, LoadingScreenController).
	/// </summary>
	public static Coroutine ExecuteAfter(this MonoBehaviour monoBehaviour, float delay, Action action)
	{
		return monoBehaviour.StartCoroutine(ExecuteAfterCo(delay, action));
	}

	private static IEnumerator ExecuteAfterCo(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	/// <summary>
	/// Waits seconds of real time, so it keeps running while timeScale is zero (e.g. in the journal).
	/// Meant for StartCoroutine.
	/// </summary>
	public static IEnumerator WaitForRealTime(float seconds)
	{
		yield return new WaitForSecondsRealtime(seconds);
	}

	/// <summary>
	/// The step per fixed update that covers amount in duration seconds. For example, amount 1
	/// over 0.5 s with a fixed step of 0.02 s gives 0.04. A duration of zero or less covers it in
	/// one step.
	/// </summary>
	public static float GetSpeedBasedOnFixedUpdate(float amount, float duration)
	{
		if (duration <= 0f)
		{
			return amount;
		}
		return amount * Time.fixedDeltaTime / duration;
	}

	#endregion

	#region Paths

	/// <summary>
	/// Offsets each path point sideways (along its transform's right) by a sine of the distance
	/// travelled along the path: amplitude is the offset at the peak, frequency the waves per
	/// unit of distance. The transforms are temporary markers and are destroyed here.
	/// </summary>
	public static List<Vector3> MakeSinCurveAlongPath(List<Transform> path, float amplitude, float frequency)
	{
		List<Vector3> points = new List<Vector3>();
		float distance = 0f;
		for (int i = 0; i < path.Count; i++)
		{
			if (i > 0)
			{
				distance += Vector3.Distance(path[i - 1].position, path[i].position);
			}
			float offset = Mathf.Sin(distance * frequency * 2f * Mathf.PI) * amplitude;
			points.Add(path[i].position + path[i].right * offset);
		}

		foreach (Transform t in path)
		{
			UnityEngine.Object.Destroy(t.gameObject);
		}
		return points;
	}

	/// <summary>
	/// A smooth curve through the points (Catmull-Rom): every point is kept and each segment between
	/// two points gets smoothness sub-points, so 3 turns n points into 3(n-1)+1. Fewer than three
	/// points are returned as they are.
	/// </summary>
	public static Vector3[] MakeSmoothCurve(this Vector3[] points, float smoothness)
	{
		if (points == null || points.Length < 3)
		{
			return points == null ? new Vector3[0] : (Vector3[])points.Clone();
		}
		int steps = Mathf.Max(1, Mathf.RoundToInt(smoothness));
		List<Vector3> curve = new List<Vector3>();
		for (int i = 0; i < points.Length - 1; i++)
		{
			Vector3 p0 = points[Mathf.Max(i - 1, 0)];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = points[Mathf.Min(i + 2, points.Length - 1)];
			for (int s = 0; s < steps; s++)
			{
				float t = (float)s / steps;
				float t2 = t * t;
				float t3 = t2 * t;
				curve.Add(0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
			}
		}
		curve.Add(points[points.Length - 1]);
		return curve.ToArray();
	}

	#endregion

	#region Lists

	/// <summary>
	/// A random element, or the default (null for classes) when the list is empty.
	/// </summary>
	public static T RandomElement<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Takes a random element out of the list and returns it; the default (null for classes) when
	/// the list is empty.
	/// </summary>
	public static T RandomElementAndRemove<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		int index = UnityEngine.Random.Range(0, list.Count);
		T element = list[index];
		list.RemoveAt(index);
		return element;
	}

	/// <summary>
	/// The first element, or the default (null for classes) when there is none.
	/// </summary>
	public static T FirstOrNull<T>(this IEnumerable<T> source)
	{
		return source.FirstOrNull(x => true);
	}

	/// <summary>
	/// The first element that matches, or the default (null for classes) when none does.
	/// </summary>
	public static T FirstOrNull<T>(this IEnumerable<T> source, Func<T, bool> predicate)
	{
		if (source == null)
		{
			return default(T);
		}
		foreach (T item in source)
		{
			if (predicate(item))
			{
				return item;
			}
		}
		return default(T);
	}

	/// <summary>
	/// Moves the element at index to the front, keeping the order of the others. An index outside
	/// the list (e.g. -1 from FindIndex) leaves it unchanged.
	/// </summary>
	public static void MoveItemAtIndexToFront<T>(this List<T> list, int index)
	{
		if (index <= 0 || index >= list.Count)
		{
			return;
		}
		T item = list[index];
		list.RemoveAt(index);
		list.Insert(0, item);
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates, with UnityEngine.Random so a seed repeats it).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	#endregion

	#region Components

	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Checks this object and then each parent up to the root, and returns the first T found.
	/// Unlike GetComponentInParent it also finds components on inactive objects, e.g. a house
	/// that is still being generated; with includeInactive false those are skipped.
	/// </summary>
	public static T GetComponentInParentRecursive<T>(this GameObject go, bool includeInactive = true) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				continue;
			}
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Every T on this object and all of its children, inactive ones included.
	/// </summary>
	public static List<T> GetAllComponents<T>(this GameObject go) where T : Component
	{
		return new List<T>(go.GetComponentsInChildren<T>(true));
	}

	/// <summary>
	/// Every T on this object and its children; inactive children only with includeInactive.
	/// </summary>
	public static T[] GetAllComponents<T>(this GameObject go, bool includeInactive) where T : Component
	{
		return go.GetComponentsInChildren<T>(includeInactive);
	}

	/// <summary>
	/// Every T in the children (inactive ones included), leaving out the ones on this object.
	/// </summary>
	public static List<T> GetComponentsInChildrenWithoutSelf<T>(this GameObject go) where T : Component
	{
		List<T> components = new List<T>();
		foreach (T component in go.GetComponentsInChildren<T>(true))
		{
			if (component.gameObject != go)
			{
				components.Add(component);
			}
		}
		return components;
	}

	/// <summary>
	/// Looks on this object and its children first (inactive ones included), then up the parents.
	/// </summary>
	public static T GetComponentInChildrenOrParents<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponentInChildren<T>(true);
		if (component == null)
		{
			component = go.GetComponentInParentRecursive<T>(true);
		}
		return component;
	}

	/// <summary>
	/// Finds a T anywhere around this object: on itself, then its children, then its parents.
	/// </summary>
	public static T FindComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.GetComponentInChildrenOrParents<T>();
		}
		return component;
	}

	public static void DestroyComponent<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
	}

	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// The same search order as GameExtensions.GetClueMono: self, then ancestors, then children
	/// including inactive ones.
	/// </summary>
	private static T FindInHierarchy<T>(GameObject go) where T : Component
	{
		T component = go.GetComponentInParentRecursive<T>();
		if (component == null)
		{
			component = go.GetComponentInChildren<T>(true);
		}
		return component;
	}

	/// <summary>
	/// The Enemy a hit collider belongs to: colliders sit on bones and child objects of the enemy.
	/// </summary>
	public static Enemy GetEnemyComponent(this GameObject go)
	{
		return FindInHierarchy<Enemy>(go);
	}

	public static ProceduralFurniture GetProceduralFurniture(this GameObject go)
	{
		return FindInHierarchy<ProceduralFurniture>(go);
	}

	/// <summary>
	/// The surface stats of the SurfaceInfo on this object or its hierarchy; surfaces without one
	/// use the default surface.
	/// </summary>
	public static SurfaceInfoStats GetSurfaceInfoStats(this GameObject go)
	{
		SurfaceInfo surfaceInfo = FindInHierarchy<SurfaceInfo>(go);
		if (surfaceInfo != null && surfaceInfo.surfaceInfoStats != null)
		{
			return surfaceInfo.surfaceInfoStats;
		}
		return ConfigData.surfaceInfoConfig != null ? ConfigData.surfaceInfoConfig.GetDefaultSurfaceInfoStats() : null;
	}

	/// <summary>
	/// The event data of this surface for surfaceInfoEvent; a surface without that event falls
	/// back to the default surface's.
	/// </summary>
	public static SurfaceInfoEventData GetSurfaceInfoEventData(this GameObject go, SurfaceInfoEvents surfaceInfoEvent)
	{
		SurfaceInfoStats stats = go.GetSurfaceInfoStats();
		SurfaceInfoEventData eventData = null;
		if (stats != null && stats.eventData != null)
		{
			eventData = stats.eventData.FindSurfaceInfoEventData(surfaceInfoEvent);
		}
		if (eventData == null && ConfigData.surfaceInfoConfig != null)
		{
			SurfaceInfoStats defaultStats = ConfigData.surfaceInfoConfig.GetDefaultSurfaceInfoStats();
			if (defaultStats != null && defaultStats != stats && defaultStats.eventData != null)
			{
				eventData = defaultStats.eventData.FindSurfaceInfoEventData(surfaceInfoEvent);
			}
		}
		return eventData;
	}

	#endregion

	#region Transforms

	/// <summary>
	/// Depth-first search of all descendants (inactive ones included) for the first one with this
	/// exact name; null when there is none. Unlike Transform.Find it takes a name, not a path.
	/// </summary>
	public static Transform FindByName(this Transform transform, string name)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = child.FindByName(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first descendant (depth first, inactive ones included) with this tag, or null. The
	/// transform itself is not checked.
	/// </summary>
	public static GameObject FindWithTag(this Transform transform, string tag)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.CompareTag(tag))
			{
				return child.gameObject;
			}
			GameObject found = child.FindWithTag(tag);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Resets the local rotation and scale, and the local position too unless includePosition is
	/// false (which keeps the offset the object already has under its parent).
	/// </summary>
	public static void ZeroOut(this Transform transform, bool includePosition = true)
	{
		if (includePosition)
		{
			transform.localPosition = Vector3.zero;
		}
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Turns only around the vertical axis to face target, as seen from above.
	/// </summary>
	public static void LookAt2D(this Transform transform, Vector3 target)
	{
		Vector3 direction = target - transform.position;
		direction.y = 0f;
		if (direction.sqrMagnitude < 0.000001f)
		{
			return;
		}
		transform.rotation = Quaternion.LookRotation(direction);
	}

	/// <summary>
	/// The nearest ancestor with this name, or null. The transform itself is not checked.
	/// </summary>
	public static Transform HasParentWithName(this Transform transform, string name)
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t.name == name)
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the world position toward target by at most maxDistanceDelta, without overshooting.
	/// </summary>
	public static void MoveTowards(this Transform transform, Vector3 target, float maxDistanceDelta)
	{
		transform.position = Vector3.MoveTowards(transform.position, target, maxDistanceDelta);
	}

	public static void SetActive(this Transform transform, bool state)
	{
		transform.gameObject.SetActive(state);
	}

	/// <summary>
	/// True when every axis differs by no more than tolerance.
	/// </summary>
	public static bool ApproximatelyEquals(this Vector3 a, Vector3 b, float tolerance)
	{
		return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance && Mathf.Abs(a.z - b.z) <= tolerance;
	}

	#endregion

	#region Audio and UI

	/// <summary>
	/// Fades the volume from "from" to "to" over duration seconds of real time, then calls
	/// onComplete. The fade runs on the SoundController, so stop it there with the returned
	/// coroutine. It ends early if the source is destroyed.
	/// </summary>
	public static Coroutine Fade(this AudioSource audioSource, float duration, float from, float to, Action onComplete = null)
	{
		return Singleton<SoundController>.instance.StartCoroutine(FadeAudioCo(audioSource, duration, from, to, onComplete));
	}

	private static IEnumerator FadeAudioCo(AudioSource audioSource, float duration, float from, float to, Action onComplete)
	{
		float elapsed = 0f;
		while (elapsed < duration)
		{
			if (audioSource == null)
			{
				yield break;
			}
			audioSource.volume = Mathf.Lerp(from, to, elapsed / duration);
			elapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		if (audioSource == null)
		{
			yield break;
		}
		audioSource.volume = to;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Fades the alpha from "from" to "to" over duration seconds of real time. The fade runs on the
	/// LoadingScreenController, so it keeps going while the faded object's own scripts are off.
	/// </summary>
	public static Coroutine Fade(this CanvasGroup canvasGroup, float from, float to, float duration)
	{
		return Singleton<LoadingScreenController>.instance.StartCoroutine(FadeCanvasGroupCo(canvasGroup, from, to, duration));
	}

	private static IEnumerator FadeCanvasGroupCo(CanvasGroup canvasGroup, float from, float to, float duration)
	{
		float elapsed = 0f;
		while (elapsed < duration)
		{
			if (canvasGroup == null)
			{
				yield break;
			}
			canvasGroup.alpha = Mathf.Lerp(from, to, elapsed / duration);
			elapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		if (canvasGroup != null)
		{
			canvasGroup.alpha = to;
		}
	}

	/// <summary>
	/// Grows the object by a fifth and back over a fifth of a second, run on the given behaviour, to draw
	/// the eye to a number or icon that just changed.
	/// </summary>
	public static Coroutine PulseIcon(this MonoBehaviour monoBehaviour, GameObject go)
	{
		return monoBehaviour.StartCoroutine(PulseIconCo(go.transform));
	}

	private static IEnumerator PulseIconCo(Transform target)
	{
		Vector3 startScale = target.localScale;
		Vector3 pulseScale = startScale * 1.2f;
		float duration = 0.1f;
		for (float elapsed = 0f; elapsed < duration && target != null; elapsed += Time.deltaTime)
		{
			target.localScale = Vector3.Lerp(startScale, pulseScale, elapsed / duration);
			yield return null;
		}
		for (float elapsed = 0f; elapsed < duration && target != null; elapsed += Time.deltaTime)
		{
			target.localScale = Vector3.Lerp(pulseScale, startScale, elapsed / duration);
			yield return null;
		}
		if (target != null)
		{
			target.localScale = startScale;
		}
	}

	public static void SetText(this Text text, string value)
	{
		text.text = value;
	}

	public static void SetAlpha(this Text text, float alpha)
	{
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}

	public static void SetAlpha(this Image image, float alpha)
	{
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}

	/// <summary>
	/// Adds amount to the alpha, kept between 0 and 1.
	/// </summary>
	public static void AddToAlpha(this Text text, float amount)
	{
		Color color = text.color;
		color.a = Mathf.Clamp01(color.a + amount);
		text.color = color;
	}

	public static void AddEvent(this Button button, UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	#endregion

	#region Strings and save files

	/// <summary>
	/// The string with its first letter upper case; the rest is left as it is.
	/// </summary>
	public static string ToUppercaseFirst(this string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	/// <summary>
	/// Encrypts text for the save file with AES, the key derived from key. The result is Base64 of
	/// a fresh random IV followed by the cipher text; Decrypt with the same key reverses it.
	/// </summary>
	public static string Encrypt(string text, string key)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = DeriveKey(key);
			aes.GenerateIV();
			using (MemoryStream stream = new MemoryStream())
			{
				stream.Write(aes.IV, 0, aes.IV.Length);
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				using (CryptoStream cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(text);
					cryptoStream.Write(plain, 0, plain.Length);
					cryptoStream.FlushFinalBlock();
				}
				return Convert.ToBase64String(stream.ToArray());
			}
		}
	}

	/// <summary>
	/// Reverses Encrypt. Text that was not encrypted with this key throws a CryptographicException
	/// (or a FormatException when it is not Base64).
	/// </summary>
	public static string Decrypt(string text, string key)
	{
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create())
		{
			aes.Key = DeriveKey(key);
			byte[] iv = new byte[aes.BlockSize / 8];
			if (data.Length < iv.Length)
			{
				throw new CryptographicException("Save data is too short to be encrypted data.");
			}
			Array.Copy(data, iv, iv.Length);
			aes.IV = iv;
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
				return Encoding.UTF8.GetString(plain);
			}
		}
	}

	private static byte[] DeriveKey(string key)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
		}
	}

	#endregion
}
