/*
 * Help menu button built from an animated layout. The constructor may store a text key and an
 * image key, and Initialize applies them: the text from the "T_Help" bank and the image by UV key.
 * Two SetImage overloads pick the icon either by number or by key.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQGuiHelpListButton : clQGuiButton
	{
		private String m_TextID;
		private String m_ImageID;
		public clQGuiHelpListButton( String text, String image )
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
			m_TextID = text;
			m_ImageID = image;
		}
		public clQGuiHelpListButton()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_b_top_anim_layout";
			bundle_file_info.anim_list.Add("help_sw_b_top_anim_anim");
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );
		}
		protected override void Initialize()
		{
			if( m_TextID != null ){
				SetText("T_Help",m_TextID);
			}
			if( m_ImageID != null ){
				SetImage( m_ImageID );
			}
			layout.Root.SetOutScreenUpdate( true ); // メッセージ位置が見切れる可能性あり
		}
		public void SetText(String bank, String key)
		{
			SetText( "sw_b_top_txt", bank, key, true);
		}
		/// <summary>
		/// The key is the number padded to two digits, e.g. 7 gives "help_icon07" and 12 gives
		/// "help_icon12"; both branches fetch the list from the same pack, so only the key depends
		/// on imageId.
		/// </summary>
		public void SetImage( int imageId )
		{
			ImageView image = (ImageView)layout.Root.FindViewByExId( "sw_b_top_tex_icon" );
			// A view of the wrong type would already have thrown at the cast, so this test fails
			// only when the lookup returns null.
			if( image is ImageView ){
				TexUVList uvlist = null;
				if( imageId == 0 || imageId == 4 || 9 <= imageId ){
					uvlist = uvMan.GetTexUVList("help_pack");
				} else {
					uvlist = uvMan.GetTexUVList("help_pack");
				}
				String setImageKey = "help_icon" + imageId.ToString("D02");
				TexUVData uvdata = uvMan.GetUVData( setImageKey );
				image.SetTexture( uvlist, uvdata );
			}
		}
		public void SetImage( String imagekey )
		{
			ImageView image = (ImageView)layout.Root.FindViewByExId( "sw_b_top_tex_icon" );
			if( image is ImageView ){
				TexUVList uvlist = null;
				// Every case loads "help_pack", so the key alone decides the picture.
				switch( imagekey ){
				case "help_icon01":
				case "help_icon02":
				case "help_icon03":
				case "help_icon05":
				case "help_icon06":
				case "help_icon07":
				case "help_icon08":
					uvlist = uvMan.GetTexUVList("help_pack");
					break;
				default:
					uvlist = uvMan.GetTexUVList("help_pack");
					break;
				}
				TexUVData uvdata = uvMan.GetUVData( imagekey );
				image.SetTexture( uvlist, uvdata );
			}
		}
	}
}
