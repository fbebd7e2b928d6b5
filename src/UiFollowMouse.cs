/*
 * Keeps a UI element on the mouse every frame. It either centres the element horizontally on the
 * cursor, copies the raw mouse position, or converts the cursor into the main canvas's space and
 * adds an offset scaled to the canvas. The RectTransform and the canvas are looked up on first
 * use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFollowMouse : MonoBehaviour 
{
    public bool positionInMiddle;
    public Vector2 offset;
    public bool useCanvasFollow;

    private RectTransform rectTransform;
    private Canvas canvas;

    public void Execute()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        if (canvas == null)
        {
            // Finds the canvas through a child named Main under the UIController singleton.
            canvas = Singleton<UIController>.instance.transform.FindChild("Main").GetComponent<Canvas>();
        }

        if (positionInMiddle)
        {
            // Subtracts half of sizeDelta.x, so the element's centre sits on the cursor if its
            // pivot is on the left edge.
            rectTransform.position = new Vector2(Input.mousePosition.x - rectTransform.sizeDelta.x / 2, Input.mousePosition.y);
        }
        else
        {
            Vector2 screenFactor = GetScreenSizingFactor();
            if (useCanvasFollow)
            {
                
                Vector2 pos;
                // Mapping through canvas local space keeps the element on the cursor when the
                // canvas uses a camera.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvas.transform as RectTransform,
                    Input.mousePosition, canvas.worldCamera,
                    out pos);
                rectTransform.position = canvas.transform.TransformPoint(pos) + new Vector3(offset.x*screenFactor.x, offset.y*screenFactor.y, 0);
            }
            else
            {
                rectTransform.position = Input.mousePosition;
            }
        }
    }	

	void Update () 
	{
        Execute();
	}

    /// <summary>
    /// Maps two screen points one pixel apart at the screen centre into canvas local space; their
    /// difference is the canvas size of one screen pixel, which scales offset in Execute.
    /// </summary>
    Vector2 GetScreenSizingFactor()
    {
        Vector3 center = new Vector3(Screen.width/2, Screen.height/2, 0);

        Vector3 o1 = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, Vector3.zero);
        Vector3 o2;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, center, canvas.worldCamera, out o2);
        Vector3 o3;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, center+new Vector3(1,1,0), canvas.worldCamera, out o3);

        Vector3 visualSize = canvas.transform.InverseTransformPoint(o3) - canvas.transform.InverseTransformPoint(o2);

        return new Vector2(visualSize.x, visualSize.y);


    }
}
