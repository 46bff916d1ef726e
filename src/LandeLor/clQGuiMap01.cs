/*
 * Builds the area 1 map screen on top of clQGuiMapBaseEx and adds three child layouts from the
 * Layout_map1 bundle: a looping map animation and two parts, rainbow and island. PartsAction and
 * SetPartsEnd map part number 0 to the rainbow and 1 to the island, and ignore any other number.
 */
using System;
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面(エリア01)で使われるスマホ画面へのパーツクラス.
	/// </summary>
	public class clQGuiMap01 : clQGuiMapBaseEx
    {
		/// <summary>
		/// Generic clQGuiBase used only to host the map1 loop layout and its animation.
		/// </summary>
		private clQGuiBase m_anim;
		private clQGuiMapParts01 m_rainbow;
		private clQGuiMapParts01 m_island;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMap01() : base( "Layout_map1", "map1_sw_map1_layout", "map1_01_pack", "sw_map1_layout_root", "sw_map1_map1", 1, 7, PostRenderManager.emGuiLayer.BACKGROUND )
		{
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			// マップ演出レイアウト
			m_anim = new clQGuiBase( PostRenderManager.emGuiLayer.DEFAULT );
			// Each child gets its own bundle info before it is added as a child below; all three
			// share the map1_02 pack.
			clQGuiBase.AssetBundleFileInfo file_list_data_2	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data_2.bundle = "Layout_map1";
			file_list_data_2.layout = "map1_sw_map1_lo_layout";
			file_list_data_2.anim_list.Add( "map1_sw_map1_lo_anim" );
			file_list_data_2.pack_list.Add( "map1_02_pack" );
			m_anim.AddBundleFileInfo( file_list_data_2 );

            // 背景虹演出レイアウト
			m_rainbow = new clQGuiMapParts01();
			clQGuiBase.AssetBundleFileInfo file_list_data_3 = new clQGuiBase.AssetBundleFileInfo();
			file_list_data_3.bundle = "Layout_map1";
			file_list_data_3.layout = "map1_sw_map1_icon1_layout";
			file_list_data_3.anim_list.Add( "map1_sw_map1_icon1_anim" );
			file_list_data_3.pack_list.Add( "map1_02_pack" );
			m_rainbow.AddBundleFileInfo( file_list_data_3 );

			// 背景島演出レイアウト
			m_island = new clQGuiMapParts01();
			clQGuiBase.AssetBundleFileInfo file_list_data_4 = new clQGuiBase.AssetBundleFileInfo();
			file_list_data_4.bundle = "Layout_map1";
			file_list_data_4.layout = "map1_sw_map1_icon2_layout";
			file_list_data_4.anim_list.Add( "map1_sw_map1_icon2_anim" );
			file_list_data_4.pack_list.Add( "map1_02_pack" );
			m_island.AddBundleFileInfo( file_list_data_4 );

			//子要素として登録
			AddChild( "map_lo", m_anim );
			// Children are registered under the element names "map_lo", "icon1" and "icon2" after
			// their bundle info is set.
			AddChild( "icon1", m_rainbow );
			AddChild( "icon2", m_island );
		}

		/// <summary>
		/// パーツ演出.
		/// </summary>
		public override void PartsAction( int no )
		{
			switch( no )
			{
			// Part 0 starts the rainbow's action and part 1 the island's; part numbers are fixed
			// by this switch.
			case 0: // 背景虹
				m_rainbow.Action();
				break;
			case 1: // 背景島
				m_island.Action();
				break;
			}
		}

		/// <summary>
		/// パーツ演出終了.
		/// </summary>
		public override void SetPartsEnd( int no )
		{
			switch( no )
			{
			case 0:
				// Ending a part only marks it cleared through SetClear.
				m_rainbow.SetClear();
				break;
			case 1:
				m_island.SetClear();
				break;
			}
		}
	}
}
