/*
 * Picks a starting point transform, either the fixed test index or a random one, and stores that
 * index so a matching player offset can be read afterwards. GetRandomStartingPoint therefore has
 * to run before GetPlayerOffsetFromStartingPoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProceduralVanStartingPoint : MonoBehaviour {

    public bool testMode;
    public int testModeIndex;

    public List<GameObject> startingPoints;
    public List<Vector3> playerOffsetFromStartingPoints;

    /// <summary>
    /// Starts at 0, so reading the offset before any pick returns the first entry.
    /// </summary>
    int currentIndexUsed;

    public Transform GetRandomStartingPoint()
    {
        if (testMode)
        {
            if (testModeIndex >= startingPoints.Count)
            {
                Debug.LogWarning("your test mode index is > the number of elements in the array");
            }
            currentIndexUsed = testModeIndex;

            return startingPoints[testModeIndex].transform;
        }
        else
        {
            // The int overload of Random.Range excludes the maximum, so with 3 points the index is
            // 0, 1 or 2.
            int randomIndex = Random.Range(0, startingPoints.Count);
            currentIndexUsed = randomIndex;
            return startingPoints[randomIndex].transform;
        }
    }

    public Vector3 GetPlayerOffsetFromStartingPoint()
    {
        // If the offset list is shorter than the point list, the missing indices get a zero offset
        // instead of throwing.
        if (currentIndexUsed >= playerOffsetFromStartingPoints.Count)
        {
            Debug.LogWarning("the player offset from starting points array needs to have same number of elements as the starting points array");
            return Vector3.zero;
        }
        return playerOffsetFromStartingPoints[currentIndexUsed];
    }


}
