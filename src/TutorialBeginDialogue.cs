/*
 * When enabled, locks player control and menus, clears the highlight and pauses every in-game
 * tutorial text, then starts the assigned dialogue tree through ExecuteAfter with a zero delay;
 * the finish callback resumes only the texts that are still enabled.
 */
using System.Linq;
using NodeCanvas.DialogueTrees;
using UnityEngine;

public class TutorialBeginDialogue : MonoBehaviour
{
    public DialogueTreeController dialogue;

    private void OnEnable()
    {
        Singleton<PlayerController>.instance.ShowingUiWindow(true);
        Singleton<PlayerController>.instance.ForceCloseQuickMenus();
        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject();
        Singleton<PlayerController>.instance.CanControl(false);
        Singleton<PlayerController>.instance.CanToggleMenus(false);

        FindObjectsOfType<TutorialInGameDialogueText>().ToList().ForEach(x => x.Pause());

        this.ExecuteAfter(0, () =>
        {
            dialogue.StartDialogue((state) =>
            {
                // Any text disabled while the dialogue ran stays paused.
                FindObjectsOfType<TutorialInGameDialogueText>().Where(x => x.enabled).ToList().ForEach(x => x.Resume());
            });
        });

    }

}
