using UnityEngine;

/// <summary>
/// One reward chest: closed, opened (the picked one marked) or opened greyed out. A click picks
/// it while its button is enabled.
/// </summary>
public class StageResultRewardBox : MonoBehaviour
{
	public GameObject	closedObj;
	public GameObject	openedObj;
	public GameObject	selectedObj;
	public GameObject	disabledObj;

	private bool buttonEnabled_;

	public void Close()
	{
		Show(true, false, false);
	}

	public void Open(bool selected)
	{
		Show(false, selected, false);
	}

	public void OpenDisabled()
	{
		Show(false, false, true);
	}

	public void EnableButton(bool enable)
	{
		buttonEnabled_ = enable;
	}

	private void Show(bool closed, bool selected, bool disabled)
	{
		closedObj.SetActive(closed);
		openedObj.SetActive(!closed);
		selectedObj.SetActive(selected);
		disabledObj.SetActive(disabled);
	}

	void OnClick()
	{
		if (buttonEnabled_)
		{
			NGUITools.FindInParents<StageResultRewardMain>(gameObject).SendMessage("SelectItem", this);
		}
	}
}
