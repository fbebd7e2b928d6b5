/// <summary>
/// Where an equipped item hangs on the player; LeftHand is 0.
/// </summary>
public enum TorsoPosition
{
    LeftHand,
    RightHand,
    Head,
    Chest,
    Feet
}
