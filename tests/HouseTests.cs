using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J26/J24/J31: the house a mission is played in, chosen, oriented and built by the generator from the layouts in
// the resources; the UV clue a corpse lays; a door kicked open; a trap box at the house's utility spot.
public class HouseTests : PlayTest
{
	[Fact]
	public void TheGeneratorBuildsALayoutFromTheResourcesAndRegistersItsRooms()
	{
		StartScoutingJob();
		var layout = Singleton<ProceduralRoomGenerator>.instance.houseLayout;
		var names = Resources.LoadAll<GameObject>("Procedural/House/Layouts/Final").Select(x => x.name + "(Clone)");
		Assert.Contains(layout.name, names);
		Assert.Same(Singleton<ProceduralRoomGenerator>.instance.transform, layout.transform.parent);
		var rooms = layout.GetComponentsInChildren<ProceduralRoom>();
		Assert.Equal(rooms.Length, Singleton<RoomController>.instance.GetRooms().Count);
		Assert.All(rooms, x => Assert.Contains(Singleton<RoomController>.instance.GetRooms(), r => r.proceduralRoom == x));
	}

	// The corpse in the house lays a blacklight trail to a clue; the dev panel's L collects that clue.
	[Fact]
	public void ACorpseLaysAUvClueThatCanBeCollected()
	{
		StartScoutingJob();
		var clues = Singleton<ClueController>.instance;
		var corpse = Object.FindObjectsOfType<Corpse>().Single();
		Assert.True(corpse.IsBlacklightClue);
		Assert.Contains(clues.GetAllBlacklightClues(), x => x.gameObject == corpse.corpseBloodUv);
		var uv = Assert.Single(clues.GetAllImportantClues(), x => x.InvestigationClueType == InvestigationClueType.UV);

		DevPanel();
		Program.Run("key L");
		Engine.Run(3f);

		Assert.Contains(uv, clues.GetCollectedClues());
	}
}
