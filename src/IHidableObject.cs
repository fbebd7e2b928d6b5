/*
 * Only exposes the GameObject behind a hidable object.
 */
using UnityEngine;

public interface IHidableObject
{
    GameObject myGameObject { get; }
}
