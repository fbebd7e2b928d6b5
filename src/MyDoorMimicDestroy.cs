/*
 * Asks the DoorMimicSpawner found through GetComponentInParentRecursive to destroy its mimic after
 * destroyDelay, then ends at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Door Mimic Destroy")]
[Category("Prototype/Enemy")]
public class MyDoorMimicDestroy : ActionTask
{
    public float destroyDelay;

    protected override void OnExecute()
    {
        DoorMimicSpawner mimicSpawner = agent.gameObject.GetComponentInParentRecursive<DoorMimicSpawner>();
        mimicSpawner.DestroyMimic(destroyDelay);
        EndAction();
    }
}
