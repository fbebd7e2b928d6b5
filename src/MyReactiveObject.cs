using UnityEngine;

/// <summary>
/// Marks an object that reacts to hits and impacts; breakable objects require it.
/// </summary>
public class MyReactiveObject : MonoBehaviour
{
}
