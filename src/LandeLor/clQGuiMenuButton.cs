/*
 * One main menu button and its phase machine. Awake attaches an off-state number plus two
 * clQGuiMenuBtnOn children, "btn_on" and "light", so every number, mark and texture change goes to
 * the off view and to both children. DoUpdate reads touch state each frame and moves between idle
 * (ON_00), pressed (ON_01) and slid-off (ON_04) phases. clQGuiMainMenu drives it from outside with
 * Activate, Reset and Trigger, and watches GetOffEdge and IsWaiting.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiMenuButton : clQGuiButton
	{
		private clQGuiMenuBtnOn				btn_on;
		private clQGuiMenuBtnOn				light;
		private clQGuiMenuNumber			of_num;
		private AbsoluteLayout				btn_of;

		public clQGuiMenuButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		//	初期化.
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_sw_menu_btn_layout";
			info.anim_list.Add("main_sw_menu_btn_anim");
			info.pack_list.Add("main_pack");
			AddBundleFileInfo( info );

			of_num = new clQGuiMenuNumber();
			AddChild( "num", of_num );
			btn_on = new clQGuiMenuBtnOn();
			AddChild( "btn_on", btn_on );
			light = new clQGuiMenuBtnOn();
			AddChild( "light", light );
		}	

		protected override void Initialize()
		{
			btn_of = (AbsoluteLayout)layout.Root.FindViewByExId( "sw_menu_btn_btn_of" );
			btn_of.FindViewByExId( "menu_btn_of_info" ).enabled = false;
		}	

		//	メニューボタン管理.
		protected override void DoUpdate()
		{
			// Touch state is refreshed first so the edge and hold checks below see this frame's
			// input.
			UpdateTouchStat();
			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					if( layout.Root.CheckAnimation() == false )
					{
						layout.Root.StartAllAnimLoop( "lo_" );
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
					
				case emPhase.ON_00:
					// A touch-down edge or a pending trigger starts Go(1).
					if( GetOnEdge() == true || m_bTrigger == true )
					{
						Go( 1 );
					}
					break;
				case emPhase.ON_01:			//	押されたときのアニメーション再生.
					if( IsNone() == true || GetOffEdge() == true || m_bTrigger == true )
					{
						// A forced trigger has no real release, so the state is set to eOffEdge
						// for the parent's GetOffEdge check to see. The trigger is then cleared
						// and InputManager's touch cut-off is lifted.
						if( m_bTrigger == true ){
							m_stat = BUTTON_STAT.eOffEdge;
							m_bTrigger = false;
							InputManager.Instance.TouchCutOff = false;
						}
						Go( 2 );
					}
					// This check comes after Go(2), so a frame where both conditions hold ends in
					// ON_04.
					if( IsRelease() == true )
					{
						m_phase = emPhase.ON_04;
					}
					break;
				case emPhase.ON_02:
					// ON_02 lasts one update: Activate sets it with the "lo_02" loop running, and
					// this returns to ON_00 without restarting the idle loop.
					m_phase = emPhase.ON_00;
					break;
				case emPhase.ON_04:			//	指スライド入り直し.
					if( IsHold() == true )
					{
						m_phase = emPhase.ON_01;
					}
					if( IsNone() == true )
					{
						layout.Root.StartAllAnimLoop( "lo_" );
						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ANIM_GO:		//	ボタン種類アニメーション再生.
					if( layout.Root.CheckAnimation() == false )
					{
						// The target picks both the loop and the phase: target 2 plays "lo_02" and
						// sets the phase to ON_00 plus 2.
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
						m_phase = ( emPhase.ON_00 + m_go_target );
					}
					break;
				case emPhase.ANIM_EN:		//	エンディングアニメーション再生.
					if( layout.Root.CheckAnimation() == false )
					{
						EnableTouchCheck( false );
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		//	ボタンテクスチャ切り替え.
		public void ChangeTexture( string key )
		{
			ViewBase of_btn_image = btn_of.FindViewByExId( "menu_btn_of_btn" );
			string texture = key + "_of";
			if( of_btn_image is ImageView )
			{
				ImageView of_btn_image_view = (ImageView)of_btn_image;
				of_btn_image_view.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( texture ) );
			}
			btn_on.ChangeTexture( key );
			light.ChangeTexture( key );
		}

		//	アニメーションしながら画面遷移.
		public void Activate()
		{
			layout.Root.StartAllAnimLoop( "lo_02" );
			m_phase = emPhase.ON_02;
		}

		//	ボタンを元の状態に戻す.
		public void Reset()
		{
			layout.Root.StartAllAnimLoop( "lo_" );
			m_phase = emPhase.ON_00;
		}

		//	ナンバー数字表示.
		public void SetNumber( int num )
		{
			of_num.SetNumber( num );
			btn_on.SetNumber( num );
			light.SetNumber( num );
		}

		//	Exマーク表示.
		public void SetExMark( bool flag )
		{
			btn_of.FindViewByExId( "menu_btn_of_info" ).enabled = flag;
			btn_on.SetExMark( flag );
			light.SetExMark( flag );
		}

		// ボタン表示設定.
		public void SetButtonShow( bool is_show )
		{
			// These locals hide the fields of the same names; they are layout views looked up by
			// id, not the child GUI objects.
			AbsoluteLayout btn_on = (AbsoluteLayout)layout.Root.FindViewByExId( "sw_menu_btn_btn_on" );
			AbsoluteLayout btn_of = (AbsoluteLayout)layout.Root.FindViewByExId( "sw_menu_btn_btn_of" );
			AbsoluteLayout btn_light = (AbsoluteLayout)layout.Root.FindViewByExId( "sw_menu_btn_light" );

			btn_on.enabled     = is_show;
			btn_of.enabled     = is_show;
			btn_light.enabled   = is_show;
		}
	}
}
