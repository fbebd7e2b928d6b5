/*
 * Swaps the sound in the player's event slot 2, first audio entry, to the enter sound while the
 * player is inside this trigger. It restores the exit sound on leaving, and Start puts the exit
 * sound there as the default.
 */
using UnityEngine;

public class KsFootstepSoundSwitcher : MonoBehaviour
{
    public MyAudioEventData AudioEventEnter;
    public MyAudioEventData AudioEventExit;

	// Use this for initialization
	void Start()
    {
        // Start reaches the player through PlayerController.instance. The trigger callbacks use
        // the entering collider, which must carry a PlayerEventController.
        PlayerController.instance.gameObject.GetComponent<PlayerEventController>().genericEvents[2].audioEvents[0] = AudioEventExit;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            other.GetComponent<PlayerEventController>().genericEvents[2].audioEvents[0] = AudioEventEnter;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
            other.GetComponent<PlayerEventController>().genericEvents[2].audioEvents[0] = AudioEventExit;
    }
}
