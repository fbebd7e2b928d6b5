/*
 * Shows a house story through ProceduralRoomGenerator while the player is inside this trigger or
 * any child trigger that forwards to it. A per-collider count lets overlapping triggers act as one
 * volume: the story is shown on the first entry and hidden when the last one is exited. ShowStory
 * is only called on procedurally generated levels, but the counts are kept on every level.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseStoryToggler : MonoBehaviour
{
    public HouseGenerationBoundType houseGenerationBoundTypes;

    /// <summary>
    /// Example: entering triggers A then B gives a count of 2 and one show call. Exiting A drops
    /// the count to 1 with no call. Exiting B reaches 0, hides the story and removes the entry.
    /// </summary>
    private Dictionary<Collider, int> colliderCounts = new Dictionary<Collider, int>();

    public void OnChildTriggerEnter(Collider coll)
    {
        OnTriggerEnter(coll);
    }
    public void OnChildTriggerExit(Collider coll)
    {
        OnTriggerExit(coll);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            if (!colliderCounts.ContainsKey(coll))
            {
                colliderCounts.Add(coll, 1);
            }
            else
            {
                colliderCounts[coll]++;
            }

            if (colliderCounts[coll] <= 1 && Singleton<GameController>.instance.isProcedurallyGeneratedLevel)
            {
                Singleton<ProceduralRoomGenerator>.instance.ShowStory(true, houseGenerationBoundTypes);
            }
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            if (!colliderCounts.ContainsKey(coll))
            {
                // An exit with no recorded entry is ignored, so the count never goes below zero.
                return;
            }

            colliderCounts[coll]--;

            if (colliderCounts[coll] <= 0)
            {
                if (Singleton<GameController>.instance.isProcedurallyGeneratedLevel)
                {
                    Singleton<ProceduralRoomGenerator>.instance.ShowStory(false, houseGenerationBoundTypes);
                }

                colliderCounts.Remove(coll);
            }
        }
    }
}
