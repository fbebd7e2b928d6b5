/*
 * Action that applies a status effect to an enemy for a timed or bool-controlled period. On start
 * it fails if controlBool has a refType and is false. Otherwise it shows the prototype status
 * marker or triggers the animator's Interrupt, then plays triggerEvent. Each update ends the
 * action successfully when controlBool turns false or, with a positive timer, once elapsedTime
 * reaches timer, clearing controlBool in that case. OnStop hides the marker whenever prototype
 * actions are shown.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

#pragma warning disable 109

[Category("Prototype")]
public class StatusEffect : ActionTask
{
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<bool> controlBool;

    public BBParameter<GameObject> statusEffectPrefab;
    public MyEvent triggerEvent;
    public float timer;
    public bool animInterrupt;
    public int animState;
    public int animStateType;
    bool ongoing;

    EnemyPrototypeActions enemyActions;
    Animator animator;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animator = agent.GetComponent<Animator>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        // Without a refType, controlBool is ignored; with one and a false value, nothing starts.
        if (controlBool.refType != null && !controlBool.value)
        {
            EndAction(false);
            return;
        }

        // Showing the prototype marker replaces the animation interrupt, so at most one of the two
        // happens.
        if (showPrototypeActions.value)
            enemyActions.statusEffect.SetActive(true);
        else if (animator != null && animInterrupt)
            agent.GetComponent<Animator>().SetTrigger("Interrupt");

        if (triggerEvent != null)
            agent.GetComponent<MyEventController>().PlayEvent(triggerEvent);
    }

    protected override void OnUpdate()
    {
        if (controlBool.refType != null)
        {
            if (!controlBool.value)
            {
                if (showPrototypeActions.value)
                    enemyActions.statusEffect.SetActive(false);
                EndAction(true);
                return;
            }
        }

        // A timer of 0 or less disables the time limit; for example, timer 3 ends the action on
        // the first update where elapsedTime is 3 seconds or more.
        if (timer > 0 && elapsedTime >= timer)
        {
            if (showPrototypeActions.value)
                enemyActions.statusEffect.SetActive(false);

            // The bound variable is cleared so it reads false once the effect has timed out.
            if (controlBool.refType != null)
                controlBool.value = false;

            EndAction(true);
        }
    }

    protected override void OnStop()
    {
        if (showPrototypeActions.value)
            enemyActions.statusEffect.SetActive(false);
    }
}
