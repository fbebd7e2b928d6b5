/*
 * Each frame, switches one of four cameras on from a two-bit state: night vision adds 1 and an
 * active shadow room adds 2.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFXTypeShadowbeast : CameraFXType
{
    public GameObject cameraTorch;
    public GameObject cameraNightvision;
    public GameObject cameraShadowroom;
    public GameObject cameraShadowroomNV;

    public GameObject shadowroomFX;

    public bool nightvision;

    private Color eyesRegular;
    private Color eyesTrailsRegular = new Color(1f, 0.33f, 0.33f);
    private ShadowbeastEyesPost eyes;

    private int statePrev;

    public void Update()
    {
        int state = 0;

        if (nightvision)
        {
            // For example, night vision with an active shadow room gives 3, so only
            // cameraShadowroomNV stays on.
            state = state + 1;
        }

        // Without shadowroomFX the shadow-room cameras are left as they are and the state is 0 or
        // 1.
        if (shadowroomFX != null)
        {
            if (shadowroomFX.activeSelf)
            {
                state = state + 2;
            }
            cameraShadowroom.SetActive(state == 2);
            cameraShadowroomNV.SetActive(state == 3);
        }

        cameraTorch.SetActive(state == 0);
        cameraNightvision.SetActive(state == 1);

        statePrev = state;
    }
}
