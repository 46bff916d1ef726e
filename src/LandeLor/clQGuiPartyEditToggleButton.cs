/*
 * Two-state switch between the status and ability views, with the current state kept in
 * ToggleState: 1 for status, 0 for ability. DoUpdate refreshes touch state each frame and runs a
 * phase machine. ON_00 and ON_02 wait for a press in each state. A press starts a go transition,
 * and ON_11 and ON_13 wait after a release for a new hold or for no touch. When a go animation
 * ends, the phase reached decides whether ToStatus or ToAbility rewrites which button and label
 * views are shown.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor {
	// 個別アビリティ、ステータス切り替えボタン
	public class clQGuiPartyEditToggleButton : clQGuiButton
	{
		AbsoluteLayout m_normal;
		AbsoluteLayout m_ability;

		/// <summary>
		/// Starts at 1, so the first entry animation settles on the status loop.
		/// </summary>
		int m_ToggleState = 1;
		public int ToggleState {
			get {
				return m_ToggleState;
			}
		}

		public clQGuiPartyEditToggleButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_btn_change_anim_layout";
				fi.anim_list.Add( "party2_sw_btn_change_anim_anim" );
				fi.pack_list.Add( "party_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.bundle_file_info_list.Add( fi );
			}
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();
			
			// Both button halves carry the same two labels, so ToStatus and ToAbility only need to
			// toggle visibility.
			SetText( "sw_btn_change_01_change_01", "T_Party", "party_change_01", true );
			SetText( "sw_btn_change_01_change_02", "T_Party", "party_change_02", true );
			
			SetText( "sw_btn_change_02_change_01", "T_Party", "party_change_01", true );
			SetText( "sw_btn_change_02_change_02", "T_Party", "party_change_02", true );
		}

		public override void In()
		{
			base.In();
		}

		protected override void DoUpdate()
		{
			TouchInfo touch_info = InputManager.Instance.GetTouchInfo( 0 );
			
			UpdateTouchStat();
			
			switch ( m_phase )
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if ( layout.Root.CheckAnimation() == false )
				{
					EnableTouchCheck( true, true );

					// After the entry animation, the loop and waiting phase follow the stored
					// state. A re-entered button keeps showing the last chosen view.
					if( m_ToggleState == 1 )
					{
						layout.Root.StartAllAnimLoop( "lo_");
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					else
					{
						layout.Root.StartAllAnimLoop( "lo_02" );
						m_phase = clQGuiBase.emPhase.ON_02;
					}
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				if ( GetOnEdge() == true )
				{
					Go( 1 );
				}
				break;
			case clQGuiBase.emPhase.ON_01:
				// Ending or leaving the touch heads to target 2. A release instead parks the
				// machine in ON_11.
				if ( IsNone() == true || GetOffEdge() == true )
				{
					Go( 2 );
				}

				if ( IsRelease() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_11;
				}
				break;
				
			case clQGuiBase.emPhase.ON_02:
				if ( GetOnEdge() == true )
				{
					Go( 3 );
				}
				break;
				
			case clQGuiBase.emPhase.ON_03:
				// Mirror of ON_01 for the ability state: ending the touch heads back to target 0.
				if ( IsNone() == true || GetOffEdge() == true )
				{
					Go( 0 );
				}
				
				if ( IsRelease() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_13;
				}
				break;
			// Waits after a release. A new hold returns to ON_01, and no touch restores the status
			// idle loop.
			case clQGuiBase.emPhase.ON_11:
				
				if ( IsHold() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_01;
					
				}
				if ( IsNone() == true )
				{
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				
				break;
				
			case clQGuiBase.emPhase.ON_13:
				if ( IsHold() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_03;
				}
				if ( IsNone() == true )
				{
					layout.Root.StartAllAnimLoop( "lo_02" );
					m_phase = clQGuiBase.emPhase.ON_02;
				}
				break;
				
				
			case clQGuiBase.emPhase.ANIM_GO:
				if ( layout.Root.CheckAnimation() == false )
				{
					// Target 0 uses the plain lo_ loop. Other targets get a two-digit suffix, e.g.
					// 2 gives lo_02.
					if( m_go_target == 0 )
					{
						layout.Root.StartAllAnimLoop( "lo_" );
					}
					else
					{
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString( "D02" ) );
					}

					m_phase = (clQGuiBase.emPhase)( 9 + m_go_target );
					
					// Only reaching ON_00 or ON_02 switches the visible views. Any other target
					// leaves them unchanged.
					if( m_phase == clQGuiBase.emPhase.ON_00 )
					{
						ToStatus();
					}
					else if( m_phase == clQGuiBase.emPhase.ON_02 )
					{
						ToAbility();
					}
				}
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if ( layout.Root.CheckAnimation() == false )
				{
					EnableTouchCheck( false, true );
					Off();
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
				break;
			}
		}

		// 通常表示にする
		void ToStatus()
		{
			// Shows the first button with its change_01 and change_02 texts and hides the second
			// button with its texts. ToAbility sets each of these six flags to the opposite value.
			ImageView     b_view = (ImageView)layout.Root.FindViewByExId( "sw_btn_change_01_btn" );
			TextView      t_view00 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_01_change_01" );
			TextView	  t_view01 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_02_change_01" );

			ImageView     b_view2 = (ImageView)layout.Root.FindViewByExId( "sw_btn_change_02_btn" );
			TextView      t_view2 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_02_change_02" );
			TextView      t_view3 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_01_change_02" );
			
			b_view.Show = true;
			t_view00.Show = true;
			t_view01.Show = false;
			b_view2.Show = false;
			t_view2.Show = false;
			t_view3.Show = true;

			m_ToggleState = 1;
		}

		// アビリティ表示にする
		public void ToAbility()
		{
			// Being public, this can also be called directly to force the ability view. That sets
			// ToggleState to 0 without starting any animation or changing the phase.
			ImageView     b_view = (ImageView)layout.Root.FindViewByExId( "sw_btn_change_01_btn" );
			TextView      t_view00 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_01_change_01" );
			TextView	  t_view01 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_02_change_01" );

			ImageView     b_view2 = (ImageView)layout.Root.FindViewByExId( "sw_btn_change_02_btn" );
			TextView      t_view2 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_02_change_02" );
			TextView      t_view3 = (TextView)layout.Root.FindViewByExId( "sw_btn_change_01_change_02" );
			
			b_view.Show = false;
			t_view00.Show = false;
			t_view01.Show = true;
			b_view2.Show = true;
			t_view2.Show = true;
			t_view3.Show = false;


			m_ToggleState = 0;

		}
	}
}
