using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityStandIn;
using Xunit;

// Save slots. A game is saved encrypted in gameData<slot>.dat, Continue loads it in a new run, the
// slot list shows each save and Delete removes one.
public class SaveSlotTests : PlayTest
{
	[Fact]
	public void ContinueInANewRunLoadsTheEncryptedSave()
	{
		StartGame();
		NewGame("Keeper");
		var before = Player;
		var owned = Data.gameData.craftingData.ownedCraftingRecipes.Select(x => x.id).ToList();
		int quests = Data.GetCompletedQuests().Count;

		string raw = Encoding.UTF8.GetString(File.ReadAllBytes(SavePath(0)));
		Assert.DoesNotContain("playerData", raw);
		Assert.DoesNotContain("Keeper", raw);

		Restart();
		Assert.False(Data.IsWithinGame());
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);

		Assert.True(Data.IsWithinGame());
		Assert.Equal("Keeper", Player.nickname);
		Assert.Equal(before.gold, Player.gold);
		Assert.Equal(before.level, Player.level);
		Assert.Equal(before.experience, Player.experience);
		// Items, skills, recipes and quests are saved by id and found again in the configs.
		Assert.Equal(before.items.Select(x => x.itemStats.id + " x" + x.quantity + " @" + x.itemLocation + x.slotPosition),
			Player.items.Select(x => x.itemStats.id + " x" + x.quantity + " @" + x.itemLocation + x.slotPosition));
		Assert.Equal(before.skills.Select(x => x.skillUpgradeStats.id), Player.skills.Select(x => x.skillUpgradeStats.id));
		Assert.Equal(before.fakeItemTypes, Player.fakeItemTypes);
		Assert.Equal(owned, Data.gameData.craftingData.ownedCraftingRecipes.Select(x => x.id));
		Assert.Equal(quests, Data.GetCompletedQuests().Count);
		Assert.True(Singleton<JobSelectionController>.instance.IsShowing());
	}

	[Fact]
	public void TheSlotListShowsEachSaveAndDeleteRemovesTheChosenOne()
	{
		StartGame();
		NewGame("First");
		Restart();
		NewGame("Second");
		Assert.True(File.Exists(SavePath(1)));
		Restart();

		Program.Run("click MainMenu/Buttons/ContinueGame");
		var shown = string.Join("\n", UIHost.Show());
		Assert.Contains(": First", shown);
		Assert.Contains(": Second", shown);

		Program.Run("click SavedGamesMenu/Slots/1");
		Program.Run("click SavedGamesMenu/DeleteButton");
		Assert.Contains("Second", PopupText());
		Answer("Yes");

		Assert.False(File.Exists(SavePath(1)));
		Assert.True(File.Exists(SavePath(0)));
	}

	// A save that was not written by the game is refused: it must hold one string only, and that string
	// must decrypt with the game's key (unless it is the game's plain JSON, below).
	[Theory]
	[InlineData("#not a save#")]
	[InlineData("c2hvcnQ=")]
	[InlineData(null)]
	public void ASaveNotWrittenByTheGameIsRefused(string content)
	{
		StartGame();
		using (var file = File.Create(SavePath(0)))
			new BinaryFormatter().Serialize(file, content != null ? (object)content : new System.Collections.Generic.List<int> { 1 });

		var e = Record.Exception(() => Data.GetGameData(0));
		if (content == null)
			Assert.IsType<SerializationException>(e);
		else if (content == "#not a save#")
			Assert.IsType<FormatException>(e);
		else
			Assert.IsAssignableFrom<CryptographicException>(e);
	}

	[Fact]
	public void ASaveWhoseCipherTextWasChangedDoesNotLoad()
	{
		StartGame();
		NewGame("Keeper");
		string cipher;
		using (var file = File.OpenRead(SavePath(0)))
			cipher = (string)new BinaryFormatter().Deserialize(file);
		// The first block decrypts with the IV in front of it: flipping the IV's first byte changes the
		// JSON's opening brace, so what decrypts is no GameData.
		byte[] bytes = Convert.FromBase64String(cipher);
		bytes[0] ^= 0x20;
		using (var file = File.Create(SavePath(0)))
			new BinaryFormatter().Serialize(file, Convert.ToBase64String(bytes));

		Assert.NotNull(Record.Exception(() => Data.GetGameData(0)));
	}

	[Fact]
	public void APlainJsonSaveIsReadAsIs()
	{
		StartGame();
		using (var file = File.Create(SavePath(2)))
			new BinaryFormatter().Serialize(file, "{\"playerData\":{\"nickname\":\"Plain\",\"gold\":7}}");

		var gameData = Data.GetGameData(2);

		Assert.Equal("Plain", gameData.playerData.nickname);
		Assert.Equal(7, gameData.playerData.gold);
	}

	// Until the tutorials are done only forced saves are written; after them every change is.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ChangesAreSavedOnlyOnceTheTutorialsAreDone(bool skipTutorials)
	{
		StartGame();
		NewGame("Keeper", skipTutorials);
		// Not skipping them starts the intro; no save goes through while a cutscene shows either.
		Singleton<CutsceneController>.instance.Hide();
		int gold = Player.gold;

		Data.AddGoldToPlayer(25);

		Assert.Equal(skipTutorials ? gold + 25 : gold, Data.GetGameData(0).playerData.gold);
	}

	// Storage numbers its weapons and its other items apart: a gun and a medkit both at slot 1 are two
	// places, and a save loaded again keeps both there.
	[Fact]
	public void AGunAndAMedkitOnTheSameStorageNumberStayInStorage()
	{
		StartGame();
		NewGame("Keeper");
		var gun = Player.items.First(x => x.itemStats.itemType == ItemType.Gun || x.itemStats.itemType == ItemType.Sidearm);
		var medkit = Player.items.First(x => x.itemStats.itemType == ItemType.Medkit);
		foreach (var item in new[] { gun, medkit })
		{
			item.itemLocation = PlayerInventoryItemLocation.Storage;
			item.slotPosition = 1;
		}
		Data.ForceSaveGame();

		Restart();
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);

		foreach (var id in new[] { gun.itemStats.id, medkit.itemStats.id })
		{
			var item = Player.items.Single(x => x.itemStats.id == id);
			Assert.Equal(PlayerInventoryItemLocation.Storage + "1", item.itemLocation + "" + item.slotPosition);
		}
	}
}
