/*
 * Main menu screen with five menu buttons, an EXP gauge, an MP gauge and a player status panel.
 * Awake builds and attaches the children. DoUpdate then runs a phase machine: after the intro
 * animation it applies any selection queued by SetMenuSelect and watches for a button release,
 * which it passes to the delegate's OffEdgeFunc. It then waits in ANIM_TOUCH until that button
 * settles and reports it through AnimeEndFunc. Buttons are addressed by fixed indices 0–4
 * throughout, and the Change* methods format player values into layout text fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LandeLor.Game;

namespace LandeLor
{
	/**
	 *  メインメニュークラス.
	 */
	public class clQGuiMainMenu : clQGuiBase
	{
		/// <summary>
		/// Number of menu buttons; Awake, In and the index-based setters hard-code indices 0 to 4,
		/// so this must stay in step with them.
		/// </summary>
		private const int BTN_ETC = 5;
		private List<clQGuiMenuButton>				m_menu_button_list = null;
		private clQGuiExpGauge						m_exp_gauge;
		private clQGuiMagicGauge					m_magic_gauge;

		private InputDelegate						m_MenuButtonDelegate;
		private InputDelegate						m_EtcButtonDelegate;

		private AbsoluteLayout						m_StatusView;

		/// <summary>
		/// Button whose release was caught; it is set when the phase enters ANIM_TOUCH and cleared
		/// when that phase ends.
		/// </summary>
		private clQGuiButton						m_PushButton;

		/// <summary>
		/// Index of the last button activated or whose press finished, read through PushButton; -1
		/// until then.
		/// </summary>
		private int									m_push_button = -1;
		/// <summary>
		/// Selection queued by SetMenuSelect and consumed by DoUpdate once that button is waiting;
		/// -1 means nothing is queued.
		/// </summary>
		private int									m_set_number = -1;

	    /********************************/
	    /*		public Method Function      */
	    /********************************/
	    public clQGuiMainMenu( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.MAIN_MENU ) : base( layer )
	    {
	    }

		public int		PushButton
		{
			get{ return( m_push_button ); }
		}


	    /********************************/
	    /*		protected Method Function      */
	    /********************************/
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_root_pl_btn_pos_layout";
			info.pack_list.Add("main_pack");
			AddBundleFileInfo( info );

			m_menu_button_list = new List<clQGuiMenuButton>();
			for( int i = 0; i < BTN_ETC; ++i ){
				m_menu_button_list.Add( new clQGuiMenuButton() );
			}
			// Index 0 is the button PushMapBtn triggers, index 2 the one SetSummonNum and
			// PushSummonBtn use, and index 4 the one SetMyMenuExMark marks.
			AddChild( "btn_00", m_menu_button_list[0] );
			AddChild( "btn_01", m_menu_button_list[1] );
			AddChild( "btn_02", m_menu_button_list[2] );
			AddChild( "btn_03", m_menu_button_list[3] );
			AddChild( "btn_04", m_menu_button_list[4] );

			m_exp_gauge = new clQGuiExpGauge();
			AddChild("expbar", m_exp_gauge);
			
			m_magic_gauge = new clQGuiMagicGauge();
			AddChild("mpbar", m_magic_gauge );
		}

		protected override void Initialize()
		{
			//	レベル.
			SetText( "sw_pl_pos_level", Singleton<MessageManager>.Instance.GetMessage("T_Map_Quest","main_lv"), true );
			// プレイヤーステータス部分は常に画面外にはみ出すようにする
			SetOutScreenUpdate( "sw_pl_pos_base", true );
			SetIsOverSizeDraw( "sw_pl_pos_base", true );
			SetOutScreenUpdate( true );
			SetIsOverSizeDraw( true );

			// setDispPlayerStat checks this for null before use.
			m_StatusView = (AbsoluteLayout)layout.Root.FindViewById( "pl" );
		}
		protected override void DoUpdate()
		{
			switch( m_phase )
			{
			case emPhase.ANIM_IN:
				if( layout.Root.CheckAnimation() == false ) m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_00:
			case emPhase.ON_01:
				// A queued selection waits until its button reports IsWaiting, and every other
				// button is reset each frame until then. Example: SetMenuSelect(3) resets buttons
				// 0, 1, 2 and 4; once button 3 waits, it is activated, PushButton becomes 3 and
				// the queue is cleared. An index outside 0–4 never matches, so it stays queued.
				if( m_set_number >= 0 )
				{
					for( int i = 0; i < m_menu_button_list.Count; ++i )
					{
						if( i == m_set_number ){
							if( m_menu_button_list[i].IsWaiting() )
							{
								m_menu_button_list[i].Activate();
								m_push_button = i;
								EnableTouchCheck( true );
								m_set_number = -1;
							}
						}else{
							m_menu_button_list[i].Reset();
						}
					}
				}
				for( int i = 0; i < m_menu_button_list.Count; ++i )
				{
					// On a release edge, scene button touch is blocked, touch checks are turned
					// off and the phase moves to ANIM_TOUCH. If OffEdgeFunc returns false the scan
					// stops; otherwise a later button released in the same frame replaces
					// m_PushButton.
					if( m_menu_button_list[i].GetOffEdge() )
					{
						Singleton<BelratorGlobal>.Instance.CurrentScene.permitBtnTouch = false;
						m_PushButton = m_menu_button_list[i];
						EnableTouchCheck( false );
						m_phase = emPhase.ANIM_TOUCH;
						if( m_MenuButtonDelegate != null ){
							if( m_MenuButtonDelegate.OffEdgeFunc( i ) == false ) break;
						}
					}
				}

				// ５メニュー同時押し対策
				if( m_PushButton != null )
				{
					// Runs in the frame the release is caught and resets every other button, so
					// only one press proceeds.
					foreach( var g in m_menu_button_list ) 
					{
						if( !g.Equals( m_PushButton ) )
						{
							g.Reset();
						}
					}
				}

				break;
			case emPhase.ANIM_TOUCH:
				// In this class ANIM_TOUCH is entered only after m_PushButton is set. Once that
				// button waits again, the phase returns to ON_00 even if it was ON_01, and the
				// button's list index goes to PushButton and to AnimeEndFunc.
				if( m_PushButton.IsWaiting() == true ){
					m_phase = emPhase.ON_00;
					int MenuButtonIndex = m_menu_button_list.FindIndex( obj => obj == m_PushButton);
					m_push_button = MenuButtonIndex;
					if( m_MenuButtonDelegate != null ){
						m_MenuButtonDelegate.AnimeEndFunc( MenuButtonIndex );
					}
					m_PushButton = null;
				}
				break;
			}
		}

		// タッチ判定の有効化・無効化
		public override void EnableTouchCheck( bool flag, bool child = true )
		{
			base.EnableTouchCheck( flag, child );
		}

		//	メニューインアニメーション再生.
		public override void In()
		{
			// Returning from the buttons-only state skips the base intro and only moves back to
			// ON_00.
			if( m_phase == emPhase.ON_01 ){
				m_phase = emPhase.ON_00;
			}else{
				base.In();
			}

			setDispPlayerStat( true );

			// Each button appends "_of" or "_on" to these keys.
			m_menu_button_list[0].ChangeTexture( "main_icon_00" );
			m_menu_button_list[1].ChangeTexture( "main_icon_01" );
			m_menu_button_list[2].ChangeTexture( "main_icon_02" );
			m_menu_button_list[3].ChangeTexture( "main_icon_03" );
			m_menu_button_list[4].ChangeTexture( "main_icon_04" );
		}

		//	ボタンだけメニューインアニメーション再生.
		public void DispButtonOnly()
		{
			// Outside ON_00 this runs In first; the panel is then hidden and ON_01 marks the
			// buttons-only state, which In undoes. When called in ON_00, In is skipped.
			if( m_phase != emPhase.ON_00 ){
				In();
			}
			setDispPlayerStat( false );
			m_phase = emPhase.ON_01;
		}

		public void setDispPlayerStat( bool is_disp )
		{
			if( m_StatusView == null ) return;

			m_StatusView.SetShowAllAnimation( is_disp );
		}

		//	レベル更新.
		public void ChangeLevel( int num )
		{
			SetText( "sw_pl_pos_lv", num.ToString(), true );
		}

		//	宝石数.
		public void ChangeGemNum( int num )
		{
			// Right-aligns to three characters: 7 becomes "  7", and longer values are not cut.
			SetText( "sw_pl_pos_gem", string.Format("{0,3}",num) , true );
		}

		// コイン数.
		public void ChangeCoinNum( int num )
		{
			// Uses the current culture's group separators: 12345 becomes "12,345" under an English
			// culture.
			SetText( "sw_pl_pos_coin", string.Format("{0:#,0}",num) , true );
		}

		// 体力回復タイマー設定.
		public void ChangeRecoverTime( int minute, int seccond )
		{
			// A time of zero clears both fields; otherwise 5 minutes 7 seconds shows "05:07".
			if( minute == 0 && seccond == 0 )
			{
				SetText( "sw_pl_pos_kaihuku", string.Empty, true );
				SetText( "sw_pl_pos_kaihuku_num", string.Empty , true );
			}else{
				SetText( "sw_pl_pos_kaihuku", Singleton<MessageManager>.Instance.GetMessage("T_Map_Quest","main_kai"), true );
				SetText( "sw_pl_pos_kaihuku_num", string.Format("{0,0:D2}:{1,0:D2}",minute, seccond ) , true );
			}
		}
		

		//	MP.
		public void ChangeMagicPoint( int now, int max )
		{
			// Now 12 and max 150 give " 12/150" and 8 percent; max 0 leaves the gauge at 0 instead
			// of dividing.
			SetText( "sw_pl_pos_mp", string.Format("{0,3}/{1,3}",now, max ), true );
			float percent = 0.0f;
			if( max != 0 ){
				percent = ( (float)now / max ) * 100.0f;
			}
			m_magic_gauge.SetPercent( percent, 0 );
		}

		public void ChangeExpGauge( int now, int max )
		{
			float percent = 0.0f;
			if( max != 0 ){
				percent = ( (float)now / max ) * 100.0f;
			}
			m_exp_gauge.SetPercent( percent, 0 );
		}

		//	ボタンデリゲートセット.
		public void SetDelegate( InputDelegate menuButton )
		{
			m_MenuButtonDelegate = menuButton;
		}

		//	Exゲージ率設定.
		public void SetExpGauge( float percent, int frame )
		{
			Debug.Log("setexpgauge");
			m_exp_gauge.SetPercent( percent, frame );
		}
		
		//	MPゲージ率設定.
		public void SetMagicGauge( float percent, int frame )
		{
			Debug.Log("setmagicgauge");
			m_magic_gauge.SetPercent( percent, frame );
		}
		
		//	メニューボタン選択登録.
		public void SetMenuSelect( int index )
		{
			// Only queues the index; DoUpdate applies it in ON_00 or ON_01.
			m_set_number = index;
		}

		//	呼び出し回数表示.
		public void SetSummonNum( int num )
		{
			m_menu_button_list[2].SetNumber( num );
		}

		// マイメニューExマーク表示.
		public void SetMyMenuExMark( bool flag )
		{
			m_menu_button_list[4].SetExMark( flag );
		}

		// 強制トリガーイベント
		public void ForceTrigger( int index )
		{
			// The index goes straight into the list, so it must be 0–4.
			m_menu_button_list[ index ].Trigger();
		}

		public void PushMapBtn()
		{
			m_menu_button_list[0].Trigger();
		}

		// 召喚ボタンを強制で押す
		public void PushSummonBtn()
		{
			// Scene button touch is blocked before the trigger, as DoUpdate does on a real
			// release.
			Singleton<BelratorGlobal>.Instance.CurrentScene.permitBtnTouch = false;
			m_menu_button_list[2].Trigger();
		}

		// ボタンリストの有効無効化
		public void SetButtonListState( bool is_enable )
		{
			// Switches touch checking, the number base view and every button's on, off and light
			// views together.
			EnableTouchCheck( is_enable );
			ViewBase NumberBase = layout.Root.FindViewByExId( "root_pl_btn_pos_reg_base" );
			NumberBase.Show = is_enable;
			foreach( var g in m_menu_button_list )
			{
				g.SetButtonShow( is_enable );
			}
		}
	}
}
