/*
 * Default upper limits for gems, coins, friend points, materials, gacha tickets and held rules,
 * exposed as writable public int fields.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace LandeLor.Game
{
	public class clDefineInfo
	{
		public int GEM_MAX				= 9999;			// 宝石の最大数
		public int COIN_MAX				= 9999999;		// コインの最大数
		public int FRIEND_POINT_MAX		= 99999;		// フレンドポイントの最大数
		public int MATERIAL_MAX			= 999;			// 強化素材の最大数
		public int GOLD_TICKET_MAX		= 999;			// プラチナガチャチケットの最大数
		public int GOLD_SUB_TICKET_MAX	= 999;			// プラチナガチャ補足チケットの最大数
		public int SILVER_TICKET_MAX	= 999;			// ゴールドガチャチケットの最大数
		public int SILVER_SUB_TICKET_MAX= 999;			// ゴールドガチャ補足チケットの最大数
		public int BRONZE_TICKET_MAX	= 999;			// シルバーガチャチケットの最大数
		public int BRONZE_SUB_TICKET_MAX= 999;			// シルバーガチャ補足チケットの最大数
		public int RULE_HOLDER_MAX		= 300;			// 所持できるルールAの最大数
	}
}
