using System.Collections.Generic;

// 하나의 라운드 단위로 가져오는 데이터 컨테이너
public class RoundData
{
    public MobRegenData[] regenData;		// 몬스터 생성 정보
    public GimmickRegenData[] gimmickData;	// 기믹 생성 정보
    public int nonLoopGimmickCount;
    /// <summary>
    /// gates and switchs start as null, not as empty lists.
    /// </summary>
    public List<int> gates = null;          // 문(트리거)
	public List<int> switchs = null;        // 스위치(트리거)
}
