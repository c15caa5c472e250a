// When a passive skill fires (PassiveSkillData.condition, with condParam): None every frame, Hit when hit,
// Strike when hitting, IsCritical on a critical hit, UseSkill on a skill (condParam = skill index, -1 any,
// -2 any but 0), HpDown / HpUp at an hp ratio, HasDebuff / HasBuff while one is on.
public enum PassiveCondition
{
	None,
	Hit,
	Strike,
	IsCritical,
	UseSkill,
	HpDown,
	HpUp,
	HasDebuff,
	HasBuff,
}
