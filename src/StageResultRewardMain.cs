/*
 * Runs the reward-box pick after a stage. SetData or TutorialSetData fills dataList_, and
 * ReadyItems binds each record to the rewardItems slot of the same index and animates it into a
 * box. ReadyRoutine then lays out one box per record and enables them. A click goes through
 * SelectItem to the getdropitem request. The reply is matched back to a dataList_ index: that
 * record is shown in the clicked box, the others in the remaining boxes, and the record moves from
 * dataList_ to receiveList_. Retry repeats the pick with the records left, and ClickSkip hands
 * receiveList_ to StageResult.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// StageResultRewardItem.Init treats the first non-zero of coin, item and character as the reward
/// kind; rewardItem is set by ReadyItems.
/// </summary>
public class StageResultRewardData
{
	public int					coin;
	public int					character;
	public int					item;
	
	public StageResultRewardItem		rewardItem;
}

public class StageResultRewardMain : MonoBehaviour
{	
	/// <summary>
	/// Indexed in parallel with dataList_ by ReadyItems, so there must be at least as many cards as
	/// rewards; rewardBoxes is indexed the same way by ReadyBoxes.
	/// </summary>
	public StageResultRewardItem[]		rewardItems;
	public StageResultRewardBox[]		rewardBoxes;

	public StageResultCharacterInfo		characterInfo;

	// ========================================
	public UISprite						selectText;
	
	public GameObject					retryObject;
	public GameObject					nextButton;
	
	public UILabel						errorLabel;
	public UILabel						btnPriceLabel;

	// ========================================
	private int									selectedBoxIndex_;
	/// <summary>
	/// Rewards still in play; RemoveAt after each pick shifts later entries down, so indexes into
	/// it change between rounds.
	/// </summary>
	private List<StageResultRewardData>			dataList_			= new List<StageResultRewardData>();
	/// <summary>
	/// Rewards won so far across all rounds.
	/// </summary>
	private List<StageResultRewardData>			receiveList_		= new List<StageResultRewardData>();
	
	/// <summary>
	/// Set true only once the boxes have settled and cleared on the first click, so extra clicks
	/// before the server replies are ignored.
	/// </summary>
	private bool								selectable_;
	
	// ========================================
	private void Awake()
	{
		foreach (var d in rewardItems)
		{
			d.gameObject.SetActive(false);
		}

		foreach (var d in rewardBoxes)
		{
			d.gameObject.SetActive(false);
		}

		retryObject.SetActive(false);
		nextButton.SetActive(false);

		characterInfo.gameObject.SetActive(false);
	}
	
	private void Start()
	{
		// Shows the cash price of a retry on the retry button.
		btnPriceLabel.text = CommonData.rewardRetryCash.ToString();	
	}

	// ========================================
	// 라벨 설정
	public void SetData(JsonReader reader)
	{
		gameObject.SetActive(true);
		
		StageResultRewardData	data	= null;
		
		// Reads tokens until the reward array closes: an object start creates a record, properties
		// fill it, and an object end appends it. For example [{"coin":300},{"item":12}] yields two
		// records; unknown properties are ignored.
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			
			if (JsonUtil.IsObjectStartToken(reader))
			{
				data = new StageResultRewardData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				dataList_.Add(data);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "coin"))
				{
					data.coin			= JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "item"))
				{
					data.item			= JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "character"))
				{
					data.character		= JsonUtil.GetValueInt(reader);
				}
			}
		}

		bool receivable =  CheckReceivable();
		ReadyItems(receivable);
		if (receivable)
		{
			StartCoroutine("ReadyRoutine");
		}
	}

	public void TutorialSetData(int reward)
	{	
		// Builds a fixed three-reward list with the given character first; the tutorial pick later
		// always awards index 0, this character.
		StageResultRewardData     data  = new StageResultRewardData();

		data.character = reward; 
		dataList_.Add(data);

		data = new StageResultRewardData();
		data.coin = 97; 
		dataList_.Add(data);

		data = new StageResultRewardData();
		data.item = 1000; 
		dataList_.Add(data);

		base.gameObject.SetActive(true);
		ReadyItems(true);
		StartCoroutine("ReadyRoutine");
	}

	// ========================================
	// set datas
	private void ReadyItems(bool isReceivable)
	{
		for (int i = 0; i < dataList_.Count; ++i)
		{
			dataList_[i].rewardItem = rewardItems[i];
			rewardItems[i].Init(dataList_[i]);

			// Card i tweens from x = 192 - i*192 (192, 0, -192 for three cards) at y 150 down to
			// (0, -53) while fading out. Each card starts 0.2 s after the previous one, from 2.3 s
			// on.
			CommonUtil.AddTweenPosition(rewardItems[i].gameObject, new Vector3(192.0f - i * 192.0f, 150.0f, -1.0f), new Vector3(0.0f, -53.0f, -1.0f), 0.2f, 2.3f + i * 0.2f);
			CommonUtil.AddTweenAlpha(rewardItems[i].gameObject, 1.0f, 0.0f, 0.2f, 2.3f + i * 0.2f);
			if (!isReceivable)
			{
				// Clearing the tweens leaves the cards without the drop animation, and no shake
				// sound is played for them.
				CommonUtil.ClearTweens(rewardItems[i].gameObject);
			}
			else
			{
				AudioManager.PlaySFX("chest_shake", 2.3f + i * 0.2f);
			}
		}
	}
	
	private void ReadyBoxes()
	{
		foreach (var d in rewardBoxes)
		{
			d.gameObject.SetActive(false);
		}

		// Centres the row with 200-unit spacing: for three boxes startPos is -200, giving x =
		// -200, 0, 200; for two it gives -100 and 100.
		float startPos = -(dataList_.Count- 1) * 200.0f * 0.5f;
		
		for (int i = 0; i < dataList_.Count; ++i)
		{
			rewardBoxes[i].gameObject.SetActive(true);       
			// Each box is closed and tweened from wherever it sits, so the layout also works after
			// a previous round left boxes open and moved.
			rewardBoxes[i].Close();
			
			CommonUtil.ClearTweens(rewardBoxes[i].gameObject);
			CommonUtil.AddTweenPosition(rewardBoxes[i].gameObject, rewardBoxes[i].transform.localPosition, new Vector3(startPos, -54.0f, 0.0f), 0.2f, 0.0f);
			startPos += 200.0f;
		}
	}

	// ========================================
	// 시퀀스 설정
	private IEnumerator ReadyRoutine()
	{
		// 이전 화면 포커스	
		rewardBoxes[0].gameObject.SetActive(true);
		rewardBoxes[0].Open(false);
		
		// The 3 s wait covers the card drop tweens, which for three cards end by about 2.9 s (2.3
		// + 2*0.2 + 0.2).
		yield return new WaitForSeconds(3);
		
		// 보상 아이템 exit animation		
		foreach (var d in rewardItems)
		{
			d.gameObject.SetActive(false);
		}
		
		// ========================================
		// close boxes
		rewardBoxes[0].Close();
		
		yield return new WaitForSeconds(0.5f);

		// ========================================
		// open boxes
		ReadyBoxes();
		selectText.gameObject.SetActive(true);
		
		// ========================================
		yield return new WaitForSeconds(0.5f);
		// Input opens only after the 0.2 s box tweens from ReadyBoxes have finished.
		selectable_ = true;
		foreach (var d in rewardBoxes)
		{
			d.EnableButton(true);
		}
	}

	private void SelectItem(StageResultRewardBox selected)
	{
		if (!selectable_)
		{
			return;
		}

		// Cleared at once so repeated clicks send one request; only ReadyRoutine or RetryRoutine
		// set it again.
		selectable_ = false;

		// Records which box was clicked and disables every box until the next round.
		for (int i = 0; i < rewardBoxes.Length; ++i)
		{
			if (rewardBoxes[i] == selected)
			{
				selectedBoxIndex_ = i;
			}
			rewardBoxes[i].EnableButton(false);
		}
		
		if (SharedData.IsTutorial())
		{
			// During an unfinished stage tutorial no request is sent and the first record is
			// awarded locally.
			if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.STAGE))
			{
				onSuccessGetTutorialItem();
				return;
			}
		}	

		string url		= "getdropitem?sid=" + UserManager.instance.myUser.sid;
		// Three or more remaining rewards are sent as retry=0, two or fewer as retry=1; from a
		// three-reward start the first pick is retry=0 and the second retry=1.
		if (dataList_.Count > 2)
		{
			url += "&retry=0";
		}
		else
		{
			url += "&retry=1";
		}

		// Replies are delivered by method name to onSuccessGetItem or onFailGetItem on this
		// object.
		WWWUtil.instance.Get(url, gameObject, "onSuccessGetItem", "onFailGetItem");	
	}

	// ========================================
	// 결과 확인
	private void onSuccessGetItem(string text)
	{
		AudioManager.PlaySFX("chest_open");
		AudioManager.PlaySFX("reward", 0.5f);
		
		// 가져온 아이템 데이터 검색
		bool sendMessage;
		// Parsing also updates the user's coin, cash, items and characters as it goes.
		int receiveIndex = FindRewardDataIndex(text, out sendMessage);
		if (sendMessage)
		{
			ShowMessageNotice();
		}
		
		// 가져올 만한 아이템이 없으면 포기	
		if (receiveIndex == -1)
		{
			// No record matches the reply, so no box opens and only the next button is offered.
			selectText.gameObject.SetActive(false);
			nextButton.SetActive(true);
		}
		else
		{
			// 가져온 보상 보여주기
			OpenBox(receiveIndex, selectedBoxIndex_, true);
			// Runs before RemoveAt because both OpenBox and this call index the full dataList_
			// with receiveIndex.
			OpenRemainedBoxes(receiveIndex);
			
			receiveList_.Add(dataList_[receiveIndex]);
			dataList_.RemoveAt(receiveIndex);

			selectText.gameObject.SetActive(false);
			// Retry is offered while two or more rewards remain; with one or none left only the
			// next button is shown.
			if (dataList_.Count > 1)
			{
				retryObject.SetActive(true);
			}
			else
			{
				nextButton.SetActive(true);
			}
		}
	}

	private void onSuccessGetTutorialItem()
	{
		AudioManager.PlaySFX("chest_open");
		AudioManager.PlaySFX("reward", 0.5f);

		int index = 0;

		// 가져온 보상 보여주기
		OpenBox(index, selectedBoxIndex_, true);
		OpenRemainedBoxes(index);
		
		receiveList_.Add(dataList_[index]);
		dataList_.RemoveAt(index);
		
		selectText.gameObject.SetActive(false);

		// Both buttons stay hidden here; the tutorial UI shown below drives the next step.
		retryObject.SetActive(false);
		nextButton.SetActive(false);

		TutorialUI.Show(TutorialStepUIInfo.NEXT, LevelManager.instance.gameObject);
	}

	private void onFailGetItem(string error)
	{
		// The three slot and cash errors map to localized ERROR keys 26, 25 and 24 and end the
		// round; any other error shows a popup whose OK calls LoadTitle.
		if ("not-enough-cash" == error)
		{
			ShowError(26);		// 보상 다시 받기
		}
		else if ("not-enough-inventory-slot" == error)
		{
			ShowError(25);		// 아이템 슬롯이 부족함
		}
		else if ("not-enough-character-slot" == error)
		{
			ShowError(24);		// 캐릭터 슬롯이 부족함
		}
		else
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
		}
	}

	private void OpenBox(int dataIndex, int boxIndex, bool selected)
	{	
		// The card bound to the record moves to the box's world position; a selected card rises
		// first and may hand off to the detail panel.
		dataList_[dataIndex].rewardItem.SetPosition((Vector2)rewardBoxes[boxIndex].transform.position, selected);
		if (selected)
		{
			rewardBoxes[boxIndex].Open(true);
		}
		else
		{
			rewardBoxes[boxIndex].OpenDisabled();
		}
	}

	private void OpenRemainedBoxes(int selectedDataIndex)
	{
		// Assigns the other records to boxes in order, skipping the clicked box. With received
		// index 1 and clicked box 0, record 0 goes to box 1 and record 2 to box 2.
		int boxIndex = 0;
		
		for (int i = 0; i < dataList_.Count; ++i)
		{
			if (i == selectedDataIndex)
			{
				continue;
			}
			
			while (boxIndex < rewardBoxes.Length)
			{
				if (boxIndex != selectedBoxIndex_)
				{
					break;
				}
				
				++boxIndex;
			}
			
			OpenBox(i, boxIndex++, false);
		}
	}


	// ========================================
	private int FindRewardDataIndex(string text, out bool isSendedMessage)
	{
		// Scans the whole reply once; nested item and character objects are read by inner loops
		// that stop at their object end or at a null value.
		CharacterData	receivedCharacter	= null;
		long	receivedIsn			= 0L;
		int		receivedItemId		= 0;
		int		receivedCoin		= 0;
		bool	newCharacter		= false;
		int		character_id		= 0;
		int		item_id				= 0;
		
		isSendedMessage				= false;
		
		var reader = new JsonReader(text);
		while(reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "check_message"))
			{
				int val				= JsonUtil.GetValueInt(reader);
				// A check_message of 1 makes matching use item_id or char_id, and the caller then
				// shows the ERROR40 notice.
				isSendedMessage		= (val == 1);
			}
			else if (JsonUtil.IsPropertyName(reader, "item_id"))
			{
				item_id				= JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "char_id"))
			{
				character_id		= JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "item"))
			{
				while (reader.Read())
				{
					if (JsonUtil.IsValueNull(reader) || JsonUtil.IsObjectEndToken(reader))
					{
						break;
					}

					if (JsonUtil.IsPropertyName(reader, "item_id"))
					{
						receivedItemId		= JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "isn"))
					{
						receivedIsn			= JsonUtil.GetValueLong(reader);
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "character"))
			{
				// A null character value resets this to null, so the character branch below is
				// skipped.
				receivedCharacter		= new CharacterData();

				while (reader.Read())
				{
					if (JsonUtil.IsValueNull(reader))
					{
						receivedCharacter		= null;
						break;
					}
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						// new_char_hist must come before the object ends to be applied here.
						if (newCharacter)
						{
							A.CharacterTable.SetNewHistory(receivedCharacter.character, true);
						}
						break;
					}
					
					if (JsonUtil.IsPropertyName(reader, "ctype"))
					{
						receivedCharacter.character			= JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "csn"))
					{
						receivedCharacter.csn			= JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "new_char_hist"))
					{
						newCharacter					= JsonUtil.GetValueBoolean(reader);
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "addcoin"))
			{
				// addcoin is the amount won, while coin and balance_cash below are totals written
				// straight into the user.
				receivedCoin		= JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "balance_cash"))
			{
				UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
			}
		}
		
		// Only one branch runs, in the order message, coin, item, character; items and characters
		// are added to local user data before matching, even when no record then matches.
		if (isSendedMessage)
		{
			if (item_id != 0)
			{
				for (int i = 0; i < dataList_.Count; ++i)
				{
					int item			= dataList_[i].item;
					if (item == item_id)
					{
						return i;
					}
				}
			}
			else if (character_id != 0)
			{
				for (int i = 0; i < dataList_.Count; ++i)
				{
					int character		= dataList_[i].character;
					if (character == character_id)
					{
						return i;
					}
				}
			}
		}
		else if (receivedCoin != 0)
		{
			// The second argument is true whenever the list no longer holds exactly three records.
			NMLog.GetCoin(receivedCoin, dataList_.Count != 3);
		
			for (int i = 0; i < dataList_.Count; ++i)
			{
				if (dataList_[i].coin == receivedCoin)
				{
					return i;
				}
			}
		}
		else if (receivedItemId != 0)
		{
			UserManager.instance.AddItem(receivedIsn, receivedItemId);	//게임내 데이터에 저장
			NMLog.GetItem(receivedIsn, receivedItemId, dataList_.Count != 3);
		
			for (int i = 0; i < dataList_.Count; ++i)
			{
				if (dataList_[i].item == receivedItemId)
				{
					return i;
				}
			}
		}
		else if (receivedCharacter != null)
		{
			UserManager.instance.AddCharacter(receivedCharacter);	//게임내 데이터에 저장
			NMLog.GetChar(receivedCharacter.csn, receivedCharacter.character, dataList_.Count != 3);
			
			for (int i = 0; i < dataList_.Count; ++i)
			{
				if (dataList_[i].character == receivedCharacter.character)
				{
					return i;
				}
			}
		}

		return -1;
	}

	// ========================================
	private void ClickRetry()
	{
		Retry();
	}

	private void Retry()
	{
		ClearErrorLabel();

		if (UserManager.instance.myUser.cash < CommonData.rewardRetryCash)
		{
			// Code 26 matches no record in FindRewardDataByError, so this shows the error without
			// reopening any box.
			ShowError(26);
			return;
		}
		
		if (CheckReceivable())
		{
			StartCoroutine("RetryRoutine");
		}
	}

	private IEnumerator RetryRoutine()
	{
		retryObject.SetActive(false);

		characterInfo.Hide();

		for (int i = 0; i < rewardItems.Length; ++i)
		{
			rewardItems[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < rewardBoxes.Length; ++i)
		{
			rewardBoxes[i].Close();
			CommonUtil.ClearTweens(rewardBoxes[i].gameObject);
			// Every box slides back to (0, -54) over 0.2 s, then ReadyBoxes spreads only as many
			// boxes as rewards remain.
			CommonUtil.AddTweenPosition(rewardBoxes[i].gameObject, rewardBoxes[i].transform.localPosition, new Vector3(0.0f, -54.0f, 0.0f), 0.2f, 0);
		}

		// ========================================
		yield return new WaitForSeconds(0.2f);

		ReadyBoxes();
		selectText.gameObject.SetActive(true);
		
		// ========================================
		yield return new WaitForSeconds(0.5f);
		selectable_ = true;
		foreach (var d in rewardBoxes)
		{
	 		d.EnableButton(true);
		}
	}

	private void ClickSkip()
	{
		gameObject.SetActive(false);

		// receiveList_ holds every reward won in all rounds of this screen.
		StageResult.instance.Show(receiveList_);
	}

	// ========================================
	// 선택 가능 여부 검토
	private bool CheckReceivable()
	{
		return true;
	}

	private void ClearErrorLabel()
	{
		errorLabel.text = string.Empty;
	}

	private void ShowError(int error)
	{
		// Ends the round: retry is hidden, next is shown, and for codes 25 and 24 the matching
		// reward is revealed.
		retryObject.SetActive(false);
		errorLabel.text = Localization.Localize("ERROR" + error);
		nextButton.SetActive(true);
		OpenAllRewards(error);
	}

	private void ShowMessageNotice()
	{
		errorLabel.text = Localization.Localize("ERROR40");
	}

	private void OpenAllRewards(int error)
	{	
		int dataIndex = FindRewardDataByError(error);
		if (dataIndex < 0)
		{
			return;
		}
		
		// The blocked reward appears in the clicked box, but it is not moved to receiveList_.
		OpenBox(dataIndex, selectedBoxIndex_, true);
		OpenRemainedBoxes(dataIndex);
		AudioManager.PlaySFX("chest_open");
	}		
	
	private int FindRewardDataByError(int error)
	{
		// Code 25 picks the first item record and 24 the first character record; any other code
		// gives -1.
		for (int i = 0; i < dataList_.Count; ++i)
		{
			if (error == 25)
			{
				if (dataList_[i].item != 0)
				{
					return i;
				}
			}
			
			if (error == 24)
			{
				if (dataList_[i].character != 0)
				{
					return i;
				}
			}
		}
		
		return -1;
	}

	// ========================================
	private void OnStepEnd(TutorialData tutorialData)
	{
	}

	private void OpenCashShop()
	{
		ShopPopupUI.instance.Show();
	}
}
