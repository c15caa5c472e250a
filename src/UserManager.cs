using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The signed-in user and what belongs to the account: friends (game and Kakao), the Kakao contacts to invite,
/// owned characters and items, tutorial steps, the block list, and the current PvP opponent.
/// Created on first use and never destroyed, so the data survives scene loads.
/// </summary>
public partial class UserManager
{
	private static UserManager instance_;

	public static UserManager instance
	{
		get
		{
			if (instance_ == null)
				instance_ = new UserManager();
			return instance_;
		}
	}

	public UserData myUser = new UserData();
	public UserData remote_userinfo = new UserData();	// the current PvP opponent
	public bool isPVPNewbie;
	public LobbyBg TimedInfo;
	public List<KakaoUserData> oz = new List<KakaoUserData>();	// Kakao contacts who do not play: the invite list
	public List<InventoryData> inventory = new List<InventoryData>();

	public int gamestart_count_normal;
	public int gamestart_count_survivor;
	public int gamestart_count_pvp;
	public int gamestart_count_pvp_newbie;

	// Review-prompt counters: at 3 the lobby shows the review popup once and moves the counter to 4.
	public int GachaFreeCount;
	public int GachaEventCount;
	public int VisitCount;

	private List<UserData> friends_ = new List<UserData>();
	// A step is done once set; it is finished once set with a reply handler (the tutorial's last part).
	private List<TUTORIAL_STEP> tutorialDone_ = new List<TUTORIAL_STEP>();
	private List<TUTORIAL_STEP> tutorialFinished_ = new List<TUTORIAL_STEP>();
	private List<long> blockList_ = new List<long>();
	private bool newFriend_;
	private int appReview_;
	private long newbieEnd_;
	private long serverNow_;
	private float serverNowAt_;

	public CharacterData mySelectPlayer
	{
		get { return GetSlotCharacterData(1); }
	}

	/// <summary>
	/// Before each login. The user object stays, with its guest choice and its Kakao account.
	/// </summary>
	public void Clear()
	{
		myUser.sid = null;
		myUser.character_list.Clear();
		friends_.Clear();
		oz.Clear();
		inventory.Clear();
		tutorialDone_.Clear();
		tutorialFinished_.Clear();
		blockList_.Clear();
	}

	#region login and friends
	/// <summary>
	/// The Kakao SDK's own account: {"userid","name","profile_image_url","channelkey","message_blocked"}.
	/// False when the text is not such an object.
	/// </summary>
	public bool ParseLocalUser(JsonReader reader, bool isLogin)
	{
		KakaoUserData kakao = myUser.kakaoUserData;
		try
		{
			while (reader.Read())
				ReadKakaoField(reader, kakao);
		}
		catch (JsonException)
		{
			return false;
		}
		return !string.IsNullOrEmpty(kakao.userid);
	}

	/// <summary>
	/// The Kakao SDK's friends: an array of accounts. Those who play become friend entries (kept across calls,
	/// matched by Kakao id); those marked "app_user":false are the invite list.
	/// </summary>
	public void ParseFriends(string text)
	{
		oz.Clear();
		KakaoUserData kakao = null;
		bool appUser = true;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				kakao = new KakaoUserData();
				appUser = true;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				if (!appUser)
				{
					oz.Add(kakao);
					continue;
				}
				UserData friend = GetKakaoFriend(kakao.userid);
				if (friend == null)
				{
					friend = new UserData();
					friend.isKakaoFriend = true;
					friends_.Add(friend);
				}
				friend.kakaoUserData = kakao;
			}
			else if (JsonUtil.IsPropertyName(reader, "invited")) kakao.invited = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "app_user")) appUser = JsonUtil.GetValueBoolean(reader);
			else ReadKakaoField(reader, kakao);
		}
	}

	// The account fields both the local user and the friends carry.
	private static void ReadKakaoField(JsonReader reader, KakaoUserData kakao)
	{
		if (JsonUtil.IsPropertyName(reader, "userid")) kakao.userid = JsonUtil.GetValue(reader);
		else if (JsonUtil.IsPropertyName(reader, "name")) kakao.name = JsonUtil.GetValue(reader);
		else if (JsonUtil.IsPropertyName(reader, "profile_image_url")) kakao.profile_image_url = JsonUtil.GetValue(reader);
		else if (JsonUtil.IsPropertyName(reader, "channelkey")) kakao.channelkey = JsonUtil.GetValue(reader);
		else if (JsonUtil.IsPropertyName(reader, "message_blocked")) kakao.message_blocked = JsonUtil.GetValueBoolean(reader);
	}

	/// <summary>
	/// The login reply: the user, the party, owned characters and items, tutorial steps, block list, and the
	/// charge timers (server times in seconds, against "now").
	/// </summary>
	public void ParseLogin(string text)
	{
		UserData u = myUser;
		long now = 0, lifeCharge = 0, survivalCharge = 0, pvpCharge = 0, newbieCharge = 0, boosterEnd = 0;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			if (JsonUtil.IsPropertyName(reader, "sid")) u.sid = JsonUtil.GetValue(reader);
			else if (JsonUtil.IsPropertyName(reader, "usn")) u.usn = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "nick")) u.nick = JsonUtil.GetValue(reader);
			else if (JsonUtil.IsPropertyName(reader, "coin")) u.coin = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "cash")) u.cash = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "life")) u.life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "friendship_pnt")) u.friendship = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "honor_pnt")) u.honor = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "survival_life")) u.survivor_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "max_survival_life")) u.max_survivor_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_life")) u.pvp_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "max_pvp_life")) u.max_pvp_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_newbie_life")) u.newbiepvp_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "max_pvp_newbie_life")) u.max_newbiepvp_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "boss_life")) u.boss_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "max_boss_life")) u.max_boss_life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "boss_id")) u.boss_id = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt")) u.unread_msg = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "invite_cnt")) u.invite_cnt = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "friendship_recv_cnt")) u.friendship_recv_cnt = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "event_play_limit")) u.event_play_limit = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "event_play_cnt")) u.event_play_cnt = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "attendance_new")) u.attendance_new = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "attendance_cnt")) u.attendance_cnt = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "stage")) u.stage = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "bestscore")) u.bestscore = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "randomitemid")) u.randomitemid = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvprandomitemid")) u.pvprandomitemid = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "bossrandomitemid")) u.bossrandomitemid = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "service_mode")) u.serviceMode = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "first_buy_event")) u.isFirstBuy = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "enabled_gift_cash")) u.enabled_gift_cash = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "message_blocked")) u.message_blocked = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "block_info")) u.block_info = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "csn")) u.csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "slot2csn")) u.slot2csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "slot3csn")) u.slot3csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "character_list")) ReadCharacters(reader);
			else if (JsonUtil.IsPropertyName(reader, "item_list")) ReadItems(reader);
			else if (JsonUtil.IsPropertyName(reader, "tutorial")) ReadSteps(reader, tutorialDone_);
			else if (JsonUtil.IsPropertyName(reader, "tutorial_finish")) ReadSteps(reader, tutorialFinished_);
			else if (JsonUtil.IsPropertyName(reader, "block_list")) ReadUsns(reader, blockList_);
			else if (JsonUtil.IsPropertyName(reader, "lobby")) TimedInfo = (LobbyBg)JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_newbie")) isPVPNewbie = JsonUtil.GetValueBoolean(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_newbie_end_dt")) newbieEnd_ = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "app_review")) appReview_ = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "now")) now = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "lifecharge")) lifeCharge = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "survival_charge_dt")) survivalCharge = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_charge_dt")) pvpCharge = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "pvp_newbie_charge_dt")) newbieCharge = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "exp_booster_end_dt")) boosterEnd = JsonUtil.GetValueLong(reader);
		}

		// The items are known now, so each character's equipped isns give its item ids.
		foreach (CharacterData c in u.character_list)
		{
			c.weaponId = GetItemId(c.weapon_isn);
			c.armorId = GetItemId(c.armor_isn);
		}

		serverNow_ = now;
		serverNowAt_ = Time.realtimeSinceStartup;
		TimerManager.instance.SetupLifeChargeTimer(now, lifeCharge);
		TimerManager.instance.survivorChargeData.Setup(now, survivalCharge);
		TimerManager.instance.pvpChargeData.Setup(now, pvpCharge);
		TimerManager.instance.newbiepvpChargeData.Setup(now, newbieCharge);
		TimerManager.instance.expBoosterData.Setup(now, boosterEnd);
	}

	private void ReadCharacters(JsonReader reader)
	{
		CharacterData c = null;
		while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
		{
			if (JsonUtil.IsObjectStartToken(reader)) c = new CharacterData();
			else if (JsonUtil.IsObjectEndToken(reader)) AddCharacter(c);
			else if (JsonUtil.IsPropertyName(reader, "csn")) c.csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "ctype")) c.character = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "exp")) c.exp = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "enchant")) c.enchant = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "weapon_lv")) c.weaponLv = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "weapon_isn")) c.weapon_isn = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "armor_isn")) c.armor_isn = JsonUtil.GetValueLong(reader);
		}
	}

	private void ReadItems(JsonReader reader)
	{
		long isn = 0;
		int itemId = 0;
		while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
		{
			if (JsonUtil.IsObjectEndToken(reader)) AddItem(isn, itemId);
			else if (JsonUtil.IsPropertyName(reader, "isn")) isn = JsonUtil.GetValueLong(reader);
			else if (JsonUtil.IsPropertyName(reader, "item_id")) itemId = JsonUtil.GetValueInt(reader);
		}
	}

	// An array of TUTORIAL_STEP names.
	private void ReadSteps(JsonReader reader, List<TUTORIAL_STEP> steps)
	{
		TUTORIAL_STEP step;
		while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
		{
			if (reader.Token == JsonToken.String && Enum.TryParse((string)reader.Value, out step) && !steps.Contains(step))
				steps.Add(step);
		}
	}

	private void ReadUsns(JsonReader reader, List<long> usns)
	{
		while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
		{
			if (reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
				usns.Add(Convert.ToInt64(reader.Value));
		}
	}

	/// <summary>
	/// The friendlist reply: "now" and "friend_list" entries (kk_id, usn, nick, ctype, level, buddystate, isnew,
	/// rating, score, boss_score, message_blocked, login_dt, send_dt, pickup_reset_dt). An entry updates the Kakao
	/// friend with that id, else the entry with that usn, else it is added as a game friend. "false" (the answer of
	/// AndroidManager.KakaoLocalUser when the list has no update) leaves the friends as they are.
	/// </summary>
	public void ParseFriendList(string text)
	{
		if (text == "false")
			return;
		long now = 0;
		List<UserData> rows = new List<UserData>();
		List<long[]> times = new List<long[]>();	// login, send, pickup end
		UserData e = null;
		long[] t = null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "now"))
			{
				now = JsonUtil.GetValueLong(reader);
				continue;
			}
			if (!JsonUtil.IsPropertyName(reader, "friend_list")) continue;

			while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
			{
				if (JsonUtil.IsObjectStartToken(reader))
				{
					e = new UserData();
					t = new long[3];
				}
				else if (JsonUtil.IsObjectEndToken(reader))
				{
					rows.Add(StoreFriend(e));
					times.Add(t);
				}
				else if (JsonUtil.IsPropertyName(reader, "kk_id")) e.kakaoUserData.userid = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "usn")) e.usn = JsonUtil.GetValueLong(reader);
				else if (JsonUtil.IsPropertyName(reader, "nick")) e.nick = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "ctype")) e.character = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "level")) e.level = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "buddystate")) e.buddystate = (FRIEND_STATE)JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "isnew")) e.isNew = JsonUtil.GetValueBoolean(reader);
				else if (JsonUtil.IsPropertyName(reader, "rating")) e.rating = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "score")) e.score = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "boss_score")) e.boss_score = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "message_blocked")) e.message_blocked = JsonUtil.GetValueBoolean(reader);
				else if (JsonUtil.IsPropertyName(reader, "login_dt")) t[0] = JsonUtil.GetValueLong(reader);
				else if (JsonUtil.IsPropertyName(reader, "send_dt")) t[1] = JsonUtil.GetValueLong(reader);
				else if (JsonUtil.IsPropertyName(reader, "pickup_reset_dt")) t[2] = JsonUtil.GetValueLong(reader);
			}
		}

		// login_timer and send_timer hold the time since then; pickup_timer counts down to the end.
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].login_timer.Setup(times[i][0], now);
			if (times[i][1] > 0)
				rows[i].send_timer.Setup(times[i][1], now);
			else
				rows[i].send_timer.remainTime = 0;
			rows[i].pickup_timer.Setup(now, times[i][2]);
		}
	}

	private UserData StoreFriend(UserData e)
	{
		if (e.isNew)
			newFriend_ = true;

		UserData known = GetKakaoFriend(e.kakaoUserData.userid);
		if (known == null)
			known = GetFriend(e.usn);
		if (known == null)
		{
			friends_.Add(e);
			return e;
		}
		known.usn = e.usn;
		known.nick = e.nick;
		known.character = e.character;
		known.level = e.level;
		known.buddystate = e.buddystate;
		known.isNew = e.isNew;
		known.rating = e.rating;
		known.score = e.score;
		known.boss_score = e.boss_score;
		known.message_blocked = e.message_blocked;
		return known;
	}

	/// <summary>
	/// The event-reward reply: the totals it carries at its top level.
	/// </summary>
	public void ParseRewardInfoList(string text)
	{
		int depth = 0;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader) || JsonUtil.IsArrayStartToken(reader)) depth++;
			else if (JsonUtil.IsObjectEndToken(reader) || JsonUtil.IsArrayEndToken(reader)) depth--;
			else if (depth != 1) continue;
			else if (JsonUtil.IsPropertyName(reader, "coin")) myUser.coin = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "cash")) myUser.cash = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "life")) myUser.life = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "friendship_pnt")) myUser.friendship = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "honor_pnt")) myUser.honor = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt")) myUser.unread_msg = JsonUtil.GetValueInt(reader);
		}
	}

	public UserData[] GetFriendList()
	{
		return friends_.ToArray();
	}

	public UserData GetFriend(long usn)
	{
		foreach (UserData friend in friends_)
		{
			if (friend.usn == usn)
				return friend;
		}
		return null;
	}

	private UserData GetKakaoFriend(string userid)
	{
		if (string.IsNullOrEmpty(userid))
			return null;
		foreach (UserData friend in friends_)
		{
			if (friend.isKakaoFriend && friend.kakaoUserData.userid == userid)
				return friend;
		}
		return null;
	}

	public void AddFriend(UserData u)
	{
		if (!friends_.Contains(u))
			friends_.Add(u);
	}

	public void RemoveFriend(UserData u)
	{
		friends_.Remove(u);
	}

	public bool IsRequestedUser(long usn)
	{
		UserData friend = GetFriend(usn);
		return friend != null && friend.buddystate == FRIEND_STATE.REQUEST;
	}

	public bool IsMyUsn(long usn)
	{
		return usn == myUser.usn;
	}

	public bool isBlockedUser(long usn)
	{
		return blockList_.Contains(usn);
	}

	public bool hasNewfriendRequest()
	{
		foreach (UserData friend in friends_)
		{
			if (friend.buddystate == FRIEND_STATE.REQUESTED)
				return true;
		}
		return false;
	}

	// The "new friend" mark of the friend tab: set when a friend arrives, cleared once a new row was shown.
	public void SetNewFriend(bool on)
	{
		newFriend_ = on;
	}

	public bool HasNewFriend()
	{
		return newFriend_;
	}

	// A friend whose main character is that character (the survivor boss shows its owner).
	public UserData GetCachedUser(int characterId)
	{
		foreach (UserData friend in friends_)
		{
			if (friend.usn != 0 && friend.character == characterId)
				return friend;
		}
		return null;
	}
	#endregion

	#region tutorial
	public bool IsTutorialCompleted(TUTORIAL_STEP s)
	{
		return tutorialDone_.Contains(s);
	}

	/// <summary>
	/// True while a tutorial is under way: its step was set, but not yet by the call that ends it (the one with a
	/// reply handler).
	/// </summary>
	public bool isFinishTutorial(TUTORIAL_STEP s)
	{
		return tutorialDone_.Contains(s) && !tutorialFinished_.Contains(s);
	}

	#endregion

	#region characters and items
	// Slot 1..3: the character of myUser.csn, slot2csn or slot3csn; null for an empty slot.
	public CharacterData GetSlotCharacterData(int slot)
	{
		int csn = slot == 1 ? myUser.csn : slot == 2 ? myUser.slot2csn : slot == 3 ? myUser.slot3csn : 0;
		return csn > 0 ? GetCharCsn(csn) : null;
	}

	public int GetSelectedCharacter(int slot)
	{
		CharacterData data = GetSlotCharacterData(slot);
		return data != null ? data.character : 0;
	}

	// csn -1 is the leader (the first commit's LevelBase added the leader with -1; the friend helper, csn -1, is
	// looked up so in AI.Start).
	public CharacterData GetCharCsn(int csn)
	{
		if (csn == -1)
			csn = myUser.csn;
		foreach (CharacterData data in myUser.character_list)
		{
			if (data.csn == csn)
				return data;
		}
		return null;
	}

	/// <summary>
	/// The opponent's entries carry no csn: its csn, slot2csn and slot3csn are the slot numbers 1..3, and the
	/// entry takes that number as its csn.
	/// </summary>
	public CharacterData GetEnemyCharCsn(int csn)
	{
		foreach (CharacterData data in remote_userinfo.character_list)
		{
			if (data.slot_number == csn)
			{
				data.csn = csn;
				return data;
			}
		}
		return null;
	}

	public bool existsCharacter(int csn)
	{
		return GetCharCsn(csn) != null;
	}

	public bool CheckCharacter(int character)
	{
		foreach (CharacterData data in myUser.character_list)
		{
			if (data.character == character)
				return true;
		}
		return false;
	}

	public void AddCharacter(CharacterData c)
	{
		myUser.character_list.Add(c);
	}

	public void DeleteCharacter(int csn)
	{
		myUser.character_list.Remove(GetCharCsn(csn));
	}

	// exp is the character's new total.
	public void UpdateCharacterData(int csn, int exp)
	{
		CharacterData data = GetCharCsn(csn);
		if (data != null)
			data.exp = exp;
	}

	// 0 = nothing equipped there.
	public void EquipItem(int csn, long weapon_isn, long armor_isn)
	{
		CharacterData data = GetCharCsn(csn);
		if (data == null)
			return;
		data.weapon_isn = weapon_isn;
		data.armor_isn = armor_isn;
		data.weaponId = GetItemId(weapon_isn);
		data.armorId = GetItemId(armor_isn);
	}

	public void AddItem(long isn, int itemId)
	{
		InventoryData item = new InventoryData();
		item.isn = isn;
		item.item_id = itemId;
		inventory.Add(item);
	}

	public void RemoveInventory(long isn)
	{
		inventory.RemoveAll(item => item.isn == isn);
	}

	public int GetEquipmentCount()
	{
		return inventory.Count;
	}

	private int GetItemId(long isn)
	{
		foreach (InventoryData item in inventory)
		{
			if (item.isn == isn)
				return item.item_id;
		}
		return 0;
	}
	#endregion

	#region account state
	public bool CheckNewbiePeriod()
	{
		long now = serverNow_ + (long)(Time.realtimeSinceStartup - serverNowAt_);
		return isPVPNewbie && (newbieEnd_ == 0 || now < newbieEnd_);
	}

	// App review: 2 = written.
	public bool TodayAttendance(int state)
	{
		return appReview_ == state;
	}

	public void SetAppReview(int state)
	{
		appReview_ = state;
	}
	#endregion
}
