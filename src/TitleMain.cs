/*
 * Runs the title screen from launch to the lobby. It reads a version file and may force or offer a
 * store update, then loads localized text and a super-user list, and restores or asks for a Kakao
 * account or guest sign-in. After the local user and friends data arrive, it runs the asset patch,
 * shows notices and a banner, then logs into the game server, fetches the friend list and loads
 * the lobby or the first stage. Many steps are reached only through the method names passed as
 * strings to WWWUtil and PopupUI, so renaming a handler silently breaks the chain.
 * isKakaoLoginProcessing and isConnecting block re-entry, and bKakaoLoginError forces a fresh
 * platform login on the next try.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class TitleMain : MonoBehaviour
{
	public UITexture bg;
	public UILabel label;
	public UIButton button;
	public GameObject touchObj;
	public GameObject biObj;
	public GameObject nicknamePanel;
	public UICustomInput nicknameInput;
	public UILabel versionLabel;

	public UIButton kakaoLoginButton;
	public UIButton kakaoGuestLoginButton;
	public EulaPanel eulaPanel;
	public NoticePanel noticePanel;


	/// <summary>
	/// Set by connect and cleared by onLoginFail and SendCreate; while true, a second game-server
	/// login request is ignored.
	/// </summary>
	bool isConnecting;
	/// <summary>
	/// Set when a Kakao login, local-user or friends step fails with a message; login() then calls
	/// the platform login again even if tokens exist.
	/// </summary>
	bool bKakaoLoginError;
	/// <summary>
	/// Set when ParseLocalUser returns false; onFriendsComplete then shows ERROR6 and logs out
	/// instead of patching.
	/// </summary>
	bool bKakaoLoginWarning;
	/// <summary>
	/// Guards login() against re-entry; cleared by onLoginComplete, onLoginError or
	/// CancelLoginRoutine.
	/// </summary>
	bool isKakaoLoginProcessing;
	
	/// <summary>
	/// User ids read from su.txt; when a management notice is set, only these users get past
	/// StartPatch.
	/// </summary>
	HashSet<string> superUserList_ = new HashSet<string>();
	
	/// <summary>
	/// Makes the EULA panel appear only for the first empty persisted sign-in result; later empty
	/// results show the login button instead.
	/// </summary>
	bool isEulaAppeared;



	void Awake()
	{
		// Stays hidden until onLoginFail reports that the server needs a nickname.
		nicknamePanel.SetActive(false);
	}
	
	void Start()
	{
		// Title audio plays only when ConfigUI.bgm is 0.
		if(ConfigUI.instance.bgm == 0)
			GetComponentInChildren<AudioSource>().Play();
		
		string bg_name;
		// Example: 1920x1080 gives 1.78, so "bg" is loaded; 2048x1536 gives 1.33, so "bg_ipad".
		if((float)Screen.width / (float)Screen.height >= 1.5f)
			bg_name = "bg";
		else
			bg_name = "bg_ipad";
		
		CommonUtil.SetTexture(bg, Resources.Load("ui/title/" + bg_name) as Texture);

		// Resets the cross-scene state and sets the title-entry defaults before any network step
		// begins.
		SharedData.Reset();
		SharedData.stageIndex = -1;
		SharedData.isConnected = true;
		SharedData.isEnteredFromTitle = true;
		SharedData.unlockedStageTheme = StageTheme.None;
		SharedData.clearRewardNoticeType = ClearRewardNoticeType.None;
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
		SharedData.autoPlay = false;

		SharedData.prevItemInfo = 0;

		LobbyCharacterView.ClearCache();
		
		MissionManager.Reset();

		// The connect button and touch area stay off until onShowBanner, so ClickConnect can't run
		// before sign-in and patching finish.
		button.isEnabled = false;
		touchObj.SetActive(false);
		
		// On any server type other than LIVE, the type name is added on a second line under the
		// version.
		string version = 'v' + AndroidManager.instance.GetBundleVersion(true);
		if(ServerInfo.type != "LIVE")
			version += '\n' + ServerInfo.type;
		versionLabel.text = version;
		
		ResetBI();

		HideKakaoLoginButtons();
		
		
		// First step of the chain: onSuccessVersion, LoadText, onSuccessLoadText, CheckSuperUsers,
		// onSuccessSuperUsers, then the persisted sign-in.
		CheckVersion();
	}

	void AndroidLog(string log)
	{
		DebugLog.Print(log);
	}

	void Update()
	{
		// The Android back key arrives in Unity as Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			AndroidManager.instance.ShowExit();
		}
	}
	
	void LoadText()
	{
		// The Ticks query value changes on each call, so a cached copy of the text file is not
		// reused.
		WWWUtil.instance.Get(PatchSystem.GetVersionPath() + "ui/Text/" + Localization.GetLanguage() + ".txt?p="
		                     + System.DateTime.Now.Ticks, gameObject, "onSuccessLoadText");
	}

	void onSuccessLoadText(string text)
	{
		Localization.textFromWeb = text;
		Localization.Reload();

		CheckSuperUsers();
	}
	
	void CheckSuperUsers()
	{
		label.text = Localization.Localize("PATCH10");
		// The same handler is given for success and failure, so sign-in continues even if su.txt
		// can't be fetched.
		WWWUtil.instance.Get(PatchSystem.url + "su.txt?p=" + System.DateTime.Now.Ticks, gameObject, "onSuccessSuperUsers", "onSuccessSuperUsers");
	}
	
	void onSuccessSuperUsers(string text)
	{
		if(!string.IsNullOrEmpty(text))
		{
			// Splitting on both '\n' and '\r' with RemoveEmptyEntries handles CRLF files without
			// adding empty ids.
			string[] lines = text.Split(new char[] {'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(string line in lines)
			{
				if(!superUserList_.Contains(line))
					superUserList_.Add(line);
			}
		}

		// The platform's answer comes back as a string in onPersistedSignIn.
		UserManager.instance.Clear();
		AndroidManager.instance.PersistedSignIn();
	}
	
	/// <summary>
	/// An empty result means there is no saved session. "1" resumes an account login. Any other
	/// non-empty value goes through the guest confirmation popup.
	/// </summary>
	void onPersistedSignIn(string result)
	{       
		if(string.IsNullOrEmpty(result))
		{
			if(!isEulaAppeared)
			{
				eulaPanel.gameObject.SetActive(true);
				isEulaAppeared = true;
			}
			else
			{
				ShowKakaoLoginButtons();
			}
		}
		else if(result == "1")
		{
			ClickKakaoLogin();
		}
		else
		{
			ClickKakaoGuestLogin();
		}
	}
	
	void CheckVersion()
	{
		WWWUtil.instance.Get(PatchSystem.url + ServerInfo.GetVersionFileName(),
		                     gameObject, "onSuccessVersion");
	}
	
	/// <summary>
	/// Holds one object of the version file's server_list array.
	/// </summary>
	struct sVersionInfo
	{
		public float max_ver;
		public string url;
		public string chat_server;
		public string pvp_server;
		public string log_server;
		public string type;
		public bool encode;
	}
	
	/// <summary>
	/// The management notice from the version file. When it is set, the update popups are skipped
	/// and StartPatch stops every non-super user.
	/// </summary>
	string managementMsg_;
	
	void onSuccessVersion(string text)
	{
		List<sVersionInfo> serverinfoList = new List<sVersionInfo>();

		// Parsed as a float so it can be compared with min_ver and max_ver.
		float curVersion = float.Parse(AndroidManager.instance.GetBundleVersion(false));
		float min_ver;

		bool isLowVersion = false;
		bool isHighVersion = false;
		
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "notice"))
				managementMsg_ = JsonUtil.GetValue(reader);
			else if(JsonUtil.IsPropertyName(reader, "market_url1"))
				ServerInfo.market_url1 = JsonUtil.GetValue(reader);
			else if(JsonUtil.IsPropertyName(reader, "market_url2"))
				ServerInfo.market_url2 = JsonUtil.GetValue(reader);
			else if(JsonUtil.IsPropertyName(reader, "review_url"))
				ServerInfo.review_url = JsonUtil.GetValue(reader);
			else if(JsonUtil.IsPropertyName(reader, "min_ver"))
			{
				min_ver = JsonUtil.GetValueFloat(reader);
				// Approximately keeps float error from counting an equal version as lower.
				// Example: current 1.2 with min_ver 1.3 sets isLowVersion.
				if(!Mathf.Approximately(curVersion, min_ver) && curVersion < min_ver)
					isLowVersion = true;
			}
			else if(JsonUtil.IsPropertyName(reader, "max_ver"))
			{
				float max_ver = JsonUtil.GetValueFloat(reader);
				// Set when the current version is below max_ver, that is, when a newer build is
				// listed; it drives the optional update popup.
				if(!Mathf.Approximately(curVersion, max_ver) && curVersion < max_ver)
					isHighVersion = true;
			}
			else if(JsonUtil.IsPropertyName(reader, "server_list"))
			{
				// One value is reused for every object, and only encode is reset at each object
				// start. A property missing from one object keeps the previous object's value, and
				// Add stores a copy of the struct.
				var serverinfo = new sVersionInfo();
				
				while(reader.Read())
				{
					// The first array end token ends the loop; for a flat array of objects, that
					// token closes server_list.
					if(JsonUtil.IsArrayEndToken(reader))
						break;
					
					if(JsonUtil.IsObjectStartToken(reader))
					{
						serverinfo.encode = true;
						continue;
					}
					
					if(JsonUtil.IsObjectEndToken(reader))
					{
						serverinfoList.Add(serverinfo);
						continue;
					}
					
					if (JsonUtil.IsPropertyToken(reader))
					{
						if(JsonUtil.IsPropertyName(reader, "max_ver"))
							serverinfo.max_ver = JsonUtil.GetValueFloat(reader);
						else if(JsonUtil.IsPropertyName(reader, "url"))
							serverinfo.url = JsonUtil.GetValue(reader);
						else if(JsonUtil.IsPropertyName(reader, "chat_server"))
							serverinfo.chat_server = JsonUtil.GetValue(reader);
						else if(JsonUtil.IsPropertyName(reader, "pvp_server"))
							serverinfo.pvp_server = JsonUtil.GetValue(reader);
						else if(JsonUtil.IsPropertyName(reader, "log_server"))
							serverinfo.log_server = JsonUtil.GetValue(reader);
						else if(JsonUtil.IsPropertyName(reader, "encode"))
							serverinfo.encode = JsonUtil.GetValueBoolean(reader);
						else if(JsonUtil.IsPropertyName(reader, "type"))
							serverinfo.type = JsonUtil.GetValue(reader);
					}
				}
			}
			else if(JsonUtil.IsPropertyName(reader, "common_data"))
			{
				// CommonData reads on from the same reader, so the outer loop continues after
				// whatever it consumed.
				CommonData.ParseData(reader);
			}
			else if(JsonUtil.IsPropertyName(reader, "server_list2"))
			{
				// ServerInfo reads on from the shared reader in the same way.
				ServerInfo.SetServerData(reader);
			}
		}

		// With a management notice present, both update checks are skipped and the flow goes
		// straight to LoadText.
		if(string.IsNullOrEmpty(managementMsg_))
		{
			if(isLowVersion)
			{
				// Forced update: the only choice is OK, which calls OpenMarket, and the return
				// stops the title flow here.
				PopupUI.instance.ShowOk(Localization.Localize("PATCH11"), gameObject, "OpenMarket");
				return;
			}

			// The optional update popup appears at most once per calendar day, because today's
			// date is saved before it is shown.
			if(VersionLowErrorPopupIsOpenable() == true && isHighVersion)
			{
				PlayerPrefs.SetString("VersionLowError", System.DateTime.Today.Ticks.ToString());
				PopupUI.instance.ShowOkCancel(Localization.Localize("PATCH12"), gameObject, "OpenMarket", "Quit");
				return;
			}
		}

		LoadText();
	}
	
    void StartPatch()
    {
		PlayBI();

		if(!string.IsNullOrEmpty(managementMsg_))
		{
			// StartPatch is reached only after the friends step, or by a retry from a patch
			// failure, so the user id is already loaded here.
			if(!superUserList_.Contains(UserManager.instance.myUser.kakaoUserData.userid))
			{
				PopupUI.instance.ShowOk(managementMsg_, gameObject, "Quit");
				return;
			}
		}

		eulaPanel.gameObject.SetActive(false);
		label.text = Localization.Localize("PATCH1");
        // This gameObject is passed so the patch can report back; the OnPatch handlers below keep
        // the file counts and update the label.
        SingletonMono_DestoryType<PatchSystem>.Instance.StartPatch(gameObject);
    }

    void OnPatchStarted(int totalFileCount)
    {
        totalFileCount_ = totalFileCount;
    }
    
    void OnPatchEnded()
    {
		// After a finished patch, the options are reset and the notices start.
		ConfigUI.instance.ResetOptions();

		label.text = string.Empty;
        
        ShowNotice();
    }
    
    void OnPatchFailed()
    {
        DebugLog.Print("OnPatchFailed");

		label.text = string.Empty;
        
        // OK retries the whole patch through StartPatch; Cancel goes to LoadTitle.
        PopupUI.instance.ShowOkCancel(Localization.Localize("PATCH2"),
                                      gameObject, "StartPatch", "LoadTitle");
    }
	
	
	int totalFileCount_;
	int curFileCount_;
	
	void OnPatchDownloadStarted(int curFileCount)
	{
		curFileCount_ = curFileCount;
		label.text = string.Format(Localization.Localize("PATCH5"), curFileCount_, totalFileCount_);
	}
	
	void OnPatchDownloadEnded(int curFileCount)
	{
	}
	
	void OnPatchDownloadFailed()
	{
		DebugLog.Print("OnPatchDownloadFailed");
		
		label.text = string.Empty;
		
		PopupUI.instance.ShowOkCancel(Localization.Localize("PATCH4"),
		                              gameObject, "StartPatch", "LoadTitle");
	}
	
	void OnPatchDownloadProgress(float delta)
	{
		// Example: delta 0.456 is shown as 46, followed by the current and total file counts.
		label.text = string.Format(Localization.Localize("PATCH3"), Mathf.Round(delta * 100f), curFileCount_, totalFileCount_);
	}
	
	
	/// <summary>
	/// Only the account button is shown, moved to y = 80; the guest button stays hidden.
	/// </summary>
	void ShowKakaoLoginButtons()
	{
		eulaPanel.gameObject.SetActive(false);
		label.text = string.Empty;
		
		kakaoLoginButton.gameObject.SetActive(true);
		
		CommonUtil.SetLocalPositionY(kakaoLoginButton.gameObject, 80f);
		kakaoGuestLoginButton.gameObject.SetActive(false);
	}
	
	void HideKakaoLoginButtons()
	{
		kakaoLoginButton.gameObject.SetActive(false);
		kakaoGuestLoginButton.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Filled by onLoginComplete and sent as usertoken for non-guest logins; it is empty when
	/// login() found existing tokens.
	/// </summary>
	string userToken;

	void ClickKakaoLogin()
	{
		UserManager.instance.myUser.isGuest = false;
		login();
	}
	
	void ClickKakaoGuestLogin()
	{
		// Guest login needs confirmation; Cancel returns to the login button.
		PopupUI.instance.ShowOkCancel(Localization.Localize("LOBBY12"),
		                              gameObject, "SendKakaoGuestLogin", "ShowKakaoLoginButtons");
	}
	
	void SendKakaoGuestLogin()
	{
		UserManager.instance.myUser.isGuest = true;
		login();
	}
	
	/// <summary>
	/// Public, and also used by the retry popup in onLocalUserError.
	/// </summary>
	public void login()
	{
		if(isKakaoLoginProcessing)
			return;
		isKakaoLoginProcessing = true;

		UserManager.instance.Clear();

		HideKakaoLoginButtons();
		
		// Existing tokens skip the platform login, unless an earlier error set bKakaoLoginError.
		if(!AndroidManager.instance.KakaoHasTokens() || bKakaoLoginError)
		{
			if(!UserManager.instance.myUser.isGuest)
				AndroidManager.instance.KakaoLogin();
			else
				AndroidManager.instance.KakaoGuestLogin();
			
			label.text = Localization.Localize("TITLE1");
		}
		else
		{
			// No platform call is made, so an empty token is passed on.
			onLoginComplete(string.Empty);
		}
	}
	
	void onLoginComplete(string result)
	{
		isKakaoLoginProcessing = false;

		HideKakaoLoginButtons();
		
		userToken = result;
		// Fetches the Kakao profile; the result arrives in onLocalUserComplete or
		// onLocalUserError.
		AndroidManager.instance.KakaoLocalUser(true, gameObject);
		
		label.text = Localization.Localize("TITLE2");
		
		DebugLog.Print("onLoginComplete");
	}
	
	void onLoginError(string result)
	{
		isKakaoLoginProcessing = false;
		
		DebugLog.Print("onLoginError : " + result);
		
		string message = string.Empty;
		// Takes the "message" field from the JSON error result; it stays empty if no such field is
		// found.
		JsonReader reader = new JsonReader(result);
		while (reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "message"))
				message = JsonUtil.GetValue(reader);
		}
		
		
		// Example: a message containing "Cancel" in any case just shows the button again without
		// setting the error flag. An empty message shows ERROR4 with the raw result and reloads
		// the title.
		if(message.ToLower().Contains("cancel"))
		{
			ShowKakaoLoginButtons();
		}
		else if(!string.IsNullOrEmpty(message))
		{
			bKakaoLoginError = true;
			
			PopupUI.instance.ShowOk(Localization.Localize("ERROR20"), gameObject, "ShowKakaoLoginButtons");
		}
		else
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), result), gameObject, "LoadTitle");
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			// When the app resumes with a login still pending, a delayed check is started.
			if(isKakaoLoginProcessing)
				StartCoroutine("CancelLoginRoutine");
		}
	}
	
	IEnumerator CancelLoginRoutine()
	{
		yield return new WaitForSeconds(5.0f);
		
		// If the login is still pending five seconds after resume, the flag is cleared and the
		// button is shown, unless the EULA panel is open.
		if(isKakaoLoginProcessing)
		{
			if(!eulaPanel.gameObject.activeSelf)
			{
				ShowKakaoLoginButtons();
			}
			
			isKakaoLoginProcessing = false;
		}
	}
	
	void onLocalUserComplete(string result)
	{
		label.text = Localization.Localize("TITLE3");
		
		DebugLog.Print(result);
		
		JsonReader reader = new JsonReader(result);
		// A failed parse only marks a warning here; it takes effect in onFriendsComplete.
		if(!UserManager.instance.ParseLocalUser(reader, true))
			bKakaoLoginWarning = true;
		
		AndroidManager.instance.SetKakaoUserId(UserManager.instance.myUser.kakaoUserData.userid);
	}
	
	void onLocalUserError(string result)
	{
		DebugLog.Print("onLocalUserError : " + result);
		
		if(!string.IsNullOrEmpty(result))
		{
			bKakaoLoginError = true;
			// OK retries login(), which now goes through the platform login because of the error
			// flag.
			PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR20"),
			                              gameObject, "login", "ShowKakaoLoginButtons");
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR4"), gameObject, "LoadTitle");
		}
	}
	
	
	void onFriendsComplete(string result)
	{
		UserManager.instance.ParseFriends(result);
		
		if(bKakaoLoginWarning)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR6"), gameObject, "SendLogout");
		}
		else
		{
			StartPatch();
		}
	}
	
	void onFriendsError(string result)
	{
		DebugLog.Print("onFriendsError : " + result);

		if(!string.IsNullOrEmpty(result))
		{
			bKakaoLoginError = true;
			PopupUI.instance.ShowOk(Localization.Localize("ERROR20"), gameObject, "ShowKakaoLoginButtons");
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR4"), gameObject, "LoadTitle");
		}
	}

	void ShowNotice()
	{
		AndroidManager.instance.ShowNotice();

		StartCoroutine("GetNoticeRoutine");
	}

	IEnumerator GetNoticeRoutine()
	{ 
		// Notice 보여 줄 때 x축에서 그려지는 부분 다 그려 졌을때 가려지는 문제를 잠시 완화 하기 위해 추가
		yield return new WaitForSeconds(1.0f); 
		label.text = string.Empty;
		
		eulaPanel.gameObject.SetActive(false);
		// ReadyToLogin is the failure handler, so a failed notice fetch still moves on to the
		// banner.
		WWWUtil.instance.Get("notice", gameObject, "onGetNotice", "ReadyToLogin");
	}

	void onGetNotice(string text)
	{
		noticePanel.Show(text);
	}

	void ReadyToLogin()
	{
		noticePanel.gameObject.SetActive(false);

		ProgressUI.instance.Show();
		// onShowBanner then enables the connect button and the touch area.
		AndroidManager.instance.ShowBanner(true);
	}
	void onShowBanner()
	{
		label.text = string.Empty;
		button.isEnabled = true;
		touchObj.SetActive(true);

		ProgressUI.instance.Hide();
	}
	
	
	void OnBIPlayEnded()
	{
	}
    
    void ClickConnect()
    {
		// An empty nickname adds no nick parameter.
		connect(string.Empty);
    }
    
    void connect(string nickname = null)
    {
		if(isConnecting)
			return;
		
		isConnecting = true;

		button.isEnabled = false;
		touchObj.SetActive(false);
		AndroidManager.instance.ShowBanner(false);
        label.text = Localization.Localize("TITLE4");
		
		// Example for a guest with no nickname:
		// login?userid=…&img_url=…&channelkey=…&ver=…&platform=Android&isguest=true.
		StringBuilder url = new StringBuilder(128);
		url.Append("login?userid=")
			.Append(UserManager.instance.myUser.kakaoUserData.userid)
			.Append("&img_url=")
			.Append(CommonUtil.EscapeUriString(UserManager.instance.myUser.kakaoUserData.profile_image_url))
			.Append("&channelkey=")
			.Append(UserManager.instance.myUser.kakaoUserData.channelkey);

		if(!string.IsNullOrEmpty(nickname))
			url.Append("&nick=").Append(CommonUtil.EscapeUriString(nickname));

		url.Append("&ver=").Append(AndroidManager.instance.GetBundleVersion(false))
			.Append("&platform=").Append("Android");
		if(!UserManager.instance.myUser.isGuest)
		{
			url.Append("&usertoken=").Append(userToken);
		}
		else
			url.Append("&isguest=true");
		
		// Server error codes reach onLoginFail as the error string.
		WWWUtil.instance.Get(url.ToString(), gameObject, "onLoginSuccess", "onLoginFail");
    }
    
    void onLoginSuccess(string text)
    {
		UserManager.instance.ParseLogin(text);
		
		label.text = Localization.Localize("TITLE5");
		
		// A large capacity, because one fid parameter is appended for each friend.
		StringBuilder url = new StringBuilder(10000);
		url.Append("friendlist?sid=").Append(UserManager.instance.myUser.sid).Append("&login=1");
		
		UserData[] friendList = UserManager.instance.GetFriendList();
		foreach(var friend in friendList)
		{
			url.Append("&fid=").Append(friend.kakaoUserData.userid);
		}
		
		// A failed friend list sends the user back through LoadTitle.
		WWWUtil.instance.Get(url.ToString(), gameObject, "onFriendListSuccess", "LoadTitle");

		NMLog.Login();
    }
    
    void onLoginFail(string error)
    {
		// Cleared first so that any of the retry paths below can call connect again.
		isConnecting = false;
		
		if("low-version" == error)
        {
			PopupUI.instance.ShowOk(Localization.Localize("PATCH11"), gameObject, "OpenMarket");
        }
		else if("login-withdraw" == error)
		{
			// OK cancels the pending withdrawal and Cancel unregisters the account.
			PopupUI.instance.ShowOkCancel(Localization.Localize("CONFIG8"),
                                          gameObject, "SendWithdrawCancel", "SendUnregister");
		}
		else if("login-already-exist-nick" == error)
		{
			nicknamePanel.SetActive(true);
			// A null target and an empty method name mean the popup only closes; the nickname
			// panel stays open for another try.
			PopupUI.instance.ShowOk(Localization.Localize("TITLE6"), null, string.Empty);
		}
		else if("login-input-nick" == error)
		{
			nicknamePanel.SetActive(true);
		}
		else if("login-bad-nick" == error)
		{
			nicknamePanel.SetActive(true);
			PopupUI.instance.ShowOk(Localization.Localize("TITLE7"), null, string.Empty);
		}
		else if("login-blocked" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR30"), gameObject, "LoadTitle");
		}
		else
		{
        	PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
		}
    }
    
    void onFriendListSuccess(string text)
    {
		UserManager.instance.ParseFriendList(text);
		
		label.text = Localization.Localize("TITLE_START");
        MoveToLobby();
    }

	void MoveToLobby()
	{
		StartCoroutine("LoadLevel");
	}
	
	void SendWithdrawCancel()
	{
		string url = "withdrawcancel?userid=" + UserManager.instance.myUser.kakaoUserData.userid;
		WWWUtil.instance.Get(url, gameObject, "onSuccessWithdrawCancel", "LoadTitle");
	}

	void onSuccessWithdrawCancel()
	{
		NMLog.WithdrawCancel();
		// OK reconnects through ClickConnect; this works because onLoginFail already cleared
		// isConnecting.
		PopupUI.instance.ShowOk(Localization.Localize("CONFIG10"), gameObject, "ClickConnect");
	}

	void SendUnregister()
	{
		AndroidManager.instance.KakaoUnregister(false);
	}
	
	void SendLogout()
	{
		AndroidManager.instance.KakaoLogout();
	}
	
	IEnumerator LoadLevel()
	{
		// The one-second delay keeps the TITLE_START text on screen before the scene changes.
		yield return new WaitForSeconds(1.0f);
		
		// Users who have not finished the stage tutorial go straight to stage 0 instead of the
		// lobby.
		if(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.STAGE))
		{
			AndroidManager.instance.ShowActivityIndicator(true);
			Application.LoadLevel("lobby_main");
		}
		else
		{
			SharedData.stageIndex = 0;
			LoadingMain.LoadLevel("sceneBase");
		}
	}
	
	
	void ClickCreate()
	{
		string newName = nicknameInput.text.Trim();
		if(string.IsNullOrEmpty(newName))
			return;
		
		// A negative result picks the message key by its value: -8 gives "TITLE8" and -11 gives
		// "TITLE11".
		int result = CheckValidNickname(newName);
		if(result == 0)
		{
			nickname_ = newName;
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("TITLE10"), newName), gameObject, "SendCreate");
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("TITLE" + -result), null, string.Empty);
		}
	}
	
	void SendCreate()
	{
		nicknamePanel.SetActive(false);
		
		// Cleared so that connect isn't blocked by a flag left set earlier.
		isConnecting = false;

		connect(nickname_);
	}
	
	string nickname_;
	
	// 닉네임 체크
	int CheckValidNickname(string nickname)
	{
		// Returns 0 if the name is valid, -7 for a banned word, -8 for a disallowed character, -9
		// for a wrong length and -11 for a rejected letter.
		if(IsBadName(nickname))
			return -7;

		int length = 0;
		int byteLength = 0;
		char[] cs = nickname.ToCharArray();
		foreach(char c in cs)
		{
			System.Globalization.UnicodeCategory uc = char.GetUnicodeCategory(c);
			
			switch(uc)
			{
			case System.Globalization.UnicodeCategory.UppercaseLetter:
			case System.Globalization.UnicodeCategory.LowercaseLetter:
			case System.Globalization.UnicodeCategory.DecimalDigitNumber:
				// Latin letters and digits count as one character and one byte. Example: "ab12"
				// gives length 4 and byteLength 4.
				length += 1;
				byteLength += 1;
				continue;
				
			case System.Globalization.UnicodeCategory.OtherLetter:
				if(!CheckKoreanCharacter(c))
					return -11;
				
				length += 1;
				// Other letters, such as Hangul syllables, count as two bytes. Seven of them give
				// 14 bytes and pass; eight give 16 and fail the limit of 14.
				byteLength += 2;
				continue;
			}
			
			// Any other category, such as a space, punctuation or a symbol, fails at once.
			return -8;
		}
		
		// Example: "a" gives length 1 and returns -9.
		if(length < MIN_NICKNAME_LENGTH) return -9;//TITLE9 닉네임은 최소 2자 이상이어야 합니다.
		if(byteLength > MAX_NICKNAME_LENGTH) return -9;
		
		return 0; //정상
	}
	
	List<string> banWordList_;
	bool IsBadName(string name)
	{
		// The ban list is loaded once. If the asset is missing, the list stays empty but non-null,
		// so later calls skip loading and find no match.
		if(banWordList_ == null)
		{
			banWordList_ = new List<string>();
			
			TextAsset asset = AssetBundleLoader.Load("text/data/TB_M_BAN_WORD.txt", typeof(TextAsset)) as TextAsset;
			if(null == asset)
				return false;
			
			int type = 0;
			string word = string.Empty;
			JsonReader reader = new JsonReader(asset.text);
			while (reader.Read())
			{
				if(JsonUtil.IsObjectEndToken(reader))
				{
					// Entries are added at each object's end only when their type is 1; word and
					// type carry over from the previous object if a field is absent.
					if(type == 1)
						banWordList_.Add(word);
				}
				else if(JsonUtil.IsPropertyToken(reader))
				{
					if(JsonUtil.IsPropertyName(reader, "word"))
						word = JsonUtil.GetValue(reader);
					else if(JsonUtil.IsPropertyName(reader, "type"))
						type = JsonUtil.GetValueInt(reader);
				}
			}
		}
		
		foreach(string banWord in banWordList_)
		{
			// A banned word anywhere in the name matches, ignoring case.
			if(name.IndexOf(banWord, TitleMain.StringComparison) >= 0)
				return true;
		}
		
		return false;
	}
	
	bool CheckKoreanCharacter(char c)
	{
		// Letters listed in the TITLE12 string are rejected; any other letter of this category is
		// allowed.
		string ksc_17 = Localization.Localize("TITLE12");
		char[] chars = ksc_17.ToCharArray();
		foreach(var myC in chars)
		{
			if(c == myC)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The constant has the same name as its enum type, so the match in IsBadName is qualified
	/// through TitleMain.
	/// </summary>
	const StringComparison StringComparison = System.StringComparison.OrdinalIgnoreCase;
	const int MIN_NICKNAME_LENGTH = 2;
	/// <summary>
	/// 14 bytes means 14 Latin characters or 7 double-byte letters.
	/// </summary>
	const int MAX_NICKNAME_LENGTH = 14; //한글 최대 사이즈 14바이트(7자) 영어 14바이트(14자)


	void ResetBI()
	{
		// The inactive children are included too, so every tween is rewound and paused until
		// PlayBI turns them on.
		var biList = biObj.GetComponentsInChildren<UITweener>(true);
		foreach(var bi in biList)
		{
			bi.Reset();
			bi.enabled = false;
		}
	}


	void PlayBI()
	{
		var biList = biObj.GetComponentsInChildren<UITweener>(true);
		foreach(var bi in biList)
		{
			bi.enabled = true;
		}

		AudioManager.PlaySFX("BI_sound", 0.5f);
	}

	bool VersionLowErrorPopupIsOpenable()
	{
		// With no saved date, the optional update popup may be shown.
		if(PlayerPrefs.HasKey("VersionLowError") == false)
		{
			return true;
		}

		long tick = long.Parse(PlayerPrefs.GetString("VersionLowError"));

		System.DateTime dateTime = new System.DateTime(tick);

		// Returns false only when the saved date is today, comparing year, month and day of the
		// saved DateTime.Today ticks.
		if(System.DateTime.Today.Year == dateTime.Year && System.DateTime.Today.Month == dateTime.Month && System.DateTime.Today.Day == dateTime.Day)
		{
			return false;
		}

		return true;
	}
}
