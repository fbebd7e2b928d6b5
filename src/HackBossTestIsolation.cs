/*
 * Once a mission has started, pushes the inspector's boss stats, weakness stats and decipher flags
 * every half second. They go into the journal tree, the game controller and the player stats, so
 * edits to these fields take effect in play within half a second.
 */
using UnityEngine;

public class HackBossTestIsolation : MonoBehaviour {

    public BossEnemyStats bossEnemyStats;
    public BossWeaknessStats weaknessLevel1Stats;
    public BossWeaknessStats weaknessLevel2Stats;
    public bool decipherWrongIdentity;
    public bool decipherRightIdentity;
    public bool decipherWrongWeakness1;
    public bool decipherRightWeakness1;
    public bool decipherWrongWeakness2;
    public bool decipherRightWeakness2;
    
    private float updateTimer;

    private void Update() {
        if(!Singleton<GameController>.instance.hasStartedMission) {
            return;
        }
        if(updateTimer < Time.time) {
            // This throttle keeps the three updates from running every frame.
            updateTimer = Time.time + 0.5f;
            Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HackDecipherWeaknesses(decipherWrongIdentity, decipherRightIdentity, decipherWrongWeakness1, decipherRightWeakness1, decipherWrongWeakness2, decipherRightWeakness2);
            Singleton<GameController>.instance.HackSetCurrentEnemyBossStats(bossEnemyStats, weaknessLevel1Stats, weaknessLevel2Stats);
            Singleton<PlayerStats>.instance.HackUpdateStats();
        }
    }
}
