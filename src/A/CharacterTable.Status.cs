using UnityEngine;

namespace A
{
	/// <summary>
	/// The character table's battle part: status of a spawned character and the damage of a hit.
	/// </summary>
	public sealed partial class CharacterTable
	{
		public static void SetCharacterStatus(int csn, int character, int level, CharacterType type, ref CharacterStatus status, bool isEnemy)
		{
			sStatusData data = GetStatus(csn, character, level, type, isEnemy);
			status.level = level;
			status.maxhp = data.hp;
			status.atk = data.atk;
			status.def = data.def;
		}

		/// <summary>
		/// atk * damageMul - def, at least 0. A negative damageMul is a fixed damage of its size.
		/// </summary>
		public static int GetDamage(CharacterStatus attacker, CharacterStatus target, HitData hit)
		{
			if (hit.damageMul < 0)
			{
				return Mathf.RoundToInt(-hit.damageMul);
			}
			return Mathf.Max(0, Mathf.RoundToInt(attacker.atk * hit.damageMul) - target.def);
		}
	}
}
