/*
 * Animates an area marker that grows from zero to a set diameter over a set duration, while its
 * material alpha pulses between lowGlow and the starting alpha. ActivatedTrap briefly swaps in a
 * highlight colour. Start caches the transform and renderer that both coroutines and ActivatedTrap
 * rely on, so none of them may run before Start.
 */
using UnityEngine;
using System.Collections;

public class AoeRangeEffect : MonoBehaviour {

	public float diameter;
	public float duration;
	[SerializeField]float lowGlow;
	[SerializeField]Color activationColor;

	// Use this for initialization
	void Start () 
	{
		trans = transform;
		trans.localScale = new Vector3(0f,0f,1f);
		rend = GetComponent<Renderer>();
		if (rend.material.HasProperty("_Color")) 
		{
			highGlow = rend.material.color.a;
			startColor = rend.material.color;
		}
		StartCoroutine(GrowCo());
		StartCoroutine(GlowCo());
	}

	public void ActivatedTrap()
	{
		rend.material.color = activationColor;
		StartCoroutine(NormalColorCo());

	}

	private IEnumerator NormalColorCo()
	{
		// Restoring startColor also resets alpha to highGlow, and GlowCo keeps pulsing from there.
		yield return new WaitForSeconds(0.5f);
		if (rend.material.HasProperty("_Color"))
		{
			rend.material.color = startColor;
		}
	}

	private IEnumerator GrowCo()
	{
		// Steps once per physics tick: duration 1 with fixedDeltaTime 0.02 gives 50 steps of
		// diameter/50, ending exactly at diameter; a duration under one tick means the loop never
		// runs.
		int dur = (int)(duration / Time.fixedDeltaTime);
		float increment = diameter / dur;
		for (int i = 0; i < dur; i++)
		{
			trans.localScale += new Vector3(increment, increment, 0f);
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator GlowCo()
	{
		bool glowUp = false;
		while (true)
		{
			if (glowUp)
			{
				if (rend.material.HasProperty("_Color"))
				{
					rend.material.color += new Color(0f, 0f, 0f, Time.deltaTime * 0.6f);
					if (rend.material.color.a >= highGlow)
						glowUp = false;
				}
			}
			else
			{
				if (rend.material.HasProperty("_Color"))
				{
					rend.material.color -= new Color(0f, 0f, 0f, Time.deltaTime * 0.3f);
					if (rend.material.color.a <= lowGlow)
						glowUp = true;
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private float currentDiameter;
	private float highGlow;
	private Transform trans;
	private Renderer rend;

	private Color startColor;
}
