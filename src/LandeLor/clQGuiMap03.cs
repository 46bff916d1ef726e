/*
 * Builds the area 3 map screen with a looping map animation and three barrier children, each its
 * own layout from the Layout_map3 bundle. PartsAction and SetPartsEnd index the barrier list
 * directly, so part numbers must be 0 to 2, matching icon1 to icon3. Each barrier keeps a cleared
 * flag that picks which loop plays after its in or go animation ends, so a barrier already cleared
 * reopens in its cleared loop.
 */
using System.Collections.Generic;
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面(エリア03)で使われるスマホ画面へのパーツ演出.
	/// </summary>
	public class clQGuiMap03 : clQGuiMapBaseEx
    {
		private clQGuiMap03Anim m_anim;
		/// <summary>
		/// Three barriers in icon order; list index equals part number.
		/// </summary>
		private List<clQGuiBarrier> m_barrier_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMap03() : base( "Layout_map3", "map3_sw_map3_layout", "map3_01_pack", "sw_map3_layout_root", "sw_map3_map3", 3, 6, PostRenderManager.emGuiLayer.BACKGROUND )
		{
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			m_anim = new clQGuiMap03Anim();
			m_barrier_list = new List<clQGuiBarrier>();
			m_barrier_list.Add( new clQGuiBarrier( "map3_sw_map3_icon1_layout" , "map3_sw_map3_icon1_anim" ) );
			m_barrier_list.Add( new clQGuiBarrier( "map3_sw_map3_icon2_layout" , "map3_sw_map3_icon2_anim" ) );
			m_barrier_list.Add( new clQGuiBarrier( "map3_sw_map3_icon3_layout" , "map3_sw_map3_icon3_anim" ) );

			//子要素として登録
			AddChild( "map_lo", m_anim );

			// List index n is attached to element "icon" plus n+1.
			AddChild( "icon1", m_barrier_list[0] );
			AddChild( "icon2", m_barrier_list[1] );
			AddChild( "icon3", m_barrier_list[2] );

		}

		/// <summary>
		/// パーツ演出.
		/// </summary>
		public override void PartsAction( int no )
		{
			// Plays the barrier's go animation with argument 1; no must be 0 to 2.
			m_barrier_list[no].Go( 1 );
		}

		/// <summary>
		/// パーツ演出終了.
		/// </summary>
		public override void SetPartsEnd( int no )
		{
			// Only sets the cleared flag; the visible loop changes the next time the barrier's in
			// animation finishes.
			m_barrier_list[no].SetClear();
		}
	}

	/// <summary>
	/// エリア03の演出クラス.
	/// </summary>
	public class clQGuiMap03Anim : clQGuiBase
	{
		public clQGuiMap03Anim() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map3";
			file_list_data.layout = "map3_sw_map3_lo_layout";
			file_list_data.anim_list.Add( "map3_sw_map3_lo_anim" );
			file_list_data.pack_list.Add( "map3_02_pack" );
			bundle_file_info_list.Add( file_list_data );
		}
	}

	/// <summary>
	/// 障害物クラス.
	/// </summary>
	public class clQGuiBarrier : clQGuiBase
	{
		/// <summary>
		/// False until SetClear or a finished go animation; read when the in animation ends.
		/// </summary>
		private bool m_bIsClear;

		/// <summary>
		/// Barriers differ only in layout and animation names; bundle and pack are shared.
		/// </summary>
		public clQGuiBarrier( string layoutName , string animName ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map3";
			file_list_data.layout = layoutName;
			file_list_data.anim_list.Add( animName );
			file_list_data.pack_list.Add( "map3_02_pack" );
			bundle_file_info_list.Add( file_list_data );
		}

		protected override void DoUpdate()
		{
			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					// When the in animation ends, a cleared barrier loops "lo_01" in ON_01,
					// otherwise "lo_" in ON_00.
					if( !layout.Root.CheckAnimation() )
					{
						if( m_bIsClear == true )
						{
							layout.Root.StartAllAnimLoop( "lo_01" );
							m_phase = emPhase.ON_01;
						}
						else
						{
							layout.Root.StartAllAnimLoop( "lo_" );
							m_phase = emPhase.ON_00;
						}
					}
					break;

				case emPhase.ANIM_GO:
					if( !layout.Root.CheckAnimation() )
					{
						// The target becomes a two-digit suffix, e.g. target 1 loops "lo_01", the
						// same loop the cleared path above uses.
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );	// アニメ再生(at 1anim)
						m_bIsClear = true;
						// The phase moves m_go_target steps past ON_01.
						m_phase = emPhase.ON_01 + m_go_target;				// 待機復帰
					}
					break;


				//--------- 以下システム資料のひな形 -----------//
				// 退場
				case emPhase.ANIM_EN:
					if( !layout.Root.CheckAnimation() )
					{
						Off();
					}
					break;

				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		/// <summary>
		/// Can be called before In so the barrier opens in its cleared loop.
		/// </summary>
		public void SetClear()
		{
			m_bIsClear = true;
		}
	}
}
