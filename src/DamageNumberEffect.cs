/*
 * Shows a floating damage number. Setup writes the value, turns the text red for a critical hit,
 * optionally parents it to the target, and schedules when moving and fading start. Update then
 * drifts the text upward and lowers its alpha until alpha reaches zero and the object destroys
 * itself.
 */
using UnityEngine;

public class DamageNumberEffect : MonoBehaviour {
    public bool followTarget;
    public float moveDelay;
    public float movespeed;

    public float fadeDelay;
    public float fadeSpeed;

    private TextMesh textMesh;
    private float moveTimer;
    private float fadeTimer;

    public void Setup(Transform target, float damage, bool wasCritical) {
        if(followTarget && target != null) {
            transform.SetParent(target);
        }

        textMesh = GetComponent<TextMesh>();
        textMesh.text = string.Format("{0}", damage);
        if(wasCritical) {
            textMesh.color = Color.red;
        }
        // Both timers hold absolute times, so each phase begins once Time.time passes them.
        fadeTimer = Time.time + fadeDelay;
        moveTimer = Time.time + moveDelay;
    }

    private void Update() {
        if(fadeTimer < Time.time) {
            textMesh.color -= new Color(0f, 0f, 0f, fadeSpeed * Time.deltaTime);
            if(textMesh.color.a <= 0f) {
                Destroy(gameObject);
            }
        }

        if(moveTimer < Time.time) {
            transform.position += Vector3.up * movespeed * Time.deltaTime;
        }
    }
}
