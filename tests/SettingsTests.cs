using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Settings from the main menu: rebinding a key (select the binding, press the new key), saved to
// localSettingsData.dat and read back by the next run; the binding rules of PlayerKeyBindings.
public class SettingsTests : PlayTest
{
	static SettingsMenuController Settings { get { return Menu.popupController.settingsController; } }
	static PlayerKeyBindings Bindings { get { return Singleton<LocalSettings>.instance.playerKeyBindings; } }

	// The row the settings screen made for that binding (rows are clones of one template).
	static Transform Row(KeyBindingType binding)
	{
		string label = binding.ToDescription();
		return Object.FindObjectsOfType<Text>().First(t => t.gameObject.activeInHierarchy && t.name == "Name"
			&& t.text == label && t.transform.parent.Find("ChangeButton") != null).transform.parent;
	}

	static string KeyShown(KeyBindingType binding)
	{
		return Row(binding).Find("ChangeButtonKey").GetComponent<Text>().text;
	}

	void Rebind(KeyBindingType binding, KeyCode key)
	{
		Click(Row(binding).Find("ChangeButton").gameObject);
		Engine.PressKey(key);
		Engine.Run(0.2f);
	}

	[Fact]
	public void ARebindIsSavedAndTheNextRunUsesIt()
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/Settings");
		Assert.True(SettingsMenuController.IsShowing());

		Rebind(KeyBindingType.Journal, KeyCode.K);
		Assert.Equal(KeyCode.K.ToPrettyString(), KeyShown(KeyBindingType.Journal));
		Click(Settings.saveChangesButton);
		Assert.False(SettingsMenuController.IsShowing());

		var saved = JsonUtility.FromJson<LocalSettingsData>(File.ReadAllText(Path.Combine(dataDir, "localSettingsData.dat")));
		Assert.Contains(saved.customKeyBindings, x => x.keyBindingType == KeyBindingType.Journal && x.customKeyCode == KeyCode.K);
		Restart();
		Assert.Equal(KeyCode.K, Bindings.GetKeycodeFromBinding(KeyBindingType.Journal));
	}

	// A key another action holds is refused (the screen says so); Escape leaves the prompt without
	// binding anything.
	[Theory]
	[InlineData(KeyCode.W, "W is already in use")]
	[InlineData(KeyCode.Escape, null)]
	public void AKeyThatCannotBeTakenLeavesTheBindingAsItWas(KeyCode key, string warning)
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/Settings");

		Rebind(KeyBindingType.Journal, key);

		Assert.Equal(KeyCode.J, Bindings.GetKeycodeFromBinding(KeyBindingType.Journal));
		Assert.Equal(KeyCode.W, Bindings.GetKeycodeFromBinding(KeyBindingType.Forward));
		if (warning != null)
			Assert.Equal(warning, Settings.keycodeAlreadyExistsText.text);
		else
			Assert.False(Settings.IsChangingKeyBinding());
	}

	[Fact]
	public void TheEscapeBindingCannotBeChanged()
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/Settings");

		var change = Row(KeyBindingType.Escape).Find("ChangeButton").GetComponent<Button>();
		Assert.False(change.interactable);
		UIHost.Click(PathOf(change.gameObject));
		Engine.Run(0.2f);
		Assert.False(Settings.IsChangingKeyBinding());
	}

	// Back with an unsaved rebind asks to discard it; Yes puts the binding and the file back.
	[Fact]
	public void DiscardingOnBackRevertsTheRebind()
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/Settings");
		Rebind(KeyBindingType.Journal, KeyCode.K);

		Click(Settings.backButton);
		Assert.StartsWith("Discard changes?", PopupText());
		Answer("Yes");

		Assert.False(SettingsMenuController.IsShowing());
		Assert.Equal(KeyCode.J, Bindings.GetKeycodeFromBinding(KeyBindingType.Journal));
		Restart();
		Assert.Equal(KeyCode.J, Bindings.GetKeycodeFromBinding(KeyBindingType.Journal));
	}

	// A settings file that is not JSON (a crash mid-write) is replaced by the defaults.
	[Fact]
	public void ASettingsFileThatIsNotJsonGivesTheDefaults()
	{
		string file = Path.Combine(dataDir, "localSettingsData.dat");
		File.WriteAllText(file, "{ not json");

		StartGame();

		Assert.True(Singleton<LocalSettings>.instance.localSettingsData.tutorialsOn);
		Assert.Equal(KeyCode.J, Bindings.GetKeycodeFromBinding(KeyBindingType.Journal));
		Assert.True(JsonUtility.FromJson<LocalSettingsData>(File.ReadAllText(file)).soundOn);
	}
}
