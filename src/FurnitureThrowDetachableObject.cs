/*
 * Empty marker component that FurnitureThrowAbility adds to each collider of a detached piece.
 */
using UnityEngine;

public class FurnitureThrowDetachableObject : MonoBehaviour
{
}
