/*
 * A component that holds only a reverse flag and has no behaviour of its own.
 */
using UnityEngine;

public class ProceduralHideRendererOnWallToggled : MonoBehaviour
{
	public bool reverse;
}
