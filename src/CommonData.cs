/*
 * Holds game-wide prices and limits as static values with built-in defaults, which ParseData
 * overwrites from server JSON. Each recognised property replaces its field, unknown properties are
 * skipped, and reading stops at the first array end token. GetRandomLevelUpCash returns one of
 * three private prices chosen by level band.
 */
using UnityEngine;
using LitJson;

public class CommonData : MonoBehaviour {

    public static int oneshotItemCoin = 400;
	public static int randomItemCoin = 1000;
    public static int rewardRetryCash = 10;
    /// <summary>
    /// Seconds; 86400 is one day.
    /// </summary>
    public static int friendpointCooltime = 86400;
	public static int MAX_ENCHANT = 5;
	public static int MAX_ENCHANT_ULTIMATE = 10;
	public static int WEAPON_LV_MAX = 5;

    private static int randomLevelupCash1 = 30;
	private static int randomLevelupCash2 = 50;
	private static int randomLevelupCash3 = 70;

    public static void ParseData(JsonReader reader)
    {
        while(reader.Read())
        {
            // Reading stops at the enclosing array's end, and the reader is left there for the
            // caller.
            if(JsonUtil.IsArrayEndToken(reader))
            {
                break;
            }
            if(JsonUtil.IsPropertyToken(reader))
            {
                if(JsonUtil.IsPropertyName(reader, "oneshotItemCoin"))
                {
                    oneshotItemCoin = JsonUtil.GetValueInt(reader);
                }
                else if(JsonUtil.IsPropertyName(reader, "randomItemCoin"))
                {
                    randomItemCoin = JsonUtil.GetValueInt(reader);
                }
                else if(JsonUtil.IsPropertyName(reader, "rewardRetryCash"))
                {
                    rewardRetryCash = JsonUtil.GetValueInt(reader);
                }
                else if(JsonUtil.IsPropertyName(reader, "friendpointCooltime"))
                {
                    friendpointCooltime = JsonUtil.GetValueInt(reader);
                }
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash1"))
				{
					randomLevelupCash1 = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash2"))
				{
					randomLevelupCash2 = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash3"))
				{
					randomLevelupCash3 = JsonUtil.GetValueInt(reader);
				}
            }
        }
    }

	/// <summary>
	/// Level 10 or below uses randomLevelupCash1, 11 to 20 uses randomLevelupCash2, and above 20
	/// uses randomLevelupCash3. With the defaults, level 15 gives 50, and level 0 or a negative
	/// level gives 30.
	/// </summary>
	public static int GetRandomLevelUpCash(int level)
	{
		if(level <= 10)
		{
			return randomLevelupCash1;
		}
		else if(level <= 20)
		{
			return randomLevelupCash2;
		}
		else
		{
			return randomLevelupCash3;
		}
	}
}
