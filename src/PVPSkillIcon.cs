/*
 * Displays one skill icon and its cooldown mask. SetIcon loads the icon texture by number and
 * sizes it, and UpdateCooltime moves the mask slider.
 */
using UnityEngine;

public class PVPSkillIcon : MonoBehaviour
{
    public  UITexture     texture;
    public  UISlider      cooltimeMask;

    void Start()
    {
        cooltimeMask.sliderValue = 0f;
    }

    public void SetIcon(int iconNumber, int textureSize)
    {
        texture.pivot = UIWidget.Pivot.TopLeft;

        Texture skillIcon = AssetBundleLoader.Load("ui/skillIcons/" + iconNumber + ".png", typeof(Texture)) as Texture;
        texture.mainTexture = skillIcon;
        // Size 0 scales the widget to the texture's own pixel size; any other size makes the icon
        // a textureSize square.
        if (textureSize == 0)
        {
            texture.transform.localScale = new Vector3(skillIcon.width, skillIcon.height, 1f);
        }
        else
        {
            texture.transform.localScale = new Vector3(textureSize, textureSize, 1f);
        }
    }

    public void UpdateCooltime(float delta)
    {
        cooltimeMask.sliderValue = delta;
    }
}
