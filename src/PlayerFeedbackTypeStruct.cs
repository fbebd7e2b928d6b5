/*
 * Bundles a feedback kind, destruction flags, and feedback distance and duration values.
 */
using System;

[Serializable]
public struct PlayerFeedbackTypeStruct
{
    public MeleeAttackPlayerFeedbackType feedbackType;

    public MeleeAttackDestructionType destructionType;

    public float feedbackDistance;

    public float feedbackDuration;
}
