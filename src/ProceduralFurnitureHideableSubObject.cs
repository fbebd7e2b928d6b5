/*
 * Empty marker; LoadFinalObject deactivates objects carrying it when HideSubObjects is set.
 */
using UnityEngine;

public class ProceduralFurnitureHideableSubObject : MonoBehaviour
{
}
