/*
 * Shows the user's invite count and the reward character's label and sprite. The count is fetched
 * from the server only when the cached value is -1, which marks it as unknown. The reply stores
 * the count and then refreshes the label, the reward icons and the position of the fixed text.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 친구 초대하기 
/// </summary>
public class FriendInvitePanel : MonoBehaviour {

	public UILabel inviteCountLabel;	// 현재 초대횟수
	public UILabel inviteStaticLabel;	// 01 / n명 초대 고정 텍스트
	public GameObject[] rewardObjects;	

	public int _rewardCharacterId;
	public UISprite _rewardCharacterSprite;
	public UILabel _rewardCharacterLabel;

	void Start()
	{
		if(UserManager.instance.myUser.invite_cnt == -1)
		{
			string reqString = "getkakaoinvitecnt?sid=" + UserManager.instance.myUser.sid;
			WWWUtil.instance.Get(reqString, gameObject, "onSuccessInviteCount", "LoadTitle");
		}
		else 
		{
			UpdateInviteCountUI();
		}

		UpdateRewardCharacter();
	}

	void UpdateInviteCountUI()
	{
		int cnt = UserManager.instance.myUser.invite_cnt;
		inviteCountLabel.text = cnt.ToString();

		// 레이블 길이에 맞춰 고정 텍스트 재조정
		Vector3 v = inviteStaticLabel.transform.localPosition;
		Vector2 vec = CommonUtil.CalculatePrintedSize(inviteCountLabel);
		// Places the fixed label at the count label's x, minus the count's printed width, minus 5.
		v.x = inviteCountLabel.transform.localPosition.x - vec.x - 5;
		inviteStaticLabel.transform.localPosition = v;

		// 보상 아이콘 셋팅
		rewardObjects[0].SetActive(cnt >= 10);
		rewardObjects[1].SetActive(cnt >= 20);
		rewardObjects[2].SetActive(cnt >= 30);
		rewardObjects[3].SetActive(cnt >= 40);
	}

	// 초대횟수 
	void onSuccessInviteCount(string text)
	{
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "cnt"))
			{
				// Without a "cnt" field the cache stays -1, and the fetch is repeated on the next
				// Start.
				UserManager.instance.myUser.invite_cnt = JsonUtil.GetValueInt(reader);
			}
		}

		UpdateInviteCountUI();
	}

	void UpdateRewardCharacter()
	{
		int grade = A.CharacterTable.GetGrade(_rewardCharacterId);
		string name = A.CharacterTable.GetName(_rewardCharacterId);
		
		string frm = Localization.Localize("FRIEND42");
		
		// The format receives grade first and name second, while the sprite is looked up by the
		// character id as text.
		_rewardCharacterLabel.text = string.Format(frm, grade, name);
		_rewardCharacterSprite.spriteName = _rewardCharacterId.ToString();
		_rewardCharacterSprite.MakePixelPerfect();
	}

	void ShowCharacterInfo()
	{
		ChatUI.ShowCharacterInfo(_rewardCharacterId);
	}
}
