// A running cooldown: the skill's index and the seconds left. A struct: SkillManager changes copies and writes
// them back into its lists.
public struct SkillTimeData
{
	public int skillIndex;
	public float remainTime;
}
