/*
 * Test hotkeys: F2 shows the record UI and, after 1.5 seconds, the flash UI; F3 raises the thermal
 * overlay's opacity by .4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HackThermalRecord : MonoBehaviour {

    public GameObject uiRec, uiFlash, uiThermal;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The key checks run on the coroutine's first step, within this same frame.
        StartCoroutine(Record());
	}

    IEnumerator Record()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            uiRec.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            uiFlash.SetActive(true);
            uiRec.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            uiThermal.GetComponent<UiGadgetThermal>().opacity += .4f;

            // Opacity cycles through 0, .4 and .8, and since 1.2 reaches 1 it goes back to 0.
            if (uiThermal.GetComponent<UiGadgetThermal>().opacity >= 1f)
            {
                uiThermal.GetComponent<UiGadgetThermal>().opacity = 0f;
            }
        }
    }
}
