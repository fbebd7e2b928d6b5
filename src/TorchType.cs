/// <summary>
/// Kind of torch. The game names no member.
/// </summary>
public enum TorchType
{
}
