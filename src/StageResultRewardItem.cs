/*
 * Displays one stage-result reward card as a coin amount, an equipment item or a character, taken
 * from a StageResultRewardData. Init hides all three sub-objects and reveals the one matching the
 * first non-zero field, checked in the order coin, item, character. SetPosition later places the
 * card over a box, fades it in and lifts it 150 units. For a selected non-coin reward it hands off
 * to characterInfo after half a second. For a selected item of grade 5 or more it also sends a
 * chat message and vibrates. Init must run before SetPosition, since SetPosition reads data_.
 */
using UnityEngine;
using System.Collections;

public class StageResultRewardItem : MonoBehaviour
{
	public GameObject	itemObj;
	public GameObject	characterObj;
	public GameObject	coinObj;

	// ========================================
	public UITexture		itemTexture;
	public UIImageGauge		itemGrade;
	public UILabel			itemLabel;

	public UISprite			characterSprite;
	public UIImageGauge		characterGrade;
	public UILabel			characterLabel;

	public UILabel			coinLabel;
	public UILabel			coinDescLabel;

	public StageResultCharacterInfo		characterInfo;
	private StageResultRewardData		data_;

	private void Awake()
	{
		// Starts with every reward variant hidden, so only Init or a Set call reveals one.
		Hide();
	}

	public void Init(StageResultRewardData data)
	{
		Hide();
		data_ = data;

		// Only one variant is shown: a record with coin 50 and item 3 shows as coin, because coin
		// is checked first.
		if (data.coin != 0)
		{
			SetCoin(data.coin);
		}
		else if (data.item != 0)
		{
			SetItem(data.item);
		}
		else if (data.character != 0)
		{
			SetCharacter(data.character);
		}
	}

	// ========================================
	public void SetPosition(Vector2 pos, bool selected)
	{
		gameObject.SetActive(true);

		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		// Earlier tweens are cleared so the fade and rise start fresh when the card is reused for
		// another box.
		CommonUtil.ClearTweens(gameObject);
		CommonUtil.AddTweenAlpha(gameObject, 0,	1,		1.0f, 0.0f);

		Vector3 target = transform.localPosition;
		target.y += 150;
		// Rises 150 local units over 0.5 s; unselected cards wait 0.3 s first, so the chosen card
		// moves ahead of the rest.
		CommonUtil.AddTweenPosition(gameObject, transform.localPosition, target, 0.5f, selected ? 0.0f : 0.3f);

		// Coin rewards stay on the card, while other selected rewards are replaced by the
		// characterInfo panel through ShowRoutine.
		if (selected && data_.coin == 0)
		{
			StartCoroutine("ShowRoutine");
		}

		// 획득한 아이템이 임계 값 이상이면 채팅에 아이템 정보 출력
		if (selected && data_.item != 0)
		{
			EquipData data = EquipDataManager.GetEquipData(data_.item);
			if (data != null)
			{
				// Only equipment of grade 5 or higher is announced in chat; lower grades and
				// unknown ids are skipped.
				if (5 <= data.grade)
				{
					// 채팅보내기
					ChatUI.SendChat("EQURWD", data_.item.ToString());

					VibrationManager.Vibrate();
				}
			}
		}
	}

	/// <summary>
	/// Waits out the 0.5 s rise, hides the card's contents and passes the data and the card's world
	/// x to characterInfo.
	/// </summary>
	private IEnumerator ShowRoutine()
	{
		yield return new WaitForSeconds(0.5f);

		Hide();

		characterInfo.Show(data_, transform.position.x);
	}

	// ========================================
	public void SetCoin(int coin)
	{
		gameObject.SetActive(true);

		coinObj.SetActive(true);

		// Groups thousands, e.g. 12345 becomes 12,345 with comma grouping, and 0 still prints as
		// 0.
		coinLabel.text = string.Format("{0:#,###0}", coin);
	}

	public void SetItem(int item)
	{
		gameObject.SetActive(true);

		itemObj.SetActive(true);

		EquipData equipData = EquipDataManager.GetEquipData(item);

		itemTexture.mainTexture = equipData.iconTexture;
		itemGrade.SetCount(equipData.grade);
		itemLabel.text = equipData.name;
	}

	public void SetCharacter(int character)
	{
		gameObject.SetActive(true);

		characterObj.SetActive(true);

		// The sprite name is the character id as text, so the atlas needs a sprite named after
		// each id.
		characterSprite.spriteName = character.ToString();

		characterLabel.text = A.CharacterTable.GetName(character); 		//!_localize
		characterGrade.SetCount(A.CharacterTable.GetGrade(character));
	}

	private void Hide()
	{
		itemObj.SetActive(false);
		characterObj.SetActive(false);
		coinObj.SetActive(false);
	}

	/// <summary>
	/// Hides the label and grade of whichever variant is active, checked in the order coin, item,
	/// character.
	/// </summary>
	private void HideDesc()
	{
		if (coinObj.activeSelf)
		{
			coinLabel.gameObject.SetActive(false);
			coinDescLabel.gameObject.SetActive(false);
		}
		else if (itemObj.activeSelf)
		{
			itemGrade.gameObject.SetActive(false);
			itemLabel.gameObject.SetActive(false);
		}
		else if (characterObj.activeSelf)
		{
			characterLabel.gameObject.SetActive(false);
			characterGrade.gameObject.SetActive(false);
		}
	}
}
