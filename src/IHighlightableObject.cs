/*
 * Contract for highlightable objects: a destroyed check, highlight toggling, cursor icon, center
 * position, category and an availability check.
 */
using UnityEngine;

public interface IHighlightableObject
{
    GameObject myGameObject { get; }

    bool HasBeenDestroyed();

    IHighlightableObject ShowHighlight(bool state);

    CursorType GetMouseIcon();

    Vector3 GetCenterPosition();

    HighlightableObjectType GetHighlightableObjectType();

    bool CanHighlight();
}
