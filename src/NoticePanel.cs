using UnityEngine;

/// <summary>
/// The title's notice: the text of the "notice" reply. A tap closes it; the title (this panel's parent) then
/// goes on with ReadyToLogin, which hides the panel. With nothing to show it goes on at once.
/// </summary>
public class NoticePanel : MonoBehaviour
{
	public UILabel label;

	public void Show(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			OnClick();
			return;
		}

		gameObject.SetActive(true);
		label.text = text;
	}

	void OnClick()
	{
		transform.parent.gameObject.SendMessage("ReadyToLogin");
	}
}
