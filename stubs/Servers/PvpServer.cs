// Stand-in for the game's PvP match server (not rebuilt): answers a submitted lineup with an opponent's lineup.
using System;
using System.Collections.Generic;
using System.Linq;
using Nettention.Proud;

namespace StandIn
{
	/// <summary>
	/// Receives through the game's own PVPServerC2S.Stub and answers through PVPServerS2C.Proxy.
	/// Every lineup received is kept (the latest per user, normal and low-rank apart), and so are the
	/// game server's seeded ranked players' (Seed). A new one is answered with the kept lineup of another user
	/// whose rating (the elo of SendMyPartyInfo/2, the pscore of 3 and low rank) is nearest, or with the
	/// sender's own when there is none: SendMyPartyInfo -> SearchPVPOpponentResult, SendMyPartyInfo2/3 ->
	/// SearchPVPOpponentResult2, SendMyLowRankPartyInfo -> SearchLowRankPVPOpponentResult.
	/// </summary>
	public class PvpServer
	{
		/// <summary>
		/// The user (usn, nick) of a session id, set by the program from the game server's sessions.
		/// Unset, or null for a sid: usn 0 and an empty nick.
		/// </summary>
		public Func<string, (int usn, string nick)?> FindUser;

		class Lineup
		{
			public string owner;
			public int usn;
			public string nick;
			public string profile_url;
			public int elo;
			public int[] charid;
			public short[] level;
			public short[] enchant;
			public byte[] stratery;
			public int[] items;
		}

		readonly NetServer server = new NetServer();
		readonly PVPServerC2S.Stub stub = new PVPServerC2S.Stub();
		readonly PVPServerS2C.Proxy proxy = new PVPServerS2C.Proxy();
		readonly Dictionary<HostID, string> sids = new Dictionary<HostID, string>();
		readonly List<Lineup> normal = new List<Lineup>();
		readonly List<Lineup> lowRank = new List<Lineup>();

		public int Port
		{
			get { return server.Port; }
		}

		public void Start(int port)
		{
			server.AttachStub(stub);
			server.AttachProxy(proxy);
			server.ClientLeaveHandler = id => sids.Remove(id);
			stub.Login = (remote, context, sid) =>
			{
				sids[remote] = sid;
				return proxy.LoginResult(remote, RmiContext.ReliableSend, 1, 0, string.Empty);
			};
			stub.SendMyPartyInfo = (remote, context, profile_url, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3) =>
			{
				Lineup o = Match(normal, Make(remote, profile_url, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, new int[6]));
				return proxy.SearchPVPOpponentResult(remote, RmiContext.ReliableSend, 1, o.usn, o.profile_url, o.nick, System.Random.Shared.Next(), System.Random.Shared.Next(), System.Random.Shared.Next(),
					o.charid[0], o.level[0], o.enchant[0], o.stratery[0], o.charid[1], o.level[1], o.enchant[1], o.stratery[1], o.charid[2], o.level[2], o.enchant[2], o.stratery[2]);
			};
			stub.SendMyPartyInfo2 = (remote, context, profile_url, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, i1, i2, i3, i4, i5, i6) =>
				Answer(false, Match(normal, Make(remote, profile_url, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, new int[] { i1, i2, i3, i4, i5, i6 })), remote);
			stub.SendMyPartyInfo3 = (remote, context, profile_url, pscore, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, i1, i2, i3, i4, i5, i6) =>
				Answer(false, Match(normal, Make(remote, profile_url, pscore, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, new int[] { i1, i2, i3, i4, i5, i6 })), remote);
			stub.SendMyLowRankPartyInfo = (remote, context, profile_url, pscore, elo, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, i1, i2, i3, i4, i5, i6) =>
				Answer(true, Match(lowRank, Make(remote, profile_url, pscore, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, new int[] { i1, i2, i3, i4, i5, i6 })), remote);
			server.Start(port);
		}

		/// <summary>Keeps the lineups of the game server's seeded ranked players (who wear no equipment): each one's party (main,
		/// slot 2, slot 3; strategies in turn from usn % 3) at its rating in the normal pool and at its newbie rating in the
		/// low-rank one.</summary>
		public void Seed(GameWorld world)
		{
			lock (world)
				foreach (Player p in world.ranked)
				{
					OwnedChar[] party = { p.Main, p.Char(p.slot2csn), p.Char(p.slot3csn) };
					foreach (bool low in new[] { false, true })
						(low ? lowRank : normal).Add(new Lineup { owner = "seed" + p.usn, usn = (int)p.usn, nick = p.nick, profile_url = p.img_url,
							elo = low ? p.newbieRating : p.rating, charid = party.Select(c => c.ctype).ToArray(),
							level = party.Select(c => (short)c.level).ToArray(), enchant = party.Select(c => (short)c.enchant).ToArray(),
							stratery = Enumerable.Range(0, 3).Select(k => (byte)((p.usn + k) % 3)).ToArray(), items = new int[6] });
				}
		}

		public void Stop()
		{
			server.Stop();
		}

		Lineup Make(HostID remote, string profile_url, int elo, int c1, short l1, short e1, byte s1, int c2, short l2, short e2, byte s2, int c3, short l3, short e3, byte s3, int[] items)
		{
			string sid;
			sids.TryGetValue(remote, out sid);
			(int usn, string nick)? user = FindUser == null || sid == null ? null : FindUser(sid);
			Lineup l = new Lineup();
			l.owner = sid ?? remote.ToString();
			l.usn = user.HasValue ? user.Value.usn : 0;
			l.nick = user.HasValue ? user.Value.nick : string.Empty;
			l.profile_url = profile_url;
			l.elo = elo;
			l.charid = new int[] { c1, c2, c3 };
			l.level = new short[] { l1, l2, l3 };
			l.enchant = new short[] { e1, e2, e3 };
			l.stratery = new byte[] { s1, s2, s3 };
			l.items = items;
			return l;
		}

		/// <summary>Finds the opponent for a lineup, then keeps the lineup in place of its owner's earlier one.</summary>
		static Lineup Match(List<Lineup> pool, Lineup mine)
		{
			Lineup best = null;
			foreach (Lineup l in pool)
			{
				if (l.owner != mine.owner && (best == null || Math.Abs(l.elo - mine.elo) < Math.Abs(best.elo - mine.elo)))
					best = l;
			}
			pool.RemoveAll(l => l.owner == mine.owner);
			pool.Add(mine);
			return best ?? mine;
		}

		bool Answer(bool lowRank, Lineup o, HostID remote)
		{
			int[] i = o.items;
			if (lowRank)
				return proxy.SearchLowRankPVPOpponentResult(remote, RmiContext.ReliableSend, 1, o.usn, o.profile_url, o.nick, System.Random.Shared.Next(), System.Random.Shared.Next(), System.Random.Shared.Next(),
					o.charid[0], o.level[0], o.enchant[0], o.stratery[0], o.charid[1], o.level[1], o.enchant[1], o.stratery[1], o.charid[2], o.level[2], o.enchant[2], o.stratery[2], i[0], i[1], i[2], i[3], i[4], i[5]);
			return proxy.SearchPVPOpponentResult2(remote, RmiContext.ReliableSend, 1, o.usn, o.profile_url, o.nick, System.Random.Shared.Next(), System.Random.Shared.Next(), System.Random.Shared.Next(),
				o.charid[0], o.level[0], o.enchant[0], o.stratery[0], o.charid[1], o.level[1], o.enchant[1], o.stratery[1], o.charid[2], o.level[2], o.enchant[2], o.stratery[2], i[0], i[1], i[2], i[3], i[4], i[5]);
		}
	}
}
