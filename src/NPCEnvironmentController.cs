/*
 * Makes an NPC clickable and highlightable. Highlighting shows the name object and moves the NPC's
 * descendants to the Highlight layer and back. Clicking locks player input and menus, pauses
 * tutorial dialogue texts and starts the NPC's dialogue tree; when that dialogue finishes, its
 * callback resumes the tutorial texts. Awake records the root layer that unhighlighting restores.
 */
using System.Linq;
using UnityEngine;
using NodeCanvas.DialogueTrees;

public class NpcEnvironmentController : MonoBehaviour, IHighlightableObject
{
    public DialogueTreeController dialogue;
    public GameObject npcNameGo;
    private int startingLayer;

    public void GotClicked()
    {
        Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject(true);
        Singleton<PlayerController>.instance.ShowingUiWindow(true);
        Singleton<PlayerController>.instance.CanControl(false, true);
        Singleton<PlayerController>.instance.CanToggleMenus(false);
        // Pauses every tutorial dialogue text in the scene, enabled or not, but the completion
        // callback resumes only the enabled ones.
        FindObjectsOfType<TutorialInGameDialogueText>().ToList().ForEach(x =>
        {
            x.Pause();
        });
        // The dialogue starts through ExecuteAfter with a zero delay rather than inline.
        this.ExecuteAfter(0f, () => {
            dialogue.StartDialogue(state => {
                FindObjectsOfType<TutorialInGameDialogueText>().Where(x => x.enabled).ToList().ForEach(x =>
                {
                    x.Resume();
                });
            });
        });
    }

    public bool HasBeenDestroyed()
    {
        // Always false; this component never reports itself destroyed.
        return false;
    }

    public GameObject myGameObject { get { return gameObject; }}

    public IHighlightableObject ShowHighlight(bool state)
    {
        npcNameGo.SetActive(state);
        foreach (Transform trans in GetComponentsInChildren<Transform>(true))
        {
            // Objects on the Particles layer are left alone both ways. Every other object is
            // restored to the root's Awake-time layer, not its own earlier layer.
            if (trans.gameObject.layer != LayerMask.NameToLayer(Layers.Particles))
            {
                trans.gameObject.layer = state ? LayerMask.NameToLayer(Layers.Highlight) : startingLayer;
            }
        }
        return this;
    }

    public HighlightableObjectType GetHighlightableObjectType()
    {
        return HighlightableObjectType.Environment;
    }

    public CursorType GetMouseIcon() {
        return CursorType.Generic;
    }

    public Vector3 GetCenterPosition()
    {
        return transform.position;
    }

    public bool CanHighlight()
    {
        return true;
    }

    private void Awake()
    {
        startingLayer = gameObject.layer;
    }
}
