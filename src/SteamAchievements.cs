/*
 * Unlocks Steam achievements by enum value. Update waits for SteamManager to initialise, then
 * registers the stats-stored and achievement-stored callbacks once. Each unlock sets the
 * achievement and flags a store, which Update retries every frame until StoreStats returns true.
 * The callbacks only log results that carry this game's id.
 */
using UnityEngine;
using Steamworks;

internal class SteamAchievements : Singleton<SteamAchievements> {
    public enum SteamAchievementType {
        DECIPHERED_IDENTITY,
        DIED_FOR_FIRST_TIME,
        KILLED_A_BIRD,
        FOUND_RARE_CLUE,
        AMPUTATED_HOMELESS_GUY_ARM,
        FOUND_THERMAL_CLUE,
        DEFEATED_SHADOW,
        DEFEATED_BANSHEE,
        DEFEATED_KELPIE,
        DEFEATED_NIGHTMARE,
        SUMMONED_MOTHER_BIRD
    }

    private CGameID m_GameID;

    private bool m_bRequestedStats;
    private bool m_bStoreStats;

    private bool hasInitializeAchievements;

    /// <summary>
    /// This static entry point does nothing when no instance exists.
    /// </summary>
    public static void UnlockAchievement(SteamAchievementType achievementType) {
        if(SteamAchievements.HasInstance()) {
            Singleton<SteamAchievements>.instance.UnlockAchievementNow(achievementType);
        }
    }

    private void Init() {
        m_GameID = new CGameID(SteamUtils.GetAppID());

        Steamworks.Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        Steamworks.Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    private void Update() {
        if(!SteamManager.Initialized) {
            return;
        }
        // Init runs once, on the first frame the Steam API is up, because it reads the app id from
        // SteamUtils.
        if(!hasInitializeAchievements) {
            hasInitializeAchievements = true;
            Init();
        }
        if(m_bStoreStats) {
            bool bSuccess = SteamUserStats.StoreStats();
            // The flag stays set while StoreStats fails, so the store is tried again next frame.
            m_bStoreStats = !bSuccess;
        }

    }

    public void UnlockAchievementNow(SteamAchievementType steamAchievementType) {
        if(!SteamManager.Initialized) {
            return;
        }
        int type = (int)steamAchievementType;
        // The name is "achievement_" plus the enum value padded to two digits; for example
        // FOUND_RARE_CLUE (3) gives achievement_03 and SUMMONED_MOTHER_BIRD (10) gives
        // achievement_10.
        string achievementString = string.Format("achievement_{0}{1}", type < 10 ? "0" : string.Empty, (int)steamAchievementType);
        SteamUserStats.SetAchievement(achievementString);
        m_bStoreStats = true;
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback) {
        // Results for other game ids are ignored.
        if((ulong)m_GameID == pCallback.m_nGameID) {
            if(pCallback.m_eResult == EResult.k_EResultOK) {
                Debug.Log("StoreStats - success");
            }
            else if(pCallback.m_eResult == EResult.k_EResultInvalidParam) {
                Debug.Log("StoreStats - some failed to validate");
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
            }
            else {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback) {
        if((ulong)m_GameID == pCallback.m_nGameID) {
            // A maximum progress of zero marks a full unlock rather than a progress update.
            if(pCallback.m_nMaxProgress == 0) {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
