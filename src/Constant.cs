using UnityEngine;

/// <summary>
/// Party slots and counts of the level loader.
/// </summary>
public static class Constant
{
	/// <summary>
	/// Party indexes: deck slots are 0 and 1, the summoned friend 2, the main player 3.
	/// </summary>
	public static class PartyIndex
	{
		public const int Locked_Summon = 2;
		public const int Player = 3;
	}

	public static class LinkedMobIndex
	{
		public const int Summon = 0;
	}

	public const int MaxCharacterSlot = 2;
	public const int MaxPlayerForPvP = 3;
	public static readonly GameObject NullGameObject = null;
}
