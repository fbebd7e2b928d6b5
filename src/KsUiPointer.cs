/*
 * At start, replaces the cursor with a software-drawn texture.
 */
using UnityEngine;

public class KsUiPointer : MonoBehaviour
{
    public Texture2D GenericPointer;

	void Start ()
    {
        // The hotspot is 15 by 15 pixels from the texture's top-left corner.
        Cursor.SetCursor(GenericPointer, new Vector2(15, 15), CursorMode.ForceSoftware);
	}
}
