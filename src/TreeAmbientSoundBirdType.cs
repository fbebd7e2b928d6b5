/// <summary>
/// Bird kind of a tree's ambient birds, paired with a prefab. The game names no member.
/// </summary>
public enum TreeAmbientSoundBirdType
{
}
