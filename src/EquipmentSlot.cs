/*
 * Equipment icon slot that shows an item's icon. On click it shows a tooltip with the item's
 * grade, name and description, plus set bonus text when a set id was given. SetItem and SetSetAbil
 * store the values that OnClick later reads.
 */
using UnityEngine;

public class EquipmentSlot : MonoBehaviour {
    
    public UITexture iconTexture;
    public TextAnchor alignment = TextAnchor.UpperRight;

    private int item_id_ = 0;

    private int set_id_ = 0;
    private bool isSet_ = false;

    public void SetItem(int item_id)
    {
        item_id_ = item_id;
        // An id of zero or below shows the placeholder texture, fully transparent.
        if(item_id > 0)
        {
            iconTexture.mainTexture = AssetBundleLoader.Load(EquipDataManager.GetEquipData(item_id).iconpath, typeof(Texture)) as Texture;
            iconTexture.alpha = 1.0f;
        }
        else
        {
            iconTexture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
            iconTexture.alpha = 0.0f;
        }
    }

    public void SetSetAbil(int set_id, bool isSet)
    {
        set_id_ = set_id;
        isSet_ = isSet;
    }

    void OnClick()
    {
        if(item_id_ != 0)
        {
            EquipData data = EquipDataManager.GetEquipData(item_id_);
            string desc_org = data.desc;
            // The set heading and text are gray by default and turn green when isSet_ is true.
            string color = "[8F897E]";
            if(set_id_ != 0)
            {
                SetAbilData setData = EquipDataManager.GetSetData(set_id_);
                if(true == isSet_)
                {
                    color = "[C9FF10]";
                }
                // 53 is the icon size passed to TooltipUI, which uses it to offset tooltips
                // anchored to the left or lower edge.
                TooltipUI.Show("[FEEC5A]★" + data.grade + "[-] " + data.name, desc_org, 
                               color + Localization.Localize("SETABIL") + "[-]", color + setData.desc + "[-]",
                               transform.position.x, transform.position.y, 53, alignment);
            }
            else
            {
                TooltipUI.Show("[FEEC5A]★" + data.grade + "[-] " + data.name, desc_org, 
                               transform.position.x, transform.position.y, 53, alignment);
            }
            AudioManager.PlaySFX("click_01");
        }
    }
}
