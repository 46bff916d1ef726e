/*
 * Orders received item entries by ascending display order, used to sort the item list.
 */
using System.Collections;
using System.Collections.Generic;
using ItemInfo = LandeLor.Net.ItemTop.Response.ItemInfo;

namespace LandeLor.Game
{
	public class ItemInfoComparer : IComparer<ItemInfo>
	{
		// 表示順の昇順
		public int Compare( ItemInfo x, ItemInfo y )
		{
			return (int)(x.DispOrder - y.DispOrder);
		}
	}
}
