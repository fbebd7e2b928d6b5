using UnityEngine;

/// <summary>
/// Marks a part of a layout that only the tutorial uses: it is turned on in a tutorial game and
/// destroyed in any other.
/// </summary>
public class NewTutorialSpecificAsset : MonoBehaviour
{
}
