/*
 * Plain data for one monster spawn entry. Several index-like fields default to -1 and level and
 * scale default to 1, so unset values stay distinct from zero.
 */
using System.Collections.Generic;

// 몬스터 생성 정보
public class MobRegenData
{
	public List<List<int>> regenPoint;
	public int mobGroup = -1;
    public int mob;
	public int trigger = -1;
    public int gateNo = -1; // 트리거가 있으면 반드시, 없는 경우는 gateNo == trigger
    public int switchNo = -1;
	public int trigMaster = -1;
	public float[] regenDelay;
	public bool	firstAttack;
	public float sight;
	public int bossType;
	public bool isKeyMob;
	public int level = 1;
	public int coin;
	public int bonus;
	public float scale = 1f;
	public float[] patrolInterval;
	public float patrolDist;
	public bool hideHP;
}
