/*
 * Send form made of a text area plus one send button, both from the user_fri layouts.
 * clQGuiSousinBtn swaps its image, label image and text by key, and clQGuiSousinForm places it at
 * "btn". In ON_00, the form passes a touch that ends inside the text area to the text
 * InputDelegate, and a button release to the send InputDelegate. It then waits in ANIM_TOUCH for
 * the button to settle before calling AnimeEndFunc. SetDelegate must be called before the text
 * area can be touched while input is enabled, because that path calls m_textDelegate without a
 * null check.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	public class clQGuiSousinBtn : clQGuiButton {
		public clQGuiSousinBtn() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_user_fri";
			flInfo.layout = "user_fri_sw_btn_b_layout";
			flInfo.anim_list.Add( "user_fri_sw_btn_b_anim" );
			flInfo.pack_list.Add( "user_fri_pack" );
			this.bundle_file_info_list.Add( flInfo );
		}

		public void ChangeBtnImage( string key )
		{
			// For a missing or non-image view, `as` returns null and the is-check skips the
			// change. The UV list always comes from "user_fri_pack".
			ImageView texture = this.layout.Root.FindViewByExId( "sw_btn_b1_btn" ) as ImageView;
			if ( texture is ImageView ) {
				TexUVList uvList = this.uvMan.GetTexUVList( "user_fri_pack" );
				texture.SetTexture( uvList, this.uvMan.GetUVData( key ) );
			}
		}
		
		public void ChangeTextImage( string key )
		{
			ImageView texture = this.layout.Root.FindViewByExId( "sw_btn_b1_btntxt" ) as ImageView;
			if ( texture is ImageView ) {
				TexUVList uvList = this.uvMan.GetTexUVList( "user_fri_pack" );
				texture.SetTexture( uvList, this.uvMan.GetUVData( key ) );
			}
		}

		public void ChangeText( string bank, string key )
		{
			TextView string_uv_view = this.layout.Root.FindViewByExId( "sw_btn_b1_btn_b_txt" ) as TextView;
			if ( string_uv_view is TextView ) {
				// The label is looked up from the message bank on each call. Nothing changes if
				// the view is not a TextView.
				string text = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( bank, key );
				string_uv_view.Text = text;
			}
		}
	}

	public class clQGuiSousinForm : clQGuiBase {
		clQGuiSousinBtn m_Btn = null;
		InputDelegate m_delegate;
		InputDelegate m_textDelegate;
		clQGuiButton m_PushButton;

		/// <summary>
		/// True by default. EnableFormTouchCheck switches it together with the button's touch
		/// check.
		/// </summary>
		bool m_bIsInputText = true;

		/// <summary>
		/// Text that counts as no input: sending it plays the error sound, just as an empty string
		/// does.
		/// </summary>
		string m_errorText = string.Empty;

		public clQGuiSousinForm() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		public string ErrorTxt {
			set {
				m_errorText = value;
			}
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_user_fri";
			flInfo.layout = "user_fri_sw_sousin_layout";
			flInfo.pack_list.Add( "user_fri_pack" );
			this.bundle_file_info_list.Add( flInfo );

			this.m_Btn = new clQGuiSousinBtn();
			this.AddChild( "btn", this.m_Btn );
		}

		protected override void DoUpdate()
		{
			switch ( this.m_phase ) {
				case emPhase.ANIM_IN:
					if ( this.layout.Root.CheckAnimation() == false ) {
						this.EnableTouchCheck( true, true );
						this.layout.Root.StartAllAnimLoop( "lo_" );
						this.m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:

					//　領域見る
					TouchInfo touchInfo = InputManager.Instance.GetTouchInfo( 0 );
					if ( touchInfo != null ) {
						this.layout.Root.TouchUpdate( touchInfo );
						// エリア
						ViewBase sousinArea = layout.Root.FindViewByExId( "sw_sousin_area" );
						this.layout.Root.TouchUpdate( touchInfo );
						// The text area reacts only while the button is idle (IsNone) and the area
						// view exists.
						if ( this.m_Btn.IsNone() && sousinArea != null ) {
							if ( sousinArea.LayoutHitCheck( touchInfo.renderPosition.x, touchInfo.renderPosition.y )) {
								// 入力可能か
								if ( m_bIsInputText ) {
									if( touchInfo.IsEnded ) {
										// If the text delegate's OffEdgeFunc returns false,
										// AnimeEndFunc is called and the break ends this frame's
										// update before the send button is checked.
										if ( !this.m_textDelegate.OffEdgeFunc() ) {
											this.m_textDelegate.AnimeEndFunc();
											break;
										}
									}
								}

							}
						}
					}


					if ( m_Btn.GetOffEdge() ) {
						this.m_PushButton = this.m_Btn;
						this.EnableTouchCheck( false, true );
						this.m_phase = emPhase.ANIM_TOUCH;
						if ( this.m_PushButton != null ) {
							// GetSendText returns empty when the comment view is missing, so that
							// case also plays the error sound. The check only chooses between the
							// error and enter sounds; the send delegate is called either way.
							if ( GetSendText() == string.Empty
								|| GetSendText() == m_errorText ) {
								// エラー
								GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ERROR );
							} else {
								// 決定
								GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER );
							}
						}
						if ( this.m_delegate != null ) {
							// A false return ends the update, with the phase already set to
							// ANIM_TOUCH.
							if ( !this.m_delegate.OffEdgeFunc() )
							{
								return;
							}
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					// Touch stays off until the pushed button reports IsWaiting. AnimeEndFunc then
					// runs only if the pushed button was the send button.
					if ( this.m_PushButton.IsWaiting() ) {
						this.EnableTouchCheck( true, true );
						this.m_phase = emPhase.ON_00;
						if ( this.m_delegate != null ) {
							if ( this.m_PushButton == this.m_Btn ) {
								this.m_delegate.AnimeEndFunc();
							}
						}

					}
					break;
			}
		}

		public override void In()
		{
			base.In();
			// The default images are applied after base.In each time the form is shown, replacing
			// any set earlier through ChangeBtnImage or ChangeTextImage.
			this.m_Btn.ChangeBtnImage( "uf_btn_b00" );
			this.m_Btn.ChangeTextImage( "uf_btn_b00_2" );
		}

		public void ChangeTextImage( string key )
		{
			this.m_Btn.ChangeTextImage( key );
		}

		public void ChangeBtnImage( string key )
		{
			this.m_Btn.ChangeBtnImage( key );
		}

		public void ChangeBtnText( string bank, string key )
		{
			this.m_Btn.ChangeText( bank, key );
		}

		public void SetSendText( string txt )
		{
			ViewBase textInput = this.layout.Root.FindViewByExId( "sw_sousin_comarea" );
			if ( textInput is TextView ) {
				TextView textVIew = (TextView) textInput;
				textVIew.Text = txt;
			}
		}

		/// <summary>
		/// Reads the "sw_sousin_comarea" text. Returns an empty string if that view is missing or
		/// is not a TextView.
		/// </summary>
		public string GetSendText()
		{
			ViewBase textInput = this.layout.Root.FindViewByExId( "sw_sousin_comarea" );
			if ( textInput is TextView ) {
				TextView textVIew = (TextView) textInput;
				return textVIew.Text;
			}
			return string.Empty;
		}

		public void SetDelegate( InputDelegate sousin,InputDelegate text ) {
			this.m_delegate = sousin;
			this.m_textDelegate = text;
		}

		public void EnableFormTouchCheck( bool flag ) {

			this.m_Btn.EnableTouchCheck( flag, true );
			this.m_bIsInputText = flag;
		}
	}

}
