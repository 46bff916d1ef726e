/*
 * Builds a share popup from three nested pieces. clQGuiPopWinSNSBase owns the window life cycle,
 * touch priority and back key. clQGuiPopWinSNSAnim holds the back, Facebook and Twitter buttons
 * plus a scroll list, and clQGuiPopWinSNSQuizText is one text row for that list. Callers go only
 * through the base class, whose public methods forward to the anim child. Button presses are
 * polled each frame through the IsPush methods, which return the child buttons' GetOffEdge
 * results.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor {
	public class clQGuiPopWinSNSBase : clQGuiBase {
		clQGuiPopWinSNSAnim m_anim = null;

		public  clQGuiPopWinSNSBase( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.MAIN_MENU ) : base( layer )
		{
		}
		
		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_root_inv2_pos_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );

			this.m_anim = new clQGuiPopWinSNSAnim();
			this.AddChild( "inv", this.m_anim );
		}

		public override void In()
		{
			// Takes exclusive touch, plays the popup sound and turns off the back key, all before
			// base.In starts the window.
			GameManager.Instance.QguiManager.SetTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
			GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_POPUP );
			InputManager.Instance.BackKeyAble = false;

			base.In();
		}

		public override void Out()
		{
			// Priority goes back to NORMAL even if the window is already off, and in that case the
			// early return leaves BackKeyAble unchanged. base.Out is not called: this method
			// starts the "en_" animation itself, and DoUpdate calls Off once that animation ends.
			GameManager.Instance.QguiManager.SetTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.NORMAL );
			if ( IsOff() ) return;
			this.layout.Root.StartAllAnimGoStop( "en_" );
			this.m_phase = emPhase.ANIM_EN;
			InputManager.Instance.BackKeyAble = true;
		}

		protected override void DoUpdate()
		{
			switch ( this.m_phase ) {
			case emPhase.ANIM_IN:
				// Waits for the in animation to end before switching to the "lo_" loop. ON_00 then
				// idles until Out moves the phase to ANIM_EN.
				if ( this.layout.Root.CheckAnimation() == false ) {
					this.layout.Root.StartAllAnimLoop( "lo_" );
					this.m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				break;
			case emPhase.ANIM_EN:
				if ( this.layout.Root.CheckAnimation() == false ) {
					Off();
				}
				break;
			}
		}


		/* =========================================================================*/
		/*  Pop使用関数																*/
		/* =========================================================================*/

		public void AddTextView( clQGuiPopWinSNSQuizText view )
		{
			this.m_anim.AddTextView( view );
		}

		/*
		 * Subject
		 */
		public void SetSubjectText( string text )
		{
			this.m_anim.SetSubjectText( text );
		}

		/* -----------------------------------------------ラッパー関数
		 */
		/*
		 * FacebookButtonをPush
		 */
		public bool IsPushFacebookButton()
		{
			return this.m_anim.IsPushFacebookButton();
		}
		/*
		 * TwitterButtonをPush
		 */
		public bool IsPushTwitterButton()
		{
			// The Twitter check maps to the anim child's IsPushTweetButton.
			return this.m_anim.IsPushTweetButton();
		}
		/*
		 * BackButtonをPush
		 */
		public bool IsPushBackButton()
		{
			return this.m_anim.IsPushBackButton();
		}
	}


	/*
	 * ポップアニメーションコントロール
	 */
	public class clQGuiPopWinSNSAnim : clQGuiBase {
		clQGuiBackButton		m_backBtn = null;
		clQGuiInviteIcButton	m_facebook = null;
		clQGuiInviteIcButton	m_twitter = null;

		public  clQGuiPopWinSNSAnim() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_inv2_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_inv2_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );
			
			m_backBtn = new clQGuiBackButton();
			m_facebook = new clQGuiInviteIcButton();
			m_twitter = new clQGuiInviteIcButton();

			this.AddChild( "back", m_backBtn );
			this.AddChild( "ic00", m_facebook );
			this.AddChild( "ic01", m_twitter );
		}

		public override void In()
		{
			// The icon textures are set each time, before base.In runs.
			this.m_facebook.ChangeTexture( "pop_invite_ic00" );
			this.m_twitter.ChangeTexture( "pop_invite_ic01" );

			base.In();
		}

		/*
		 * ボタンタッチチェック
		 */
		protected override void DoUpdate()
		{
			//ビュー制御
			switch ( this.m_phase ) {
			case emPhase.ANIM_IN:
				// Unlike the parent window, this child enables touch on the first ANIM_IN frame
				// without waiting for its animation to finish.
				this.layout.Root.EnableTouchCheck( true );
				this.m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_00:
				break;
			case emPhase.OFF_00:
				break;
			}
		}

		/*
		 * 題名
		 */
		public void SetSubjectText( string text )
		{
			this.SetText( "sw_fr_inv2_txt_00", text, true, false );
		}

		/*
		 * 追加リストモジュール
		 */
		public void AddTextView( clQGuiPopWinSNSQuizText view )
		{
			// Each row is placed in the vertical scroll view "listspace" of this child's layout.
			this.AddInScrollViewY( "listspace", view );
		}

		/*
		 * Facebookボタン
		 */
		public bool IsPushFacebookButton()
		{
			return m_facebook.GetOffEdge();
		}
		/*
		 * Twitterボタン
		 */
		public bool IsPushTweetButton()
		{
			return m_twitter.GetOffEdge();
		}
		/*
		 * Backボタン
		 */
		public bool IsPushBackButton()
		{
			return m_backBtn.GetOffEdge();
		}
	}


	/*
	 * ポップリストテキスト
	 */
	public class clQGuiPopWinSNSQuizText : clQGuiBase {
		public  clQGuiPopWinSNSQuizText() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_fri2_25pix_txt_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );
		}

		public void SetText( string text )
		{
			this.SetText( "sw_fri2_25pix_txt_txt_00", text, true, false );
		}
	}
}
