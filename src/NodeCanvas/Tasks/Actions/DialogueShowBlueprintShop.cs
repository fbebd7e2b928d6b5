/*
 * Action that opens the bar's blueprint shop through its controller, passing true, and ends
 * successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions {
	[Name ("Show Blueprint Shop")]
	[Category ("Dialogue")]
	public class DialogueShowBlueprintShop : ActionTask {

		protected override void OnExecute () {
			Singleton<BarController>.instance.blueprintShopController.Show (true);
			EndAction (true);
		}
	}
}
