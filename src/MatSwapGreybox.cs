/*
 * In GameController's greybox mode, sets this renderer's _Color to white on Start. Objects without
 * a Renderer are left unchanged.
 */
using UnityEngine;

public class MatSwapGreybox : MonoBehaviour
{
	private void Start()
	{
		if (Singleton<GameController>.instance.greyboxMode)
		{
			Renderer component = GetComponent<Renderer>();
			if (!(bool)component)
			{
				return;
			}
			component.material.SetColor("_Color", Color.white);
		}
	}
}
