/*
 * Reads and writes the text of an InputField on the same GameObject. The field is only found in
 * Setup, so calls made before Setup fail.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIInputFieldElement : UIElement
{
    private InputField inputField;

    // FIELDS
    public void SetValue( string value )
    {
        inputField.text = value;
    }

    public string GetValue()
    {
        return inputField.text;
    }

    // SETUP
    public override void Setup()
    {
        inputField = GetComponent<InputField>();

        base.Setup();
    }
}
