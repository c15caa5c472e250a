/// <summary>
/// The opponent's party buffs (PvP start).
/// </summary>
public static partial class CommonUtil
{
	/// <summary>
	/// Nothing reads the opponent's party buffs back, so none is given.
	/// </summary>
	public static PARTY_BUFF CheckPartyBuff1(CharacterData character1, CharacterData character2, CharacterData character3, out int attackType, out int type1)
	{
		attackType = 0;
		type1 = 0;
		return PARTY_BUFF.NONE;
	}

	public static PARTY_BUFF CheckPartyBuff2(CharacterData character1, CharacterData character2, CharacterData character3, out AttackType type2, out int type1)
	{
		type2 = (AttackType)0;
		type1 = 0;
		return PARTY_BUFF.NONE;
	}
}
