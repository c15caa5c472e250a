using UnityEngine;

//-------------------------------------------------------------------------
// 레벨 라운드의 몬스터를 요청하는 곳은 레벨 매니저가 아닌
// 트리거가 생성을 요청합니다. (요청은 쌓이게 됩니다)
public class RegenTrigger : MonoBehaviour
{
		private bool isEnabled_ = true;

		private void OnTriggerEnter(Collider other)
		{
				if (isEnabled_ == false) return;
				
				if (other.gameObject == LevelManager.instance.GetMyPlayer())
				{
						// Disabled before the request so each trigger spawns its wave only once.
						isEnabled_ = false;
						// The trigger ID is read from this object's name.
						int regenTriggerID = CommonUtil.GetNumberFromString(name);
						// 몬스터 리젠 시킵니다.
						LevelRoundData.instance.RegenTrigger(regenTriggerID);
				}
		}
		
		private void OnTriggerStay(Collider other)
		{
				// Lets a player who is already inside the trigger still set it off.
				OnTriggerEnter(other);
		}
}
