/*
 * Wraps a UI Button for the UIController registry, exposing its listeners, interactability and
 * tint. The button field stays null until Setup runs, so every other member needs Setup first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButtonElement : UIImageElement       
{
    // COMPONENTS
    private Button button;

    // COLOR
    public override void SetColor( Color color )
    {
        // Tints the Button's own image, replacing the base image element's behaviour.
        button.image.color = color;
    }

    // BUTTON
    public Button GetButton()
    {
        return button;
    }

    // CALLBACK
    public void AddCallback( UnityAction action )
    {
        button.onClick.AddListener( action );
    }

    public void RemoveCallback( UnityAction action )
    {
        button.onClick.RemoveListener( action );
    }

    public void RemoveAllCallbacks()
    {
        button.onClick.RemoveAllListeners();
    }

    public void Enable( bool state )
    {
        button.interactable = state;
    }

    public override void Setup()
    {
        base.Setup();

        button = GetComponent<Button>();
    }
}
