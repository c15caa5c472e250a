/*
 * Toggles auto play from a button, with a 0.5 s click cooldown counted down in Update and no
 * effect while the game is paused.
 */
using UnityEngine;

public class ToggleAuto : MonoBehaviour
{
	public GameObject enabledObj;
	public GameObject chatButton;

	public UISprite backSprite;
	public UISprite textSprite;

	private float delay_;

	private void Awake()
	{
		// In tutorial, Survivor and Boss modes auto play is forced off and both this button and
		// the chat button are hidden.
		if (SharedData.IsTutorial() || SharedData.GetGameMode() == GameMode.Survivor || SharedData.GetGameMode() == GameMode.Boss)
		{
			SharedData.autoPlay = false;
			gameObject.SetActive(false);
			chatButton.SetActive(false);   
		}	

		// Holding the autoplay one-shot item swaps in the alternate button sprites.
		if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY))
		{
			backSprite.spriteName = "btn_auto2_on";
			textSprite.spriteName = "btn_ico_auto_ing2";
		}

		enabledObj.SetActive(SharedData.autoPlay);
	}

	private void Update()
	{
		if (delay_ > 0.0f)
		{
			delay_ -= Time.deltaTime;
		}
	}

	private void OnClick()
	{
		if (Time.timeScale <= 0.0f)
		{
			return;
		}

		if (delay_ <= 0.0f)
		{
			delay_ = 0.5f;
			SharedData.autoPlay	= !SharedData.autoPlay;
			enabledObj.SetActive(SharedData.autoPlay);
			if (SharedData.autoPlay)
			{
				// Once auto play is turned on the score data keeps that flag; turning it off does
				// not clear it.
				LevelScoreData.instance.autoPlayUsed = true;
			}
		}
	}
}
