/*
 * Lays out a character's skill icons. UpdateUI destroys the old icons and walks the skillList of
 * the first SkillManager in the character's image data, adding an icon for each entry whose
 * aniName contains "skill" and whose skillIcon is set. AddIcon places icons on a grid with offset
 * spacing and numbers them from 1, and clicks return through OnClick to open a tooltip.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyCharacterSkillIcons : MonoBehaviour
{
    public int maxLineCount = 0;
    public int offset = 39;
    public int textureSize = 0;  // 0 이면 조절 하지 않는다.
    public TextAnchor alignment = TextAnchor.UpperRight;
    public GameObject prefab;

    private int character_ = 0;
    /// <summary>
    /// Icons placed since the last Clear; fixes the next icon's position and its index.
    /// </summary>
    private int count_ = 0;

    void Start ()
    {
    }

    private void Clear()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed and every child
        // is visited.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        count_ = 0;
    }

    public void UpdateUI(int character)
    {
        Clear();

        character_ = character;

        GameObject c = A.CharacterTable.GetCharacterImageData(character);
        SkillManager[] cs = c.GetComponentsInChildren<SkillManager>(true);
        foreach (SkillData skillData in cs[0].skillList)
        {
            if (!skillData.aniName.Contains("skill")) continue;
            if (skillData.skillIcon == null) continue;

            AddIcon(CommonUtil.GetNumberFromString(skillData.skillIcon.name));  
        }
    }

    private void AddIcon(int iconNumber)
    {
        float x, y;
        // maxLineCount 0 or less keeps one row; otherwise icons wrap, e.g. maxLineCount 3, offset
        // 39, count_ 4 gives x 39, y -39.
        if (maxLineCount <= 0)
        {
            x = count_ * offset;
            y = 0;
        }
        else {
            x = (count_ % maxLineCount) * offset;
            y = -(count_ / maxLineCount) * offset;
        }

        GameObject skillObj = Instantiate(prefab) as GameObject;
        CommonUtil.ChangeLayer(skillObj, gameObject.layer);

        skillObj.transform.parent = transform;
        skillObj.transform.localPosition = new Vector3(x, y, -1.0f);
        skillObj.transform.localScale = Vector3.one;

        skillObj.GetComponent<MyCharacterSkillIcon>().SetIcon(iconNumber, textureSize, count_ + 1);

        ++count_;
    }

    void OnClick(KeyValuePair<Vector3, int> pair)
    {
        Vector3 position = pair.Key;
        float height = 37.0f;
        // Height matches the icon size, 37 when textureSize is 0.
        if (textureSize > 0) height = textureSize;

        TooltipUI.Show(character_, pair.Value, position.x, position.y, height, alignment);
    }
}
