/*
 * A help-bundle button built from one animated layout: Awake registers the layout, its animation
 * and the texture pack, and SetText fills the button's single text view from a message bank and
 * key.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQGuiAnnounceBtn : clQGuiButton
	{
		public clQGuiAnnounceBtn()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_btn_kokuti_anim_layout";
			bundle_file_info.anim_list.Add("help_sw_btn_kokuti_anim_anim");
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );
		}
		/// <summary>
		/// The view id is fixed, so callers choose only the bank and the key of the message.
		/// </summary>
		public void SetText(String bank, String key)
		{
			SetText( "sw_btn_kokuti_kokuti", bank, key, true);
		}
	}
}
