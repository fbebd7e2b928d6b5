/*
 * Unlocks the Steam achievement set in the inspector when this object starts, for example when it
 * is part of a cutscene prefab.
 */
using UnityEngine;

public class CutsceneUnlockAchievementOnShow : MonoBehaviour
{

  [SerializeField] private SteamAchievements.SteamAchievementType achievementType;

  private void Start()
  {
    SteamAchievements.UnlockAchievement(achievementType);
  }

}
