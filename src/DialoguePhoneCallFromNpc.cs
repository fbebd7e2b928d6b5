/*
 * A NodeCanvas action that plays the pickup and hangup audio events, can stop a ringing loop kept
 * on the blackboard under "phoneCallRingingAudioSource", and can start a new looped ring stored
 * under that same key. It then shows the phone call through the dialogue controller and ends
 * successfully at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Quests")]
[Name("Phone Call From NPC")]
public class DialoguePhoneCallFromNpc : ActionTask {

    public bool stopRinging = false;
    public bool showRandomPortrait = false;
    public MyAudioEventData ringingAudio = null;
    public MyAudioEventData pickupAudio = null;
    public MyAudioEventData hangupAudio = null;
    
    protected override void OnExecute()
    {
        MyEventController.PlayAudioEvent (pickupAudio, Vector3.zero);
        MyEventController.PlayAudioEvent (hangupAudio, Vector3.zero);

        // Stopping comes before starting, so with both options set the old loop is silenced and
        // the new source replaces it under the same key.
        if(stopRinging) {
            AudioSource ringAudio = blackboard.GetValue<AudioSource> ("phoneCallRingingAudioSource");
            ringAudio.Stop ();
        }

        if(ringingAudio) {
            AudioSource ringAudio = MyEventController.PlayAudioEventLooped (ringingAudio, Vector3.zero);
            blackboard.SetValue ("phoneCallRingingAudioSource", ringAudio);
        }

        Singleton<DialogueController>.instance.ShowPhoneCallGo (showRandomPortrait);
		EndAction (true);
    }
}
