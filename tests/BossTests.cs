using System.Linq;
using Steamworks;
using UnityEngine;
using UnityStandIn;
using Xunit;

// In a hunting job two collected clues go into the journal's summon slots; its summon button lets the
// player put the summoning circle down (left click where the mouse is), and the boss rises on it after the ritual.
// Shot dead with a shotgun (god mode keeps the player standing), the Banshee unlocks DEFEATED_BANSHEE. The
// Nightmare's mist brings nightmare mode on (its fade and tentacles), and the electric lever's shock ends it.
public class BossTests : PlayTest
{
	// A hunting job against that boss with those items bought; two clues collected (dev panel P) are dropped into
	// the summon slots, the summon button clicked and the circle put down near the player. Seed 16: the board offers
	// both bosses' jobs and the house stands as authored, its entrance open toward the van.
	void SummonFromTheJournal(EnemyType boss, System.Action prepare, params string[] items)
	{
		Random.InitState(16);
		StartJob(JobSelectionMissionType.Hunting, FakeItemType.HuntingJobsUnlock, c => c.enemyType == boss, null, items);
		prepare();
		DevPanel();
		Program.Run("key P");
		Engine.Run(3f);
		Program.Run("key P");
		Engine.Run(3f);
		Program.Run("key C");
		Program.Run("key J");
		Program.Run("drag UI/Main/Journal/TreeController/journalItemPrefab(Clone)#1 UI/Main/Journal/TreeController/SummonSlots/Slot1");
		Program.Run("drag UI/Main/Journal/TreeController/journalItemPrefab(Clone)#1 UI/Main/Journal/TreeController/SummonSlots/Slot2");
		Engine.Run(3f);
		Assert.Null(Singleton<GameController>.instance.GetBossEnemy());
		Program.Run("click UI/Main/Journal/TreeController/SummonEnemyButton");
		var player = Singleton<PlayerController>.instance;
		Assert.True(player.IsPlacingSummonCircle());
		var at = Camera.main.WorldToScreenPoint(player.transform.position + new Vector3(-1f, 0f, -3f));
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.3f);
		Engine.PressKey(KeyCode.Mouse0);
		Engine.Run(4.5f);
		Assert.Equal(boss, ((BossEnemyStats)Singleton<GameController>.instance.GetBossEnemy().enemyStats).enemyType);
	}

	[Fact]
	public void ABossSummonedFromTheJournalIsShotDead()
	{
		SummonFromTheJournal(EnemyType.Banshee, () => { }, "gun_shotgun", "ammo_shotgun_copper", "ammo_shotgun_copper", "ammo_shotgun_copper", "ammo_shotgun_copper", "ammo_shotgun_copper");
		var boss = Singleton<GameController>.instance.GetBossEnemy();
		// Well into the house, where its walls stop the banshee's blows from throwing the player off the yard.
		Walk(KeyCode.D, 2f);
		Program.Run("key Alpha1");
		Program.Run("key R");
		Engine.Run(2f);
		Engine.HoldKey(KeyCode.Mouse1);
		for (int shot = 0; shot < 200 && boss.IsAlive(); shot++)
		{
			var aim = Camera.main.WorldToScreenPoint(boss.transform.position + Vector3.up * 0.5f);
			Engine.SetMousePosition(aim.x, aim.y);
			Engine.Run(0.1f);
			Engine.PressKey(shot % 7 == 6 ? KeyCode.R : KeyCode.Mouse0);
			Engine.Run(0.3f);
		}
		Engine.ReleaseKey(KeyCode.Mouse1);
		Engine.Run(1f);
		Assert.False(boss.IsAlive());
		Assert.True(Singleton<GameController>.instance.didKillBoss);
		bool achieved;
		// DEFEATED_BANSHEE, the 8th achievement.
		Assert.True(SteamUserStats.GetAchievement("achievement_07", out achieved));
		Assert.True(achieved);
	}

	[Fact]
	public void TheNightmaresMistBringsNightmareModeAndTheLeverEndsIt()
	{
		// The lever is set down by the van before the summon, and pulled with the detonator key once the mode lets it work.
		TrapItemMono lever = null;
		SummonFromTheJournal(EnemyType.Nightmare, () => lever = PlaceTrap(Vector3.zero), "trap_electric_lever");
		Assert.False(lever.CanBeActivated());
		var nightmare = Singleton<NightmareModeController>.instance;
		Engine.Run(2f);
		Assert.True(nightmare.IsNightmareModeActive);
		var camera = Object.FindObjectOfType<CameraControllerProperties>().nightmareCamera;
		Assert.True(camera.activeSelf);
		Assert.True(camera.GetComponent<NightmareModeFade>().GetFadeState() <= ArtFader.FadeState.FadeRemain);

		Assert.True(lever.CanBeActivated());
		Program.Run("key G");
		Engine.Run(1f);
		Assert.True(lever.hasBeenActivated);
		Assert.False(nightmare.IsNightmareModeActive);
		Assert.True(camera.GetComponent<NightmareModeFade>().GetFadeState() >= ArtFader.FadeState.FadeOut);
	}
}
