using System;

/// <summary>
/// One bit per enemy, so masks can hold several types; no member is 0.
/// </summary>
[Serializable]
[Flags]
public enum EnemyType
{
	Banshee = 1 << 0,
	Kelpie = 1 << 1,
	Shadow = 1 << 2,
	Nightmare = 1 << 3,
	Werewolf = 1 << 4,
	Changling = 1 << 5,
	Nosferatu = 1 << 6,
	Wendigo = 1 << 7,
	Lamia = 1 << 8,
	Leviathan = 1 << 9,
	Gargoyles = 1 << 10,
	Itzanma = 1 << 11,
	/// <summary>
	/// Ghast is 1 &lt;&lt; 12, the highest bit in use.
	/// </summary>
	Ghast = 1 << 12,
	/// <summary>
	/// Every bit set, as the inspector's "Everything" stores it; effectiveness All matches any boss.
	/// </summary>
	All = ~0
}
