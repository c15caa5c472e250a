/*
 * Hand-off state that immediately switches the AI to its targeted state on its current target.
 */
using UnityEngine;

public class BossHit : State 
{
    void OnEnable()
    {
        // 1프레임만 유지되도록 설계
        this.enabled = false;
        _ai.GotoTargetedState(_ai._targetObject);        
    }
}
