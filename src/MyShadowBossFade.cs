/*
 * Drives the shadow camera effect's light masks for a boss encounter. The effect is fetched once
 * from the camera controller at init. On execute it either asks the effect to fade both masks from
 * the From values to the To values over duration, or sets the To values directly. Either way the
 * task ends in the same frame.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Prototype/Boss")]
[Name("Shadow Boss Fade")]
public class MyShadowBossFade : ActionTask
{
    public BBParameter<float> duration;

    public BBParameter<float> torchLightMaskFrom;
    public BBParameter<float> torchLightMaskTo;

    public BBParameter<float> nightvisionLightMaskFrom;
    public BBParameter<float> nightvisionLightMaskTo;

    private CameraFXTypeShadow shadowFxCam;

    protected override string OnInit()
    {
        shadowFxCam = (CameraFXTypeShadow)CameraController.instance.GetCameraFX(CameraFXEnum.Shadow);

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        // A duration of zero or less snaps straight to the To values, and the From values are then
        // ignored.
        if (duration.value > 0.0f)
        {
            shadowFxCam.ExecuteFade(torchLightMaskFrom.value, torchLightMaskTo.value, nightvisionLightMaskFrom.value, nightvisionLightMaskTo.value, duration.value);
        }
        else
        {
            shadowFxCam.showInLightsOnly = torchLightMaskTo.value;
            shadowFxCam.nightvisionLightMask = nightvisionLightMaskTo.value;
        }

        EndAction();
        base.OnUpdate();
    }
}
