/*
 * Handles the pause panel's buttons by btnIndex: 1 resumes, 2 and 3 confirm replay or exit through
 * a popup, and 4 opens settings. A confirmed choice sets how the lobby is entered; in Normal and
 * Hell modes it then reports a failed game to the server and, on the reply, stores life, coin,
 * characters, items and missions before going on, while Survivor and Boss go on directly. Both
 * paths then request the local user and the friend list, and the friend-list reply exits the game.
 */
using UnityEngine;
using LitJson;

public class ClickPausePanelButton : MonoBehaviour {

	/// <summary>
	/// Set per button in the scene; any value other than 1 to 4 makes a click do nothing.
	/// </summary>
	public int btnIndex;

	// Use this for initialization
	void Awake() {

	}

	void OnClick() {
		switch (btnIndex) {
			// 계속 하기
			case 1:
                LevelUIManager.instance.PauseGame(false);
				break;
			// 다시 하기
			case 2:
				if(SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
					// The popup is given this object and the method name ClickReplay to call back;
					// Normal and Hell use the GAME1 text, other modes GAME2.
					PopupUI.instance.ShowOkCancel(Localization.Localize("GAME1"), gameObject, "ClickReplay", string.Empty);
				} else {
					PopupUI.instance.ShowOkCancel(Localization.Localize("GAME2"), gameObject, "ClickReplay", string.Empty);
				}
				break;
			// 그만 하기
			case 3:
				// Same popup as case 2, but its callback is ClickExit.
				if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
					PopupUI.instance.ShowOkCancel(Localization.Localize("GAME1"), gameObject, "ClickExit", string.Empty);
				} else {
					PopupUI.instance.ShowOkCancel(Localization.Localize("GAME2"), gameObject, "ClickExit", string.Empty);
				}
				break;
			// 설정
			case 4:
				ConfigUI.instance.Show();
				break;
		}
	}

	void ClickReplay() {
		// Replay clears the lobby entry behavior, while ClickExit sets it to a value matching the
		// current mode.
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;

		if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
            SendGameOver();
		} else if (SharedData.GetGameMode() == GameMode.Survivor) {
			// Survivor and Boss send no failure report and go straight to the friend-list step.
			SendFriendList();
		} else if (SharedData.GetGameMode() == GameMode.Boss) {
			SendFriendList();
		}
	}

	void ClickExit() {
		if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
			SendGameOver();
		} else if (SharedData.GetGameMode() == GameMode.Survivor) {
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
            SendFriendList();
		} else if (SharedData.GetGameMode() == GameMode.Boss) {
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Boss;
            SendFriendList();
		}
	}

    void SendGameOver() {
        // Marks the run as not cleared before the report is sent.
        LevelScoreData.instance.isCleared = false;
        string url = "gameoverfailed?sid=" + UserManager.instance.myUser.sid;
        url += "&gamekey=" + SharedData.gameKey;
        url += "&coin=" + LevelScoreData.instance.coin;
        url += "&exp=" + SharedData.stageExp;
		url += "&chestopencnt=" + LevelScoreData.instance.chestOpenCount;
		url += "&tagcnt=" + LevelScoreData.instance.tagCount;
		url += "&autoplay=" + (LevelScoreData.instance.autoPlayUsed ? "1" : "0");
        // The query carries session id, game key, coin, stage exp, chests opened, tag count and
        // autoplay as 1 or 0; onSuccessGameover gets the reply and LoadTitle is named for failure.
        WWWUtil.instance.Get(url, gameObject, "onSuccessGameover", "LoadTitle");
    }

    /// <summary>
    /// Walks the reply token by token; each known property name pulls its value, and the nested
    /// character and item data are read by inner loops that keep consuming the same reader.
    /// </summary>
    void onSuccessGameover(string text) {
		// now and lifecharge stay 0 when absent and are used together only after the loop.
		long utcTime = 0;
		long lifecharge = 0;
		int getItemId = 0;
		int resultCoin = 0;
		CharacterData data = null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "life"))
			{
				UserManager.instance.myUser.life = JsonUtil.GetValueInt(reader);
            }
			else if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "addcoin"))
			{
				// Used only for the game-end log below.
				resultCoin =  JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "now"))
			{
				utcTime = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "lifecharge"))
			{
				lifecharge = JsonUtil.GetValueLong(reader);
            }
			else if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt"))
			{
				UserManager.instance.myUser.unread_msg = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "updatecharacter")) //업데이트 할 캐릭터 정보
			{
				// Read as an array of objects: each ObjectEnd applies the csn and exp read so far,
				// and ArrayEnd ends the list; a key missing from an object keeps the previous
				// object's value.
				int csn = 0;
				int exp = 0;
				while (reader.Read()) {
					if ("ArrayEnd" == reader.Token.ToString())
						break;

					if ("ObjectEnd" == reader.Token.ToString()) {
						UserManager.instance.UpdateCharacterData(csn, exp);
                    } else if ("PropertyName" == reader.Token.ToString()) {
						if(JsonUtil.IsPropertyName(reader, "csn")) {
							csn = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "exp")) {
							exp = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "addcharacter")) //새로 획득한 캐릭터
			{
				// Either null or one object; the first ObjectEnd sets the new-history flag if
				// requested, adds the character and stops reading.
				bool isNewCharacterHistory = false;

				while (reader.Read()) {
                    if ("null" == reader.Token.ToString().ToLower())
						break;

					if ("ObjectStart" == reader.Token.ToString()) {
						data = new CharacterData();
					} else if ("ObjectEnd" == reader.Token.ToString()) {
						if(isNewCharacterHistory) {
							A.CharacterTable.SetNewHistory(data.character, true);
						}
						UserManager.instance.AddCharacter(data);
						break;
					} else if ("PropertyName" == reader.Token.ToString()) {
						if(JsonUtil.IsPropertyName(reader, "csn")) {
							data.csn = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "ctype")) {
							data.character = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "exp")) {
							data.exp = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "new_char_hist")) {
							isNewCharacterHistory = JsonUtil.GetValueBoolean(reader);
						}
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "item"))
			{
				// Either null or one object; on its ObjectEnd the item is added with the isn and
				// item_id read so far.
				long isn = 0;
				while (reader.Read()) {
                    if ("null" == reader.Token.ToString().ToLower())
						break;
					if ("ObjectEnd" == reader.Token.ToString()) {
						UserManager.instance.AddItem(isn, getItemId);
						break;
					} else if ("PropertyName" == reader.Token.ToString()) {
						if(JsonUtil.IsPropertyName(reader, "isn")) {
							isn = JsonUtil.GetValueLong(reader);
						} else if(JsonUtil.IsPropertyName(reader, "item_id")) {
							getItemId = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "mission_list"))
			{
				// The reader is handed over so the mission list is consumed there.
				MissionManager.UpdateMissionList(reader, true, true);
			}
			else if (JsonUtil.IsPropertyName(reader, "maxlv_list"))
			{
				A.CharacterTable.SetMaxLvOpenList(reader);
			}
		}

        // Runs after the loop so both values are in place whatever their order in the reply.
        TimerManager.instance.SetupLifeChargeTimer(utcTime, lifecharge);
		
		// Normal and Hell reach the friend-list step only here, after the reply is stored.
		SendFriendList();

        // Logs the coin gained, taken from addcoin.
        NMLog.GameEnd(resultCoin, 1, 0, 0);
    }

    void SendFriendList() {
        // Progress is shown while the local user and friend requests run; the on... methods below
        // are the callbacks these requests reach by name.
        ProgressUI.instance.Show();
        AndroidManager.instance.KakaoLocalUser(false, gameObject);
    }

    void onLocalUserComplete(string result) {
        UserManager.instance.ParseLocalUser(new JsonReader(result), false);
    }

    void onLocalUserError(string result) {
        // A local user error still requests the server friend list so the exit can continue.
        UserManager.instance.RequestGetFriendsList(gameObject, "onSuccessFriendList", true);
    }

    void onFriendsComplete(string result) {
        // Friends are parsed before the server friend list is requested; onFriendsError requests
        // it too, so both friend outcomes lead to onSuccessFriendList.
        UserManager.instance.ParseFriends(result);
        UserManager.instance.RequestGetFriendsList(gameObject, "onSuccessFriendList", true);
    }

    void onFriendsError(string result)
    {
        UserManager.instance.RequestGetFriendsList(gameObject, "onSuccessFriendList", true);
    }

    void onSuccessFriendList(string text) {
        UserManager.instance.ParseFriendList(text);
        // Last step of both replay and exit: the friend list is stored, then the game is left.
        LevelManager.instance.ExitGame();
    }
}
