/*
 * Holds the passive skill data array assigned to this component.
 */
using UnityEngine;

public class CommonPassive : MonoBehaviour
{
	public PassiveSkillData[] passiveSkillList;

	public CommonPassive()
	{
	}

	void Start()
	{
	}
}
