using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// A gas canister bought at the black market, set down near a spiderling (key 6, the mouse on a free
// spot of floor, left click) and set off with the remote detonator (G): the gas hurts the spiderling and
// its burn finishes it. The hallway's trap boxes (a C4 carried, a toolbox and the box's skill): a dial dragged onto the mark
// of a stop stops there, shows it and loads that stop's utility into the trap (what PlayerStats reads).
public class TrapTests : PlayTest
{
	[Fact]
	public void AGasCanisterSetOffByTheDetonatorBurnsASpiderling()
	{
		Random.InitState(3);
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

	[Fact]
	public void TheElectricalBoxDialTurnedSelectsAStop()
	{
		var box = OpenTrapBox<ElectricalBox>(() => SkillUpgradeConfigs.so.ghostUtilities1).electricalBox;
		Assert.True(box.IsShowing());
		Drag(box.electricalBoxDial, box.electricalBoxDial.transform.Find("stop_90"));
		Assert.Equal(90f, box.electricalBoxDial.dialImage.transform.localEulerAngles.z, 2);
		Assert.Equal("100W", box.option1Text.text);
		Assert.Equal(new[] { "1", "0", "0" }, box.ledDisplay.displayLedImages.Where(x => x.gameObject.activeSelf).Select(x => x.sprite.name));
		Assert.Equal(new[] { Resources.LoadAll<UtilityItemStats>("Config/Items/Utilities")[0] }, box.GetSelectedItemStats());
	}

	[Fact]
	public void EachGasBoxDialTurnedSelectsAStop()
	{
		var box = OpenTrapBox<GasBox>(() => SkillUpgradeConfigs.so.ghostUtilities2).gasBox;
		Assert.True(box.IsShowing());
		Drag(box.gasBoxDial1, box.gasBoxDial1.transform.Find("stop_90"));
		Drag(box.gasBoxDial2, box.gasBoxDial2.transform.Find("stop_0"));
		Assert.Equal("Butane 20 PSI", box.option1Text.text);
		Assert.Equal("Propane 10 PSI", box.option2Text.text);
		var utilities = Resources.LoadAll<UtilityItemStats>("Config/Items/Utilities");
		Assert.Equal(new[] { utilities[1], utilities[0] }, box.GetSelectedItemStats());
	}

	// A dial let go just short of a full turn (350°) snaps to the stop at 0 across the wrap-around, not to the one at 90.
	[Fact]
	public void AGasDialLetGoJustShortOfZeroSnapsToZero()
	{
		var box = OpenTrapBox<GasBox>(() => SkillUpgradeConfigs.so.ghostUtilities2).gasBox;
		Assert.True(box.IsShowing());
		var dial = box.gasBoxDial2;
		var at350 = new GameObject("at_350").transform;
		at350.SetParent(dial.transform, false);
		at350.localPosition = Quaternion.Euler(0, 0, -10) * dial.transform.Find("stop_0").localPosition;
		Drag(dial, at350);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, dial.dialImage.transform.localEulerAngles.z), 2);
		Assert.Equal("Propane 10 PSI", box.option2Text.text);
	}

	// A new game with a C4, a toolbox and the box's skill, in the first layout as authored with its spiderlings gone: the
	// player is set before the entrance's inner door, clicks it open, then clicks the box of that kind at the hallway's
	// utility spot.
	(ElectricalBoxController electricalBox, GasBoxController gasBox) OpenTrapBox<T>(System.Func<SkillUpgradeStats> skill) where T : Component
	{
		Random.InitState(2);
		StartJob(JobSelectionMissionType.Scouting, FakeItemType.ScoutingJobsUnlock, null, () => Data.UnlockSkill(skill()), "trap_c4", "fake_toolbox");
		DevPanel();
		Program.Run("key C");
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);
		var player = Singleton<PlayerController>.instance.transform;
		var door = Object.FindObjectsOfType<DoorObject>().OrderBy(x => x.transform.position.x).First();
		player.position = door.transform.position + Vector3.left * 1.2f;
		MouseOver(door.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		player.position = Object.FindObjectOfType<StorageBox>().transform.position + Vector3.left * 1f;
		MouseOver(Object.FindObjectOfType<T>().gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		return (Singleton<ElectricalBoxController>.instance, Singleton<GasBoxController>.instance);
	}
}
