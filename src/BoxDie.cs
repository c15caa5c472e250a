/*
 * Death state for a treasure box: it pays gold before running the common death handling, then
 * clears and stops every particle system under the root.
 */
using UnityEngine;

public class BoxDie : Die
{
    protected override void OnEnable()
    {
        // 보물상자 몬스터가 주는 금화 보상은 전투명장 라운드 수에 비례해서 빅뱅형으로 증가하도록 구현한다.
        const int baseValue = 100;
        const int offsetValue = 10;
        
        // The reward grows with the square of the round ratio. At a ratio of 2, the reward is 100
        // * 2 * 2 + 10 = 410 gold; at 0 it is only 10.
        float boxGoldRate = (float)(CommonUtil.GetRoundOffset()) / CommonUtil.BoxGoldStandardOffset;
        int rewardGold = Mathf.RoundToInt(baseValue * boxGoldRate * boxGoldRate + offsetValue);
        LevelManager.instance.GetMyPlayerAI().AddCoin(rewardGold);

        base.OnEnable();
        
        ParticleSystem[] particles = _ai.GetRootGameObject().GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.Clear();
            particle.Stop();
        }
    }
}
