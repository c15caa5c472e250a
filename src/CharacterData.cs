using UnityEngine;

/// <summary>
/// One owned character (also the PvP opponent's party members and the in-game copies in SharedData).
/// The level follows the exp through the level table, so copies that carry only the exp keep their level.
/// Name, grade and attack type come from the character table unless set.
/// </summary>
public class CharacterData
{
	public int csn;
	public int character;
	public int exp;
	public int enchant;
	public long weapon_isn;
	public long armor_isn;
	public int weaponId;
	public int armorId;
	public int weaponLv;
	public StrategyType strategyType;
	public int slot_number;
	public bool new_char_hist;
	public bool active;

	private int grade_;
	private string nick_;

	public int level
	{
		get { return A.CharacterTable.GetLevelFromExp(exp); }
		set { exp = value > 1 ? A.CharacterTable.GetCharacterExp(value - 1) : 0; }
	}

	public int grade
	{
		get { return grade_ > 0 ? grade_ : A.CharacterTable.GetGrade(character); }
		set { grade_ = value; }
	}

	public string nick
	{
		get { return nick_ != null ? nick_ : A.CharacterTable.GetName(character); }
		set { nick_ = value; }
	}

	public AttackType mastery
	{
		get { return A.CharacterTable.GetAttackType(character); }
	}

	// Sell price shown before selling (LOBBY10).
	public int salespring
	{
		get { return A.CharacterTable.GetSellPrice(character); }
	}
}
