/*
 * Shows the held character's level, name, grade, enchant, stats, experience progress and skills,
 * and offers a paid random level-up. A character arrives through UI_SELECT_CHARACTER_SLOT events,
 * and UI_UPDATE events redraw it. On disable the info slot hides and data_ falls back to the
 * user's selected player. A level-up confirms the cost in a popup, checks cash, sends a
 * levelupgacha request and, on success, shows the result panel and redraws.
 */
using UnityEngine;

public class TagCharacterInfo : MonoBehaviour
{	
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UILabel gradeLabel;
	public UILabel enchantLabel;
	public UILabel hpLabel;
	public UILabel atkLabel;
	public UILabel defLabel;
	public UISlider expGauge;
	public UILabel expLabel;
	public MyCharacterSkillIcons skillIcons;
	
	public GameObject infoSlot;
	public MyCharacterLevelUpPanel levelUpPanel;
	
	CharacterData data_;
	
	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(
			CustomEventObj.UI_SELECT_CHARACTER_SLOT, gameObject, "SelectCharacter");
		SingletonMono<EventManager>.Instance.addEventListener(
			CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
		
		infoSlot.SetActive(false);
	}
	
	void OnDisable()
	{
		// data_ is reset to mySelectPlayer, so the next UI_UPDATE shows that character rather than
		// the last slot picked.
		data_ = UserManager.instance.mySelectPlayer;
		
		infoSlot.SetActive(false);
	}
	
	void SelectCharacter(CustomEventObj evt)
	{
		data_ = (CharacterData)evt.arguments["data"];
		
		UpdateUI();
	}
	
	void UpdateUI()
	{
		if(data_ == null)
		{
			infoSlot.SetActive(false);
			return;
		}
		
		infoSlot.SetActive(true);
		
		levelLabel.text = "[EEAC4D]LV"+ data_.level;
		nameLabel.text = A.CharacterTable.GetName(data_.character);
		enchantLabel.text = "+" + data_.enchant;
		gradeLabel.text = "X" + A.CharacterTable.GetGrade(data_.character);
		
		sStatusData stat = A.CharacterTable.GetStatus(data_.csn, data_.character, data_.level, CharacterType.Player, false);
		hpLabel.text = stat.hp.ToString();
		atkLabel.text = stat.atk.ToString();
		defLabel.text = stat.def.ToString();
		
		if(data_.level == A.CharacterTable.maxLevelCap)
		{
			expGauge.sliderValue = 1f;
			expLabel.text = "MAX";
		}
		else
		{
			// Progress is measured within the current level, with 0 as the lower bound at level 1.
			// For example, thresholds of 100 and 250 with 175 exp give (175-100)/(250-100) = 0.5,
			// shown as "50%".
			int prevExp = 0;
			if(data_.level > 1)
			{
				prevExp = A.CharacterTable.GetCharacterExp(data_.level - 1);
			}
			int nextExp = A.CharacterTable.GetCharacterExp(data_.level);
			float per = (float)(data_.exp - prevExp) / (float)(nextExp - prevExp);
			expGauge.sliderValue = per;
			expLabel.text = Mathf.FloorToInt(per*100)+"%";
		}
		
		skillIcons.UpdateUI(data_.character);
	}
	
	void ClickLevelUp()
	{
		if(data_.level >= A.CharacterTable.maxLevelCap)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR12"), null, string.Empty);
			return;
		}
		
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY7"),
			CommonData.GetRandomLevelUpCash(data_.level)), gameObject, "SendRandomLevelUp", string.Empty);
	}
		
	void SendRandomLevelUp()
	{
		// Cash is checked again at send time, and a shortfall offers MoveToCashShop instead of
		// sending the request.
		if(UserManager.instance.myUser.cash < CommonData.GetRandomLevelUpCash(data_.level))
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), 
					gameObject, "MoveToCashShop", string.Empty);
			return;
		}
		
		string url = "levelupgacha?sid=" + UserManager.instance.myUser.sid;
		url += "&csn=" + data_.csn;
		
		WWWUtil.instance.Get(url, gameObject, "onSuccessLevelUp", "LoadTitle");
	}
	
	void onSuccessLevelUp(string text)
	{
		// show result ui
		levelUpPanel.Show(data_, text);
		
		UpdateUI();
	}
	
	bool IsUsingCharacter()
	{
		if(data_.csn == UserManager.instance.myUser.csn ||
		   data_.csn == UserManager.instance.myUser.slot2csn ||
		   data_.csn == UserManager.instance.myUser.slot3csn)
			return true;
		
		return false;
	}
}
