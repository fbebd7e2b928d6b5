/*
 * Spawns floating clue words over a world point: while enabled, the object stays anchored to where
 * cluePos appears on screen, and each Update releases one word until spawnLimit is reached. Words
 * either drift outward (linear mode) or orbit the anchor (radial mode). RightClue runs alongside
 * on its own timer: it switches the orbiting words to gravity after half a second and places one
 * final word after 1.5 seconds. OnEnable resets all counters and the list of orbiting words, so
 * re-enabling the object replays the whole sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiClueTextSpawner : MonoBehaviour {

	public GameObject textPrefab;
	public GameObject textPrefab2;
	public GameObject textFinalPrefab;
	public float spawnDelay = 0.1f;
	public int spawnLimit = 3;
	private float elapsed;
	private int spawned;
	public string[] textPool;
	public string clueText = "Suspicious ?";
	public Vector3 cluePos = new Vector3();
	public bool linearVariation;
	public Vector2 offset2d = new Vector2();
	public bool offsetAtEnd;
	public bool multiText;
	public bool randomizeRightText;
	public bool rightClue;
	private float rightClueElapsed;
	private bool rightClueSpawned;
	private Vector2 anchoredPos;

	/// <summary>
	/// Holds only the radial words, so RightClue can reach them later; entries may already be
	/// destroyed, which is why they are null-checked there.
	/// </summary>
	private List<GameObject> clueObjs = new List<GameObject>();

	void OnEnable()
	{
		if (linearVariation)
		{
			spawnDelay = 0.5f;
			spawnLimit = 3;
		}

		spawned = 0;
		// A large start value makes the first enabled Update spawn at once instead of waiting
		// spawnDelay.
		elapsed = 999;
		rightClueElapsed = 0;
		rightClueSpawned = false;

		MouseAnchor();
		// Anchors are set first, so the mouse position read back below becomes an anchoredPosition
		// relative to the clue point.
		transform.position = Input.mousePosition;
		anchoredPos = GetComponent<RectTransform>().anchoredPosition;
		Vector2 offset = offset2d;
		if (offsetAtEnd){
			// With offsetAtEnd the vertical part of the offset is dropped here and MouseAnchor
			// adds a timed lift instead.
			offset.y = 0;
		}
		anchoredPos += offset;
		GetComponent<RectTransform>().anchoredPosition = anchoredPos;
		clueObjs = new List<GameObject>();
	}

	void Update () 
	{
		RightClue();

		// RightClue is called above this check, so the final word still appears after all regular
		// words have spawned.
		if (spawned >= spawnLimit)
		{
			return;
		}

		elapsed += Time.deltaTime;
		if (elapsed < spawnDelay)
		{
			return;
		}

		if (linearVariation)
		{
			SpawnLinear();
		}
		else
		{
			SpawnRadial();
		}
		elapsed = 0;
		spawned ++;
	}

	void LateUpdate(){
		MouseAnchor();
	}

	/// <summary>
	/// Runs every LateUpdate, so the anchor follows cluePos as the camera moves.
	/// </summary>
	void MouseAnchor(){
		Vector2 anchor = Camera.main.WorldToViewportPoint(cluePos);
		GetComponent<RectTransform>().anchorMin = anchor;
		GetComponent<RectTransform>().anchorMax = anchor;

		if (offsetAtEnd)
		{
			Vector2 ancpos = Vector2.zero;
			// Lift grows from 0 to 60 between 1 and 3 seconds of rightClueElapsed; at 2 seconds
			// the ratio is 0.5, SmoothStep keeps 0.5, giving 30 units.
			float yOff = Mathf.Clamp01((rightClueElapsed-1)/2);
			yOff = Mathf.SmoothStep(0,1,yOff);
			ancpos.y = 60 * yOff;

			GetComponent<RectTransform>().anchoredPosition = anchoredPos + ancpos;
		}
	}

	void SpawnLinear()
	{
		GameObject obj = (GameObject)Instantiate(textPrefab, transform.position, transform.rotation);
		obj.transform.SetParent(transform);
		obj.transform.localScale = textPrefab.transform.localScale;

		UiClueTextMove move = obj.GetComponent<UiClueTextMove>();
		Vector2 v = new Vector2();
		v.x = Random.Range(-0.7f, 0.7f);
		v.y = Random.Range(0.5f, 1.0f);
		move.speed = (Random.Range(40f, 80));
		move.direction = v.normalized;
		// textPool is indexed by the spawn count, so it needs at least spawnLimit entries.
		move.GetComponent<Text>().text = textPool[spawned];
		
	}

	void RightClue()
	{
		if (!rightClue)
		{
			return;
		}

		rightClueElapsed += Time.deltaTime;
		if (rightClueElapsed <= 0.5f)
		{
			return;
		}

		// Repeats every frame after 0.5 seconds, so words spawned after that point also get
		// gravity.
		foreach (GameObject go in clueObjs)
		{
			if (go != null)
			{
				go.GetComponent<UiClueTextRadial>().gravity = true;
			}
		}

		if (rightClueSpawned)
		{
			return;
		}

		if (rightClueElapsed < 1.5f)
		{
			return;
		}



		GameObject obj = (GameObject)Instantiate(textFinalPrefab, transform.position, transform.rotation);
		obj.transform.SetParent(transform);
		// Scale comes from textPrefab, not textFinalPrefab.
		obj.transform.localScale = textPrefab.transform.localScale;
		if (randomizeRightText)
		{
			obj.GetComponent<Text>().text = textPool[Random.Range(0, textPool.Length)];
		}
		else
		{
			obj.GetComponent<Text>().text = clueText;
		}
		rightClueSpawned = true;

	}

	void SpawnRadial()
	{
		GameObject obj = (GameObject)Instantiate(textPrefab2, transform.position, transform.rotation);
		obj.transform.SetParent(transform);
		float scaru = Random.Range(0.75f, 1.0f);
		obj.transform.localScale = textPrefab.transform.localScale * scaru;
		if (multiText)
		{
			obj.GetComponent<Text>().text = textPool[spawned];
		}
		else
		{
			obj.GetComponent<Text>().text = clueText;
		}
		clueObjs.Add(obj);

		UiClueTextRadial move = obj.GetComponent<UiClueTextRadial>();
		float ra = Random.Range(20f, 210f);
		move.radius = ra;
		float speedVal = Random.Range(0.5f, 3f);
		// Integer Range gives 0 to 99, so 49 of the 100 values reverse the direction.
		if (Random.Range(0, 100) > 50)
		{
			speedVal *= -1;
		}
		// Wider orbits turn more slowly: a radius of 105 multiplies speed by 0.65, and 210
		// multiplies it by 0.3.
		speedVal *= Mathf.Lerp(1, 0.3f, ra/210);
		move.speed = speedVal;
	}
}
