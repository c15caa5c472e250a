/*
 * Fills a boss portrait with a name label, an area icon and a boss sprite. SetData takes these
 * values directly, while noInfoSetBoss first finds the boss's name and area by streaming the
 * bossInfo JSON text token by token with LitJson.
 */
using UnityEngine;
using LitJson;

public class BossIMG : MonoBehaviour
{
    public UISprite areaSprite;
    public UISprite bossImg;
    public UILabel nameLabel;

    public void SetData(string name, int area, BOSS_ID bossid) {
        nameLabel.text = name;
        areaSprite.spriteName = GetAreaSpriteName(area);
        // The sprite name carries the enum's numeric value, so boss id 3 gives "img_boss_3".
        bossImg.spriteName = "img_boss_" + (int)bossid;
    }

    /// <summary>
    /// Areas 1 to 6 map to icon names, and any other index gives an empty sprite name. Area 4 also
    /// sets the icon's scale to 25 by 35 as a side effect.
    /// </summary>
    string GetAreaSpriteName(int areaIndex) {
        string result = string.Empty;
        switch (areaIndex) {
            case 1: result = "ico_nature"; break;
            case 2: result = "ico_swamp"; break;
            case 3: result = "ico_darkness"; break;
            case 4: result = "ico_flame"; areaSprite.transform.localScale = new Vector3(25f, 35f, 0f); break;
            case 5: result = "ico_star"; break;
			case 6: result = "ico_hero2"; break;
        }
        return result;
    }

    public void noInfoSetBoss(BOSS_ID bossId) {
        TextAsset info = AssetBundleLoader.Load("text/data/bossInfo.txt", typeof(TextAsset)) as TextAsset;

        JsonReader reader = new JsonReader(info.text);

        int areaIndex = 0;
        BOSS_ID tmpBossId = BOSS_ID.NONE;
        string bossName = string.Empty;

        // The id, name and area properties overwrite running values. At each object end the last
        // id read is compared with the requested one. The first match calls SetData and stops, and
        // with no match the image is left unchanged. An object lacking a field keeps the previous
        // object's value.
        while (reader.Read()) {
            if ("ObjectEnd" == reader.Token.ToString()) {
                if (bossId == tmpBossId) {
                    SetData(bossName, areaIndex, tmpBossId);
                    break;
                }
            }
            else if ("PropertyName" == reader.Token.ToString()) {
                if (JsonUtil.IsPropertyName(reader, "id")) {
                    tmpBossId = (BOSS_ID)JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "name")) {
                    bossName = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "area")) {
                    areaIndex = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }
}
