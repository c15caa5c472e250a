using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;
using Nettention.Proud;

public class ClickStartGame : MonoBehaviour {
	public UICamera friendListCamera;

	public PVPClient pvpClient;

	public UISprite textSprite;

	private int prevCash_;

	// Use this for initialization
	void Start() {
        // The handler matching pvpMode at Start time is the one attached. A later change of
        // pvpMode does not switch it here.
        if( pvpClient != null ) {
            if( UserManager.instance.isPVPNewbie == false ) {
				pvpClient.m_stub.SearchPVPOpponentResult2 += new PVPServerS2C.Stub.SearchPVPOpponentResult2Delegate(ProcessSearchPVPOpponentResult2);
			}
			else {
				pvpClient.m_stub.SearchLowRankPVPOpponentResult += new PVPServerS2C.Stub.SearchLowRankPVPOpponentResultDelegate(ProcessSearchLowRankPVPOpponentResult);
			}
        }
	}

	/// <summary>
	/// The button sprite is refreshed on every enable, so it follows the event-stage state each
	/// time the lobby reappears.
	/// </summary>
	void OnEnable () {
		if( textSprite == null )
			return;

		if( SharedData.IsEventStage() == false )
			CommonUtil.SetSprite(textSprite, "7", 1f);
		else {
			CommonUtil.SetSprite(textSprite, "7_event", 1f);
		}
	}

	void OnClick() {
        if( SharedData.IsEventStage() ) {
            // Event stages skip the life check. Only character space, then equipment space, gate
            // the start.
            if (UserManager.instance.myUser.character_list.Count >= CommonUtil.MaxCharacterCount) {
                PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR15"), gameObject, "CheckInventoryCount");
            } else if (UserManager.instance.GetEquipmentCount() >= CommonUtil.MaxEquipmentCount) {
                EquipmentSell.instance.ShowReady(Localization.Localize("ERROR35"), gameObject, "StartGame");
            } else {
                StartGame();
            }
        }
        else if( SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell ) {
			// Only an exact zero count of lives sends the player toward the key shop.
			if( UserManager.instance.myUser.life == 0 ) {
				PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR3"), gameObject, "MoveToKeyShop");
			}
            else if( UserManager.instance.myUser.character_list.Count >= CommonUtil.MaxCharacterCount ) {
                PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR15"), gameObject, "CheckInventoryCount");
            }
            else if( UserManager.instance.GetEquipmentCount() >= CommonUtil.MaxEquipmentCount ) {
                EquipmentSell.instance.ShowReady(Localization.Localize("ERROR35"), gameObject, "StartGame");
            }
            else {
                StartGame();
            }
		}
		else if( SharedData.GetGameMode() == GameMode.Survivor ) {
			if( UserManager.instance.myUser.survivor_life > 0 ) {
				StartGame();
			}
			else {
				// Confirming this popup calls StartGame, which checks cash again before anything
				// is sent.
				PopupUI.instance.ShowOkCancel(Localization.Localize("LOBBY4"), gameObject, "StartGame");
			}
		}
		else if( SharedData.GetGameMode() == GameMode.PvP ) {
			if( UserManager.instance.isPVPNewbie == false ) {
                // PvP needs both slot 2 and slot 3 filled. A csn of 0 or less counts as empty,
                // whatever the life count.
                if( UserManager.instance.myUser.slot2csn <= 0 || UserManager.instance.myUser.slot3csn <= 0 ) {
                    PopupUI.instance.ShowOk(Localization.Localize("LOBBY20"));
                }
                else if( UserManager.instance.myUser.pvp_life > 0 ) {
					StartGame();
				}
				else {
					PopupUI.instance.ShowOkCancel(Localization.Localize("LOBBY19"), gameObject, "StartGame");
				}
			}
			else {
                if (UserManager.instance.myUser.slot2csn <= 0 || UserManager.instance.myUser.slot3csn <= 0) {
                    PopupUI.instance.ShowOk(Localization.Localize("LOBBY20"));
                }
                else if (UserManager.instance.myUser.newbiepvp_life > 0) {
					StartGame();
				}
				else {
					PopupUI.instance.ShowOkCancel(Localization.Localize("LOBBY19"), gameObject, "StartGame");
				}
			}
		}
		else if( SharedData.GetGameMode() == GameMode.Boss ) {
			if( UserManager.instance.myUser.boss_life > 0 ) {
				StartGame();
			}
			else {
				PopupUI.instance.ShowOk(Localization.Localize("ERROR33"));
			}
		}
	}

    /// <summary>
    /// This is reached after the player confirms the full-character popup. Equipment space is still
    /// checked before the start.
    /// </summary>
    void CheckInventoryCount() {
        if (UserManager.instance.GetEquipmentCount() >= CommonUtil.MaxEquipmentCount) {
            EquipmentSell.instance.ShowReady(Localization.Localize("ERROR35"), gameObject, "StartGame");
        }
        else {
            StartGame();
        }
    }

	void StartGame() {
		// With zero survivor lives the start is still sent if there is any cash. Only zero lives
		// together with zero cash redirects to the cash shop.
		if( SharedData.GetGameMode() == GameMode.Survivor ) {
			if( UserManager.instance.myUser.survivor_life == 0 ) {
				if( UserManager.instance.myUser.cash == 0 ) {
					PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
					return;
				}
			}

			SendStartGame();
		}
		else if( SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell ) {
			// Once the one-shot tutorial is finished, Normal and Hell do not send a start here.
			// The friend list camera is opened instead.
			if( !UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ONESHOT) ) {
				friendListCamera.gameObject.SetActive(true);
			}
			else {
				// On the first run, the tutorial is marked finished and the game starts right
				// away, without going through the friend list.
				UserManager.instance.SetTutorial(TUTORIAL_STEP.ONESHOT, gameObject, "onSuccessOnehotTutorial");
				SendStartGame();
			}
		}
		else if( SharedData.GetGameMode() == GameMode.PvP ) {
			if( UserManager.instance.isPVPNewbie == false ) {
				if( UserManager.instance.myUser.pvp_life == 0 ) {
					if( UserManager.instance.myUser.cash == 0 ) {
						PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
						return;
					}
				}

				SendStartGame();
			}
            else {
				if( UserManager.instance.myUser.newbiepvp_life == 0 ) {
					if( UserManager.instance.myUser.cash == 0 ) {
						PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
						return;
					}
				}

				SendStartGame();
			}
		}
		else if( SharedData.GetGameMode() == GameMode.Boss ) {
			if( UserManager.instance.myUser.boss_life == 0 ) {
				if( UserManager.instance.myUser.cash == 0 ) {
					PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
					return;
				}
			}
			SendStartGame();
		}
	}

	void SendStartGame() {
        // The cash is captured before any start request goes out, because the success handlers
        // overwrite local cash from the server response. NMLog.GameStart then logs the amount held
        // before the start.
        prevCash_ = UserManager.instance.myUser.cash;
		AudioManager.PlaySFX("start", 0f);
		ProgressUI.instance.Show();
		// PvP does not start the coroutine here. It sends the party to the match server, and the
		// opponent-result handler starts StartGameRoutine once an opponent arrives.
		if( SharedData.GetGameMode() == GameMode.PvP ) {
			SendMyPartyInfo();
		}
		else {
			StartCoroutine("StartGameRoutine");
		}
	}

	void SendMyPartyInfo() {
		// Without a Login state there is no match to send to. The progress UI shown in
		// SendStartGame is hidden again here.
		if( pvpClient.GetConnectionStatus() != PVPClient.State.Login ) {
			ProgressUI.instance.Hide();
			PopupUI.instance.ShowOk(Localization.Localize("ERROR21"));
		}
		else {
            CharacterData deck1 = UserManager.instance.GetSlotCharacterData(1);
            CharacterData deck2 = UserManager.instance.GetSlotCharacterData(2);
            CharacterData deck3 = UserManager.instance.GetSlotCharacterData(3);
            string profileUrl_ = string.Empty;
            // A null profile url is sent as an empty string.
            if( UserManager.instance.myUser.kakaoUserData.profile_image_url != null ) {
                profileUrl_ = UserManager.instance.myUser.kakaoUserData.profile_image_url;
            }

            // Normal PvP sends the regular rating and ELO. Low-rank PvP sends the newbie rating
            // and ELO with the same party layout.
            if (UserManager.instance.isPVPNewbie == false) {
                pvpClient.SendSendMyPartyInfo3(profileUrl_, SharedData.myRating, SharedData.myELO,
                    deck1.character, (short)deck1.level, (short)deck1.enchant, (byte)deck1.strategyType,
                    deck2.character, (short)deck2.level, (short)deck2.enchant, (byte)deck2.strategyType,
                    deck3.character, (short)deck3.level, (short)deck3.enchant, (byte)deck3.strategyType,
                    deck1.weaponId, deck1.armorId,
                    deck2.weaponId, deck2.armorId,
                    deck3.weaponId, deck3.armorId);
            }
            else {
                pvpClient.SendSendMyPartyInfoLowRank(profileUrl_, SharedData.myNewbieRating, SharedData.myNewbieELO,
                    deck1.character, (short)deck1.level, (short)deck1.enchant, (byte)deck1.strategyType,
                    deck2.character, (short)deck2.level, (short)deck2.enchant, (byte)deck2.strategyType,
                    deck3.character, (short)deck3.level, (short)deck3.enchant, (byte)deck3.strategyType,
                    deck1.weaponId, deck1.armorId,
                    deck2.weaponId, deck2.armorId,
                    deck3.weaponId, deck3.armorId);
            }
		}
	}

	IEnumerator StartGameRoutine() {
		// The start request goes out one second after the start sound and progress UI.
		yield return new WaitForSeconds(1.0f);

		StringBuilder builder = new StringBuilder(100);
		if( SharedData.GetGameMode() == GameMode.PvP ) {
			// Taken off before it is added, so a start after a failed one still gets one call per result.
			if( UserManager.instance.isPVPNewbie == false ) {
				pvpClient.m_stub.SearchPVPOpponentResult2 -= new PVPServerS2C.Stub.SearchPVPOpponentResult2Delegate(ProcessSearchPVPOpponentResult2);
				pvpClient.m_stub.SearchPVPOpponentResult2 += new PVPServerS2C.Stub.SearchPVPOpponentResult2Delegate(ProcessSearchPVPOpponentResult2);
			}
			else {
				pvpClient.m_stub.SearchLowRankPVPOpponentResult -= new PVPServerS2C.Stub.SearchLowRankPVPOpponentResultDelegate(ProcessSearchLowRankPVPOpponentResult);
				pvpClient.m_stub.SearchLowRankPVPOpponentResult += new PVPServerS2C.Stub.SearchLowRankPVPOpponentResultDelegate(ProcessSearchLowRankPVPOpponentResult);
			}

            if (UserManager.instance.isPVPNewbie == false) {
                builder.Append("pvpstart?sid=").Append(UserManager.instance.myUser.sid);
            }
            else {
                // Outside the newbie period, low-rank PvP ends here with the PvP error popup, and
                // no start request is sent.
                if( UserManager.instance.CheckNewbiePeriod() == false ) {
                    PopupUI.instance.ShowPvpError(null, "MoveToPvp");
                    yield break;
                }
                else {
                    builder.Append("pvpnewbiestart?sid=").Append(UserManager.instance.myUser.sid);
                }
            }

            // remote_userinfo.usn is the opponent stored by the search-result handler. That
            // handler always runs before this coroutine in PvP.
            builder.Append("&fusn=").Append(UserManager.instance.remote_userinfo.usn);
		}
		else if( SharedData.GetGameMode() == GameMode.Boss ) {
            builder.Append("bossstart?sid=").Append(UserManager.instance.myUser.sid);
		}
		else {
			// Example for stage 3 with friend 42 and item 2:
			// "startgame?sid=<sid>&stage=3&fusn=42&itemid=2".
			builder.Append("startgame?sid=").Append(UserManager.instance.myUser.sid);
			builder.Append("&stage=").Append(SharedData.stageIndex);
			if( SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell ) {
				// A friendUsn of -1 means no friend was picked, so fusn is not sent. onSuccess
				// uses the same test before it touches the friend's pickup timer.
				if( SharedData.friendUsn != -1 ) {
					builder.Append("&fusn=").Append(SharedData.friendUsn);
				}
			}
		}

		// Item types 1 to 6 inclusive are checked. Each selected item adds its own repeated
		// parameter, so items 2 and 5 give "&itemid=2&itemid=5".
		for( int i = 1 ; i < 7 ; i++ ) {
			if( SharedData.CheckItemInfo((ONESHOT_ITEM_TYPE)i) ) {
				builder.Append("&itemid=").Append(i);
			}
		}

		int random_id;
		if( SharedData.GetGameMode() == GameMode.PvP ) {
			random_id = UserManager.instance.myUser.pvprandomitemid;
		}
		else if( SharedData.GetGameMode() == GameMode.Boss ) {
			random_id = UserManager.instance.myUser.bossrandomitemid;
		}
		else {
			random_id = UserManager.instance.myUser.randomitemid;
		}

        // A random item id of 0 leaves the parameter out of the request.
        if (random_id != 0) {
            builder.Append("&randomitemid=").Append(random_id);
        }

		if( SharedData.GetGameMode() == GameMode.PvP ) {
			if( UserManager.instance.isPVPNewbie == false ) {
				WWWUtil.instance.Get(builder.ToString(), gameObject, "onPVPSuccess", "onFail");
			}
			else {
				WWWUtil.instance.Get(builder.ToString(), gameObject, "onPVPNewbieSuccess", "onFail");
			}
		}
		else if( SharedData.GetGameMode() == GameMode.Boss ) {
			WWWUtil.instance.Get(builder.ToString(), gameObject, "onBossStartSuccess", "onBossStartFailed");
		}
		else {
			WWWUtil.instance.Get(builder.ToString(), gameObject, "onSuccess", "onFail");
		}
	}

	void onSuccess(string result) {
		long now = 0;
		long lifeCharge = 0;
		long pickCharge = 0;
        long survivalTimer = 0;

		JsonReader reader = new JsonReader(result);
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName(reader, "gamekey") ) {
				SharedData.gameKey = JsonUtil.GetValue(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "life") ) {
				UserManager.instance.myUser.life = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "cash") ) {
				UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "coin") ) {
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "friendship_pnt") ) {
				UserManager.instance.myUser.friendship = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "now") ) {
				now = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "lifecharge") ) {
				lifeCharge = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "pickup_reset_dt") ) {
				pickCharge = JsonUtil.GetValueLong(reader);
			}
            else if (JsonUtil.IsPropertyName(reader, "survival_life")) {
                UserManager.instance.myUser.survivor_life = JsonUtil.GetValueInt(reader);
            }
            else if( JsonUtil.IsPropertyName(reader, "survival_charge_dt") ) {
                survivalTimer = JsonUtil.GetValueLong(reader);
            }
			else if( JsonUtil.IsPropertyName(reader, "event_coin") ) {
				SharedData.event_coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "event_exp") ) {
				SharedData.event_exp = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "mission_list") ) {
                MissionManager.UpdateMissionList(reader, true, false);
			}
		}

		// Timers are set after the loop because "now" and the charge times can arrive in any
		// order. A field missing from the response leaves its local at 0.
		TimerManager.instance.SetupLifeChargeTimer(now, lifeCharge);
        TimerManager.instance.survivorChargeData.Setup(now, survivalTimer);
		// The pickup timer belongs to the friend who joined this start, so it is set only when a
		// friend was picked.
		if( SharedData.friendUsn != -1 ) {
			UserData userData = UserManager.instance.GetFriend(SharedData.friendUsn);
			userData.pickup_timer.Setup(now, pickCharge);
		}
		SharedData.exp_boosted = !TimerManager.instance.expBoosterData.CheckRemainTime();

		if( SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell ) {
            UserManager.instance.gamestart_count_normal++;
		}
		else if( SharedData.GetGameMode() == GameMode.Survivor ) {
            UserManager.instance.gamestart_count_survivor++;
		}

		// The scene load is requested before the start is logged, and the log uses the cash
		// captured before the request.
		LoadingMain.LoadLevel("sceneBase");

        NMLog.GameStart(prevCash_);
	}

	/// <summary>
	/// The opponent's three characters take csn 1, 2 and 3, the same numbers as their slot_number,
	/// and enemy slots 0 to 2 are set to those csn values.
	/// </summary>
	bool ProcessSearchPVPOpponentResult(HostID remote, RmiContext rmiContext, int result, int usn, string profile_url, string nick,
		int random_seed1, int random_seed2, int random_seed3,
		int s1_charid, short s1_level, short s1_enchant, byte s1_stratery,
		int s2_charid, short s2_level, short s2_enchant, byte s2_stratery,
		int s3_charid, short s3_level, short s3_enchant, byte s3_stratery) {
		// 상대방 정보를 여기에 저장한다.
		UserManager.instance.remote_userinfo.character_list.Clear();
		UserManager.instance.remote_userinfo.nick = nick;
		UserManager.instance.remote_userinfo.kakaoUserData.profile_image_url = profile_url;
		UserManager.instance.remote_userinfo.usn = usn;

		CharacterData character = new CharacterData();
		character.slot_number = 1;
		UserManager.instance.remote_userinfo.csn = 1;
		character.character = s1_charid;
		character.level = s1_level;
		character.strategyType = (StrategyType)(s1_stratery);
		bool result1 = SharedData.enemySlot[0].SetValue(1);
		UserManager.instance.remote_userinfo.character_list.Add(character);

		CharacterData character2 = new CharacterData();
		character2.slot_number = 2;
		UserManager.instance.remote_userinfo.slot2csn = 2;
		character2.character = s2_charid;
		character2.level = s2_level;
		character2.strategyType = (StrategyType)(s2_stratery);
		bool result2 = SharedData.enemySlot[1].SetValue(2);
		UserManager.instance.remote_userinfo.character_list.Add(character2);

		CharacterData character3 = new CharacterData();
		character3.slot_number = 3;
		UserManager.instance.remote_userinfo.slot3csn = 3;
		character3.character = s3_charid;
		character3.level = s3_level;
		character3.strategyType = (StrategyType)(s3_stratery);
		bool result3 = SharedData.enemySlot[2].SetValue(3);
		UserManager.instance.remote_userinfo.character_list.Add(character3);

		// In PvP this coroutine is what sends the game-server start request. It runs only after
		// the opponent's team has been stored.
		StartCoroutine("StartGameRoutine");

		return true;
	}

	/// <summary>
	/// This result carries each character's enchant level and two equipped items, on top of what
	/// ProcessSearchPVPOpponentResult stores.
	/// </summary>
	bool ProcessSearchPVPOpponentResult2(HostID remote, RmiContext rmiContext, int result, int usn, string profile_url, string nick,
		int random_seed1, int random_seed2, int random_seed3,
		int s1_charid, short s1_level, short s1_enchant, byte s1_stratery,
		int s2_charid, short s2_level, short s2_enchant, byte s2_stratery,
		int s3_charid, short s3_level, short s3_enchant, byte s3_stratery,
		int s1_item1, int s1_item2,
		int s2_item1, int s2_item2,
		int s3_item1, int s3_item2) {
		// 상대방 정보를 여기에 저장한다.
		UserManager.instance.remote_userinfo.character_list.Clear();
		UserManager.instance.remote_userinfo.nick = nick;
		UserManager.instance.remote_userinfo.kakaoUserData.profile_image_url = profile_url;
		UserManager.instance.remote_userinfo.usn = usn;

		CharacterData character = new CharacterData();
		character.slot_number = 1;
		UserManager.instance.remote_userinfo.csn = 1;
		character.character = s1_charid;
		character.level = s1_level;
		character.enchant = s1_enchant;
		character.strategyType = (StrategyType)(s1_stratery);
		character.weaponId = s1_item1;
		character.armorId = s1_item2;
		bool result1 = SharedData.enemySlot[0].SetValue(1);
		UserManager.instance.remote_userinfo.character_list.Add(character);

		CharacterData character2 = new CharacterData();
		character2.slot_number = 2;
		UserManager.instance.remote_userinfo.slot2csn = 2;
		character2.character = s2_charid;
		character2.level = s2_level;
		character2.enchant = s2_enchant;
		character2.strategyType = (StrategyType)(s2_stratery);
		character2.weaponId = s2_item1;
		character2.armorId = s2_item2;
		bool result2 = SharedData.enemySlot[1].SetValue(2);
		UserManager.instance.remote_userinfo.character_list.Add(character2);

		CharacterData character3 = new CharacterData();
		character3.slot_number = 3;
		UserManager.instance.remote_userinfo.slot3csn = 3;
		character3.character = s3_charid;
		character3.level = s3_level;
		character3.enchant = s3_enchant;
		character3.strategyType = (StrategyType)(s3_stratery);
		character3.weaponId = s3_item1;
		character3.armorId = s3_item2;
		bool result3 = SharedData.enemySlot[2].SetValue(3);
		UserManager.instance.remote_userinfo.character_list.Add(character3);

		// Both buffs are computed only after all three characters are built. Only the returned
		// buffs are stored, and the out values are left unused.
		int attackType = 0;
		int type1;
		PARTY_BUFF pb1 = CommonUtil.CheckPartyBuff1(character, character2, character3, out attackType, out type1);
		UserManager.instance.remote_userinfo.partyBuff1 = pb1;

		AttackType type2;
		PARTY_BUFF pb2 = CommonUtil.CheckPartyBuff2(character, character2, character3, out type2, out type1);
		UserManager.instance.remote_userinfo.partyBuff2 = pb2;

		// Starting the coroutine only after the party buffs are stored means the opponent's data
		// is complete before the start request and the scene load.
		StartCoroutine("StartGameRoutine");

		return true;
	}

	bool ProcessSearchLowRankPVPOpponentResult(HostID remote, RmiContext rmiContext, int result, int usn, string profile_url, string nick,
		int random_seed1, int random_seed2, int random_seed3,
		int s1_charid, short s1_level, short s1_enchant, byte s1_stratery,
		int s2_charid, short s2_level, short s2_enchant, byte s2_stratery,
		int s3_charid, short s3_level, short s3_enchant, byte s3_stratery,
		int s1_item1, int s1_item2,
		int s2_item1, int s2_item2,
		int s3_item1, int s3_item2) {
		// 상대방 정보를 여기에 저장한다.
		UserManager.instance.remote_userinfo.character_list.Clear();
		UserManager.instance.remote_userinfo.nick = nick;
		UserManager.instance.remote_userinfo.kakaoUserData.profile_image_url = profile_url;
		UserManager.instance.remote_userinfo.usn = usn;

		CharacterData character = new CharacterData();
		character.slot_number = 1;
		UserManager.instance.remote_userinfo.csn = 1;
		character.character = s1_charid;
		character.level = s1_level;
		character.enchant = s1_enchant;
		character.strategyType = (StrategyType)(s1_stratery);
		character.weaponId = s1_item1;
		character.armorId = s1_item2;
		bool result1 = SharedData.enemySlot[0].SetValue(1);
		UserManager.instance.remote_userinfo.character_list.Add(character);

		CharacterData character2 = new CharacterData();
		character2.slot_number = 2;
		UserManager.instance.remote_userinfo.slot2csn = 2;
		character2.character = s2_charid;
		character2.level = s2_level;
		character2.enchant = s2_enchant;
		character2.strategyType = (StrategyType)(s2_stratery);
		character2.weaponId = s2_item1;
		character2.armorId = s2_item2;
		bool result2 = SharedData.enemySlot[1].SetValue(2);
		UserManager.instance.remote_userinfo.character_list.Add(character2);

		CharacterData character3 = new CharacterData();
		character3.slot_number = 3;
		UserManager.instance.remote_userinfo.slot3csn = 3;
		character3.character = s3_charid;
		character3.level = s3_level;
		character3.enchant = s3_enchant;
		character3.strategyType = (StrategyType)(s3_stratery);
		character3.weaponId = s3_item1;
		character3.armorId = s3_item2;
		bool result3 = SharedData.enemySlot[2].SetValue(3);
		UserManager.instance.remote_userinfo.character_list.Add(character3);

		int attackType = 0;
		int type1;
		PARTY_BUFF pb1 = CommonUtil.CheckPartyBuff1(character, character2, character3, out attackType, out type1);
		UserManager.instance.remote_userinfo.partyBuff1 = pb1;

		AttackType type2;
		PARTY_BUFF pb2 = CommonUtil.CheckPartyBuff2(character, character2, character3, out type2, out type1);
		UserManager.instance.remote_userinfo.partyBuff2 = pb2;

		// Low-rank start follows the same order: store the opponent, compute buffs, then request
		// the start.
		StartCoroutine("StartGameRoutine");

		return true;
	}

	void onPVPSuccess(string result) {
		long now = 0;
		long pickCharge = 0;

		JsonReader reader = new JsonReader(result);
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName(reader, "gamekey") ) {
				SharedData.gameKey = JsonUtil.GetValue(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "cash") ) {
				UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "coin") ) {
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "pvp_life") ) {
				UserManager.instance.myUser.pvp_life = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "now") ) {
				now = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "pvp_charge_dt") ) {
				pickCharge = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "mission_list") ) {
                MissionManager.UpdateMissionList(reader, true, false);
			}
		}
		// The match-server connection is closed only after the game server accepts the start. On
		// failure it stays open.
		pvpClient.DisConnect();

        // pvp_charge_dt goes into the PvP charge timer, even though the local is named pickCharge.
        TimerManager.instance.pvpChargeData.Setup(now, pickCharge);

		LoadingMain.LoadLevel("sceneBase_pvp");

		// Normal and low-rank PvP keep separate start counters.
		UserManager.instance.gamestart_count_pvp++;

        NMLog.GameStart(prevCash_);
	}

	void onPVPNewbieSuccess(string result) {
		long now = 0;
		long pickCharge = 0;

		JsonReader reader = new JsonReader(result);
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName(reader, "gamekey") ) {
				SharedData.gameKey = JsonUtil.GetValue(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "cash") ) {
				UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "coin") ) {
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "pvp_newbie_life") ) {
				UserManager.instance.myUser.newbiepvp_life = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "now") ) {
				now = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "pvp_newbie_charge_dt") ) {
				pickCharge = JsonUtil.GetValueLong(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "mission_list") ) {
				MissionManager.UpdateMissionList(reader, true, false);
			}
		}
		// Low-rank success mirrors normal PvP but reads the newbie life and newbie charge fields.
		pvpClient.DisConnect();

		TimerManager.instance.newbiepvpChargeData.Setup(now, pickCharge);

		LoadingMain.LoadLevel("sceneBase_pvp");

        UserManager.instance.gamestart_count_pvp_newbie++;

        NMLog.GameStart(prevCash_);
	}

	/// <summary>
	/// Known error codes show a plain popup and leave the player in the lobby. Any other code shows
	/// ERROR4 with the code inserted and loads the title on OK.
	/// </summary>
	void onFail(string error) {
		if( "startgame-no-life".Equals(error) ) {
			PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR3"), gameObject, "MoveToKeyShop");
		}
		else if( "startgame-pickup-cooltime".Equals(error) ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR7"));
		}
		else if( "too-many-game-start-request".Equals(error) ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR21"));
		}
		else if( "startgame-play-limit".Equals(error) ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"));
		}
		else {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
		}
	}

	void onBossStartSuccess(string result) {
		JsonReader reader = new JsonReader(result);
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName(reader, "gamekey") ) {
				SharedData.gameKey = JsonUtil.GetValue(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "now") ) {
				// The value after "now" is read on the next pass and matches no key, so it is
				// skipped.
				continue;
			}
			else if( JsonUtil.IsPropertyName(reader, "coin") ) {
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "mission_list") ) {
				MissionManager.UpdateMissionList(reader, true, false);
			}
			else if( JsonUtil.IsPropertyName(reader, "boss_life") ) {
				UserManager.instance.myUser.boss_life = JsonUtil.GetValueInt(reader);
			}
		}

		LoadingMain.LoadLevel("sceneBase");
        NMLog.GameStart(prevCash_);
	}

	/// <summary>
	/// The three known boss errors all show the same ERROR33 message. Any other code returns to the
	/// title.
	/// </summary>
	void onBossStartFailed(string error) {
		if( error == "startgame-play-limit" ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"));
		}
		else if( error == "startgame-no-exist-item" ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"));
		}
		else if( error == "startgame-not-enough-money" ) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"));
		}
		else {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
		}
	}

	/// <summary>
	/// The tutorial response only refreshes coin and raises a UI update event. The game start
	/// itself was already sent.
	/// </summary>
	void onSuccessOnehotTutorial(string text) {
		JsonReader reader = new JsonReader(text);
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName(reader, "coin") ) {
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);

				SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
			}
		}
	}
}
