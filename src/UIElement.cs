/*
 * Base for registered UI elements: Setup caches the transform, Show and Hide toggle the
 * GameObject, and SetColor does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
    private Transform trans;

    // TRANSFORM
    public Transform GetTransform()
    {
        return trans;
    }

    // SHOW
    public void Show()
    {
        gameObject.SetActive( true );
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

    // SET COLOR
    public virtual void SetColor( Color color )
    {
    }

    // SETUP
    public virtual void Setup()
    {
        trans = transform;
    }
}
