using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// One party offered for a quest (PartySelectList): its number, its slots and whether it goes
	/// over the cost limit; fields in wire order.
	/// </summary>
	public class SelectPartyInfo
	{
		public long No;
		public List<PosInfo> PosInfoList = new List<PosInfo>();
		public long IsCostOver;

		public SelectPartyInfo()
		{
		}
	}
}
