/*
 * Kills every enemy that Spawner.AllSpawnerOwners records under this agent's transform by dealing
 * 9999999 damage, then drops those entries and ends.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using System.Linq;

[Category("Prototype/Enemy")]
[Name("Destroy Spawner Minions")]
public class MyDestroySpawnerMinions : ActionTask
{
    protected override void OnExecute()
    {
        // ToList copies the matches, so the loop walks a fixed list.
        var owner = Spawner.AllSpawnerOwners.Where(x => x.trans == agent.transform).ToList();
        foreach (var o in owner)
        {
            if (o != null && o.enemy != null)
            {
                o.enemy.TakeDamage(9999999f, 0, new UnityEngine.RaycastHit(), UnityEngine.Vector3.zero, false, true);
            }
        }

        Spawner.AllSpawnerOwners.RemoveAll(x => x.trans == agent.transform);
        EndAction();
    }
}
