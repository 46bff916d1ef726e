using LanbeTix;
using System.Collections.Generic;
namespace LandeLor.Game
{
	/// <summary>
	/// モンスター情報クラス
	/// </summary>
	public class clMonsterInfo
	{
		public int			UniqueID		{ get; set; }	// ユニークID
		public int			MonsterID		{ get; set; }	// モンスターID
		public int			Rarity			{ get; set; }	// レアリティ
		public int			Cost			{ get; set; }	// コスト
		public int			Type			{ get; set; }	// 属性
		public int			Lv				{ get; set; }	// レベル
		public int			MaxLv			{ get; set; }	// レベル最大
		public int			Exp				{ get; set; }	// 経験値
		public int			NextExp			{ get; set; }	// 次のレベルに上がるのに必要な経験値
		public int			Hp				{ get; set; }	// HP
		public int			Atk				{ get; set; }	// 攻撃力
		public int			Favorite		{ get; set; }	// お気に入り
		/// <summary>
		/// This list can be null unless it is assigned.
		/// </summary>
		public List<clItemInfo> EvolItem		{ get; set;}	// 進化に必要なアイテム
	}
}
