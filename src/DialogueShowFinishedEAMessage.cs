/*
 * A quest action that opens the finished EA message popup through the main menu's popup controller
 * and ends successfully at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Quests")]
[Name("Show Finished EA Message")]
public class DialogueShowFinishedEAMessage : ActionTask {
    
    protected override void OnExecute()
    {
        Singleton<MainMenuController>.instance.popupController.finishedEAMessageController.Show ();
        EndAction(true);
    }
}
