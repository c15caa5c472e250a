using UnityEngine;

/// <summary>
/// One row of a ranking list (the prefab of SurvivorRankList): the rank, the nickname and the score or
/// rating of the UserRankData the grid sends to SetData.
/// </summary>
public class RankListSlot : MonoBehaviour
{
	public UILabel rankLabel;
	public UISysFontLabel nickLabel;
	public UILabel scoreLabel;

	void SetData(UserRankData data)
	{
		rankLabel.text = data.rank.ToString();
		nickLabel.Text = data.nick;
		scoreLabel.text = string.Format("{0:#,###0}", data.score);
	}
}
