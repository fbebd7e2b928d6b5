/*
 * Shows "4:" followed by whole seconds counting down from 59 each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class KsJammerCountdown : MonoBehaviour
{
    public GameObject textObj;

    private float timeLapsed = 59.999f;
   
    void OnEnable()
    {
        timeLapsed = 59.999f;
    }

    public void Update()
    {
        timeLapsed -= Time.deltaTime;

        string text = "4:";
        // FloorToInt adds no leading zero: 9.5 shows "4:9", and after zero, -0.5 floors to -1 and
        // shows "4:-1".
        text += Mathf.FloorToInt(timeLapsed).ToString();

        textObj.GetComponent<Text>().text = text; 
    }
}
