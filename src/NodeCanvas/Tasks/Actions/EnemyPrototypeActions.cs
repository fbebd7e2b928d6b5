using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace NodeCanvas.Tasks.Actions
{
	[ParadoxNotion.Design.Category("Prototype")]
	public class EnemyRoomPatrol : NodeCanvas.Framework.ActionTask
	{
		// Store enemies
		private Enemy enemy;
		private List<RoomInfo> availableRooms;

		// Called when the task is enabled and should perform its action
		protected override void OnExecute()
		{
			// Seeker comes from the A* Pathfinding Project; it gets one random point per room as
			// targets, and the pathfinder picks among them.
			Pathfinding.Seeker seeker = enemy.GetComponent<Pathfinding.Seeker>();
			seeker.StartMultiTargetPath(enemy.transform.position, availableRooms.Select(x => x.GetRandomPosition()).ToArray(), true, null, -1);
		}

		// Called when the task is disabled
		protected override void OnStop()
		{
			
		}

		// Called once when the task is initialized
		protected override string OnInit()
		{
			// Copies the room list once at init, so rooms added later are never patrolled.
			availableRooms = new List<RoomInfo>(
				Singleton<RoomController>.instance.GetRooms());
			// Searches children, so the Enemy component may sit below the agent.
			enemy = agent.GetComponentInChildren<Enemy>();

			return base.OnInit();
		}
	}

	[ParadoxNotion.Design.Category("Prototype")]
	public class GhastAttackWave : NodeCanvas.Framework.ActionTask
	{
		// Store enemies
		private GhastEnemy ghastEnemy;

		// Called when the task is enabled and should perform its action
		protected override void OnExecute()
		{
			// All the wave behaviour is in GhastEnemy; this task only starts it.
			ghastEnemy.DoAttackWave();
		}

		// Called once when the task is initialized
		protected override string OnInit()
		{
			ghastEnemy = agent.GetComponent<GhastEnemy>();

			return base.OnInit();
		}
	}
}
