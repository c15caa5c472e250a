using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NOT 0, REQUEST 1 (I asked them), REQUESTED 2 (they asked me), ISFRIEND 3: the numbers the friendlist reply sends.
/// </summary>
public enum FRIEND_STATE
{
	NOT = 0,
	REQUEST = 1,
	REQUESTED = 2,
	ISFRIEND = 3,
}

/// <summary>
/// One user: the signed-in user, a friend, a searched user or the PvP opponent.
/// </summary>
public class UserData
{
	// identity
	public string sid;
	public long usn;
	public string nick;
	public bool isGuest;
	public KakaoUserData kakaoUserData = new KakaoUserData();
	public int character;
	public int level;

	// money and lives
	public int coin;
	public int cash;
	public int friendship;
	public int honor;
	public int life;
	public int survivor_life;
	public int max_survivor_life;
	public int pvp_life;
	public int max_pvp_life;
	public int newbiepvp_life;
	public int max_newbiepvp_life;
	public int boss_life;
	public int max_boss_life;
	public int boss_id;

	// counters
	public int unread_msg;
	public int invite_cnt = -1;	// -1 = not fetched yet
	public int friendship_recv_cnt;
	public int event_play_limit;
	public int event_play_cnt;
	public int attendance_new;
	public int attendance_cnt;
	public int stage;
	public int bestscore;
	public int randomitemid;
	public int pvprandomitemid;
	public int bossrandomitemid;
	public int serviceMode;

	// flags
	public bool isFirstBuy;
	public bool enabled_gift_cash;
	public bool message_blocked;
	public bool block_info;

	// party
	public int csn;
	public int slot2csn;
	public int slot3csn;
	public List<CharacterData> character_list = new List<CharacterData>();
	public PARTY_BUFF partyBuff1;
	public PARTY_BUFF partyBuff2;

	// friend entries
	public bool isKakaoFriend;
	public FRIEND_STATE buddystate;
	public bool isNew;
	public int rating;
	public int score;
	public int boss_score;
	public TimerData pickup_timer = new TimerData();	// helper cooldown, counts down
	public TimerData login_timer = new TimerData();		// time since the last login
	public TimerData send_timer = new TimerData();		// time since points were last sent, 0 = never
	public TimerData recv_timer = new TimerData();
}
