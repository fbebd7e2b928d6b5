/*
 * A quest action that hides the dialogue window, plays a cutscene of the chosen type and stays
 * running until the cutscene controller reports completion. The completion handler unsubscribes
 * itself, brings the dialogue window back except after the end-game cutscene, and only then ends
 * the action.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Quests")]
[Name("Show Cutscene")]
public class DialogueShowCutscene : ActionTask {

    public BBParameter<CutsceneType> cutsceneType = null;
    
    protected override void OnExecute()
    {
        Singleton<DialogueController>.instance.ShowDialogueWindow(false);

        Singleton<CutsceneController>.instance.Show(cutsceneType.value);
        Singleton<CutsceneController>.instance.OnCutsceneComplete += OnCutsceneComplete;
    }

    void OnCutsceneComplete(CutsceneType cutsceneType) {
        // Unsubscribing first keeps a later cutscene from calling this handler and ending the
        // action again.
        Singleton<CutsceneController>.instance.OnCutsceneComplete -= OnCutsceneComplete;

        if(cutsceneType != CutsceneType.EndGame) {
            Singleton<DialogueController>.instance.ShowDialogueWindow(true);
        }
        EndAction(true);
    }
}
