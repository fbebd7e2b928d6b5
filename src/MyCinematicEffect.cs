/*
 * Hands the camera to the agent and takes control from the player for duration seconds, then gives
 * both back and ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Cinematic Effect")]
[Category("Prototype/Cinematic")]
public class MyCinematicEffect : ActionTask
{
    public BBParameter<float> duration;

    protected override void OnExecute()
    {
        Singleton<PlayerController>.instance.CanControl(false, true);
        Singleton<CameraController>.instance.SetTarget(agent.transform);
    }

    protected override void OnUpdate()
    {
        // elapsedTime counts from when this action started executing.
        if (elapsedTime > duration.value)
        {
            Singleton<CameraController>.instance.SetTarget(Singleton<PlayerController>.instance.transform);
            Singleton<PlayerController>.instance.CanControl(true, true);
            EndAction();
        }
        base.OnUpdate();
    }

    protected override void OnStop()
    {
        // Camera and control are restored here as well, so an interrupted cinematic does not leave
        // the player locked.
        Singleton<CameraController>.instance.SetTarget(Singleton<PlayerController>.instance.transform);
        Singleton<PlayerController>.instance.CanControl(true, true);
        base.OnStop();
    }
}
