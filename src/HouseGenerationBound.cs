using UnityEngine;
/// <summary>
/// Serializable so Unity shows and saves these fields in the Inspector.
/// </summary>
[System.Serializable]
public class HouseGenerationBound {
	public HouseGenerationBoundType houseGenerationBoundType;
	public Vector2 minRoomBounds;
	public Vector2 maxRoomBounds;
}
