/// <summary>
/// Zone kind of a TriggerMono; BlacklightClueHint is 0.
/// </summary>
public enum TriggerType
{
    BlacklightClueHint
}
