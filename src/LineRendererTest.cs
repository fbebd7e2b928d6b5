/*
 * Adds a LineRenderer at startup and, every frame, bends it into a sine wave that travels as
 * Time.time advances.
 */
using UnityEngine;

public class LineRendererTest : MonoBehaviour {

  public int lengthOfLineRenderer = 20;
  public Color c1 = Color.yellow;
  public Color c2 = Color.red;

  void Start() {
    // Adds the renderer here, so the GetComponent in Update relies on Start having run first.
    LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
    lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
    lineRenderer.startWidth = 10f;
    lineRenderer.endWidth = 10f;

    float alpha = 1.0f;
    Gradient gradient = new Gradient();
    gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(c1, 0.0f), new GradientColorKey(c2, 1.0f) },
                     new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
                    );
  }

  void Update() {
    // Resets positionCount each frame, so edits to lengthOfLineRenderer take effect while running.
    LineRenderer lineRenderer = GetComponent<LineRenderer>();
    float time = Time.time;
    lineRenderer.positionCount = lengthOfLineRenderer;

    for(int i = 0; i < lengthOfLineRenderer; i++) {

      // Points sit 0.5 units apart along x; with the default 20 points the line spans x = 0 to
      // 9.5, and y = sin(i + time) stays within -1 to 1.
      lineRenderer.SetPosition(i, new Vector3(i * 0.5f, Mathf.Sin(i + time), 0.0f));
    } //End of for

  } //End of function
} //End of class
