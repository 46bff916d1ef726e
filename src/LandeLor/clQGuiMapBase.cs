/*
 * Provides a touchable map with a row of area buttons, each a clQGuiMapAreaBtn child named
 * "area_00", "area_01" and so on. The constructor queues the map layout from the Layout_map bundle
 * and creates the buttons. DoUpdate waits for the in animation, starts the "lo_" loop, and in
 * ON_00 records which button was released, raising m_trig_btn_no only in the frame the press first
 * appears. After a press, touch stays off until that button's animation returns to waiting;
 * callers read GetPushingButtonNo and GetTriggerButtonNo after each update.
 */
using System;
using System.Collections.Generic;
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面で使われるスマホ画面へのタッチパネル
	/// </summary>
	public class clQGuiMapBase : clQGuiBase
    {
		/// <summary>
		/// Default number of area buttons when numArea is not given.
		/// </summary>
		private const int AREA_SUM = 8;


		private string m_layoutRootName;
		private string m_mapName;

		/// <summary>
		/// Index of the button released in the last ON_00 frame, or -1.
		/// </summary>
		private int m_push_btn_no;
		/// <summary>
		/// Set for one update only, when the pushing number goes from -1 to a button index.
		/// </summary>
		private int m_trig_btn_no;
		private int m_numArea;

		private System.Collections.Generic.List<clQGuiMapAreaBtn> m_btn_list;

		public clQGuiMapBase( string	layoutResource,
							  string	textureResource,
							  string	layoutRootName,
							  string	mapName,
							  int		numArea		= AREA_SUM,
							  PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT ) : base( layer )
		{
			// アセットバンドル読み込み情報の作成
			AssetBundleFileInfo file_list_data	= new AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map";
			file_list_data.layout = layoutResource;
			file_list_data.pack_list.Add( textureResource );
			AddBundleFileInfo( file_list_data );

			m_layoutRootName = layoutRootName;
			m_mapName = mapName;
			m_numArea = numArea;
			// エリアボタンの作成
			for( int area_no = 0; area_no < m_numArea; area_no++ )
			{
				// Button i is attached at element "area_" plus i in two digits, e.g. 3 gives
				// "area_03".
				m_btn_list.Add( new clQGuiMapAreaBtn() );
				this.AddChild( "area_" + area_no.ToString( "D02" ), m_btn_list[area_no] );
			}

		}

		protected override void Awake()
		{
			// Both numbers start at -1, meaning no button.
			m_push_btn_no = -1;
			m_trig_btn_no = -1;
			m_btn_list = new List<clQGuiMapAreaBtn>();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Initialize()
		{
			// レイアウト描画ルートの更新
			SetOutScreenUpdate( m_layoutRootName, true );

			// マップ全体ビューの更新
			SetOutScreenUpdate( m_mapName, true );
		}

		/// <summary>
		/// ボタンにテキスト設定.
		/// </summary>
		public void SetText( int no, string text )
		{
			// Numbers outside the button list are ignored.
			if( no < 0 || no >= m_btn_list.Count)
			{
				return;
			}
			m_btn_list[no].SetText( text );
		}
		
		/// <summary>
		/// 押下しているボタンの番号を取得.
		/// </summary>
		public int GetPushingButtonNo()
		{
			return( m_push_btn_no );
		}

		/// <summary>
		/// 押下したボタンの番号を取得.
		/// </summary>
		public int GetTriggerButtonNo()
		{
			return( m_trig_btn_no );
		}

		/// <summary>
		/// 要素名からビューをサーチ.
		/// </summary>
		public ViewBase FindViewByExId( string name )
		{
			// Exposes the root's lookup so callers can reach map elements by external id.
			return( layout.Root.FindViewByExId( name ) );
		}
		

		/// <summary>
		/// コンポーネント実際の処理.
		/// </summary>
		protected override void DoUpdate()
		{
			// 反転防止
			m_trig_btn_no = -1;

			// m_trig_btn_no is cleared above on every update, so a trigger is reported in one
			// frame only.
			switch( m_phase )
			{
			case emPhase.ANIM_IN:		// 演出中
				if( !layout.Root.CheckAnimation() )
				{
					// The loop animation starts only after the in animation, and touch is enabled
					// with it.
					layout.Root.StartAllAnimLoop( "lo_" );	// アニメ再生(at 1anim)
					EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;				// 待機復帰
				}
				break;

			case emPhase.ON_00:		// 待機中
				int push_btn_no = -1;
				for( int i=0; i<m_btn_list.Count; i++ )
				{
					// The first button with an off edge wins; touch is turned off and the phase
					// moves to ANIM_TOUCH.
					if( m_btn_list[i].GetOffEdge() == true )
					{
						push_btn_no = i;
						EnableTouchCheck( false, true );
						m_phase = emPhase.ANIM_TOUCH;		// 演出中
						break;
					}
				}
				// トリガータイミングを検出
				if( ( push_btn_no >= 0 ) && ( m_push_btn_no < 0 ) )
				{
					m_trig_btn_no = push_btn_no;
				}
				// Stored even when -1; ANIM_TOUCH keeps it, so the pressed index stays readable
				// until the button's animation ends and one more ON_00 frame with no press resets
				// it.
				m_push_btn_no = push_btn_no;
				break;

			case emPhase.ANIM_TOUCH:
				// Uses m_push_btn_no, which ON_00 set to the released button before switching
				// here.
				if( m_btn_list[m_push_btn_no].IsWaiting() )
				{
					this.EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;			// 待機復帰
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
		/// 演出開始
		/// </summary>
		public override void In()
		{
			// Ignored unless fully off.
			if( m_phase != emPhase.OFF_00 )
			{
				return;
			}

			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop( "in_" );	// Inアニメ再生(Inアニメがないオブジェクトもあるので order_vsync はここで呼ばない)

			// 子の表示
			for( int i=0; i<child_list.Count; i++ )
			{
				child_list[i].In();
			}

			layout.Root.SetActiveGameObject( true );

			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public override void Out()
		{
			// Touch is disabled first, then the base Out handles the exit.
			EnableTouchCheck( false, true );
			base.Out();
		}
    }
}
