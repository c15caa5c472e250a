/*
 * Shows one skill icon loaded by number, scaled to textureSize or to 37 when that is 0, and
 * reports clicks to its parent with its position and skill index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyCharacterSkillIcon : MonoBehaviour
{
    public UITexture texture;
    public BoxCollider btnCollider;

    private int skillIndex_;

    void Start ()
    {
    }

    public void SetIcon(int iconNumber, int textureSize, int skillIndex)
    {
        skillIndex_ = skillIndex;

        texture.pivot = UIWidget.Pivot.TopLeft;

        // The path comes from the icon number, e.g. 12 loads ui/skillIcons/12.png.
        Texture tex = AssetBundleLoader.Load("ui/skillIcons/" + iconNumber + ".png", typeof(Texture)) as Texture;
        texture.mainTexture = tex;

        if (textureSize == 0)
        {
            // With size 0 the icon is scaled to 37, and the collider centre follows that
            // size, whatever the texture's pixel size.
            texture.transform.localScale = new Vector3(37.0f, 37.0f, 1.1f);
            texture.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

            // With a top-left pivot the widget extends right and down, so the centre is half the
            // size in x and minus half in y.
            btnCollider.center = new Vector3(37.0f * 0.5f, -37.0f * 0.5f, 0.0f);
        }
        else {
            texture.transform.localScale = new Vector3(textureSize, textureSize, 1.1f);
            texture.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

            btnCollider.center = new Vector3(textureSize * 0.5f, -textureSize * 0.5f, 0.0f);
        }
    }

    void OnClick()
    {
        // MyCharacterSkillIcons places the tooltip from this world position and the 1-based index.
        transform.parent.SendMessage("OnClick", new KeyValuePair<Vector3, int>(transform.position, skillIndex_));
    }
}
