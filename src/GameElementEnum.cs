/*
 * Names in-game UI elements, grouped into enums named after Unity types: GameObject, Text and
 * Image. Inside this class those names mean the nested enums.
 */
using UnityEngine;

public class GameElementEnum {

    public enum GameObject {
        EnemyHealthBar, HealingItems, CompletedMission, FailedMission, RetreatedMission, ThermalOverlay
    }
    public enum Text {
        PlayerMessage, JammerTimeLeft, StartGameMessage
    }
    public enum Image {
        InteractionTimer, InteractionTimerPercentage, EnemyAgroFill, PlayerHealthFill, PlayerHealthRemoved, MouseIcon
    }
}
