/*
 * A dialogue action that plays the job selection controller's drive-between-locations audio event
 * when one is assigned, then ends successfully without waiting for the sound.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Dialogue")]
[Name("Play Driving To Location Audio")]
public class DialoguePlayDrivingToLocationAudio : ActionTask {

    
    protected override void OnExecute()
    {
        if (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio) {
            MyEventController.PlayAudioEvent(Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio, Vector3.zero);
        }
        EndAction(true);
    }
}
