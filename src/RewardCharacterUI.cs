/*
 * Shows character rewards in one popup: a plain reward card, a gacha screen that cycles candidate
 * characters through slots until buy is pressed, and a reveal of queued results one character per
 * close. The static entry points reset shared state (isGacha_, rebuy_, characterList_) on the
 * single instance, then call a private builder. While the popup is open, EnableCollision(false)
 * turns off input on the other UICameras and remembers them, and OnClose turns them back on.
 * OnClose then either reveals the next queued result or sends methodName_ to the listener. A rebuy
 * sends a web purchase request, parses the JSON reply, adds the characters to the user and queues
 * them for reveal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RewardCharacterUI : MonoBehaviour {
	public UICamera		rootCamera;
	public UILabel		titleLabel;
	public UILabel		nameLabel;
	public UITexture	iconTexture;
	public UIImageGauge	gradeGauge;
	public GameObject	normalPanel;

	public GameObject			gachaPanel;
	public LobbyCharacterView	gachaCharacterView;
	public UIImageGauge			gachaGradeGauge;
	public UILabel				gachaNameLabel;
	public UILabel				gachaTitleLabel;
	public CustomEffectComponent readyEffectComponent;
	public CustomEffectComponent resultEffectComponent;
	public UIButton	okButton;
	public UIButton	buyButton;
	public UIButton	closeButton;
	public GameObject	discountObj;
	public CharacterSlotBase[]	gachaSlots;
	public UITexture			gachaResultTexture;
	public GameObject			whitePanel;
	public GameObject[]			successBG;
	public RewardPriceInfo		priceInfo;

	public UILabel gachaDesc;

	static private RewardCharacterUI instance_;
	/// <summary>
	/// Built from the prefab on first access and reused afterwards, so every field below keeps its
	/// value from one popup to the next.
	/// </summary>
	static public RewardCharacterUI instance {
		get {
			if (null == instance_) {
				GameObject prefab = AssetBundleLoader.Load("ui/RewardCharacterUI.prefab", typeof(GameObject)) as GameObject;
				GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				instance_ = go.GetComponent<RewardCharacterUI>();
			}
			return instance_;
		}
	}

	/// <summary>
	/// Target of SendMessage when a plain popup closes or the gacha buy button is clicked.
	/// </summary>
	private GameObject				eventListener_;
	private string					methodName_;
	/// <summary>
	/// Queue of characters still to reveal; ShowNextResult shows and removes the front entry.
	/// </summary>
	private List<int>				characterList_ = new List<int>();
	/// <summary>
	/// Only the cameras this popup switched off, so re-enabling leaves cameras that were already
	/// off untouched.
	/// </summary>
	private List<UICamera>			cameraList_ = new List<UICamera>();
	private bool					isGacha_;
	/// <summary>
	/// True only after ShowGachaPopup was called with shop item id 1; it shows the discount object
	/// and shifts the ok button.
	/// </summary>
	private bool					rebuy_;
	/// <summary>
	/// Blocks repeated rebuy requests; ClickRebuy clears it and RebuyDelayRoutine sets it again 1.5
	/// s after a success.
	/// </summary>
	private bool					rebuyEnabled_;
	/// <summary>
	/// Set only by the ShowGacha overloads; ShowNextResult broadcasts high-grade results to chat
	/// only while it is non-empty.
	/// </summary>
	private string					chatMsgType_ = string.Empty;


	/// <summary>
	/// isGacha_ is false here, so closing notifies the listener instead of revealing another
	/// result.
	/// </summary>
	static public void Show(int character, string title, GameObject eventListener = null, string methodName = "") {
		instance.isGacha_ = false;
		instance.rebuy_ = false;
		instance.characterList_.Clear();
		instance.ShowPopup(character, title, eventListener, methodName);
	}

	static public void ShowGacha(ShopItemData itemData, GameObject eventListener = null, string methodName = "") {
		instance.chatMsgType_ = "GACHA";
		instance.isGacha_ = true;
		instance.rebuy_ = false;
		instance.characterList_.Clear();
		instance.ShowGachaPopup(itemData, eventListener, methodName);
	}

	static public void ShowGacha(REWARD_TYPE rewardType, GameObject eventListener = null, string methodName = "") {
		instance.chatMsgType_ = "GACHATKT";
		instance.isGacha_ = true;
		instance.rebuy_ = false;
		instance.characterList_.Clear();
		instance.ShowGachaPopup(rewardType, eventListener, methodName);
	}

	/// <summary>
	/// isGacha_ is left as the ShowGacha call set it, so for gacha each close reveals the next
	/// queued character.
	/// </summary>
	static public void ShowGachaResult(int[] character_list) {
		instance.characterList_.Clear();
		instance.characterList_.AddRange(character_list);
		instance.ShowNextResult();
	}

	static public void ShowCharacterBuy(int[] character_list, string title, string desc) {
		instance.rebuy_ = false;
		instance.characterList_.Clear();
		instance.characterList_.AddRange(character_list);
		instance.ShowCardBuy(title, desc);
	}


	static public void Close() {
		instance.OnClose();
	}

	// 캐릭터 보상 알림창
	private void ShowPopup(int character, string title, GameObject eventListener, string methodName) {
		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(true);
		gachaPanel.SetActive(false);

		titleLabel.text		= title;
		nameLabel.text		= A.CharacterTable.GetName(character);
		CommonUtil.SetCharacterTexture(iconTexture, character);
		int grade = A.CharacterTable.GetGrade(character);
		gradeGauge.SetCount(grade);
		// Characters of grade 5 or higher also make the device vibrate.
		if (grade >= 5) {
			VibrationManager.Vibrate();
		}

		eventListener_		= eventListener;
		methodName_			= methodName;

		AudioManager.PlaySFX("item_lottery");
	}

	// 캐릭터 구매 알림창
	private void ShowCardBuy(string title, string desc) {
		// The popup is not activated here; ShowNextResult activates it, and only when the list is
		// non-empty.
		EnableCollision(false);
		discountObj.SetActive(false);
		closeButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);

		gachaTitleLabel.text = title;
		gachaDesc.text = string.Empty;

		ShowNextResult();
	}

	/// <summary>
	/// Returns false and changes nothing when the queue is empty. Example: for queue [12, 7], this
	/// call shows 12 and leaves [7]; the next close shows 7.
	/// </summary>
	private bool ShowNextResult() {
		if (characterList_.Count == 0) {
			return false;
		}

		int			character	= characterList_[0];
		int			grade		= A.CharacterTable.GetGrade(character);

		for (int i = 0; i < gachaSlots.Length; ++i) {
			gachaSlots[i].gameObject.SetActive(false);
		}

		priceInfo.Hide();
		gameObject.SetActive(true);

		for (int i = 0; i < successBG.Length; ++i) {
			successBG[i].SetActive(false);
		}
		// Grade 6 uses successBG[2], grade 5 uses successBG[1] and every other grade uses
		// successBG[0], so the array needs at least three entries.
		switch (grade) {
		case 6:		successBG[2].SetActive(true); break;
		case 5:		successBG[1].SetActive(true); break;
		default:	successBG[0].SetActive(true); break;
		}

		whitePanel.SetActive(true);
		// Existing tweens are cleared first so each reveal restarts the white flash from the
		// start.
		CommonUtil.ClearTweens(whitePanel);
		CommonUtil.AddTweenAlpha(whitePanel, 1.0f, 0, 1.5f);

		characterList_.RemoveAt(0);

		// OnClose passes 0 instead of a character to clear this view.
		gachaCharacterView.LoadCharacter(1, character, true);

		gachaResultTexture.gameObject.SetActive(true);
		gachaNameLabel.text = A.CharacterTable.GetName(character);
		gachaGradeGauge.SetCount(grade);

		// Chat broadcast and vibration happen only for grade 5 or higher and only when a chat type
		// is set.
		if (false == string.IsNullOrEmpty(chatMsgType_)
				&& grade >= 5) {
			ChatUI.SendChat(chatMsgType_, character.ToString());
			VibrationManager.Vibrate();
		}

		AudioManager.PlaySFX("item_lottery");

		okButton.gameObject.SetActive(true);

		// In rebuy mode the ok button moves to x = 165 beside the discount object; otherwise it is
		// centred at x = 0.
		if (rebuy_) {
			discountObj.SetActive(true);
			CommonUtil.SetLocalPositionX(okButton.gameObject, 165);
		}
		else {

			CommonUtil.SetLocalPositionX(okButton.gameObject, 0);
		}

		return true;
	}

	private void OnClose() {
		EnableCollision(true);
		gachaCharacterView.LoadCharacter(1, 0, true);
		gameObject.SetActive(false);

		// For gacha the next queued result is shown, and once the queue is empty nothing reopens
		// and the listener is not called.
		if (instance.isGacha_) {
			ShowNextResult();
		}
		else if (null != eventListener_) {
			eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void ShowGachaPopup(ShopItemData itemData, GameObject eventListener, string methodName) {
		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(false);
		gachaPanel.SetActive(true);

		gachaResultTexture.gameObject.SetActive(false);
		whitePanel.SetActive(false);
		for (int i = 0; i < successBG.Length; ++i) {
			successBG[i].SetActive(false);
		}

		gachaTitleLabel.text	= itemData.name;
		gachaNameLabel.text		= string.Empty;
		gachaDesc.text			= itemData.desc.Replace("\n", " ");
		gachaGradeGauge.SetCount(0);

		eventListener_		= eventListener;
		methodName_			= methodName;

		discountObj.SetActive(false);

		okButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);

		priceInfo.SetPrice(itemData);

		List<int> list;
		// Shop item id 1 draws its candidates with arguments (2, 6, 20) and enables rebuy; every
		// other item uses (1, 4, 20).
		if (itemData.id == 1) {
			list = A.CharacterTable.GetGachaCharacters(2, 6, 20);
			rebuy_ = true;
			rebuyEnabled_ = true;
		}
		else {
			list = A.CharacterTable.GetGachaCharacters(1, 4, 20);
		}

		// Started by name so that ClickGacha can stop it with StopCoroutine(string).
		StartCoroutine("GachaRoutine", list);
	}

	private void ShowGachaPopup(REWARD_TYPE rewardType, GameObject eventListener, string methodName) {
		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(false);
		gachaPanel.SetActive(true);

		gachaResultTexture.gameObject.SetActive(false);
		whitePanel.SetActive(false);
		for (int i = 0; i < successBG.Length; ++i) {
			successBG[i].SetActive(false);
		}
		
		gachaTitleLabel.text	= Localization.Localize("REWARDNAME" + (int)rewardType);
		gachaNameLabel.text		= string.Empty;
		gachaDesc.text = string.Empty;
		gachaGradeGauge.SetCount(0);

		eventListener_		= eventListener;
		methodName_			= methodName;

		discountObj.SetActive(false);

		okButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);

		priceInfo.Hide();

		List<int> list;
		// Pong gacha has its own candidate list; the other ticket types are turned into gacha and
		// grade arguments first.
		if (rewardType == REWARD_TYPE.PONG_GACHA) {
			list = A.CharacterTable.GetPongCharacters();
		}
		else {
			int gacha;
			int grade;
			CommonUtil.GetCharacterTicketGrade(rewardType, out gacha, out grade);

			list = A.CharacterTable.GetGachaCharacters(gacha, grade, 20);
		}

		StartCoroutine("GachaRoutine", list);
	}

	/// <summary>
	/// Every 0.5 s, slot i shows characterList[index + i], wrapped once by subtracting Count.
	/// Example: 3 slots, 5 characters, index 4 gives 4, 0, 1. The list must be non-empty and hold
	/// at least slots - 1 entries. Runs until stopped.
	/// </summary>
	IEnumerator GachaRoutine(List<int> characterList) {
		int index = 0;
		while (true) {
			for (int i = 0; i < gachaSlots.Length; ++i) {
				gachaSlots[i].gameObject.SetActive(true);

				int num = index + i;
				if (num >= characterList.Count) {
					num -= characterList.Count;
				}
				gachaSlots[i].SetCharacter(characterList[num]);
			}
			
			++index;
			if (index >= characterList.Count) {
				index = 0;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	private void ClickGacha() {
		if (null != eventListener_) {
			eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
		}
		
		// Buy and close are hidden and the rotation stops, so the purchase can't be started twice
		// from this screen.
		buyButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);
		StopCoroutine("GachaRoutine");
	}

	private void ClickRebuy() {
		if (false == rebuyEnabled_) {
			return;
		}
		rebuyEnabled_ = false;

		// The reply is routed by method name to onSuccess or onFail on this object.
		string sendUrl = "buyitem?sid=";
		sendUrl += UserManager.instance.myUser.sid;
		sendUrl += "&category=1&index=5";

		WWWUtil.instance.Get(sendUrl, gameObject, "onSuccess", "onFail");
	}

	/// <summary>
	/// Walks the JSON token stream. Inside gacha_list, each "character" property's object goes to
	/// AddCharacter, up to the first array end, and a "cash" property updates the user's cash.
	/// </summary>
	void onSuccess(string param) {
		List<int> csnList = new List<int>();
		List<int> characterList = new List<int>();

		JsonReader reader = new JsonReader(param);
		while (reader.Read()) {
			if ("PropertyName" == reader.Token.ToString()) {
				if (JsonUtil.IsPropertyName(reader, "gacha_list")) {
					while (reader.Read()) {
						if (JsonUtil.IsArrayEndToken(reader)) {
							break;
						}

						if (JsonUtil.IsPropertyToken(reader)) {
							if (JsonUtil.IsPropertyName(reader, "character")) {
								int character;
								int csn;
								AddCharacter(reader, out character, out csn);
								csnList.Add(csn);
								characterList.Add(character);
							}
						}
					}
				}
				else if (JsonUtil.IsPropertyName(reader, "cash")) {
					UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);

				}
			}
		}

		if (characterList.Count != 0) {
			ShowGachaResult(characterList.ToArray());
			// Only the first character and its csn are logged, with the fixed arguments 25 and
			// CASH.
			NMLog.BuyChar(csnList[0], characterList[0], 25, ITEM_PRICE_TYPE.CASH);
		}

		// Lets other UI refresh after cash and the character list have changed.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

		StartCoroutine("RebuyDelayRoutine");
	}

	IEnumerator RebuyDelayRoutine() {
		yield return new WaitForSeconds(1.5f);
		rebuyEnabled_ = true;
	}

	/// <summary>
	/// Reads the properties of one character object up to its ObjectEnd and registers the object
	/// there. If new_char_hist was true, A.CharacterTable.mr runs first. Fields that are absent keep their
	/// defaults.
	/// </summary>
	void AddCharacter(JsonReader reader, out int character, out int csn) {
		CharacterData j = new CharacterData();
		// csn and character keep their defaults when the reply leaves them out.
		j.level = 1;

		bool gachaFirst = false;
		while (reader.Read()) {
			if ("ObjectEnd" == reader.Token.ToString()) {
				// The history flag is applied only at the object's end, so new_char_hist may come
				// before or after ctype.
				if (gachaFirst) {
					A.CharacterTable.SetNewHistory(j.character, true);
				}
				UserManager.instance.AddCharacter(j);
				break;
			}

			if ("PropertyName" == reader.Token.ToString()) {
				if (JsonUtil.IsPropertyName(reader, "csn")) {
					j.csn = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "ctype")) {
					j.character = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "new_char_hist")) {
					gachaFirst = JsonUtil.GetValueBoolean(reader);
				}
			}
		}
		// If the stream ends before ObjectEnd, nothing is added but the out values are still set
		// from what was read.
		character = j.character;
		csn = j.csn;
	}

	/// <summary>
	/// Closes first, then picks a follow-up popup by error string: a cash shortage offers
	/// MoveToCashShop, a slot shortage goes to MoveToManage, and any other error shows the
	/// formatted ERROR4 text with LoadTitle.
	/// </summary>
	void onFail(string error) {
		Close();
		if ("not-enough-cash" == error) {
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
		}
		else if ("not-enough-character-slot" == error) {
			PopupUI.instance.ShowCharacterError(null, "MoveToManage");
		}
		else {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
		}
	}

	/// <summary>
	/// Disabling replaces the remembered list with the UICameras other than rootCamera that have
	/// collision on, and turns them off. Enabling turns only those back on, so disable and enable
	/// calls must alternate or the cameras stay off.
	/// </summary>
	private void EnableCollision(bool enable) {
		if (false == enable) {
			cameraList_.Clear();
			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameras) {
				if (camera == rootCamera) {
					continue;
				}

				if (camera.IsCollisionEnabled()) {
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		}
		else {
			foreach (UICamera camera in cameraList_) {
				camera.EnableCollision(true);
			}
		}
	}
}
