using UnityEngine;

/// <summary>
/// Marks a bedroom; its EnemySpawnBounds are calculated once the house is generated.
/// </summary>
[RequireComponent(typeof(EnemySpawnBounds))]
public class Bedroom : MonoBehaviour
{
}
