using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Played from the console: the roll ends by its clip's event and the player walks on; walking raises the
// walk clip's footsteps, which play the ground's footstep sound; the EMF needle
// that `show` reads rises as the player nears a clue; a message after M leaves the mission HUD in place.
public class MissionPlayTests : PlayTest
{
	static Transform PlayerAt { get { return Singleton<PlayerController>.instance.transform; } }

	[Fact]
	public void DodgeRollsAndGivesControlBack()
	{
		// The first layout as authored: the van stands lengthwise, the yard open ahead of the player beside it.
		Random.InitState(1);
		StartScoutingJob();
		var start = PlayerAt.position;
		// A roll forward, into the open yard beside the van.
		Engine.HoldKey(KeyCode.W);
		Program.Run("key Space");
		Engine.ReleaseKey(KeyCode.W);
		Engine.Run(1f);
		var rolled = PlayerAt.position;
		Assert.InRange(rolled.z - start.z, 3.5f, 6f);
		Walk(KeyCode.D, 0.5f);
		Assert.True(PlayerAt.position.x - rolled.x > 1.5f);
	}

	// The ground's footstep sound, once played: the sound controller's source of its clip.
	static bool Stepped()
	{
		return Object.FindObjectsOfType<AudioSource>().Any(x => x.clip != null && x.clip.name == "Footstep");
	}

	[Fact]
	public void WalkingPlaysFootsteps()
	{
		StartScoutingJob();
		Engine.Run(1f);
		Assert.False(Stepped());
		Walk(KeyCode.W, 0.5f);
		Assert.True(Stepped());
	}

	// The needle's reading in `show`.
	static float Needle()
	{
		var line = WorldView.Show().Single(x => x.StartsWith("[gauge] EMF needle"));
		return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void EmfNeedleRisesNearAClue()
	{
		// The first layout as authored: the player steps out of the van on the side of its entrance.
		Random.InitState(1);
		StartScoutingJob();
		Program.Run("key Alpha3");
		Engine.Run(1f);
		float far = Needle();
		var clue = Singleton<ClueController>.instance.GetAllImportantClues().First(x => x.InvestigationClueType == InvestigationClueType.Emf).transform.position;
		for (int step = 0; step < 60 && Vector3.Distance(PlayerAt.position, clue) > 2f; step++)
		{
			var to = clue - PlayerAt.position;
			Walk(Mathf.Abs(to.x) > Mathf.Abs(to.z) ? (to.x > 0 ? KeyCode.D : KeyCode.A) : (to.z > 0 ? KeyCode.W : KeyCode.S), 0.2f);
		}
		Assert.True(Needle() > far + 0.1f, "needle " + far + " -> " + Needle());
	}

	[Fact]
	public void AMessageLeavesTheHudInPlace()
	{
		StartScoutingJob();
		Program.Run("key M");
		Assert.Contains(UIHost.Show(), x => x.EndsWith("PlayerMessage: Already at max health!"));
		Engine.Run(2f);
		Assert.Contains(UIHost.Show(), x => x.StartsWith("UI/Main/Game/Stats/MiscItems/Medkit/Text"));
	}
}
