using UnityEngine;

/// <summary>
/// The detail card of a won item or character (a coin reward shows its amount).
/// </summary>
public class StageResultCharacterInfo : MonoBehaviour
{
	public UILabel			nameLabel;
	public UIImageGauge		gradeGauge;
	public UITexture		iconTexture;

	public void Show(StageResultRewardData data)
	{
		gameObject.SetActive(true);
		if (data.item != 0)
		{
			EquipData equip = EquipDataManager.GetEquipData(data.item);
			nameLabel.text = equip.name;
			gradeGauge.SetCount(equip.grade);
			iconTexture.mainTexture = equip.iconTexture;
		}
		else if (data.character != 0)
		{
			nameLabel.text = A.CharacterTable.GetName(data.character);
			gradeGauge.SetCount(A.CharacterTable.GetGrade(data.character));
			CommonUtil.SetCharacterTexture(iconTexture, data.character);
		}
		else
		{
			nameLabel.text = string.Format("{0:#,###0}", data.coin);
			gradeGauge.SetCount(0);
		}
	}

	/// <summary>
	/// Shown over the card it replaces, at that card's world x.
	/// </summary>
	public void Show(StageResultRewardData data, float worldX)
	{
		Show(data);
		transform.position = new Vector3(worldX, transform.position.y, transform.position.z);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
