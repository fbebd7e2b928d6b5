/*
 * Creates or removes an attached trap spawner for an enemy attack. Enable instantiates the prefab
 * and parents it to the child transform named by trapSpawnerAttacher. It then resets the spawner's
 * local transform and passes all damage, timing and slow settings to Setup. Disable destroys the
 * spawner, and both branches end the action immediately.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Prototype/Attacks")]
[Name("Attack Trap Spawner")]
public class MyToggleTrapSpawner : ActionTask
{
    /// <summary>
    /// Static, so every task instance shares it. Disable destroys whichever spawner was most
    /// recently enabled by any instance, and a second Enable replaces the reference.
    /// </summary>
    public static TrapSpawner activeTrapSpawner;

    public enum ToggleType
    {
        Enable, Disable
    }

    public BBParameter<float> spawnInterval = 0.0f;
    public BBParameter<float> duration = 0.5f;
    public BBParameter<bool> undodgable;
    public BBParameter<MeleeAttackPlayerFeedbackType> playerFeedbackType;
    public BBParameter<ToggleType> toggleType;
    public BBParameter<TrapSpawnerDamageType> damageType;
    public BBParameter<string> trapSpawnerAttacher;
    public BBParameter<float> delayBeforeDamage = 0.0f;
    public BBParameter<float> damage = 0.0f;
    public BBParameter<float> damageInterval = 0.0f;
    public BBParameter<float> slowPercentage = 0.0f;
    public BBParameter<float> dodgeSpeedSlowPercentage = 0.0f;
    public BBParameter<TrapSpawner> trapSpawnerPrefab;
    public BBParameter<MyEvent> impactEvent;

    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        if(toggleType.value == ToggleType.Enable)
        {
            activeTrapSpawner = GameObject.Instantiate(trapSpawnerPrefab.value).GetComponent<TrapSpawner>();
            // Looked up by name among the agent's descendants; the spawner then moves with that
            // transform as its child.
            Transform attacher = agent.transform.FindByName(trapSpawnerAttacher.value);

            activeTrapSpawner.transform.SetParent(attacher);
            activeTrapSpawner.transform.ZeroOut(false);

            activeTrapSpawner.Setup(agent.transform, undodgable.value, playerFeedbackType.value, damageType.value, spawnInterval.value, duration.value, damage.value, damageInterval.value, delayBeforeDamage.value, slowPercentage.value, dodgeSpeedSlowPercentage.value, impactEvent.value);
        }
        else if(toggleType.value == ToggleType.Disable)
        {
            GameObject.Destroy(activeTrapSpawner.gameObject);
        }

        EndAction();
    }
}
