/*
 * Shows the gift box as a popup that lists gift panels in the "list" scroll view, with one
 * all-receive button reused from the friend list layout. Awake queues the friend and common
 * bundles, creates the panel list and attaches the button, so it must run before any AddPanel.
 * DoUpdate runs a phase machine. The in animation ends in ON_00, where touches go to the layout
 * first. A release of the button disables touch, moves to ANIM_TOUCH and consults the delegate. A
 * touched panel has its index held in m_push_btn_no until it is let go. m_panels mirrors the
 * scroll view's contents and is what adding, removing, expiry through SetDeltaTime and the panel
 * count all work on.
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
	/// プレゼントボックスの一覧表示.
	/// </summary>
	public class clQGuiGiftBox : clQGuiBase
	{
		// 内部使用
		public System.Collections.Generic.List<clQGuiListPanel_Gift> m_panels;
		/// <summary>
		/// All-receive button; its off edge starts the delegate callbacks and the ANIM_TOUCH wait,
		/// and PushAllBtn triggers its animation directly.
		/// </summary>
		public clQGuiFriendListButton m_allButton;

		/// <summary>
		/// Delegate
		/// </summary>
		private InputDelegate	m_delegate;

		/// <summary>
		/// 画像を押したタイミング表示用のボタン
		/// </summary>
		private clQGuiButton m_TouchButton;

		/// <summary>
		/// 押下したかどうかのナンバー(-1だと押してない)
		/// </summary>
		public int m_push_btn_no;

		/// <summary>
		/// パネル数を返す
		/// </summary>
		/// <returns>The panel number.</returns>
		public int PanelNum{
			get{
				// Valid only after Awake, which creates the list.
				return(m_panels.Count);
			}
		}

		/// <param name="layer">表示するレイヤー</param>
		public clQGuiGiftBox( LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 ) : base( layer )
		{
		}

		/// <summary>
		/// /押したボタンの番号取得
		/// </summary>
		/// <returns>The pushing button no.</returns>
		public int GetPushingButtonNo(){
			// Holds a panel index only while that panel stays touched in ANIM_04, and -1
			// otherwise.
			return(m_push_btn_no);
		}

		/// <summary>
		/// Queues the bundles, creates m_panels and attaches m_allButton at element "btn_a_00";
		/// m_push_btn_no starts at -1 so no panel counts as pressed.
		/// </summary>
		protected override void Awake()
		{
			//フレンド
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			// The box takes its layout and pack from the friend list bundle.
			file_list_data.bundle = "Layout_user_fri";
			file_list_data.layout = "user_fri_root_fr_pos_layout";
			file_list_data.pack_list.Add( "user_fri_pack" );
			AddBundleFileInfo( file_list_data );

			//これフレンドの使いまわしじゃまずくなるかもしれない
			clQGuiBase.AssetBundleFileInfo file_list_data2	= new clQGuiBase.AssetBundleFileInfo();
			// This second entry brings only the common texture pack and sets no layout.
			file_list_data2.bundle = "Layout_common";
			file_list_data2.pack_list.Add( "common_00_pack" );
			AddBundleFileInfo( file_list_data2 );

			m_panels		= new System.Collections.Generic.List<clQGuiListPanel_Gift>();

			//フレンドの一部を使いまわし
			m_allButton = new clQGuiFriendListButton();
			AddChild( "btn_a_00", m_allButton );

			//ボタンのナンバー初期化
			m_push_btn_no = -1;
		}

		/// <summary>
		/// Advances the phase machine once per frame; each case waits on an animation or touch
		/// state and then moves m_phase on.
		/// </summary>
		protected override void DoUpdate()
		{
			switch( m_phase )
			{
			case emPhase.ANIM_IN:
				// Touch stays off until the in animation has finished, then it is enabled and
				// waiting begins.
				if( !layout.Root.CheckAnimation() )
				{
					EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;
				}
				break;

			case emPhase.ON_00:
				TouchInfo touchInfo = InputManager.Instance.GetTouchInfo( 0 );

				if( touchInfo != null )
				{
					//スクロールパネルを使っている場合は最初に呼ばないと駄目
					layout.Root.TouchUpdate( touchInfo );
				}
				// On release of the all button, touch is disabled and the phase moves to
				// ANIM_TOUCH before the delegate is asked.
				if( m_allButton.GetOffEdge() )
				{
					EnableTouchCheck( false, true );
					m_phase = emPhase.ANIM_TOUCH;

					if( m_delegate != null )
					{
						// A false return leaves the switch at once, so the panel scan below is
						// skipped for this frame; the phase stays ANIM_TOUCH either way.
						if( m_delegate.OffEdgeFunc() == false )
						{
							//ここはデリゲートの戻り値でキャンセルするかどうかを決める
							break;
						}
					}
				}

				// Takes the first touched panel in list order; for example with panels 1 and 3
				// both touched, index 1 is recorded.
				for( int index=0; index < m_panels.Count; index++ )
				{
					if( m_panels[index].IsTouch() == true )
					{
						m_push_btn_no = index;
						m_phase = emPhase.ANIM_04;	// 再生
						break;
					}
				}
				break;

			case emPhase.ANIM_04:
				// Stays in this phase until the recorded panel stops reporting a touch, then the
				// index goes back to -1.
				if (m_panels [m_push_btn_no].IsTouch () == false)
				{
					m_push_btn_no = -1;
					m_phase = emPhase.ON_00;	// 待機復帰
				}

				break;

			case emPhase.ANIM_TOUCH:
				// Waits for the button's own animation to return to waiting before re-enabling
				// touch, playing the enter sound and telling the delegate the animation ended.
				if( m_allButton.IsWaiting() )
				{
					EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;

					if( m_allButton != null )
					{
						GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER );
					}

					if( m_delegate != null )
					{
						m_delegate.AnimeEndFunc();
					}
				}
				break;

			//退場
			case emPhase.ANIM_EN:
				// Once the exit animation ends, Off is called; OFF_00 then keeps the root disabled
				// every frame.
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
			// Only starts from OFF_00 and not when nouse is set, so calling it again while shown
			// does nothing.
			if( m_phase != emPhase.OFF_00 )
			{
				return;
			}

			if( this.nouse == true )
			{
				return;
			}

			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop( "in_" );	// Inアニメ再生(Inアニメがないオブジェクトもあるので order_vsync はここで呼ばない)

			//子の表示
			for( int i=0; i < child_list.Count; i++ )
			{
				// Each child runs its own In so buttons and panels animate with the box.
				child_list[i].In();
			}

			layout.Root.SetActiveGameObject( true );

			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
			// Resets the all button's label image each time the box opens.
			m_allButton.ChangeTextImage ("uf_btn_a00_5");
		}

		/// <summary>
		/// 見えるか見えないかのフラグを送る
		/// [0]数表示
		/// [1]使う時は左
		/// [2]使う時は中
		/// [3]使う時は右
		/// </summary>
		public void SelectUseView( bool ninzu, bool leftBtn, bool centerBtn, bool rightBtn ){
			//人数の表示のチェック
			if( ninzu == false ){
				// Hiding the count clears its text; with ninzu true the text is left as it was.
				TextView fig_ninzuText = (TextView)layout.Root.FindViewByExId( "ninzu_ninzu" );
				fig_ninzuText.Text = string.Empty;
			}

			// The count's base image follows ninzu in both directions.
			ImageView fig_ninzuBase = (ImageView)layout.Root.FindViewByExId( "ninzu_base" );
			if( fig_ninzuBase is ImageView ){
				fig_ninzuBase.IsRender = ninzu;
			}

			//ボタンの表示のチェック
			AbsoluteLayout left = (AbsoluteLayout)layout.Root.FindViewByExId( "root_fr_pos_btn_e_00" );
			// Each of the three slots, left, center and right, gets the same flag for both enabled
			// and Show.
			if( left is AbsoluteLayout ){
				left.enabled = leftBtn;
				left.Show = leftBtn;
			}

			AbsoluteLayout center = (AbsoluteLayout)layout.Root.FindViewByExId( "root_fr_pos_btn_e_01" );
			if( center is AbsoluteLayout ){
				center.enabled = centerBtn;
				center.Show = centerBtn;
			}

			AbsoluteLayout right = (AbsoluteLayout)layout.Root.FindViewByExId( "root_fr_pos_btn_e_02" );
			if( right is AbsoluteLayout ){
				right.enabled = rightBtn;
				right.Show = rightBtn;
			}
		}

		/// <summary>
		/// エントリーを追加.
		/// </summary>
		public void AddPanel( clQGuiListPanel_Gift view )
		{
			// Appends to both the "list" scroll view and m_panels, keeping the indices used by
			// RemovePanel(int) and the touch scan in step.
			AddInScrollViewY( "list", view );
			m_panels.Add( view );
		}

		/// <summary>
		/// 一番下のエントリーを削除.
		/// </summary>
		public void RemovePanel()
		{
			// An empty list is left alone.
			if( m_panels.Count == 0 )
			{
				return;
			}

			RemovePanel( m_panels[m_panels.Count-1] );
		}

		/// <summary>
		/// indexで指定したエントリーを削除.
		/// </summary>
		public void RemovePanel( int index )
		{
			// An index at or past Count is ignored.
			if( index >= m_panels.Count )
			{
				return;
			}

			RemovePanel( m_panels[index] );
		}
		public void RemovePanel( clQGuiListPanel_Gift view )
		{
			// Takes the view out of the "list" scroll view and then out of m_panels; the other two
			// overloads both end here.
			RemoveFromScrollView( "list", view, true );
			m_panels.Remove( view );
		}

		/// <summary>
		/// すべてのエントリーをクリア.
		/// </summary>
		public void ClearPanel()
		{
			// Each panel is taken out of the scroll view before the list is emptied in one step.
			foreach (clQGuiFriendListPanel panel in m_panels)
			{
				RemoveFromScrollView( "list", panel, true );
			}
			m_panels.Clear();
		}

		/// <summary>
		/// スクロールバーの位置を取得.
		/// </summary>
		public float GetScrollPos()
		{
			// Returns the scroll offset in panel heights, using the first panel's height for all;
			// e.g. ScrollPosY 300 with 120-high panels gives 2.5. No panels, no scroll view or a
			// zero height all give 0.
			if( m_panels.Count == 0 ){
				return(0);
			}
			ScrollView fig_scroll = (ScrollView)layout.Root.FindViewById( "list" );
			if( fig_scroll != null ){
				float view_height = fig_scroll.ScrollPosY;
				float panel_height = m_panels[0].GetHeight ();
				return(panel_height > 0 ? view_height / panel_height : 0);
			}
			return(0);
		}

		/// <summary>
		/// Set the delegate.
		/// </summary>
		public void SetDelegate( InputDelegate clDelegate ){
			m_delegate = clDelegate;
		}

		/// <summary>
		/// プレゼントの数をLogからももらう(フレンド申請用)
		/// </summary>
		/// <param name="now">Now.</param>
		/// <param name="max">Max.</param>
		public void ChangeNumber( bool isDraw , int now , int max ){
			// Both lookups are type-checked below, so a missing or differently typed element is
			// skipped.
			ViewBase fig_base = layout.Root.FindViewByExId( "ninzu_base" );
			ViewBase fig_ninzu = layout.Root.FindViewByExId( "ninzu_ninzu" );

			if( fig_base is ImageView ){
				ImageView tmp = (ImageView)fig_base;
				tmp.IsRender = isDraw;
			}

			if( fig_ninzu is TextView ){
				TextView tmp = (TextView)fig_ninzu;
				if( isDraw == true ){
					// Each number is right-aligned in three characters: now 5 and max 30 give "
					// 5/ 30".
					tmp.Text = string.Format("{0,3}/{1,3}",now,max); 
				}else{
					tmp.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// 渡されたデルタタイムを元に表示されているパネル時間の経過を調べ、期限切れになっているパネルがあるかどうか.
		/// </summary>
		public bool SetDeltaTime( int deltatime )
		{
			// Walks backwards so RemovePanel(i) cannot shift panels still to be checked; true is
			// returned if at least one panel expired.
			bool flg = false;

			for(int i = m_panels.Count - 1; i >= 0; i--)
			{
				if(m_panels[i].DeltaTime(deltatime) == true)
				{
					//期限切れの場合は削除
					RemovePanel (i);
					flg = true;
				}
			}

			return(flg);
		}

		/// <summary>
		/// PHPからのレスポンスを無視して全て受け取りボタンのアニメーションを流す.
		/// </summary>
		public void PushAllBtn()
		{
			// Plays the button's trigger animation without waiting for a touch.
			m_allButton.Trigger();
		}
	}
}
