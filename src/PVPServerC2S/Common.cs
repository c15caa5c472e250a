/*
 * Holds the numeric ids, 3001 to 3008, of the client-to-server calls that ChatClient and PVPClient
 * send through PVPServerC2S.Proxy. Each constant appears again in RmiIDList, in the same order, so
 * both must change together.
 */
using Nettention.Proud;
using System.Runtime.CompilerServices;

namespace PVPServerC2S
{
	public class Common
	{
		/// <summary>
		/// Same eight ids as the constants below, in declaration order.
		/// </summary>
		public static global::Nettention.Proud.RmiID[] RmiIDList;

		public const global::Nettention.Proud.RmiID Login = (global::Nettention.Proud.RmiID)3001;

		public const global::Nettention.Proud.RmiID SendChat = (global::Nettention.Proud.RmiID)3002;

		public const global::Nettention.Proud.RmiID JoinChannel = (global::Nettention.Proud.RmiID)3003;

		public const global::Nettention.Proud.RmiID CloseMe = (global::Nettention.Proud.RmiID)3004;

		public const global::Nettention.Proud.RmiID SendMyPartyInfo = (global::Nettention.Proud.RmiID)3005;

		public const global::Nettention.Proud.RmiID SendMyPartyInfo2 = (global::Nettention.Proud.RmiID)3006;

		public const global::Nettention.Proud.RmiID SendMyPartyInfo3 = (global::Nettention.Proud.RmiID)3007;

		public const global::Nettention.Proud.RmiID SendMyLowRankPartyInfo = (global::Nettention.Proud.RmiID)3008;

		/// <summary>
		/// Runs once before first use of Common and fills RmiIDList, so the list is never null when
		/// read.
		/// </summary>
		static Common()
		{
			global::Nettention.Proud.RmiID[] array = new global::Nettention.Proud.RmiID[8];
			array[0] = (global::Nettention.Proud.RmiID)3001;
			array[1] = (global::Nettention.Proud.RmiID)3002;
			array[2] = (global::Nettention.Proud.RmiID)3003;
			array[3] = (global::Nettention.Proud.RmiID)3004;
			array[4] = (global::Nettention.Proud.RmiID)3005;
			array[5] = (global::Nettention.Proud.RmiID)3006;
			array[6] = (global::Nettention.Proud.RmiID)3007;
			array[7] = (global::Nettention.Proud.RmiID)3008;
			Common.RmiIDList = array;
		}
	}
}
