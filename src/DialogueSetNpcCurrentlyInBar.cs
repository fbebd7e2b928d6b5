/*
 * A quest action that records in game data whether the NPC of a bar hotspot is in the bar, then
 * refreshes the bar's visible NPCs so the change shows at once, and ends successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Quests")]
[Name("Set NPC Currently In Bar")]
public class DialogueSetNpcCurrentlyInBar : ActionTask {

	public BBParameter<BarHotspotType> npcHotspotType = null;
	public BBParameter<bool> state = null;

	protected override void OnExecute()
	{
		
		Singleton<GameDataController>.instance.SetNpcCurrentlyInBar(npcHotspotType.value, state.value);
		Singleton<BarController>.instance.UpdateVisibleNpcs ();
		EndAction (true);
	}
}
