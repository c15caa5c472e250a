/*
 * Holds the numeric ids, 4001 to 4006, of the server-to-client calls that ChatClient and PVPClient
 * handle through PVPServerS2C.Stub. The static constructor fills RmiIDList with the same six
 * values in declaration order, so constants and list must change together.
 */
using Nettention.Proud;
using System.Runtime.CompilerServices;

namespace PVPServerS2C
{
	public class Common
	{
		public static global::Nettention.Proud.RmiID[] RmiIDList;

		public const global::Nettention.Proud.RmiID LoginResult = (global::Nettention.Proud.RmiID)4001;

		public const global::Nettention.Proud.RmiID JoinChannelResult = (global::Nettention.Proud.RmiID)4002;

		public const global::Nettention.Proud.RmiID Chat = (global::Nettention.Proud.RmiID)4003;

		public const global::Nettention.Proud.RmiID SearchPVPOpponentResult = (global::Nettention.Proud.RmiID)4004;

		public const global::Nettention.Proud.RmiID SearchPVPOpponentResult2 = (global::Nettention.Proud.RmiID)4005;

		public const global::Nettention.Proud.RmiID SearchLowRankPVPOpponentResult = (global::Nettention.Proud.RmiID)4006;

		static Common()
		{
			global::Nettention.Proud.RmiID[] array = new global::Nettention.Proud.RmiID[6];
			array[0] = (global::Nettention.Proud.RmiID)4001;
			array[1] = (global::Nettention.Proud.RmiID)4002;
			array[2] = (global::Nettention.Proud.RmiID)4003;
			array[3] = (global::Nettention.Proud.RmiID)4004;
			array[4] = (global::Nettention.Proud.RmiID)4005;
			array[5] = (global::Nettention.Proud.RmiID)4006;
			Common.RmiIDList = array;
		}
	}
}
