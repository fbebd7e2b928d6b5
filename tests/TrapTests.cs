using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J31: a gas canister bought at the black market, set down near a spiderling (key 6, the mouse on a free
// spot of floor, left click) and set off with the remote detonator (G): the gas hurts the spiderling and
// its burn finishes it.
public class TrapTests : PlayTest
{
	[Fact]
	public void AGasCanisterSetOffByTheDetonatorBurnsASpiderling()
	{
		Random.InitState(1);
		StartJob(JobSelectionMissionType.Scouting, FakeItemType.ScoutingJobsUnlock, null, null, "trap_gas_canister");
		// God mode (dev panel C) keeps an outside ghoul from ending the walk.
		DevPanel();
		Program.Run("key C");
		var player = Singleton<PlayerController>.instance.transform;
		var spider = Enemy.allEnemies.OrderBy(e => Vector3.Distance(e.transform.position, player.position)).First();
		WalkTo(spider.transform.position, 2.5f, 0.1f);
		var trap = PlaceTrap(spider.transform.position);
		Assert.Single(TrapItem.AllTraps);
		Assert.False(trap.hasBeenActivated);
		Assert.Equal(30f, (float)Kit.Get(spider, "health"));

		Program.Run("key G");
		Engine.Run(0.5f);
		Assert.True(trap.hasBeenActivated);
		Assert.True((float)Kit.Get(spider, "health") < 30f);
		Engine.Run(5f);
		Assert.False(spider.IsAlive());
		Assert.Equal(1, Singleton<GameController>.instance.enemiesKilledContainer.Values.Sum());
	}
}
