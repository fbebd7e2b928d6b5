/*
 * Condition that is true while PlayerController reports exactly the player status chosen in
 * playerStatus; the agent Transform is not used.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{

    [Description("Checks the players status")]
    [Category("GameObject")]
    [Name("Check Player Status")]
    public class MyCheckPlayerStatus : ConditionTask<Transform>
    {
        public PlayerStatus playerStatus;

        protected override bool OnCheck()
        {
            return Singleton<PlayerController>.instance.GetPlayerStatus() == playerStatus;
        }
    }
}
