/*
 * Drives one ability slot of the party edit status. The slot holds a character icon, a book-style
 * set button and an animated change marker, each registered as a child under its own name in the
 * slot layout. Callers change the slot through setters that forward to one of those children.
 * DoUpdate runs a per-frame touch state machine that chooses which change-marker animation plays.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor;
using LandeLor.Game;

namespace LandeLor.Game {
	// 個別カードステータス用ボタンクラス
	public class clQGuiPartyEditStatusAbility : clQGuiButton
	{
		/// <summary>
		/// Change marker. DoUpdate starts its animations, and SetChangeIcon and Hide bring it in or
		/// switch it off.
		/// </summary>
		clQGuiPartyEditStatusAbilityChange m_Change;
		clQGuiPartyEditStatusBookButton m_Book;

		clQGuiCharacter		m_Character;

		ImageView m_Base;

		public clQGuiPartyEditStatusAbility() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		/// <summary>
		/// The layout bundles are registered first, then the children are created. Each AddChild
		/// string is the name that child is registered under in the layout.
		/// </summary>
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_ch_abi_layout";
				fi.pack_list.Add( "party_pack" );
				this.AddBundleFileInfo( fi );
			}
			
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.AddBundleFileInfo( fi );
			}
			
			m_Change = new clQGuiPartyEditStatusAbilityChange();
			AddChild( "change", m_Change );

			m_Book = new clQGuiPartyEditStatusBookButton();
			AddChild( "base", m_Book );

			m_Character = new clQGuiCharacter();
			AddChild( "ch", m_Character );
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Looked up after base.Initialize, once the layout root exists.
			this.m_Base = (ImageView)this.layout.Root.FindViewById( "base_abi" );
		}

		public override void In()
		{
			base.In();
		}

		/// <summary>
		/// Icon data is cleared before the lock is applied. The book button is enabled exactly when
		/// the slot is not locked.
		/// </summary>
		public void SetDispLock( bool is_disp_lock, string levelstr )
		{
			m_Character.HideIconData();
			m_Character.SetLocked( is_disp_lock, levelstr );
			m_Book.SetEnable( !is_disp_lock );
		}
		
		public void SetChangeIcon( bool isdraw )
		{
			if ( isdraw )
			{
				m_Change.In();
			}
			else
			{
				m_Change.Off();
			}
		}

		public void SetDispLoading( bool is_disp )
		{
			m_Character.SetDispLoading( is_disp );
		}

		// テクスチャのセット
		public void SetTexture( int monster_id )
		{
			// Keeps only the last four decimal digits, so 12345 becomes 2345. SetCharacter below
			// passes the id unchanged.
			monster_id %= 10000;
			m_Character.SetCharacter( monster_id );
		}

		// キャラクターセット
		public void SetCharacter( int monster_id )
		{
			m_Character.SetCharacter( monster_id );
		}

		// キャラクターの表示
		public void SetEnableChara( bool enable )
		{
			m_Character.SetCharaEnable( enable );
		}
		
		public void SetEnableBook( bool enable )
		{
			m_Book.SetEnable( enable );
		}

		// キャラクターのステータス情報のロングタップ
		public bool IsPushCharaInfo()
		{
			return m_Character.IsLongTap();
		}

		// コストオーバー
		public void SetCostOver( bool is_over )
		{
			m_Character.SetCostOver( is_over );
		}

		// アビリティを使用している
		public void SetAbilitySet( bool is_use )
		{
			m_Character.SetAbilityUse( is_use );
		}

		/// <summary>
		/// One flag drives both the book button's visibility and the character's selectable state,
		/// after icon data is cleared.
		/// </summary>
		public void SetSelecatable( bool is_set )
		{
			m_Character.HideIconData();
			m_Book.SetEnable( is_set );

			m_Character.SetSelectable( is_set );
		}

		/// <summary>
		/// Clears icon data and turns off both the book button and the change marker.
		/// </summary>
		public void Hide()
		{
			m_Character.HideIconData();
			m_Book.SetEnable( false );
			m_Change.Off();
		}

		/// <summary>
		/// Touch state is refreshed before the switch, so the edge, hold and release queries see
		/// this frame's input. ON_00 waits for a press edge and heads to target 1 with go_00_01.
		/// ON_01 heads to target 2 when the touch ends or leaves, or moves to ON_03 on release.
		/// ON_03 returns to ON_01 while held, or to the ON_00 idle loop when nothing touches.
		/// </summary>
		protected override void DoUpdate()
		{
			TouchInfo touch_info = InputManager.Instance.GetTouchInfo( 0 );
			
			UpdateTouchStat();
			
			switch ( m_phase )
			{
			// Touch checking is switched on only after the entry animation finishes, so presses
			// during it are not acted on.
			case clQGuiBase.emPhase.ANIM_IN:
				if ( m_Change.CheckAnimation() == false )
				{
					m_Change.StartAllAnimLoop( "lo_" );
					this.EnableTouchCheck( true, true );
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				if ( this.GetOnEdge() == true )
				{
					this.Go( 1 );
					m_Change.StartAllAnimGoStop( "go_00_01" );
				}
				break;
			case clQGuiBase.emPhase.ON_01:
				if ( this.IsNone() == true || this.GetOffEdge() == true )
				{
					this.Go( 2 );
					m_Change.StartAllAnimGoStop( "go_01_02" );
				}
				
				if ( this.IsRelease() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_03;
				}
				break;
			case clQGuiBase.emPhase.ON_02:
				m_Change.StartAllAnimLoop( "lo_" );
				m_phase = clQGuiBase.emPhase.ON_00;
				break;
			case clQGuiBase.emPhase.ON_03:
				
				if ( this.IsHold() == true )
				{
					m_phase = clQGuiBase.emPhase.ON_01;
					
				}
				if ( this.IsNone() == true )
				{
					m_Change.StartAllAnimLoop( "lo_" );
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				
				break;
			case clQGuiBase.emPhase.ANIM_GO:
				if ( m_Change.CheckAnimation() == false )
				{
					// The target is formatted to two digits, so target 2 starts the loop "lo_02".
					// A fixed offset then turns the target into the phase to resume in.
					m_Change.StartAllAnimLoop( "lo_" + m_go_target.ToString( "D02" ) );
					m_phase = (clQGuiBase.emPhase)( 9 + m_go_target );
				}

				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if ( m_Change.CheckAnimation() == false )
				{
					// Touch checking is turned off before Off, so the finished exit takes no
					// further input.
					this.EnableTouchCheck( false, true );
					this.Off();
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
					break;
			}
		}
	}
}
