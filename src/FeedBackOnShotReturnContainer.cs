/*
 * Serializable record of self damage, feedback delay and feedback type.
 */
using UnityEngine;

[System.Serializable]
public class FeedBackOnShotReturnContainer {
	public float selfDamage;
	public float delayBeforeFeedback;
	public MeleeAttackPlayerFeedbackType feedbackType;
}
