using UnityEngine;

/// <summary>
/// A spot in a room where evidence can appear. A point with a thought name or a brain kind holds
/// that named evidence; a point with neither is a plain spot the clue setup may use.
/// </summary>
public class EvidenceObjectSpawnPoint : MonoBehaviour
{
	public ThoughtEvidenceName thoughtEvidenceName;

	public BrainEvidenceType brainEvidenceType;
}
