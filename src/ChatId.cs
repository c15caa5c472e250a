/*
 * Chat tag for a user id. SetId picks the text and color by who the user is, sizes the collider
 * and underline to the printed text, and returns its width. A click in the lobby searches for that
 * user in the friend popup.
 */
using UnityEngine;

public class ChatId : MonoBehaviour
{
	public UISysFontLabel	label;
	public UISprite			lineSprite;
	public bool				disableClick;

	string	id_;

	void Awake()
	{
	}

	void OnClick()
	{
		if (!CommonUtil.IsInLobby())
			return;

		FriendInfoPopup.instance.SearchUser(string.Format(id_));
	}

	public float SetId(int usn, string id, bool isSystem)
	{
		id_ = id;

		label.Text = GetString(usn, id, isSystem);
		Vector2 size = CommonUtil.CalculatePrintedSize(label);

		if (disableClick)
		{
			DisableClick();
		}
		else
		{
			// Centering at half the size, with y negated, makes the box start at the label's
			// top-left and extend right and down over the text.
			BoxCollider	boxCollider = GetComponent<BoxCollider>();
			boxCollider.center = new Vector3(size.x * 0.5f, -size.y * 0.5f, -4f);
			boxCollider.size = new Vector3(size.x, size.y, 1f);
			lineSprite.transform.localScale = new Vector3(size.x, 2f, 1f);	
		}

		return size.x;
	}

	void DisableClick()
	{
		lineSprite.gameObject.SetActive(false);
		collider.enabled = false;
	}

	/// <summary>
	/// The order matters here. The own user is checked first and loses clicking even on system
	/// lines. Then system lines turn red, flagged friends show their profile name in green, other
	/// friends use a localized format, and anyone else shows the raw id.
	/// </summary>
	string GetString(int usn, string id, bool isSystem)
	{
		if (UserManager.instance.myUser.usn == usn)
		{
			DisableClick();
			if (isSystem == false)
			{
				label.color = new Color(0.99f, 0.83f, 0.26f);
				return string.Format(Localization.Localize("CHAT8"), id);
			}
		}

		if (isSystem)
		{
			lineSprite.color = Color.red;
			label.color = Color.red;
			return id;
		}

		UserData userData = UserManager.instance.GetFriend(usn);
		if (userData != null)
		{
			if (userData.isKakaoFriend)
			{
				lineSprite.color = new Color(0.38f, 1f, 0.27f);
				label.color = new Color(0.38f, 1f, 0.27f);
				return string.Format("{0} ({1})", id, userData.kakaoUserData.name);
			}
			if (userData.buddystate == FRIEND_STATE.ISFRIEND)
			{
				return string.Format(Localization.Localize("CHAT9"), id);
			}
		}
		return id;
	}
}
