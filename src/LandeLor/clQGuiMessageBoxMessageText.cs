/*
 * Scrolling text part of a notice message: it loads one text layout and writes either a ready
 * string or a bank-and-key lookup into its single text view.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
namespace LandeLor
{
	public class clQGuiMessageBoxMessageText : clQGuiBase
	{
		// コンストラクタ
		public clQGuiMessageBoxMessageText() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}

		// 初期化時
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_sc_txt_layout";
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );
		}

		// 文字列設定
		public void SetMessage(String message)
		{
			SetText( "sw_sc_txt_help_txt", message, true, false);
		}
		// 文字列設定
		public void SetMessage(String bank, String key)
		{
			// This overload resolves the text from a message bank instead of taking it verbatim.
			SetText( "sw_sc_txt_help_txt", bank, key, true);
		}
	}
}
