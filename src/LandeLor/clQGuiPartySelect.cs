/*
 * Shows a party selection popup that pages through up to five party pages with swipes or arrow
 * buttons, and lets the caller read the chosen page and decide button presses. The caller fills
 * the list of selectable pages with ClearValidPage and RegistValidPage, picks the start page with
 * SettingFirst, then opens the popup with In(type_no). A page number indexes both the page objects
 * and the indicator images, so it must be 0 to 4. While in ON_00, swipes call ChangePage, which
 * plays leave and enter animations and waits in ANIM_01 until both finish. A page flagged cost
 * over hides the decide button and shows the cost over message instead.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiPartySelect : clQGuiBase
	{
		private const int PAGE_NUM = 5;

		private ImageView[] m_page;
		private clQGuiPartySelectDecideButton m_Decide;
		private clQGuiButton m_ArrowL;
		private clQGuiButton m_ArrowR;
		private clQGuiPartySelectMessage m_Message;
		private List<clQGuiPartySelectPage> m_PageList;
		
		/// <summary>
		/// Pages that may be shown, in the order swipes move through them; now_page_index indexes
		/// this list, not m_PageList.
		/// </summary>
		private List<clValidPageInfo> m_ValidPageList;

		private int now_page_index;
		/// <summary>
		/// Page numbers of the pages sliding in and out during ANIM_01.
		/// </summary>
		private int in_page;
		private int out_page;
		
		/// <summary>
		/// When true, ChangePage does nothing, so the shown page cannot change.
		/// </summary>
		public bool m_page_fix;

		private TextView m_PartyIndexView;

		public clQGuiPartySelect( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP3 ) : base( layer ){
		}
		
		protected override void Awake()
		{
			m_page = new ImageView[PAGE_NUM];

			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_root_sel_party_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
			
			m_Decide = new clQGuiPartySelectDecideButton();
			AddChild( "btn", m_Decide );

			m_Message = new clQGuiPartySelectMessage();
			AddChild( "msg", m_Message );

			m_ArrowR = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
			AssetBundleFileInfo r_info = new AssetBundleFileInfo();
			r_info.bundle = "Layout_party2";	//	AssetBundleの名前
			r_info.layout = "party2_sw_sel_p_yaji_r_anim_layout";//	AABのファイル名
			r_info.anim_list.Add( "party2_sw_sel_p_yaji_r_anim_anim" );
			r_info.pack_list.Add( "party_pack" );
			m_ArrowR.AddBundleFileInfo( r_info );
			AddChild( "yaji_r", m_ArrowR );

			m_ArrowL = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
			AssetBundleFileInfo l_info = new AssetBundleFileInfo();
			l_info.bundle = "Layout_party2";	//	AssetBundleの名前
			l_info.layout = "party2_sw_sel_p_yaji_l_anim_layout";//	AABのファイル名
			l_info.anim_list.Add( "party2_sw_sel_p_yaji_l_anim_anim" );
			l_info.pack_list.Add( "party_pack" );
			m_ArrowL.AddBundleFileInfo( l_info );
			AddChild( "yaji_l", m_ArrowL );

			// All five pages are created and attached under the same child name; which one shows
			// depends on the valid page list.
			m_PageList = new List<clQGuiPartySelectPage>(PAGE_NUM);
			for( int _i=0; _i<PAGE_NUM; _i++ ){
				clQGuiPartySelectPage party_page = new clQGuiPartySelectPage();
				AddChild( "party", party_page );
				m_PageList.Add( party_page );
			}

			m_ValidPageList = new List<clValidPageInfo>( PAGE_NUM );
		}

		protected override void Initialize()
		{
			ImageView v = (ImageView)layout.Root.FindViewById( "bg" );
			v.IsOutScreenUpdate = true;
			
			m_PartyIndexView = (TextView)layout.Root.FindViewByExId( "root_sel_party_party_num" );
			
			for( int _i=0; _i<PAGE_NUM; _i++ ){
				// Indicator images are numbered from 1, so page 0 uses "page1".
				m_page[ _i ] = (ImageView) layout.FindViewById( "page" + (_i+1).ToString() );
			}

		}//	Initialize()

		public void ClearValidPage(){
			m_ValidPageList.Clear();
		}
		
		public void RegistValidPage( int no, int IsCostOver ){
			clValidPageInfo _PageInfo = new clValidPageInfo();
			_PageInfo.no_ = no;
			// Only the value 1 marks a page as cost over; any other value clears the flag.
			if(IsCostOver==1){
				_PageInfo.isCostOver_ = true;
			}else{
				_PageInfo.isCostOver_ = false;
			}
			m_ValidPageList.Add( _PageInfo );
		}

		/// <summary>
		/// Starts on the valid page matching the saved current party, which counts from 1. A saved
		/// party 3 looks for page 2, and with valid pages 0, 2 and 4 that is index 1. When no entry
		/// matches, the first valid page is used.
		/// </summary>
		public void SettingFirst(){
			now_page_index = 0;
			for( int _i=0; _i<m_ValidPageList.Count; _i++ ){
				if( m_ValidPageList[ _i ].no_ == (LanbeTix.Singleton<clSaveData>.Instance.CurrentPartyNo - 1)){
					now_page_index = _i;
					break;
				}
			}
		}
		
		/// <summary>
		/// The parameterless In does nothing; opening goes through In(type_no).
		/// </summary>
		public override void In()
		{
		}

		/// <summary>
		/// Does nothing unless the popup is fully off. At least one valid page must be registered,
		/// since the current entry chooses the page to open and the error display.
		/// </summary>
		public void In( int type_no )
		{
				if( m_phase != emPhase.OFF_00 ){
					return;
				}

				layout.Root.enabled = true;
				layout.Root.StartAllAnimGoStop( "in_" );

				// Type 1 and the quest default show both arrows, type 2 hides them, and the button
				// text follows the type number.
				switch( type_no )
				{
					case 1:	//	help
						m_Decide.SetBtnTextNo( 1 );
						m_Decide.In();
						m_ArrowL.In();
						m_ArrowR.In();
						break;
					case 2:	//	tour
						m_Decide.SetBtnTextNo( 2 );
						m_Decide.In();
						m_ArrowL.Off();
						m_ArrowR.Off();
						break;

					default:
					case 0:	//	quest
						m_Decide.SetBtnTextNo( 0 );
						m_Decide.In();
						m_ArrowL.In();
						m_ArrowR.In();
						break;
				}

				m_PageList[ m_ValidPageList[ now_page_index ].no_ ].In();
				layout.Root.SetActiveGameObject( true );
				LayoutDraw = true;
				m_phase = emPhase.ANIM_IN;
				if( m_ValidPageList[ now_page_index ].isCostOver_==true ){
					SetError( true );
				}else{
					SetError( false );
				}
		}

		public void SetPage( int page ){
			if( page < 0 || PAGE_NUM <= page ){
				return;
			}

			// Page numbers are shown from 1, so page 2 reads the "party_sel_use_pnum3" message.
			string msg_no = "party_sel_use_pnum" + (page+1);
			m_PartyIndexView.Text = MessageManager.Instance.GetMessage( "T_Party",msg_no );
			
			for( int _i=0; _i<PAGE_NUM; _i++ ){
				TexUVList tex_uv_list;
				TexUVData tex_uv_data;

				// Only the current page's indicator uses the selected image; the rest use the
				// unselected one.
				if( _i == page ){
					tex_uv_data = uvMan.GetTextureData("party_edit_page_01", out tex_uv_list);
				}else{
					tex_uv_data = uvMan.GetTextureData("party_edit_page_00", out tex_uv_list);
				}
				if( tex_uv_list != null && tex_uv_data != null ){
					m_page[ _i ].SetTexture( tex_uv_list ,tex_uv_data );
				}
			}
		}

		public int GetNowPage(){
			// Returns the page number of the current entry, not its position in the valid list.
			return m_ValidPageList[ now_page_index ].no_;
		}

		public clQGuiPartySelectChara[] Chara( int page )
		{
			return m_PageList[ page ].Chara;
		}

		/// <summary>
		/// The message and the decide button are shown alternately, so a cost over page leaves no
		/// decide button to press.
		/// </summary>
		public void SetError( bool is_error ){
			m_Message.SetDisp( is_error );
			m_Decide.SetDisp( !is_error );
		}

		public bool PushDecideButton(){
			bool ret = m_Decide.GetOffEdge();
			if( ret )
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER,false);
			}
			return ret;
		}

		public bool PushArrowLeftButton(){
			bool ret = m_ArrowL.GetOffEdge();
			if( ret )
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER,false);
			}
			return ret;
		}

		public bool PushArrowRightButton(){
			bool ret = m_ArrowR.GetOffEdge();
			if( ret )
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER,false);
			}
			return ret;
		}

		public void ChangePage( bool plus ){
			// Paging needs two or more valid pages, the idle phase and no page lock.
			if( m_ValidPageList.Count < 2 ){
				return;
			}

			if( m_phase != emPhase.ON_00 ){
				return;
			}
			
			if( m_page_fix ){
				return;
			}
			if( plus ){
				out_page = m_ValidPageList[ now_page_index ].no_;
				// Wraps around: with three valid pages, moving on from index 2 goes to 0.
				now_page_index++;
				if( now_page_index >= m_ValidPageList.Count ){
					now_page_index = 0;
				}
				in_page = m_ValidPageList[ now_page_index ].no_;
				m_PageList[ out_page ].PlayLeaveLeft();
				m_PageList[ in_page ].PlayEnterRight();
				m_phase = emPhase.ANIM_01;
			}else{
				out_page = m_ValidPageList[ now_page_index ].no_;
				now_page_index--;
				// Moving back from index 0 wraps to the last valid page.
				if( now_page_index < 0 ){
					now_page_index = m_ValidPageList.Count - 1;
				}
				in_page = m_ValidPageList[ now_page_index ].no_;
				m_PageList[ out_page ].PlayLeaveRight();
				m_PageList[ in_page ].PlayEnterLeft();
				m_phase = emPhase.ANIM_01;
			}
			
			// The error display follows the new page at once, before the slide animation ends.
			if( m_ValidPageList[ now_page_index ].isCostOver_==true ){
				SetError( true );
			}else{
				SetError( false );
			}
		}

		protected override void DoUpdate(){
			switch( m_phase ){
				case emPhase.ANIM_ST:
					if( layout.Root.CheckAnimation() == false ){
						Off();
					}
					break;
				case emPhase.ANIM_IN:
					if( layout.Root.CheckAnimation() == false ){

						layout.Root.StartAllAnimLoop( "lo_" );
						SetPage( m_ValidPageList[ now_page_index ].no_ );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					{	//	in

						// Swipes are read only while this popup's layer accepts touch.
						if( GameManager.Instance.QguiManager.LayerTouchEnable( (int)Layer ) )
						{
							TouchInfo touch_info = InputManager.Instance.GetTouchInfo(0);
							if (touch_info != null)
							{
								TouchSwipeDirection dir = touch_info.GetSwipeDirection();

								{
									//	フリック判定
									switch( dir ){
										// A right swipe goes to the previous page and a left swipe
										// to the next.
										case TouchSwipeDirection.Right:
											ChangePage( false );
											break;
										case TouchSwipeDirection.Left:
											ChangePage( true );
											break;
									}
								}
							}
						}
					}
					break;

				case emPhase.ANIM_01:
					// The indicator and party number update only after both pages stop animating.
					if( m_PageList[ in_page ].IsAnim() == false
					 && m_PageList[ out_page ].IsAnim() == false ){
						SetPage( m_ValidPageList[ now_page_index ].no_ );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ANIM_GO:
					if( layout.Root.CheckAnimation() == false ){
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
						m_phase = emPhase.ANIM_EN + 1 + m_go_target;
					}
					break;
				case emPhase.ANIM_EN:
					if( layout.Root.CheckAnimation() == false ){
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}//	DoUpdate()

		/// <summary>
		/// Pairs a page number with its cost over flag; -1 marks an entry whose number was never
		/// set.
		/// </summary>
		public class clValidPageInfo
		{
			public int		no_;		// NOだけ持っとけば、ここから飛べる
			public bool		isCostOver_;
			
			public clValidPageInfo(){
				no_			= -1;
				isCostOver_	= false;
			}
		}
	}
}
