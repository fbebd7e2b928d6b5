/// <summary>
/// What makes a tutorial prompt show; EnemyMeleeAttackHappened is 0.
/// </summary>
public enum TutorialConditionType
{
    EnemyMeleeAttackHappened,
    HasLostHealthAndHasStimpack,
    HasLostHealthAndHasMedkit,
    ReloadGun,
    ActivateTraps,
    PlaceGhastTrap,
    ThrowingThrowable,
    ToggleNightvision,
    ToggleGadgets,
    FireGunAttachment,
    UpgradeSkill,
    ShootJammedDoor
}
