/*
 * Binds the checkbox groups of the game options tab to ConfigUI. Start checks the box at each
 * stored value. Each OnSelect handler gets a 1-based box number and stores it 0-based, e.g.
 * OnSelectFrame(2) sets frame to 1. The message-block boxes are synced instead in the first Update
 * after every enable.
 */
using UnityEngine;

public class GameOptionPanel : MonoBehaviour
{
	public UICheckbox[] frameBoxes;
	public UICheckbox[] qualityBoxes;
	public UICheckbox[] vibrationBoxes;
	
	public UICheckbox[] autoScreenOffBoxes;

	public UICheckbox[] pictureBoxes;
	public UICheckbox[] autoCounterAttackBoxes;

    public UICheckbox[] kakaoMsgBoxes;

	////////////////////////////////////////////////////////////////
	// private member variables
	
    private bool isStarted_ = false;
	private bool update_ = false;


	////////////////////////////////////////////////////////////////
	// private member functions

	void Start ()
	{
		frameBoxes[ConfigUI.instance.frame].isChecked = true;
		qualityBoxes[ConfigUI.instance.quality].isChecked = true;
		vibrationBoxes[ConfigUI.instance.vibration].isChecked = true;

        autoScreenOffBoxes[ConfigUI.instance.autoScreenOff].isChecked = true;

		pictureBoxes[ConfigUI.instance.showPicture].isChecked = true;
		autoCounterAttackBoxes[ConfigUI.instance.autoCounterAttack].isChecked = true;

	}

	void OnEnable()
	{
		update_ = true;		
	}

	void Update()
	{
		if (update_)
		{
			update_ = false;
            // Checking the box here can raise OnSelectKakaoMessage; clearing isStarted_ first
            // makes that next call only set the flag back and return.
            if(kakaoMsgBoxes[ConfigUI.instance.kakaoMsg].isChecked == false)
			{
                isStarted_ = false;
                kakaoMsgBoxes[ConfigUI.instance.kakaoMsg].isChecked = true;
			}
			else
			{
				isStarted_ = true;
			}

		}
	}
	
	void OnSelectFrame(int idx)
	{
		ConfigUI.instance.frame = idx - 1;
	}
	
	void OnSelectQuality(int idx)
	{
		ConfigUI.instance.quality = idx - 1;
	}
	
	void OnSelectVibration(int idx)
	{
		ConfigUI.instance.vibration = idx - 1;
	}

    void OnSelectKakaoMessage(int idx)
    {
        if (isStarted_ == false)
        {
            isStarted_ = true;
            return;
        }

        // When kakaoUserData marks messages as blocked, picking On re-checks the On box and shows
        // an error popup, and the stored setting is left unchanged.
        if (UserManager.instance.myUser.kakaoUserData.message_blocked == true)
        {
            if (idx == (int)OnOff.On)
            {
                kakaoMsgBoxes[(int)OnOff.On].isChecked = true;

                PopupUI.instance.ShowOk(Localization.Localize("ERROR28"));
            }
        }
        else
        {
            ConfigUI.instance.kakaoMsg = idx - 1;
        }
    }
	
	void OnSelectAutoScreenOff(int idx)
	{
		ConfigUI.instance.autoScreenOff = idx - 1;
	}
	
	void OnSelectShowPicture(int idx)
	{
		ConfigUI.instance.showPicture = idx - 1;
	}
	
	void OnSelectAutoCounterAttack(int idx)
	{
		ConfigUI.instance.autoCounterAttack = idx - 1;
	}
}
