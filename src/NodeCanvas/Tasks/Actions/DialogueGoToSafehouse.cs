/*
 * Action that takes the game to the safehouse behind the loading screen. It fades the screen in,
 * may play driving audio, and cross-fades to overworld music. After the job selection delay, it
 * hides the job selection and bar views and shows the safehouse. The task ends at once, and the
 * delayed callback runs later.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;

namespace NodeCanvas.Tasks.Actions {

	[Name ("Go To Safehouse")]
	[Category ("Dialogue")]
	public class DialogueGoToSafehouse : ActionTask {

		public bool playDrivingSounds;
		public bool playWakeUpSequence;

		protected override void OnExecute () {
			// The wake-up path fades in almost at once, with 0.01 instead of 0.5.
			if (playWakeUpSequence)
			{
				Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn (0.01f, true);
			}
			else
			{
				Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn (0.5f, true);
			}

			if (playDrivingSounds && Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio)
			{
				MyEventController.PlayAudioEvent (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio);
			}
			Singleton<SoundController>.instance.CrossFadeMusic (Singleton<AudioEventData>.instance.OverworldMusic, Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
			Singleton<LoadingScreenController>.instance.ExecuteAfter (Singleton<JobSelectionController>.instance.delayBetweenLocations, () => {
				Singleton<JobSelectionController>.instance.Hide ();
				Singleton<BarController>.instance.Hide ();
				Singleton<SafeHouseController>.instance.Show ();
				if(playWakeUpSequence)
				{
					// Reads and then clears the static results left by the steal-item and
					// steal-cash tasks, so each theft is reported once; a cash value of -1 means
					// nothing was stolen.
					ItemStats stolenItem = null;
					List<string> extraInfo = null;
					if (DialogueStealRandomItemFromPlayer.stolenItemStats != null)
					{
						stolenItem = DialogueStealRandomItemFromPlayer.stolenItemStats;
						extraInfo = new List<string> ();
						extraInfo.Add (string.Format ("Bouncer stole your {0}", stolenItem.myName));
						DialogueStealRandomItemFromPlayer.stolenItemStats = null;
					}

					if (DialogueStealCashFromPlayer.amountStolen != -1)
					{
						if (extraInfo == null)
						{
							extraInfo = new List<string> ();
						}
						extraInfo.Add (string.Format ("You got knocked out. Bouncer stole ${0}", DialogueStealCashFromPlayer.amountStolen));
						DialogueStealCashFromPlayer.amountStolen = -1;
					}

					// extraInfo stays null when nothing was stolen.
					Singleton<LoadingScreenController>.instance.PlayWasKnockedOutWakeUpSequence (false, extraInfo);

				}
				else
				{
					Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut (0.5f, true);
				}
			});

			EndAction (true);
		}
	}
}
