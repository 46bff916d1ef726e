/*
 * Builds the area 2 map screen on clQGuiMapBaseEx with one child, cLQGuiMap02Anim, which loads the
 * fish and jellyfish loop layout from the Layout_map2 bundle. It overrides neither PartsAction nor
 * SetPartsEnd.
 */
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面(エリア02)で使われるスマホ画面へのパーツクラス.
	/// </summary>
	public class clQGuiMap02 : clQGuiMapBaseEx
    {
		private cLQGuiMap02Anim m_anim;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMap02() : base( "Layout_map2", "map2_sw_map2_layout", "map2_01_pack", "sw_map2_layout_root", "sw_map2_map2", 2, 7, PostRenderManager.emGuiLayer.BACKGROUND )
		{
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			// マップ演出レイアウト
			m_anim = new cLQGuiMap02Anim();

			//子要素として登録
			AddChild( "map_lo", m_anim );
		}
	}

	/// <summary>
	/// エリア02の魚と海月の演出クラス.
	/// </summary>
	public class cLQGuiMap02Anim : clQGuiBase
	{
		public cLQGuiMap02Anim() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map2";
			file_list_data.layout = "map2_sw_map2_lo_layout";
			file_list_data.anim_list.Add( "map2_sw_map2_lo_anim" );
			file_list_data.pack_list.Add( "map2_02_pack" );
			// Queues the layout, its loop animation and the map2_02 pack as one bundle entry.
			bundle_file_info_list.Add( file_list_data );
		}
	}
}
