/*
 * Fills one reward row: it chooses an icon group from the reward type, writes the localized
 * description with the amount filled in, and places the description just right of the count label.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardItemSlot : MonoBehaviour {
	public UISprite[]	iconSprites;
	public UILabel		countLabel;
	public UILabel		descLabel;

	/// <summary>
	/// The key is a REWARD_TYPE value and the value is the amount. Coin picks icon 0, cash 1,
	/// character types 2 and equipment types 3; any other type returns early and leaves the slot as
	/// it was.
	/// </summary>
	public void SetData(KeyValuePair<int, int> pair) {
		int index = 0;
		switch ((REWARD_TYPE)pair.Key) {
		case REWARD_TYPE.COIN:								index = 0; break;
		case REWARD_TYPE.CASH:								index = 1; break;
		case REWARD_TYPE.CHARACTER:							index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA1:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA2:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA3:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA4:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA5:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA6:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA24:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA26:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA36:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA12:					index = 2; break;
		case REWARD_TYPE.CHARACTER_GACHA13:					index = 2; break;
		case REWARD_TYPE.PONG_GACHA:						index = 2; break;
		case REWARD_TYPE.PONG_CHARACTER:					index = 2; break;
		case REWARD_TYPE.EQUIPMENT_GACHA1:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA2:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA3:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA4:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA5:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA6:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA24:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA25:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA26:					index = 3; break;
		case REWARD_TYPE.EQUIPMENT_GACHA36:					index = 3; break;
		default:											return;
		}

		// Exactly one icon is active; if iconSprites has no entry at the chosen index, none is
		// shown.
		for (int i = 0; i < iconSprites.Length; ++i) {
			iconSprites[i].gameObject.SetActive(i == index);
		}

		countLabel.text = string.Empty;
		// Example: key 3 looks up "REWARD3", and the amount becomes format argument {0}.
		descLabel.text	= string.Format(Localization.Localize("REWARD" + pair.Key), pair.Value);

		// The count label was just emptied, so its measured width is that of empty text. Example:
		// count label at x = 10 with width 0 puts the description at x = 13.
		Vector2 size = CommonUtil.CalculatePrintedSize(countLabel);
		Vector3 pos = descLabel.transform.localPosition;
		pos.x = countLabel.transform.localPosition.x + size.x + 3;
		descLabel.transform.localPosition = pos;
	}
}
