/*
 * Sets, reads, clears and tints the Text component on the same GameObject. Setup must run first,
 * because that is where the component is found.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITextElement : UIElement
{
    private Text text;

    // COLOR
    public override void SetColor( Color color )
    {
        text.color = color;
    }

    // FIELDS
    public void SetText( string value )
    {
        text.text = value;
    }

    public string GetText()
    {
        return text.text;
    }

    public void ClearText()
    {
        text.text = string.Empty;
    }

    // SETUP
    public override void Setup()
    {
        text = GetComponent<Text>();

        base.Setup();
    }
}
