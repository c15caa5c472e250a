// Stand-in for the game's HTTP server: finding players, friend requests and friendship points.
using System;
using System.Collections.Generic;
using System.Linq;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class FriendRequests
	{
		// The limits the client has messages for: friends (its invite tab takes 50 game friends as full), requests
		// waiting for an answer, removals and Kakao invitations a day, one invitation a month to the same person;
		// and the friend points' cooldown (the version file's friendpointCooltime). An invitation's thanks: coins.
		public const int MaxFriends = 50, MaxRequests = 30, DeletesADay = 5, InvitesADay = 20, Month = 30 * 86400, PointCooltime = 86400;
		public const int InviteGiftCoin = 100;

		public static void Add(Dictionary<string, Handler> t)
		{
			t["searchuser"] = SearchUser;
			t["getrandombuddy"] = RandomBuddy;
			t["addfriend"] = AddFriend;
			t["acceptfriend"] = AcceptFriend;
			t["deletefriend"] = DeleteFriend;
			t["canceladdfriend"] = r => { r.player.requests.Remove(r.Long("fusn")); return J(); };
			t["refusefriend"] = r => { Other(r).requests.Remove(r.player.usn); return J(); };
			t["sendfriendshippnt"] = SendPoint;
			t["getfriendshippnt"] = AccountRequests.PickupFriendship;
			t["getkakaoinvitecnt"] = r => J("cnt", r.player.inviteCnt);
			t["invitekakao"] = InviteKakao;
			t["getrandomuser"] = RandomUser;
		}

		static Player Other(GameRequest r)
		{
			return r.world.ByUsn(r.Long("fusn")) ?? new Player();
		}

		/// <summary>searchuser?sid&nick: kk_id, usn, nick, ctype (the main character's type).</summary>
		static object SearchUser(GameRequest r)
		{
			Player f = r.world.ByNick(r.Get("nick"));
			if (f == null)
				return Error("no-such-user");
			return J("kk_id", f.userid, "usn", f.usn, "nick", f.nick, "ctype", f.Main.ctype);
		}

		/// <summary>getrandombuddy?sid: up to five players who are neither me, my friends nor in a request with me.</summary>
		static object RandomBuddy(GameRequest r)
		{
			Player me = r.player;
			List<object> list = r.world.players
				.Where(f => f != me && !me.friends.Contains(f.usn) && !me.requests.Contains(f.usn) && !f.requests.Contains(me.usn))
				.OrderBy(f => r.world.random.Next()).Take(5)
				.Select(f => (object)J("nick", f.nick, "ctype", f.Main.ctype, "usn", f.usn)).ToList();
			return J("buddy_list", list);
		}

		/// <summary>addfriend?sid&nick: ret 0 = friends now (they had asked me), 1 = my request waits for them.</summary>
		static object AddFriend(GameRequest r)
		{
			Player me = r.player, f = r.world.ByNick(r.Get("nick"));
			if (f == null || f == me)
				return Error("no-such-user");
			if (me.friends.Contains(f.usn))
				return Error("already-friend");
			if (me.requests.Contains(f.usn))
				return Error("already-request");
			if (me.friends.Count >= MaxFriends)
				return Error("max-friend");
			if (f.friends.Count >= MaxFriends)
				return Error("friend-cannot-recv");
			int ret = 1;
			if (f.requests.Remove(me.usn))
			{
				me.friends.Add(f.usn);
				f.friends.Add(me.usn);
				ret = 0;
			}
			else if (me.requests.Count >= MaxRequests)
				return Error("max-request");
			else
				me.requests.Add(f.usn);
			return J("ret", ret, "exp", f.Main.exp, "mission_list", r.world.Progress(me, GameWorld.MissionAddFriend));
		}

		/// <summary>acceptfriend?sid&fusn: the player fusn asked me.</summary>
		static object AcceptFriend(GameRequest r)
		{
			Player me = r.player, f = Other(r);
			if (me.friends.Count >= MaxFriends)
				return Error("max-friend");
			if (f.friends.Count >= MaxFriends || !f.requests.Remove(me.usn))
				return Error("friend-cannot-recv");
			me.friends.Add(f.usn);
			f.friends.Add(me.usn);
			return J();
		}

		/// <summary>sendfriendshippnt?sid&fusn: the friend gets 10 points to pick up in the lobby, once a cooldown.</summary>
		static object SendPoint(GameRequest r)
		{
			Player f = Other(r);
			long sent;
			if (r.player.sendDt.TryGetValue(f.usn, out sent) && r.now - sent < PointCooltime)
				return Error("cooltime");
			f.recvCnt++;
			r.player.sendDt[f.usn] = r.now;
			return J("block-message?", f.messageBlocked, "mission_list", r.world.Progress(r.player, GameWorld.MissionSendPoint));
		}

		/// <summary>deletefriend?sid&fusn: a few removals a day.</summary>
		static object DeleteFriend(GameRequest r)
		{
			Player me = r.player;
			if (me.deleteDay != r.now / 86400)
			{
				me.deleteDay = r.now / 86400;
				me.deleteCnt = 0;
			}
			if (me.deleteCnt >= DeletesADay)
				return Error("delete-count-over");
			me.deleteCnt++;
			me.friends.Remove(r.Long("fusn"));
			Other(r).friends.Remove(me.usn);
			return J();
		}

		/// <summary>invitekakao?sid&fid: counts an invitation sent, with a thank-you gift in the message box; a few a
		/// day, one a month to the same person.</summary>
		static object InviteKakao(GameRequest r)
		{
			Player me = r.player;
			long last;
			if (me.invited.TryGetValue(r.Get("fid"), out last) && r.now - last < Month)
				return Error("monthly-limit-same-user");
			if (me.invited.Values.Count(t => t / 86400 == r.now / 86400) >= InvitesADay)
				return Error("daily-limit");
			me.invited[r.Get("fid")] = r.now;
			me.inviteCnt++;
			r.world.Send(me, GameWorld.Coin, InviteGiftCoin, r.now + GameWorld.MessageDays * 86400);
			return J("mission_list", r.world.Progress(me, GameWorld.MissionInvite), "invite_cnt", me.inviteCnt);
		}

		static object RandomUser(GameRequest r)
		{
			List<Player> others = r.world.players.Where(f => f != r.player).ToList();
			Player f = others[r.world.random.Next(others.Count)];
			return J("usn", f.usn, "img_url", f.img_url, "nick", f.nick, "block_info", f.blockInfo);
		}
	}
}
