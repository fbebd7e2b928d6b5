/*
 * Action that asks the bar controller to fade out its chatter audio and then succeeds at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name ("Fade Out Bar Chatter Audio")]
[Category ("Dialogue")]
public class DialogueFadeOutBarChatterAudio : ActionTask {

	protected override void OnExecute () {
		Singleton<BarController>.instance.FadeOutBarChatterAudio ();
		EndAction (true);
	}

}
