/*
 * Second heading bar with the same back-button flow as clQGuiMenuCaption, but it loads the
 * "midasi02" layout and has no forum text. On release of its back button it turns touch off, plays
 * the cancel sound and calls OnEdgeFunc. It then waits in ANIM_TOUCH until the button is waiting,
 * restores touch and calls AnimeEndFunc.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiMenuCaption2 : clQGuiBase
	{
		public enum E_ICON_ID
		{
			E_ICON_JUWEL,
			E_ICON_PLESENT,

			E_ICON_MAX,
		};
		private InputDelegate		m_delegate;
		private clQGuiBackButton		m_back_button;

		public clQGuiMenuCaption2( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4 ) : base( layer )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_root_midasi02_layout";
			info.pack_list.Add("main_pack");
			info.anim_list.Add("main_root_midasi02_layout");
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
					// A release in any ON phase starts ANIM_TOUCH, and touch stays off until the
					// back button reports IsWaiting.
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
					// The end animation runs to its finish before Off; OFF_00 then disables the
					// root layout on every update.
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
			// A single space goes into the first label and the text into the second.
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

		//	アイコン変更.
		public void ChangeIcon( E_ICON_ID id )
		{
			string[] icon_table = new string[]{ "main_midasi_ic_00" , "main_midasi_ic_01" };
			// The table follows the enum order, so E_ICON_JUWEL gives "main_midasi_ic_00";
			// E_ICON_MAX or higher returns early.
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
