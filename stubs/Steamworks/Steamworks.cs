// Stand-in for Steamworks.NET (SteamUserStats, SteamUtils, CGameID, AppId_t, EResult, Callback<T> and the user-stats callback structs): an offline sign-in stand-in that keeps achievements in memory; nothing it answers unlocks content.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultInvalidParam = 8
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	// A registered handler for the callbacks of type T.
	public sealed class Callback<T> : IDisposable
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> s_Registered = new List<Callback<T>>();
		DispatchDelegate m_Func;

		Callback(DispatchDelegate func) { m_Func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			var cb = new Callback<T>(func);
			s_Registered.Add(cb);
			return cb;
		}

		public void Dispose()
		{
			s_Registered.Remove(this);
		}

		internal static void Raise(T param)
		{
			foreach (var cb in s_Registered.ToArray())
				if (cb.m_Func != null)
					cb.m_Func(param);
		}
	}

	public static class SteamUtils
	{
		// The stand-in is no store and has no app id of its own.
		public static AppId_t GetAppID() { return new AppId_t(0); }
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_Achieved = new HashSet<string>();
		static readonly List<string> s_Unstored = new List<string>();

		public static bool SetAchievement(string pchName)
		{
			if (string.IsNullOrEmpty(pchName))
				return false;
			if (s_Achieved.Add(pchName))
				s_Unstored.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = pchName != null && s_Achieved.Contains(pchName);
			return pchName != null;
		}

		// Stores what was set: raises UserStatsStored_t, then UserAchievementStored_t for each achievement newly set.
		public static bool StoreStats()
		{
			ulong game = (ulong)new CGameID(SteamUtils.GetAppID());
			var stored = s_Unstored.ToArray();
			s_Unstored.Clear();
			Callback<UserStatsStored_t>.Raise(new UserStatsStored_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
			foreach (var name in stored)
				Callback<UserAchievementStored_t>.Raise(new UserAchievementStored_t { m_nGameID = game, m_rgchAchievementName = name });
			return true;
		}
	}
}
