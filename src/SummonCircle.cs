using System.Collections;
using UnityEngine;

/// <summary>
/// The summoning circle's silhouette, made by PlayerController.IsPlacingSummonCircle(true) when the
/// journal's summon button is clicked. It follows the mouse over the level; the main fire key puts
/// the circle down there and starts the ritual. The right mouse button or Escape cancels placing
/// (PlayerController) until then.
/// </summary>
public class SummonCircleSilhoutte : MonoBehaviour
{
    private void Update()
    {
        Vector3 hit = Singleton<CameraController>.instance.GetMouseWorldHitPoint();

        if (hit != MyExtensions.NullVector)
        {
            transform.position = hit;
        }

        if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.MainFire)))
        {
            // The ritual can't be cancelled once the circle is down; the level circle takes it on
            // and this silhouette is removed with the placing state.
            Singleton<PlayerController>.instance.IsDoingSummoningRitual(true);
            Singleton<PlayerController>.instance.CanControl(false);
            Instantiate(Singleton<Prefabs>.instance.SummonCircleLevel, transform.position, Quaternion.identity);
            Singleton<PlayerController>.instance.IsPlacingSummonCircle(false);
        }
    }
}

/// <summary>
/// The summoning circle put down in the level. After the ritual the boss is summoned on the circle,
/// and the player gets control back once it has risen.
/// </summary>
public class SummonCircleRitual : MonoBehaviour
{
    public float ritualDuration = 3f;
    public float bossRiseDuration = 1f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(ritualDuration);

        Singleton<GameController>.instance.PlacedSummoningCircle(transform.position);

        yield return new WaitForSeconds(bossRiseDuration);

        Singleton<PlayerController>.instance.CanControl(true);
    }
}
