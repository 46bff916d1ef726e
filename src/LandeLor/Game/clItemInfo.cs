/*
 * Item data holders: clItemInfo with an in-place Copy, and clEvolutionItemInfo pairing an item ID
 * with a count.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace LandeLor.Game
{
	public class clItemInfo
	{
		public int	UniqueID	{ get; set; }
		public int	ItemID		{ get; set; }
		public int	Rarity		{ get; set; }
		public int	Num			{ get; set; }

		/// <summary>
		/// Overwrites all four properties from info; a null info throws.
		/// </summary>
		public void Copy( clItemInfo info ) {
			UniqueID= info.UniqueID;
			ItemID	= info.ItemID;
			Rarity	= info.Rarity;
			Num		= info.Num;
		}
	}

	//進化可能なモンスターを作る用の情報クラス
	public class clEvolutionItemInfo
	{
		public int	ItemID		{ get; set; }
		public int	ItemNum		{ get; set; }
	}

}
