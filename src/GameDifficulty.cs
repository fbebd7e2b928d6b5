/// <summary>
/// Easy, Medium and Hard at zero to two, then Custom at three.
/// </summary>
public enum GameDifficulty
{
    Easy,
    Medium,
    Hard,
    Custom

}
