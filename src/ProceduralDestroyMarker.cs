/*
 * On Awake, destroys its own GameObject when the GameController is in greybox mode and
 * DestroyInGreyboxMode is set.
 */
using UnityEngine;

public class ProceduralDestroyMarker : MonoBehaviour
{
    public bool KeepGreyboxInFinal;
    public bool DestroyInGreyboxMode;

    void Awake()
    {
        if (Singleton<GameController>.instance.greyboxMode)
        {
            if(DestroyInGreyboxMode)
                GameObject.Destroy(gameObject);
        }
    }
}
