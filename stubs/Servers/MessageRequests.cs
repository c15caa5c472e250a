// Stand-in for the game's HTTP server: the message box (the rewards waiting for a player, each until it is read or
// expires).
using System.Collections.Generic;
using System.Linq;
using static StandIn.GameRequest;

namespace StandIn
{
	public static class MessageRequests
	{
		public static void Add(Dictionary<string, Handler> t)
		{
			t["getmessagelist"] = MessageList;
			t["readmessage"] = ReadMessage;
		}

		/// <summary>getmessagelist?sid: the messages not expired, with the server time their expire_dt counts against.</summary>
		static object MessageList(GameRequest r)
		{
			r.player.inbox.RemoveAll(m => m.expire_dt <= r.now);
			return J("now", r.now, "message_list", r.player.inbox.Select(m => m.Json()).ToList());
		}

		/// <summary>readmessage?sid&amp;sn: receives the message's reward (a character ticket of n stars: a character of grade n, in
		/// gacha_list); the message leaves the box.</summary>
		static object ReadMessage(GameRequest r)
		{
			Player p = r.player;
			InboxMessage m = p.inbox.FirstOrDefault(x => x.sn == r.Long("sn") && x.expire_dt > r.now);
			if (m == null)
				return Error("no-such-message");
			p.inbox.Remove(m);
			int stars = m.msg_type - GameWorld.CharacterGacha1 + 1;
			object drawn = stars >= 1 && stars <= 6 ? r.world.GiveCharacter(p, r.world.RandomCharacter(stars, stars)) : null;
			if (drawn == null)
				r.world.Give(p, m.msg_type, m.qty, r.now);
			Dictionary<string, object> reply = J("sn", m.sn, "coin", p.coin, "cash", p.cash, "life", p.life.Count(r.now), "friendship_pnt", p.friendship,
				"honor_pnt", p.honor, "unread_msg_cnt", p.inbox.Count);
			if (drawn != null)
				reply["gacha_list"] = new[] { drawn };
			return reply;
		}
	}
}
