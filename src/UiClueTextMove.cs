/*
 * Moves a RectTransform in a straight line each frame at direction times speed per second.
 * Direction is not normalized, so its length scales the speed.
 */
using UnityEngine;

public class UiClueTextMove : MonoBehaviour
{
    public float speed = 50f;
    public Vector2 direction;

    RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        var newPos = ( Vector2 )rectTransform.position;

        newPos += direction * speed * Time.deltaTime;
        rectTransform.position = newPos;
    }
}
