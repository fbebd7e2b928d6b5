/*
 * Shows the footprint objects one at a time, one per interval, and stops after the last one;
 * disabling hides them all and rewinds the count.
 */
using UnityEngine;

public class KsFootprints : MonoBehaviour
{
    public GameObject[] footprints;
    public float interval = 0.35f;
    int footprintCur;
    private float timeLapsed;

	void Start () 
    {
	
	}

    void OnDisable()
    {
        Init();
    }

    void Init()
    {
        footprintCur = 0;
        // Starting at interval makes the first footprint appear on the first frame with time
        // passing.
        timeLapsed = interval;

        foreach (GameObject fp in footprints)
            fp.SetActive(false);
    }

	void Update () 
    {
        if (footprintCur >= footprints.Length)
            return;

        timeLapsed += Time.deltaTime;
        if (timeLapsed > interval)
        {
            // Subtracting rather than zeroing carries leftover time forward: with interval 0.35
            // and 0.40 elapsed, 0.05 is carried. Still, at most one footprint appears per frame.
            timeLapsed -= interval;

            footprints[footprintCur].SetActive(true);
            footprintCur++;
        }
	}
}
