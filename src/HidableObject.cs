/*
 * Exposes its GameObject through IHidableObject and has no other behaviour.
 */
using UnityEngine;

public class HidableObject : MonoBehaviour, IHidableObject
{
    public GameObject myGameObject { get { return gameObject; }}
}
