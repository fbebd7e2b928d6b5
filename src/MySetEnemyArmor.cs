/*
 * Applies armor settings to the agent's Enemy. On execute it sets the damage reduction and swaps
 * the SurfaceInfoStats on the Enemy's SurfaceInfo, then ends at once.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Prototype")]
[Name("Set Enemy Armor")]
public class MySetEnemyArmor : ActionTask
{

    public BBParameter<float> armorDamageReduction;
    public BBParameter<SurfaceInfoStats> surfaceInfoStats;

    private Enemy enemy;

    protected override string OnInit()
    {
        // Looked up among children, so the Enemy may sit below the agent object.
        enemy = agent.GetComponentInChildren<Enemy>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        enemy.SetArmorReduction(armorDamageReduction.value);
        enemy.GetComponent<SurfaceInfo>().surfaceInfoStats = surfaceInfoStats.value;

        EndAction();
    }
}
