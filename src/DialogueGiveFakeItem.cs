/*
 * Action that gives the player a fake item by sending it through the store purchase path at zero
 * cost.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name ("Give Fake Item")]
[Category ("Quests")]
public class DialogueGiveFakeItem : ActionTask {
	public BBParameter<FakeItemStats> fakeItemStats;

	protected override void OnExecute () {
		var sid = new StoreItemData ();
		sid.cost = 0;
		sid.itemStats = fakeItemStats.value;
		Singleton<GameDataController>.instance.BoughtItem (sid);
		EndAction (true);
	}
}
