/*
 * Pressing F6 starts a timed trap. After 0.5 s a SequenceActivator is enabled. 2.8 s later a
 * clench object is placed on the player, the player is frozen in animation state 4, and 0.3 s
 * after that an immobilised UI appears. Each press starts another run alongside any running one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KsTentaclesGround : MonoBehaviour
{
    public GameObject tentaclesGrp;
    public GameObject tentacleClench;
    public GameObject uiImmobilized;

    void Start ()
    {
        
	}
	
	void Update ()
    {
	    if (Input.GetKeyDown(KeyCode.F6))	
            StartCoroutine(Sequence());
	}

    IEnumerator Sequence()
    {
        yield return new WaitForSeconds(0.5f);

        GetComponent<SequenceActivator>().enabled = true;

        yield return new WaitForSeconds(2.8f);

        tentacleClench.SetActive(true);
        tentacleClench.transform.position = PlayerController.instance.transform.position;
        // Yaw is the player's yaw minus 30: a player at 90° gives a clench at 60°.
        tentacleClench.transform.localEulerAngles = Vector3.up * (PlayerController.instance.transform.localEulerAngles.y - 30);

        PlayerController.instance.GetComponent<Animator>().SetInteger("State", 4);
        PlayerController.instance.GetComponent<Animator>().SetTrigger("Interrupt");
        // Disabling the controller stops player input; the animator keeps playing the interrupted
        // state.
        PlayerController.instance.enabled = false;

        yield return new WaitForSeconds(0.3f);

        uiImmobilized.SetActive(true);
    }

}
