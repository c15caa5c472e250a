/// <summary>
/// One row of a ranking list (survivor, PvP, boss): from a rank reply or built from a friend.
/// </summary>
public class UserRankData
{
	public int rank;
	public string nick;
	public int score;
	public int usn;
	public int character;
	public string img_url;
	public bool block_info;
}
