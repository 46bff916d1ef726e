/*
 * Heading bar for menu screens with a back button. After its intro animation it watches the back
 * button. On release it turns touch off, plays the cancel sound and calls the delegate's
 * OnEdgeFunc; once the button is waiting it restores touch and calls AnimeEndFunc. The text
 * setters fill the second heading label and put a single space in the first, while ChangeTextForum
 * fills the first and hides the second.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor
{
	public class clQGuiMenuCaption : clQGuiBase
	{
		/// <summary>
		/// Ids index the table in ChangeIcon; E_ICON_MAX is only the bound.
		/// </summary>
		public enum E_ICON_ID
		{
			E_ICON_JUWEL,
			E_ICON_PLESENT,

			E_ICON_MAX,
		};
		private InputDelegate		m_delegate;
		private clQGuiBackButton		m_back_button;

		public clQGuiMenuCaption( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4 ) : base( layer )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_root_midasi01_layout";
			info.pack_list.Add("main_pack");
			info.anim_list.Add("main_root_midasi01_anim");
			AddBundleFileInfo( info );

			m_back_button = new clQGuiBackButton();
			AddChild( "btn", m_back_button );
		}	

		protected override void DoUpdate()
		{
			TouchInfo info = InputManager.Instance.GetTouchInfo( 0 );

			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					if( layout.Root.CheckAnimation() == false )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
				case emPhase.ON_01:
				case emPhase.ON_02:
					// All three ON phases listen for the back button in the same way.
					if( m_back_button.GetOffEdge() )
					{
						EnableTouchCheck( false );
						GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_CANCEL );
						m_phase = emPhase.ANIM_TOUCH;
						if( m_delegate != null ){
							m_delegate.OnEdgeFunc();
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					if( m_back_button.IsWaiting() == true )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
						if( m_delegate != null ){
							m_delegate.AnimeEndFunc();
						}
					}
					break;
				case emPhase.ANIM_EN:
					if( layout.Root.CheckAnimation() == false )
					{
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		//	テキスト変更.
		public void ChangeText( string text )
		{
			// The first label gets a single space, and the text goes into the second label.
			SetText( "sw_midasi_midasil", " ", true );
			SetText( "sw_midasi_midasil2", text, true );
		}
		
		//	テキスト変更.
		public void ChangeText( string bank, string key )
		{
			string str = Singleton<MessageManager>.Instance.GetMessage( bank, key );
			SetText( "sw_midasi_midasil", " ", true );
			SetText( "sw_midasi_midasil2", str, true );
		}

		//	テキスト変更.動的文字数対応.
		public void ChangeTextForum( string userName )
		{
			string appendix = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "mm_forum_lbl_biglbl" );
			// The user name is placed into the message template, and the second label is hidden so
			// that only the first label shows it.
			string username = Singleton<TextReplace>.Instance.OtherUsername( appendix, userName );

			TextView constTextView = (TextView)layout.Root.FindViewByExId("sw_midasi_midasil2");
			if (constTextView is TextView)
			{
				constTextView.enabled = false;
			}


			TextView textView = (TextView)layout.FindViewByExId("sw_midasi_midasil");
			
			// Width available per character: a 300-wide label with a 20-character name gives 15.
			// When that is below the font size, the fourth SetText argument is true.
			float textScale = textView.Width / username.Length;

			if ( textScale < textView.TextSize )
			{
				SetText ( "sw_midasi_midasil", username, false, true );
			}
			else
			{	
				SetText ( "sw_midasi_midasil", username, false, false );
			}
		}

		//	アイコン変更.
		public void ChangeIcon( E_ICON_ID id )
		{
			string[] icon_table = new string[]{ "main_midasi_ic_00" , "main_midasi_ic_01" };
			// Ids at or past E_ICON_MAX return before indexing, and E_ICON_PLESENT picks
			// "main_midasi_ic_01". The texture is set only if the "icon" view is an ImageView.
			if( id >= E_ICON_ID.E_ICON_MAX ) return;

			ViewBase view = layout.Root.FindViewById( "icon" );
			if( view is ImageView )
			{
				ImageView	iv = ( ImageView )view;
				iv.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( icon_table[ (int)id ] ) );
			}
		}

		//	ボタンデリゲートセット.
		public void SetDelegate( InputDelegate back )
		{
			m_delegate = back;
		}
	}
}
