/// <summary>
/// 게임 보상
/// </summary>
public class GamesRewardData
{
    // id
    public int id;
    // 보상 종류, type[횟수 or 순위]
    public int[] type;
    // 보상, qty[횟수 or 순위 일 경우]
    public int[] qty;
    // 보상 설명
    public string desc;

    /// <summary>
    /// The id encodes the mode. For 200015, 200015 / 100000 - 1 = 1.
    /// </summary>
    public GAME_MODE mode { get { return (GAME_MODE)(id / 100000 - 1); } }
    /// <summary>
    /// True below 20. For 200015, 15 gives true.
    /// </summary>
    public bool category { get { return 20 > (id % 100000);  } }
}
