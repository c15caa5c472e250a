/*
 * Shows the details of the user's current boss. Each time the object is enabled, it scans the
 * bossInfo JSON text, collects the fields of the object whose id matches, and pushes them to the
 * portrait and four labels.
 */
using UnityEngine;
using LitJson;

public class BossInfo : MonoBehaviour
{
    public BossIMG img;
    public UILabel nameLabel;
    public UILabel explainLabel;
    public UILabel mainPointLabel;
    public UILabel pointLabel;

    /// <summary>
    /// This is read from the user's data when the component is constructed and is never reassigned
    /// here. A later boss change therefore reaches this instance only if it is created again.
    /// </summary>
    BOSS_ID bossId = (BOSS_ID)UserManager.instance.myUser.boss_id;
    void OnEnable() {
        UpdateUI();
    }

    void UpdateUI() {
        TextAsset info = AssetBundleLoader.Load("text/data/bossInfo.txt", typeof(TextAsset)) as TextAsset;

        JsonReader reader = new JsonReader(info.text);

        int areaIndex = 0;
        BOSS_ID tmpBossId = BOSS_ID.NONE;
        string bossName = string.Empty;
        string explain = string.Empty;
        string mainPoint = string.Empty;
        string point = string.Empty;

        // This is the same scan as the portrait lookup, with three more text fields. Values carry
        // over between objects until they are overwritten, and with no matching id every label
        // keeps its previous text.
        while (reader.Read()) {
            if ("ObjectEnd" == reader.Token.ToString()) {
                if (bossId == tmpBossId) {
                    img.SetData(bossName, areaIndex, tmpBossId);
                    nameLabel.text = bossName;
                    explainLabel.text = explain;
                    mainPointLabel.text = mainPoint;
                    pointLabel.text = point;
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
                else if (JsonUtil.IsPropertyName(reader, "explain")) {
                    explain = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "main_point")) {
                    mainPoint = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "point")) {
                    point = JsonUtil.GetValue(reader);
                }
            }
        }
    }
}
