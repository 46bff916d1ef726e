/*
 * Builds the area 3b map screen on clQGuiMapBaseEx with a looping map animation and one icon part,
 * both from the Layout_map3b bundle. Only part number 0 is handled: PartsAction starts the icon's
 * action and SetPartsEnd marks it cleared, while any other number does nothing.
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
	/// マップ画面(エリア3b)で使われるスマホ画面へのパーツ演出.
	/// </summary>
	public class clQGuiMap3b : clQGuiMapBaseEx
    {
		/// <summary>
		/// Generic clQGuiBase hosting the map3b loop layout and its animation.
		/// </summary>
		private clQGuiBase m_anim;
		private clQGuiMapParts01 m_icon;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMap3b() : base( "Layout_map3b", "map3b_sw_map3b_layout", "map3b_01_pack", "sw_map3b_layout_root", "sw_map3b_map3b", 3, 7, PostRenderManager.emGuiLayer.BACKGROUND )
		{
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			// マップ演出レイアウト
			m_anim = new clQGuiBase( PostRenderManager.emGuiLayer.DEFAULT );
			// The loop layout and the icon share the map3b_02 pack.
			clQGuiBase.AssetBundleFileInfo file_list_data_2	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data_2.bundle = "Layout_map3b";
			file_list_data_2.layout = "map3b_sw_map3b_lo_layout";
			file_list_data_2.anim_list.Add( "map3b_sw_map3b_lo_anim" );
			file_list_data_2.pack_list.Add( "map3b_02_pack" );
			m_anim.AddBundleFileInfo( file_list_data_2 );

            // エリア3b演出レイアウト
			m_icon = new clQGuiMapParts01();
			clQGuiBase.AssetBundleFileInfo file_list_data_3 = new clQGuiBase.AssetBundleFileInfo();
			file_list_data_3.bundle = "Layout_map3b";
			file_list_data_3.layout = "map3b_sw_map3b_icon_layout";
			file_list_data_3.anim_list.Add( "map3b_sw_map3b_icon_anim" );
			file_list_data_3.pack_list.Add( "map3b_02_pack" );
			m_icon.AddBundleFileInfo( file_list_data_3 );

			//子要素として登録
			AddChild( "map_lo", m_anim );
			// Attached under "icon1" after its bundle info is set.
			AddChild( "icon1", m_icon );
		}

		/// <summary>
		/// パーツ演出.
		/// </summary>
		public override void PartsAction( int no )
		{
			switch( no )
			{
			case 0:
				m_icon.Action();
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
				m_icon.SetClear();
				break;
			}
		}
	}
}
