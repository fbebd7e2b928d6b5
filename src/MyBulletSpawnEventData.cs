/*
 * Spawn event data asset that adds two flags: useBulletDirection and attachToJoint.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Events/Spawning/Bullet Event Data")]
public class MyBulletSpawnEventData : MySpawnEventData
{
    public bool useBulletDirection;
    public bool attachToJoint;
}
