/*
 * Keeps an arrow image at the screen edge nearest its target and points it at the target. Each
 * frame Update fades the image's alpha out while the camera controller reports the target on
 * screen, and fades it in while it does not. While any alpha remains, it clamps the target's
 * viewport position into the 0..1 square and turns the arrow away from screen centre. Nothing
 * happens while the target is null or inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowIndicatorUI : MonoBehaviour {
    public float fadeInTime;
    public float fadeOutTime;

    [SerializeField]
    private Transform target;

    private Image arrowImage;
    private float fadeOutSpeed;
    private float fadeInSpeed;
    private Color color;

    public void SetTarget(GameObject targetGo) {
        target = targetGo.transform;
    }

    private void Awake() {
        arrowImage = GetComponent<Image>();

        // The speeds are reciprocals, so alpha runs its full range in the given seconds; for
        // example 0.5 s gives 2 alpha per second.
        fadeOutSpeed = 1f / fadeOutTime;
        fadeInSpeed = 1f / fadeInTime;
    }

    private void Update() {
        if(target == null || !target.gameObject.activeSelf) {
            return;
        }

        if(Singleton<CameraController>.instance.IsObjectOnScreen(target.gameObject, 1f, 1f)) {
            color = arrowImage.color;
            color -= new Color(0f, 0f, 0f, fadeOutSpeed * Time.deltaTime);
            color = new Color(color.r, color.g, color.b, Mathf.Clamp01(color.a));
            arrowImage.color = color;
        }
        else {
            color = arrowImage.color;
            color += new Color(0f, 0f, 0f, fadeInSpeed * Time.deltaTime);
            color = new Color(color.r, color.g, color.b, Mathf.Clamp01(color.a));
            arrowImage.color = color;
        }

        if(arrowImage.color.a > 0f) {
            Vector3 viewportPoint = Singleton<CameraController>.instance.GetCamera().WorldToViewportPoint(target.position);
            // Clamping pins an off-screen target to the viewport border; for example x 1.4 becomes
            // 1, the right edge.
            viewportPoint.x = Mathf.Clamp01(viewportPoint.x);
            viewportPoint.y = Mathf.Clamp01(viewportPoint.y);
            transform.position = Singleton<CameraController>.instance.GetCamera().ViewportToScreenPoint(viewportPoint);

            Vector3 screen = new Vector3(transform.position.x - Screen.width * 0.5f, transform.position.y - Screen.height * 0.5f, 0f);
            // With forward as Z, the arrow's local up points along the vector from screen centre
            // to the arrow's position.
            transform.rotation = Quaternion.LookRotation(Vector3.forward, screen);
        }
    }
}
