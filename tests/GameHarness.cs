using System;
using System.IO;
using System.Reflection;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine with its own data folder, as a new run of the game would.
public abstract class GameHarness : IDisposable
{
	protected readonly string dataDir;

	protected GameHarness()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Engine.Reset();
		UIHost.Reset();
		// The menu loads StartOnce once a process; each test is a new run.
		typeof(MainMenuController).GetField("hasLoadedStartOnce", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	// Boots to the main menu as `dotnet run --project host` does (or plays openScene on its own, as `--editor SCENE`).
	protected void StartGame(string openScene = null)
	{
		Boot.Start(openScene);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
