using UnityEngine;

public class ArtDirAnimMoveTest : MonoBehaviour
{
    Animator animator;
    public float speed = 4f;
	// Use this for initialization
	void Start ()
    {
        animator = GetComponent<Animator>();
    }

	// Update is called once per frame
	void Update ()
    {
        // The animator gets the same speed the object moves at, so the walk cycle matches the
        // movement.
        animator.SetFloat("Speed", speed);
        transform.Translate(-transform.forward * speed * Time.deltaTime, Space.World);
	}
}
