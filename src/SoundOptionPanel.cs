/*
 * Checks the stored bgm and sfx boxes on start and writes 1-based box selections back to ConfigUI
 * as 0-based values.
 */
using UnityEngine;

public class SoundOptionPanel : MonoBehaviour
{
	public UICheckbox[] bgmBoxes;
	public UICheckbox[] sfxBoxes;

	void Start ()
	{
		bgmBoxes[ConfigUI.instance.bgm].isChecked = true;
		sfxBoxes[ConfigUI.instance.sfx].isChecked = true;
	}
	
	void OnSelectBGM(int idx)
	{
		ConfigUI.instance.bgm = idx - 1;
	}
	
	void OnSelectSFX(int idx)
	{
		ConfigUI.instance.sfx = idx - 1;
	}
}
