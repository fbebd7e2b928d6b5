/*
 * Condition that compares how long ago the agent's Enemy last took damage with checkTime, using
 * the chosen comparison. OnInit subscribes to the Enemy's OnDamage event, which stamps the hit
 * time that OnCheck reads.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Check Last Hit Time")]
[Category("Enemy")]
public class MyCheckEnemyLastHitTime : ConditionTask<Transform>
{
    public CompareMethod checkType = CompareMethod.LessThan;
    public BBParameter<float> checkTime;
    [SliderField(0, 0.1f)]
    public float floatingPoint = 0.05f;

    Enemy enemy;
    float lastDamageTime;

    float GetLastHitElapsedTime()
    {
        // Before any hit lastDamageTime is 0, so this equals Time.time itself; a hit at 12.0
        // checked at 13.5 gives 1.5.
        return Time.time - lastDamageTime;
    }

    protected override string OnInit()
    {
        enemy = agent.GetComponentInChildren<Enemy>();
        enemy.OnDamage += OnDamage;
        return base.OnInit();
    }

    protected override string info
    {
        get
        {
            return "Last Hit Time" + OperationTools.GetCompareString(checkType) + checkTime + (lastDamageTime == 0 ? string.Empty : string.Format(" (elapsed: {0}", GetLastHitElapsedTime()));
        }
    }

    protected override bool OnCheck()
    {
        return OperationTools.Compare(GetLastHitElapsedTime(), checkTime.value, checkType, floatingPoint);
    }

    void OnDamage()
    {
        lastDamageTime = Time.time;
    }
}
