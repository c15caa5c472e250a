// Stand-in for the game's HTTP server: sign-in and account requests (title, lobby, missions, tutorial, options).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class AccountRequests
	{
		public static void Add(Dictionary<string, Handler> t)
		{
			t["notice"] = r => string.Empty; // no notice: the title goes on to the connect button
			t["login"] = Login;
			t["friendlist"] = FriendList;
			t["withdrawcancel"] = r => J();
			t["checksid"] = r => J();
			t["writereview"] = r => { r.world.Send(r.player, GameWorld.Cash, 5, r.now + GameWorld.MessageDays * 86400); return J(); }; // the review's thanks
			t["blockmessage"] = r => { r.player.messageBlocked = r.Int("block") == 1; return J(); };
			t["blockmyinfo"] = r => { r.player.blockInfo = r.Int("block") == 1; return J(); };
			t["getmissionlist"] = r => J("missionlist", r.player.missions.Select(m => m.Json()).ToList());
			t["getmissionreward"] = MissionReward;
			t["geteventreward"] = r => J("reward_list", new object[0]);
			t["getcharacterhistory"] = r => J("char_list", r.player.history.Select(ctype => J("ctype", ctype,
				"max_lv_yn", r.player.chars.Any(c => c.ctype == ctype && c.level >= r.world.MaxLevel))).ToList());
			t["getpickupfriendshippnt"] = PickupFriendship;
			t["settutorial"] = SetTutorial;
		}

		/// <summary>login?userid&img_url&channelkey[&nick]&ver&platform&(usertoken|isguest): a new user must send a nick.</summary>
		static object Login(GameRequest r)
		{
			GameWorld w = r.world;
			Player p = w.ByUserid(r.Get("userid"));
			if (p == null)
			{
				string nick = r.Get("nick");
				if (nick.Length == 0)
					return Error("login-input-nick");
				if (nick.Length < 2 || nick.Length > 14 || !nick.All(char.IsLetterOrDigit))
					return Error("login-bad-nick");
				if (w.ByNick(nick) != null)
					return Error("login-already-exist-nick");
				p = w.NewPlayer(r.Get("userid"), nick);
				foreach (Player seed in w.seeded)
					seed.requests.Add(p.usn);
			}
			p.img_url = r.Get("img_url");
			p.channelkey = r.Get("channelkey");
			p.sid = w.NewSid();
			// The first sign-in of a day counts an attendance (the lobby's attendance popup shows once).
			int attendanceNew = p.lastLogin / 86400 != r.now / 86400 ? 1 : 0;
			p.attendanceCnt += attendanceNew;
			p.lastLogin = r.now;
			long now = r.now;
			return J("sid", p.sid, "usn", p.usn, "nick", p.nick, "now", now,
				"coin", p.coin, "cash", p.cash, "friendship_pnt", p.friendship, "friendship_recv_cnt", p.recvCnt, "honor_pnt", p.honor,
				"life", p.life.Count(now), "lifecharge", p.life.ChargeDt(now),
				"survival_life", p.survival.Count(now), "max_survival_life", p.survival.max, "survival_charge_dt", p.survival.ChargeDt(now),
				"pvp_life", p.pvp.Count(now), "max_pvp_life", p.pvp.max, "pvp_charge_dt", p.pvp.ChargeDt(now),
				"pvp_newbie_life", p.pvpNewbie.Count(now), "max_pvp_newbie_life", p.pvpNewbie.max, "pvp_newbie_charge_dt", p.pvpNewbie.ChargeDt(now),
				"boss_life", p.boss.Count(now), "max_boss_life", p.boss.max, "boss_id", 8000,
				"stage", p.stage, "unread_msg_cnt", p.inbox.Count(m => m.expire_dt > now), "invite_cnt", p.inviteCnt,
				"attendance_new", attendanceNew, "attendance_cnt", p.attendanceCnt, "event_play_limit", GameWorld.EventPlayLimit, "event_play_cnt", p.eventPlays,
				"first_buy_event", p.firstBuy, "enabled_gift_cash", true, "service_mode", 1, "pvp_newbie", false, "lobby", Settings.GetInt("lobby"),
				"message_blocked", p.messageBlocked, "block_info", p.blockInfo, "exp_booster_end_dt", p.expBoosterEnd,
				"randomitemid", 0, "pvprandomitemid", 0, "bossrandomitemid", 0,
				"csn", p.csn, "slot2csn", p.slot2csn, "slot3csn", p.slot3csn,
				"tutorial", p.tutorial.ToList(), "tutorial_finish", p.tutorialFinish.ToList(),
				"character_list", p.chars.Select(c => c.Json()).ToList(),
				"item_list", p.items.Select(i => J("isn", i.Key, "item_id", i.Value)).ToList());
		}

		/// <summary>friendlist?sid[&login=1]&fid=&lt;kakao id&gt;...: the Kakao friends who play, game friends and pending requests.</summary>
		static object FriendList(GameRequest r)
		{
			GameWorld w = r.world;
			Player me = r.player;
			List<object> list = new List<object>();
			HashSet<long> listed = new HashSet<long>();
			foreach (string fid in r.All("fid"))
			{
				// A Kakao friend who has not signed in here yet is taken to have played already (last seen now).
				Player f = w.ByUserid(fid) ?? w.NewPlayer(fid, "user" + fid);
				if (f.lastLogin == 0)
					f.lastLogin = r.now;
				if (f != me && listed.Add(f.usn))
					list.Add(FriendJson(r, f, 3));
			}
			foreach (Player f in w.players)
			{
				if (f == me || listed.Contains(f.usn))
					continue;
				int state = me.friends.Contains(f.usn) ? 3 : me.requests.Contains(f.usn) ? 1 : f.requests.Contains(me.usn) ? 2 : 0;
				if (state != 0)
					list.Add(FriendJson(r, f, state));
			}
			return J("now", r.now, "friend_list", list);
		}

		/// <summary>buddystate: NOT 0, REQUEST 1 (I asked), REQUESTED 2 (they asked), ISFRIEND 3.</summary>
		static object FriendJson(GameRequest r, Player f, int state)
		{
			long send, pickup;
			r.player.sendDt.TryGetValue(f.usn, out send);
			r.player.pickupDt.TryGetValue(f.usn, out pickup);
			OwnedChar main = f.Main;
			return J("usn", f.usn, "kk_id", f.userid, "nick", f.nick, "ctype", main.ctype, "exp", main.exp, "level", main.level,
				"img_url", f.img_url, "buddystate", state, "rating", f.rating, "score", f.survivalBest, "boss_score", f.bossScore,
				"message_blocked", f.messageBlocked, "block_info", f.blockInfo,
				"login_dt", f.lastLogin, "send_dt", send, "pickup_reset_dt", pickup);
		}

		/// <summary>getmissionreward?sid&id=..[&id=..]: pays accomplished missions once.</summary>
		static object MissionReward(GameRequest r)
		{
			Player p = r.player;
			List<object> changed = new List<object>();
			foreach (string id in r.All("id"))
			{
				MissionState s = p.missions.FirstOrDefault(m => m.id.ToString() == id);
				if (s == null || !s.accomplished || s.rewarded)
					continue;
				s.rewarded = true;
				MissionEntry e = r.world.missionTable.First(m => m.id == s.id);
				r.world.Give(p, e.reward_type, e.reward_qty, r.now);
				changed.Add(s.Json());
			}
			return J("coin", p.coin, "cash", p.cash, "life", p.life.Count(r.now), "friendship_pnt", p.friendship, "honor_pnt", p.honor,
				"mission_list", changed);
		}

		internal static object PickupFriendship(GameRequest r)
		{
			r.player.friendship += 10 * r.player.recvCnt;
			r.player.recvCnt = 0;
			return J("friendship_pnt", r.player.friendship);
		}

		/// <summary>settutorial?sid&step=&lt;TUTORIAL_STEP name&gt;[&finish=1]: marks the step done (and finished); some steps pay coins once.</summary>
		static object SetTutorial(GameRequest r)
		{
			string step = r.Get("step");
			if (r.Get("finish") == "1")
				r.player.tutorialFinish.Add(step);
			if (r.player.tutorial.Add(step))
				r.player.coin += step == "EQUIP" || step == "FRIEND" ? 1000 : step == "ENCHANT" ? 2000 : 0;
			return J("coin", r.player.coin);
		}
	}
}
