// Stand-in for the game's HTTP server: finding players, friend requests and friendship points.
using System;
using System.Collections.Generic;
using System.Linq;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class FriendRequests
	{
		public static void Add(Dictionary<string, Handler> t)
		{
			t["searchuser"] = SearchUser;
			t["getrandombuddy"] = RandomBuddy;
			t["addfriend"] = AddFriend;
			t["acceptfriend"] = AcceptFriend;
			t["deletefriend"] = r => { r.player.friends.Remove(r.Long("fusn")); Other(r).friends.Remove(r.player.usn); return J(); };
			t["canceladdfriend"] = r => { r.player.requests.Remove(r.Long("fusn")); return J(); };
			t["refusefriend"] = r => { Other(r).requests.Remove(r.player.usn); return J(); };
			t["sendfriendshippnt"] = SendPoint;
			t["getfriendshippnt"] = r => { r.player.friendship += 10 * r.player.recvCnt; r.player.recvCnt = 0; return J("friendship_pnt", r.player.friendship); };
			t["getkakaoinvitecnt"] = r => J("cnt", r.player.inviteCnt);
			t["invitekakao"] = r => { r.player.inviteCnt++; return J("mission_list", r.world.Progress(r.player, GameWorld.MissionInvite), "invite_cnt", r.player.inviteCnt); };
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
			int ret = 1;
			if (f.requests.Remove(me.usn))
			{
				me.friends.Add(f.usn);
				f.friends.Add(me.usn);
				ret = 0;
			}
			else
				me.requests.Add(f.usn);
			return J("ret", ret, "exp", f.Main.exp, "mission_list", r.world.Progress(me, GameWorld.MissionAddFriend));
		}

		/// <summary>acceptfriend?sid&fusn: the player fusn asked me.</summary>
		static object AcceptFriend(GameRequest r)
		{
			Player me = r.player, f = Other(r);
			if (!f.requests.Remove(me.usn))
				return Error("friend-cannot-recv");
			me.friends.Add(f.usn);
			f.friends.Add(me.usn);
			return J();
		}

		/// <summary>sendfriendshippnt?sid&fusn: the friend gets 10 points to pick up in the lobby.</summary>
		static object SendPoint(GameRequest r)
		{
			Player f = Other(r);
			f.recvCnt++;
			r.player.sendDt[f.usn] = r.now;
			return J("block-message?", f.messageBlocked, "mission_list", r.world.Progress(r.player, GameWorld.MissionSendPoint));
		}

		static object RandomUser(GameRequest r)
		{
			List<Player> others = r.world.players.Where(f => f != r.player).ToList();
			Player f = others[r.world.random.Next(others.Count)];
			return J("usn", f.usn, "img_url", f.img_url, "nick", f.nick, "block_info", f.blockInfo);
		}
	}
}
