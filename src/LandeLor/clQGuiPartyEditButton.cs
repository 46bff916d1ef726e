/*
 * A party edit button that loads its animated layout from the party bundle, plays an in animation
 * when turned on, and then runs a touch state machine in DoUpdate keyed on m_phase. It can also
 * sit in a lock phase, ON_04, where touches are ignored. A lock asked for before the button is on
 * is stored and applied by In, which then skips the in animation; once the button is on, SetLock
 * switches directly between the lock animation and the idle loop. ChangeText and ChangeTexture
 * swap images on named views of the layout.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    //-------------------------------------------------------------------------
    // パーティ編集ボタン
    //-------------------------------------------------------------------------
    public class clQGuiPartyEditButton : LandeLor.clQGuiButton
    {
        /// <summary>
        /// Chooses which pair of caption images, right and left, ChangeText puts on the button.
        /// </summary>
        public enum eTexType
        {
			eType_Edit,		// 編集
			eType_Powup,	// 強化
			eType_Evol,		// 進化
			eType_Sale		// 売却
		}

		/// <summary>
		/// m_bLock is the lock currently shown. m_ToLock holds a lock that was asked for before the
		/// button was on, and In applies it; an unlock once on clears it.
		/// </summary>
		private bool	m_bLock;
		private bool	m_ToLock;

		public	clQGuiPartyEditButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}

		/// <summary>
		/// Reports only the lock currently shown, so after SetLock(true) before In this stays false
		/// until In applies the pending lock.
		/// </summary>
		public bool	IsLock { get{ return m_bLock; } }

		protected override void Awake()
		{
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_party2";
				info.layout		= "party2_sw_edit_btn_02_anim_layout";
				info.anim_list.Add( "party2_sw_edit_btn_02_anim_anim" );
				info.pack_list.Add( "party_pack" );

				base.bundle_file_info_list.Add( info );
			}
			
			m_bLock	= false;
		}

		public override void In()
		{
			// In starts only from the fully off phase and does nothing while nouse is set.
			if( m_phase != emPhase.OFF_00 ) return;
			if( nouse ) return;
			
			layout.Root.enabled		= true;
			layout.Root.DoInLayout( true );	// 空の遊びを実行する

			// A pending lock goes straight to ON_04, so the ANIM_IN step never runs for this In.
			if( m_ToLock ) {
				layout.Root.StartAllAnimGoStop( "lo_03" );
				m_bLock	= true;
				m_phase	= emPhase.ON_04;
			} else {
				layout.Root.StartAllAnimGoStop( "in_" );
				m_phase	= emPhase.ANIM_IN;
			}

			// 子供の演出呼んで回る
			for( int i=0; i<child_list.Count; i++ )
			{
				child_list[i].In();
			}
			LayoutDraw	 = true;
		}

		protected override void DoUpdate()
		{
			TouchInfo		touch		= InputManager.Instance.GetTouchInfo( 0 );
			// Refreshes the touch state that the edge, hold, release and none checks below read on
			// this frame.
			UpdateTouchStat();

			switch( m_phase )
			{
			case	emPhase.ANIM_IN:
				if( !layout.Root.CheckAnimation() )
				{
					EnableTouchCheck( true, true );		// アニメーション終わるまでタッチチェック無効
					layout.Root.StartAllAnimLoop( "lo_04" );
					m_bLock		= false;
					m_phase		= emPhase.ON_00;
				}
				break;

			// オンボタン
			case	emPhase.ON_00:
				if( GetOnEdge() || m_bTrigger ) Go(1);
				break;

			case	emPhase.ON_01:
				if( IsNone() || GetOffEdge() || m_bTrigger )
				{
					// A trigger set from code is turned into an off-edge here and the global touch
					// cut-off is cleared, so the trigger is used up once.
					if( m_bTrigger ) {
						m_stat				 = BUTTON_STAT.eOffEdge;
						m_bTrigger			 = false;
						InputManager.Instance.TouchCutOff = false;
					}
					Go(2);
				}
				// A release moves to ON_03, which then goes back to ON_01 on hold or returns to
				// the idle loop in ON_00 once nothing touches.
				if( IsRelease() ) m_phase	= emPhase.ON_03;
				break;
			case	emPhase.ON_02:
				layout.Root.StartAllAnimLoop( "lo_" );
				m_phase	= emPhase.ON_00;
				break;
			case	emPhase.ON_03:
				if( IsHold() ) m_phase		= emPhase.ON_01;
				if( IsNone() ) {
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase	= emPhase.ON_00;
				}
				break;
			// While locked every touch is ignored until SetLock(false) moves the button back to
			// ON_00.
			case	emPhase.ON_04:	// ロック状態
				break;

			// ターゲット派生
			case	emPhase.ANIM_GO:
				{
					if( !layout.Root.CheckAnimation() )
					{
						// D02 pads the target to two digits, so a target of 2 loops "lo_02" and
						// lands in phase ON_00 + 2.
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString( "D02" ) );
						m_phase	= (emPhase.ON_00 + m_go_target);
					}
				}
				break;

			// アウトアニメーション
			case	emPhase.ANIM_EN:
				if( !layout.Root.CheckAnimation() )
				{
					EnableTouchCheck( false, true );		// アニメーション終わるまでタッチチェック無効
					Off();
				}
				break;

			case	emPhase.OFF_00:
				layout.Root.enabled		= false;
				break;
			}
		}

		/// <summary>
		/// ボタンのテキスト変更
		/// </summary>
		/// <param name="type"></param>
		public void ChangeText(eTexType type)
        {
			ImageView	view_R	= (ImageView)layout.Root.FindViewByExId( "sw_edit_btn_02_txt" );
			ImageView	view_L	= (ImageView)layout.Root.FindViewByExId( "sw_edit_btn_02_2_txt" );

			switch( type ){
			case eTexType.eType_Edit:
				view_R.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt7" ) );
				view_L.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt7_2" ) );
				break;
			case eTexType.eType_Powup:
				view_R.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt3" ) );
				view_L.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt3_2" ) );
				break;
			case eTexType.eType_Evol:
				view_R.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt4" ) );
				view_L.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt4_2" ) );
				break;
			case eTexType.eType_Sale:
				view_R.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt2" ) );
				view_L.SetTexture( uvMan.GetTexUVList( "party_pack" ), uvMan.GetUVData( "party_btn_r_txt2_2" ) );
				break;
			}
        }

		public void ChangeTexture ( string bank, string key )
		{
			ViewBase view_base = layout.Root.FindViewByExId( "sw_edit_btn_02_btn" );
			
			if( view_base is ImageView )
			{
				ImageView view = (ImageView)view_base;
				view.SetTexture( uvMan.GetTexUVList( bank ), uvMan.GetUVData( key ) );
			}
		}

		// ロック状態を指定する
		public void	SetLock( bool is_lock )
		{
			// Phases ordered before ON_00 only record the request, and In applies it later.
			if( m_phase < emPhase.ON_00 ){
				m_ToLock	= is_lock;
			} else if( is_lock ){
				if( !m_bLock )
				{
					layout.Root.StartAllAnimGoStop( "lo_03" );
					m_bLock	= true;
					m_phase	= emPhase.ON_04;
				}
			} else {
				if( m_bLock )
				{
					// An In that went straight to the lock skipped the in animation, which is
					// where touch checking is switched back on.
					EnableTouchCheck( true, true );
					layout.Root.StartAllAnimLoop( "lo_04" );
					m_bLock	= false;
					m_ToLock	= false;
					m_phase	= emPhase.ON_00;
				}
			}
			
		}
	}
}	//	namespace LandeLor
