/// <summary>
/// Holds the integer Id of a locked-door key, set when the key is constructed.
/// </summary>
public class LockedDoorKey
{
    public int Id;

    public LockedDoorKey(int id)
    {
        Id = id;
    }
}
