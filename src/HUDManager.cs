using UnityEngine;

/// <summary>
/// The status HUD: the playing hero's level, hp and picture, and in PvP each fighter's hp and skill cooldowns
/// (index = party index 0..2).
/// </summary>
public class HUDManager : MonoBehaviour
{
	public static HUDManager instance;

	public UILabel levelLabel;
	public UISlider hpBar;
	public UILabel hpLabel;
	public UITexture playerImage;

	public UISlider[] pvpHPBar;
	public UISlider[] enemyHPBar;
	public PVPSkillIcons[] pvpSkillIcons;
	public PVPSkillIcons[] enemySkillIcons;
	public PVPCharInfo[] pvpCharInfo;
	public PVPCharInfo[] enemyCharInfo;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void UpdateLevel(int level)
	{
		levelLabel.text = level.ToString();
	}

	public void UpdateHP(int hp, int maxhp)
	{
		hpBar.sliderValue = (float)hp / (float)maxhp;
		hpLabel.text = hp + "/" + maxhp;
	}

	public void SetMyPlayerImage(int characterId)
	{
		CommonUtil.SetCharacterTexture(playerImage, characterId);
	}

	// A PvP fighter's picture, strategy and skill icons (LevelManager_PvP, as the fighters are added).
	public void SetPvPCharacter(bool isEnemy, int partyIndex, int characterId, StrategyType strategyType)
	{
		PVPCharInfo[] infos = isEnemy ? enemyCharInfo : pvpCharInfo;
		PVPSkillIcons[] icons = isEnemy ? enemySkillIcons : pvpSkillIcons;
		if (partyIndex < infos.Length)
			infos[partyIndex].SetCharacterInfo(characterId, strategyType);
		if (partyIndex < icons.Length)
			icons[partyIndex].setPlayerSkill(characterId);
	}

	public void UpdatePvPHP(int partyIndex, int hp, int maxhp)
	{
		if (partyIndex < pvpHPBar.Length)
			pvpHPBar[partyIndex].sliderValue = (float)hp / (float)maxhp;
	}

	public void UpdateEnemyHP(int partyIndex, int hp, int maxhp)
	{
		if (partyIndex < enemyHPBar.Length)
			enemyHPBar[partyIndex].sliderValue = (float)hp / (float)maxhp;
	}

	// Skill icons start at skill 1; skill 0 (the basic attack) has none.
	public void UpdatePvPCooltime(int partyIndex, int skillIndex, float remainRate)
	{
		if (skillIndex > 0 && partyIndex < pvpSkillIcons.Length)
			pvpSkillIcons[partyIndex].UpdateCooltime(skillIndex, remainRate);
	}

	public void UpdateEnemyCooltime(int partyIndex, int skillIndex, float remainRate)
	{
		if (skillIndex > 0 && partyIndex < enemySkillIcons.Length)
			enemySkillIcons[partyIndex].UpdateCooltime(skillIndex, remainRate);
	}

	// True when the pointer is over a widget of the UI layer.
	public bool IsOnGUI()
	{
		int layer = LayerMask.NameToLayer("UI");
		Camera camera = NGUITools.FindCameraForLayer(layer);
		if (null == camera)
			return false;
		RaycastHit hit;
		return Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << layer);
	}
}
