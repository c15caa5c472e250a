using UnityEngine;
using System.Collections;

// The move marker's other setting: none hides it.
public enum kMoveTargetType
{
	none,
}

/// <summary>
/// The level's UI: fades, pause, score and coin, round and start banners, skill and tag buttons, the move and
/// monster markers, boss bars, and the result panel at the end of a level.
/// </summary>
public class LevelUIManager : MonoBehaviour
{
	public static LevelUIManager instance;

	public GameObject[] skillButtonList;	// ClickSkill buttons, skill 1 first
	public GameObject[] tagButtonList;		// ClickTag buttons, one per deck slot
	public GameObject summonButton;			// ClickSummon

	public UILabel scoreLabel;
	public UILabel coinLabel;
	public UILabel roundLabel;
	public GameObject roundPanel;
	public GameObject startPanel;
	public GameObject pausePanel;
	public LevelResultUIPanel resultPanel;

	public GameObject moveTarget;
	public GameObject monsterTarget;
	public GameObject bottomTarget;
	public GameObject dustEffectPrefab;

	public GameObject bossHPBarPivot;
	public BossHPBar bossHPBar;
	public SurvivalBossHPBar survivalBossHPBar;
	public LevelChangeBossPhaseUIPanel bossPhasePanel;

	public float fadeTime = 0.5f;
	public float tagDelay_;

	static bool fading_;
	HPBar bossHPBarInfo_;
	GameObject monsterTargetObject_;
	GameObject bottomTargetObject_;

	void Awake()
	{
		instance = this;
		fading_ = false;
		roundPanel.SetActive(false);
		startPanel.SetActive(false);
		pausePanel.SetActive(false);
		moveTarget.SetActive(false);
		monsterTarget.SetActive(false);
		bottomTarget.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
		fading_ = false;
	}

	void Update()
	{
		if (tagDelay_ > 0f)
		{
			tagDelay_ -= Time.deltaTime;
			if (tagDelay_ < 0f)
				tagDelay_ = 0f;
		}

		// The markers stay on what they mark.
		if (null != monsterTargetObject_)
			monsterTarget.transform.position = monsterTargetObject_.transform.position;
		if (null != bottomTargetObject_)
			bottomTarget.transform.position = bottomTargetObject_.transform.position;
	}

	// ---- fades

	public static bool IsFading()
	{
		return fading_;
	}

	public void FadeInNow()
	{
		StopCoroutine("FadeRoutine");
		fading_ = false;
	}

	public void FadeIn()
	{
		StopCoroutine("FadeRoutine");
		StartCoroutine("FadeRoutine", false);
	}

	// When the screen is dark the level manager moves on (OnFadeOutComplete).
	public void FadeOut()
	{
		StopCoroutine("FadeRoutine");
		StartCoroutine("FadeRoutine", true);
	}

	IEnumerator FadeRoutine(bool fadeOut)
	{
		fading_ = true;
		yield return new WaitForSeconds(fadeTime);
		fading_ = false;
		if (fadeOut && null != LevelManager.instance)
			LevelManager.instance.SendMessage("OnFadeOutComplete");
	}

	public void PauseGame(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
		pausePanel.SetActive(pause);
	}

	// ---- score, rounds, end of level

	public void SetScore(int score)
	{
		scoreLabel.text = score.ToString();
	}

	public void SetCoin(int coin)
	{
		coinLabel.text = coin.ToString();
	}

	public void ShowRoundPanel(int round)
	{
		roundLabel.text = round.ToString();
		StartCoroutine(ShowRoutine(roundPanel, 1f));
	}

	public void ShowStartPanel()
	{
		StartCoroutine(ShowRoutine(startPanel, 1.5f));
	}

	IEnumerator ShowRoutine(GameObject panel, float seconds)
	{
		panel.SetActive(true);
		yield return new WaitForSeconds(seconds);
		panel.SetActive(false);
	}

	void OnGameOver()
	{
		LevelScoreData.instance.isCleared = false;
		resultPanel.gameObject.SetActive(true);
	}

	void OnLevelClear()
	{
		LevelScoreData.instance.isCleared = true;
		resultPanel.gameObject.SetActive(true);
	}

	// ---- markers and effects

	public void SetMoveTarget(Vector3 position)
	{
		moveTarget.transform.position = position;
		moveTarget.SetActive(true);
	}

	public void SetMoveTarget(kMoveTargetType type)
	{
		moveTarget.SetActive(false);
	}

	public void SetMonsterTarget(GameObject target)
	{
		monsterTargetObject_ = target;
		monsterTarget.SetActive(null != target);
		if (null != target)
			monsterTarget.transform.position = target.transform.position;
	}

	public void ShowBottomTarget(Vector3 position)
	{
		bottomTargetObject_ = null;
		bottomTarget.transform.position = position;
		bottomTarget.SetActive(true);
	}

	public void ShowBottomTarget(GameObject target)
	{
		bottomTargetObject_ = target;
		bottomTarget.transform.position = target.transform.position;
		bottomTarget.SetActive(true);
	}

	public void HideBottomTarget()
	{
		bottomTargetObject_ = null;
		bottomTarget.SetActive(false);
	}

	public void ShowDustEffect(Vector3 position)
	{
		GameObject dust = Spawner.Spawn(dustEffectPrefab, position, Quaternion.identity);
		StartCoroutine(DestroyRoutine(dust, 2f));
	}

	IEnumerator DestroyRoutine(GameObject effect, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Destroy(effect);
	}

	// ---- summon

	public void SendSummonStart(float seconds)
	{
		summonButton.SendMessage("SummonStart", seconds, SendMessageOptions.DontRequireReceiver);
	}

	public void SendSummonEnd()
	{
		summonButton.SendMessage("SummonEnd", SendMessageOptions.DontRequireReceiver);
	}

	// ---- skill buttons

	public void ClearSkillButton()
	{
		foreach (GameObject button in skillButtonList)
			button.SetActive(false);
	}

	// skillIndex starts at 1: skill 1 is the first button.
	public void AddSkillButton(int skillIndex, Texture icon)
	{
		GameObject button = GetSkillButton(skillIndex);
		if (null == button)
			return;
		button.SetActive(true);
		button.SendMessage("SetSkillIndex", skillIndex);
		button.SendMessage("ChangeSkillIcon", icon);
	}

	public void UpdateSkillCooltime(int skillIndex, float remainRate)
	{
		GameObject button = GetSkillButton(skillIndex);
		if (null == button)
			return;
		button.SendMessage("UpdateSkillCooltime", remainRate, SendMessageOptions.DontRequireReceiver);
	}

	GameObject GetSkillButton(int skillIndex)
	{
		if (skillIndex < 1 || skillIndex > skillButtonList.Length)
			return null;
		return skillButtonList[skillIndex - 1];
	}

	// ---- tag buttons

	// The hero going out takes the deck slot: its button shows it, cooling down from its hp rate.
	public void ChangeTextureAndHeal(int deckIndex, int characterId, int maxhp)
	{
		GameObject button = tagButtonList[deckIndex];
		AI outgoing = LevelManager.instance.GetMyPlayerAI();
		button.SendMessage("ChangeTagButton", characterId);
		button.SendMessage("StartCool", (float)outgoing.status.hp / (float)maxhp);
	}

	public void UpdateTagHPbar(int index, float rate)
	{
		tagButtonList[index].SendMessage("SetHPRate", rate);
	}

	public void AddTagHPbar(int index, float rate)
	{
		tagButtonList[index].SendMessage("AddHPRate", rate);
	}

	// The low hp warning of the playing hero, shown on the tag buttons.
	public void ShowWarning(bool warning)
	{
		foreach (GameObject button in tagButtonList)
			button.SendMessage("ShowWarning", warning, SendMessageOptions.DontRequireReceiver);
	}

	// ---- boss bars

	// The HUD bar of the boss in Boss mode.
	public HPBar GetBossHPBarInfo()
	{
		if (null == bossHPBarInfo_)
		{
			GameObject prefab = AssetBundleLoader.Load("ui/MonsterHPBar.prefab", typeof(GameObject)) as GameObject;
			bossHPBarInfo_ = bossHPBarPivot.AddComponent<HPBar>();
			bossHPBarInfo_.Init(prefab);
		}
		return bossHPBarInfo_;
	}

	public void ShowBossHPBar(AI ai)
	{
		if (GameMode.Survivor == SharedData.GetGameMode())
		{
			NGUITools.SetActive(survivalBossHPBar.gameObject, true);
			survivalBossHPBar.Link(ai);
		}
		else
		{
			NGUITools.SetActive(bossHPBar.gameObject, true);
			bossHPBar.Link(ai);
		}
	}

	// The banner of a new boss phase (Boss mode); it hides itself when its slide ends.
	public void ShowBossPhase(string message)
	{
		bossPhasePanel.gameObject.SetActive(true);
		bossPhasePanel.Show(message);
	}
}
