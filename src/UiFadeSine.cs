/*
 * Pulses the alpha of a CanvasGroup, Image or Text each frame between range.x and range.y, peaking
 * once per repeatInterval.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFadeSine : MonoBehaviour {

	public Vector2 range = new Vector2(0,1);
	public float repeatInterval;
	private float alpha;
	
	void Update () 
	{
		// The absolute sine has a period of repeatInterval: with an interval of 2 it is 1 at 1
		// second and 0 at 2 seconds.
		float a = Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI / repeatInterval));
		a = Mathf.Lerp(range.x, range.y, a);

        if (GetComponent<CanvasGroup>() != null)
        {
            GetComponent<CanvasGroup>().alpha = a;
        }
        else if (GetComponent<Image>() != null)
		{
			Color tempCol = GetComponent<Image>().color;
			tempCol.a = a;
			GetComponent<Image>().color = tempCol;
		}
		else if (GetComponent<Text>() != null)
		{
			Color tempCol = GetComponent<Text>().color;
			tempCol.a = a;
			GetComponent<Text>().color = tempCol;
		}
	}
}
