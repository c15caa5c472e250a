/*
 * Shows a boss health bar labelled with a user's nickname and profile image. Link binds an AI,
 * sets the slider at once and, if the label is still empty, takes the name from the cached user
 * for the AI's characterId or requests a random user from the server. Update redraws the slider
 * only when hp changes. Once hp reaches 0, HideRoutine waits 2 s, clears the picture and label and
 * hides the bar, so the next Link looks a name up again.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class SurvivalBossHPBar : MonoBehaviour
{
	private UILabel				label_;
	private UISlider			slider_;
	private UITexture			profile_;
	
	private AI					linkedAI_;
	private int					prevHP_;
	
	// ========================================
	private void Awake()
	{
		// Each lookup takes the first matching child, so the bar relies on holding one slider, one
		// label and one texture.
		slider_				= gameObject.GetComponentInChildren<UISlider>();
		label_				= gameObject.GetComponentInChildren<UILabel>();
		profile_			= gameObject.GetComponentInChildren<UITexture>();

		NGUITools.SetActive(gameObject, false);
	}

	private void Update()
	{
		if (null == linkedAI_)
		{
			return;
		}
		
		// Comparing with prevHP_ skips the slider update on frames without damage; e.g. hp 300 of
		// maxhp 1200 gives 0.25.
		if (prevHP_ != linkedAI_.status.hp)
		{
			float value					= (float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp;
			slider_.sliderValue			= value;
			prevHP_						= linkedAI_.status.hp;

			if (prevHP_ == 0)
			{
				StartCoroutine("HideRoutine");
			}
		}
	}

	// ========================================
	public void Link(AI ai)
	{
		linkedAI_							= ai;
		
		prevHP_								= ai.status.hp;
		slider_.sliderValue					= (float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp;
		
		// A non-empty label means a name is already set for this bar, so no new lookup is made.
		if (string.IsNullOrEmpty(label_.text))
		{
			UserData user					= UserManager.instance.GetCachedUser(ai.characterId);
			if (user == null)
			{
				// 캐시된 정보가 없으면, 서비스에 랜덤 유저 요청(네트워크 타지마)
				string url = "getrandomuser?sid=" + UserManager.instance.myUser.sid;
				// The reply arrives by method name at onSuccessRandomUser; no failure handler is
				// passed.
				WWWUtil.instance.GetWithoutLock(url, gameObject, "onSuccessRandomUser");
			}
			else
			{
				SetUserData(user.nick, user.kakaoUserData.profile_image_url);
			}
		}
	}
	
	private void SetUserData(string nick, string profile_url)
	{
		// 아이디 설정, 8글자 제한
		if (nick.Length > 8) 
		{
			// Names over eight characters are cut, e.g. a ten-character nick shows its first eight
			// followed by "...".
			label_.text	= nick.Substring(0, 8) + "...";
		}
		else
		{
			label_.text	= nick;
		}

		SingletonMono<ImageCacheLoader>.Instance.LoadImage(profile_url, profile_, null);
		linkedAI_.SetProfile(profile_url, null);
	}
	
	private void onSuccessRandomUser(string text)
	{	
		SetRandomUser(text);
	}

	private void SetRandomUser(string text)
	{
		string	img_url		= string.Empty;
		string	nick		= string.Empty;
		bool	blockInfo	= false;
		long	usn			= 0;
		
		var		reader		= new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "usn"))
			{
				usn			= JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "img_url"))
			{
				img_url		= CommonUtil.UnEscapeUriString(JsonUtil.GetValue(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "nick"))
			{
				nick		= JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "block_info"))
			{
				blockInfo	= JsonUtil.GetValueBoolean(reader);
			}
		}
		
		// 본인이면 차단 대상에서 제외처리
		if (UserManager.instance.IsMyUsn(usn))
		{
			// The block flag is ignored for the player's own usn; for anyone else a blocked user's
			// image url is emptied while the nick is kept.
			blockInfo = false;
		}
		
		if (blockInfo)
		{
			img_url			= string.Empty;
		}
		
		SetUserData(nick, img_url);
	}

	// ========================================
	private IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(2.0f);
		
		profile_.mainTexture		= AssetBundleLoader.instance.iconNoneTexture;
		label_.text					= string.Empty;
		
		NGUITools.SetActive(gameObject, false);
	}
}
