using UnityEngine;

/// <summary>
/// Art test: while enabled, shakes the listed furniture for duration seconds around where it
/// stood, then puts it back and turns itself off.
/// </summary>
public class KsFurnitureShake : MonoBehaviour
{
	public Transform[] furniture = new Transform[0];
	public float duration = 1f;
	public float strength = 0.05f;

	private Vector3[] startPositions;
	private float timer;

	private void OnEnable()
	{
		startPositions = new Vector3[furniture.Length];
		for (int i = 0; i < furniture.Length; i++)
		{
			if (furniture[i] != null)
			{
				startPositions[i] = furniture[i].localPosition;
			}
		}
		timer = duration;
	}

	private void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			enabled = false;
			return;
		}
		for (int i = 0; i < furniture.Length; i++)
		{
			if (furniture[i] != null)
			{
				furniture[i].localPosition = startPositions[i] + UnityEngine.Random.insideUnitSphere * strength;
			}
		}
	}

	private void OnDisable()
	{
		if (startPositions == null)
		{
			return;
		}
		for (int i = 0; i < furniture.Length && i < startPositions.Length; i++)
		{
			if (furniture[i] != null)
			{
				furniture[i].localPosition = startPositions[i];
			}
		}
	}
}
