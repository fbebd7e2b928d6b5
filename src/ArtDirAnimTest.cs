/*
 * Test harness that, on F3, pushes inspector-set Mode, State, StateType and trigger values to the
 * player's or its own animator. With oneShot, State and StateType are reset to 0 after 0.3
 * seconds. F4 pauses the editor.
 */
using UnityEngine;
using System.Collections;

public class ArtDirAnimTest : MonoBehaviour
{
    bool thrown;
    Animator animator;
    public int mode;
    public int state;
    public int stateType;
    public string trigger;
    public bool player;
    public bool oneShot = true;
    // Use this for initialization
    void Start ()
    {
        if(player)
            animator = GameExtensions.GetPlayerGameObject().GetComponent<Animator>();
        else
            animator = GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update ()
    {
		if(Input.GetKeyDown(KeyCode.F3))
        {
            if (animator == null)
                return;
            StartCoroutine(SetAnimation());
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            Debug.Break();
        }

    }
    IEnumerator SetAnimation()
    {
        // A mode of 0 leaves the animator's Mode unchanged. Mode is also never reset by the
        // one-shot path.
        if(mode != 0)
            animator.SetInteger("Mode", mode);
        animator.SetInteger("State", state);
        animator.SetInteger("StateType", stateType);
        if (trigger != string.Empty) animator.SetTrigger(trigger);
        if (!oneShot) yield break;
        yield return new WaitForSeconds(0.3f);
        if (oneShot)
        {
            animator.SetInteger("State", 0);
            animator.SetInteger("StateType", 0);
        }
    }
}
