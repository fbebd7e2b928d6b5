/*
 * Makes an Image flicker by fading its alpha through random segments that alternate between a low
 * and a high target. Each segment lasts a random time from intervalRange and starts at the alpha
 * where the previous one ended, so no jumps occur.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiFadeTurbulence : MonoBehaviour {


    public enum Interpolation {Linear, Smooth}
    public Interpolation interpolation = Interpolation.Smooth;
    public FloatRange intervalRange;
    public FloatRange opacityRangeMin = new FloatRange(0, 0.3f);
    public FloatRange opacityRangeMax = new FloatRange(0.9f, 1);

	private Image image;
	private Color color;
	private float timerTotal;
	private float timer;
	private FloatRange fadeRange;
	private bool fadeout;
	

	void Awake()
	{
		image = GetComponent<Image>();
		fadeRange = new FloatRange(0,1);
		// Colour is cached once, so later changes to the Image's RGB are overwritten.
		color = image.color;

	}

	void OnEnable()
	{
		timerTotal = Random.Range(intervalRange.min, intervalRange.max);
		timer = timerTotal;
		fadeout = true;
		// The first segment starts from the current alpha and heads toward a low target.
		fadeRange.min = image.color.a;
		fadeRange.max = Random.Range(opacityRangeMin.min, opacityRangeMin.max);
	}

	void Update () 
	{
		timer -= Time.deltaTime;

        // Runs from 1 down to 0 over the segment, so alpha moves from fadeRange.min at the start
        // to fadeRange.max at the end.
        float _alpha = Mathf.Max(timer, 0) / timerTotal;

        float alpha;
        if (interpolation == Interpolation.Smooth)
        {
            alpha = Mathf.Lerp(fadeRange.max, fadeRange.min, _alpha);
        }
        else
        {
            alpha = Mathf.SmoothStep(fadeRange.max, fadeRange.min, _alpha);
        }
		color.a = alpha;
		image.color = color;

		if (timer <= 0)
		{
			timerTotal = Random.Range(intervalRange.min, intervalRange.max);
			timer = timerTotal;
			fadeout = !fadeout;

			// The new segment starts at the target just reached.
			fadeRange.min = fadeRange.max;

			if (fadeout)
			{
				fadeRange.max = Random.Range(opacityRangeMin.min, opacityRangeMin.max);
			}
			else
			{
				fadeRange.max = Random.Range(opacityRangeMax.min, opacityRangeMax.max);
			}
			
		}
	}
}
