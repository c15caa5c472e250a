using UnityEngine;
using System.Collections.Generic;

public class PVPSkillIcons : MonoBehaviour
{
    public      int             maxLineCount = 0;               // 0이면 한 줄로만 정리
    public      int             offset = 39;                    // 아이콘끼리의 간격
    public      int             textureSize = 0;                // 미리 설정한 텍스처의 픽셀 사이즈. 0이면 텍스처 사이즈대로 출력됨
    public      TextAnchor      alignment = TextAnchor.UpperRight;

    public      GameObject      prefab;

    private     int             count_ = 0;                     // 아이콘 갯수

    private     List<PVPSkillIcon>      iconList = new List<PVPSkillIcon>();

    void Start()
    {

    }

    /// <summary>
    /// Only the first SkillManager found is read. Skills whose aniName lacks "skill", or that have
    /// no icon, are skipped.
    /// </summary>
    public void setPlayerSkill(int character)
    {
        count_ = 0;
        foreach (PVPSkillIcon icon in iconList)
            Destroy(icon.gameObject);
        iconList.Clear();

        GameObject obj = A.CharacterTable.GetCharacterImageData(character);
        SkillManager[] skillManager = obj.GetComponentsInChildren<SkillManager>(true);

        for (int i = 0; i < skillManager[0].skillList.Length; ++i)
        {
            if (skillManager[0].skillList[i].aniName.Contains("skill") == false)
                continue;

            if (null == skillManager[0].skillList[i].skillIcon)
                continue;

            // The icon number is parsed from the icon asset's name.
            AddIcon(CommonUtil.GetNumberFromString(skillManager[0].skillList[i].skillIcon.name));
        }
    }

    /// <summary>
    /// Places icons left to right and wraps downward. For example, with maxLineCount 3 and offset
    /// 39, the fifth icon (count_ 4) lands at x 39, y -39.
    /// </summary>
    void AddIcon(int iconNumber)
    {
        float addX;
        float addY;
        if (maxLineCount <= 0)
        {
            addX = count_ * offset;
            addY = 0;
        }
        else
        {
            addX = (count_ % maxLineCount) * offset;
            addY = -((count_ / maxLineCount)) * offset;
        }

        GameObject skillNode = Instantiate(prefab) as GameObject;
        // Moves the new icon onto this object's layer so it is drawn together with the panel.
        CommonUtil.ChangeLayer(skillNode, gameObject.layer);

        skillNode.transform.parent = transform;
        skillNode.transform.localPosition = new Vector3(addX, addY, -1f);
        skillNode.transform.localScale = Vector3.one;

        PVPSkillIcon skillIcon = skillNode.GetComponent<PVPSkillIcon>();
        skillIcon.SetIcon(iconNumber, textureSize);
        iconList.Add(skillIcon);

        count_++;
    }

    public void UpdateCooltime(int skillindex, float delta)
    {
        // skillindex is 1-based and matches the order in which the icons were added.
        iconList[skillindex - 1].UpdateCooltime(delta);
    }
}
