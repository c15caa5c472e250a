/*
 * Shows the reward character for the stage just cleared. Show reads the stage index and notice
 * type from SharedData and skips stages with no reward. Otherwise it fills in the character
 * texture, the name and a message, then activates the panel.
 */
using UnityEngine;

public class ClearRewardPanel : MonoBehaviour
{
	public UILabel			_labelMessage;
	public UITexture		_textureCharacter;
	public UILabel			_labelCharacterName;

	private int				_clearedStageIndex;
	private ClearRewardNoticeType	_noticeType;

	public void Show()
	{
		_clearedStageIndex = SharedData.stageIndex;
		_noticeType = SharedData.clearRewardNoticeType;

		int rewardCharacterIdx = StageClearRewardTable.Instance.GetRewardCharacterIdx(_clearedStageIndex);
		// An index of 0 means the stage gives no character, so the panel is left as it was.
		if (rewardCharacterIdx == 0)
			return;

		SetRewardCharacter();
		SetMessageLabel();

		gameObject.SetActive(true);
	}

	private void SetRewardCharacter()
	{
		int rewardCharacterIdx = StageClearRewardTable.Instance.GetRewardCharacterIdx(_clearedStageIndex);
		string rewardCharacterName = A.CharacterTable.GetName(rewardCharacterIdx);

		CommonUtil.SetCharacterTexture(_textureCharacter, rewardCharacterIdx);
		_labelCharacterName.text = rewardCharacterName;
	}

	private void SetMessageLabel()
	{
		string message;

		if (_noticeType == ClearRewardNoticeType.Notify)
		{
			message = Localization.Localize("CLEARREWARD1");
		}
		else if (_noticeType == ClearRewardNoticeType.Reward)
		{
			message = Localization.Localize("CLEARREWARD2");
		}
		else
		{
			message = string.Empty;
		}

		StageTheme theme = CommonUtil.GetStageTheme(_clearedStageIndex);
		// The theme's integer value fills the {0} slot of the localized text; with no matching
		// notice type the label ends up empty.
		_labelMessage.text = string.Format(message, (int) theme);
	}
}
