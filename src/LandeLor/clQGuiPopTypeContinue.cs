/*
 * Two-button popup with one text line that reports which button was released. While in ON_00,
 * DoUpdate rewrites m_touchButton every frame, and callers poll it through GetTouchButton. In and
 * Out push and pop an exclusive touch priority around the popup's life.
 */
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	public class clQGuiPopTypeContinue : clQGuiBase {
		clQGuiButton m_btn_00 = null;
		clQGuiButton m_btn_01 = null;
		int m_touchButton = -1;

		/// <summary>
		/// The layout and both button children are set up here in the constructor, not in Awake,
		/// and the children are attached under "btn_01" and "btn_00".
		/// </summary>
		public  clQGuiPopTypeContinue( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 ) : base( layer )
		{
			clQGuiBase.AssetBundleFileInfo flInfo;

			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_poptype_02_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );

			this.m_btn_00 = new clQGuiButton();
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_btn_pop_lb_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_btn_pop_lb_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.m_btn_00.AddBundleFileInfo( flInfo );

			this.m_btn_01 = new clQGuiButton();
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_btn_pop_rb_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_btn_pop_rb_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.m_btn_01.AddBundleFileInfo( flInfo );

			this.AddChild( "btn_01", this.m_btn_01 );
			this.AddChild( "btn_00", this.m_btn_00 );
		}
		
		protected override void Initialize()
		{
		}

		public override void In()
		{
			// In and Out must stay paired so that every PushTouchPriority here has a matching
			// PopTouchPriority in Out.
			GameManager.Instance.QguiManager.PushTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
			base.In();
		}

		public override void Out()
		{
			GameManager.Instance.QguiManager.PopTouchPriority();
			base.Out();
		}


		/* =========================================================================*/
		/*  Window 使用関数																*/
		/* =========================================================================*/

		/*
		 * Title
		 */
		public void SetText( string bank, string key )
		{
			this.SetText( "sw_poptype_02_poptxt_00", bank, key );
		}
		/*
		 * Status
		 */
		public void SetText( string txt )
		{
			this.SetText( "sw_poptype_02_poptxt_00", txt, true, false );
		}
		/*
		 * ボタンチェック
		 */
		public int GetTouchButton()
		{
			// Plays a sound on every call that sees 0 (enter) or 1 (cancel), so polling twice in
			// one frame plays it twice. A value of -1 plays nothing and is returned as is.
			switch ( this.m_touchButton ) {
				case 0x00:
					GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER );
					break;
				case 0x01:
					GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_CANCEL );
					break;
			}
			return this.m_touchButton;
		}
		public void ClearTouchButton()
		{
			this.m_touchButton = -1;
		}


		protected override void DoUpdate()
		{
			switch ( this.m_phase ) {
			// Touch is enabled on the first ANIM_IN frame, without waiting for any in animation to
			// finish.
			case emPhase.ANIM_IN:
				this.EnableTouchCheck( true, true );
				this.m_phase = emPhase.ON_00;
				this.m_touchButton = -1;
				break;
			case emPhase.ON_00:
				// The value is rewritten every ON_00 frame, so a release shows only during its own
				// frame. Releasing m_btn_00 (left-button layout) gives 1, the cancel value, and
				// m_btn_01 (right-button layout) gives 0, the enter value. If both are released
				// together, m_btn_00 wins.
				if ( this.m_btn_00.GetOffEdge() ) {
					this.m_touchButton = 0x01;
				} else if ( this.m_btn_01.GetOffEdge() ) {
					this.m_touchButton = 0x00;
				}
				else {
					this.m_touchButton = -1;
				}
				break;
			case emPhase.OFF_00:
				this.m_touchButton = -1;
				break;
			default:
				break;
			}
		}
	}
}
