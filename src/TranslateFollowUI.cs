/*
 * Each LateUpdate, pins a UI element to a world point by setting its RectTransform anchors to that
 * point's viewport position from the main camera. The point comes from the first source that is
 * set: targetRenderer bounds, then targetTransform, then a nonzero targetPosition. offset is added
 * to that point in world units, and offset2d is then applied as the anchored position in UI units.
 */
using UnityEngine;

public class TranslateFollowUI : MonoBehaviour {

    public Renderer targetRenderer;
    public Transform targetTransform;
    public FollowMode followMode;

    public Vector2 offset;
    public Vector2 offset2d = new Vector2();
    [HideInInspector]
    public Vector3 targetPosition = new Vector3();
    Vector2 srcPos;
    
    Vector3 displayRefPos;

    void LateUpdate () {
        if (targetRenderer != null) {
            displayRefPos = BoundsPos();
        }
        else if (targetTransform != null) {
            displayRefPos = targetTransform.position;
        }
        else if (targetPosition != new Vector3()) {
            displayRefPos = targetPosition;
        }
        else {
            return;
        }

        displayRefPos.x += offset.x;
        displayRefPos.y += offset.y;

        GetComponent<RectTransform>().anchoredPosition = offset2d;

        Vector2 viewportPoint = (Vector2)Camera.main.WorldToViewportPoint(displayRefPos);
        GetComponent<RectTransform>().anchorMin = viewportPoint;
        GetComponent<RectTransform>().anchorMax = viewportPoint;


    }

    Vector3 BoundsPos() {
        Vector3 pos = Vector3.zero;
        if (followMode == FollowMode.Center) {
            pos = targetRenderer.bounds.center;
        }
        else if (followMode == FollowMode.Top) {
            pos = targetRenderer.bounds.center;
            pos.y = targetRenderer.bounds.max.y;
        }
        else if (followMode == FollowMode.Bottom) {
            pos = targetRenderer.bounds.center;
            pos.y = targetRenderer.bounds.min.y;
        }
        return pos;
    }

    public enum FollowMode {
        Center,
        Top,
        Bottom,
    }
}
