using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The sidearm drawn (key 2), aimed with the right mouse button held and fired with the left at a
// spiderling until it dies; the kill counts in the mission summary, and earns experience only if it
// ended its pack.
public class CombatTests : PlayTest
{
	[Fact]
	public void ShootingASpiderlingDeadCountsTheKill()
	{
		// Where the spiderlings spawn and how they move is random, as is the house the generator builds; one seed
		// makes the fight the same each run.
		Random.InitState(3);
		StartScoutingJob();
		int experience = Player.experience;
		DevPanel();
		Program.Run("key C");
		Program.Run("key Alpha2");
		Engine.Run(1f);
		var player = Singleton<PlayerController>.instance;
		Assert.IsType<GunItem>(player.GetInventory().GetItemFromTorso(TorsoPosition.RightHand));
		int spiderlings = Enemy.allEnemies.Count;

		Engine.HoldKey(KeyCode.Mouse1);
		for (int shot = 0; shot < 80 && Enemy.allEnemies.Count == spiderlings; shot++)
		{
			// Each shot at the next spiderling in turn, so one behind a wall does not hold the others up.
			var targets = Enemy.allEnemies.Where(x => Vector3.Distance(x.transform.position, player.transform.position) > 1.5f).ToList();
			if (targets.Count == 0)
				Walk(KeyCode.D, 0.5f);
			else
			{
				var at = Camera.main.WorldToScreenPoint(targets[shot % targets.Count].transform.position + Vector3.up * 0.3f);
				Engine.SetMousePosition(at.x, at.y);
				Engine.Run(0.1f);
				Engine.PressKey(shot % 10 == 9 ? KeyCode.R : KeyCode.Mouse0);
				Engine.Run(0.3f);
			}
		}
		Engine.ReleaseKey(KeyCode.Mouse1);
		Assert.Equal(spiderlings - 1, Enemy.allEnemies.Count);
		// A minion's experience comes only with the kill that ends its pack.
		int pack = Singleton<GameController>.instance.enemiesKilledContainer.Keys.Single();
		Assert.Equal(Enemy.allEnemies.Any(x => x.packId == pack), Player.experience == experience);

		Retreat();
		Assert.Equal("1", Row(Summary.statsSection, "Enemies Killed"));
		Assert.Equal((Player.experience - experience).ToString(), Row(Summary.statsSection, "XP Gained"));
	}

	// A frag grenade (key 7 takes it in hand, Q throws it toward the mouse) flies in an arc to a spiderling 7 m away and
	// its blast kills it there; the thrower, beyond the blast's reach, is unhurt.
	[Fact]
	public void AGrenadeThrownAtASpiderlingKillsItAndSparesTheThrower()
	{
		Random.InitState(16);
		StartJob(JobSelectionMissionType.Scouting, FakeItemType.ScoutingJobsUnlock, items: "extragear_grenade");
		var player = Singleton<PlayerController>.instance;
		DevPanel();
		Program.Run("gui Kill all Enemies and hazards");
		Program.Run("gui Spiderling (left-click to spawn enemy where cursor is, right-click to cancel)");
		var at = Camera.main.WorldToScreenPoint(player.transform.position + Vector3.right * 7f);
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.1f);
		Program.Run("key Mouse0");
		Program.Run("key Mouse1");
		DevPanel();
		var spiderling = Enemy.allEnemies.Single();

		Program.Run("key Alpha7");
		Engine.Run(1f);
		at = Camera.main.WorldToScreenPoint(spiderling.transform.position);
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.1f);
		Program.Run("key Q");
		Engine.Run(3f);
		Assert.False(spiderling.IsAlive());
		Assert.Equal(Singleton<PlayerStats>.instance.GetMaxHealth(), Singleton<PlayerStats>.instance.GetCurrentHealth());
	}
}
