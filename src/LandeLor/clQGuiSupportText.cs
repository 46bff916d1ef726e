/*
 * A text block for support pages. Awake queues its layout and the support pack, Initialize keeps
 * it updating while off screen, and SetFAQText reads a message from the Support bank and writes it
 * into the text view.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiSupportText : clQGuiBase
	{
		public clQGuiSupportText() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_sw_scr_txt_layout";
			info.pack_list.Add ("support_pack");	
			bundle_file_info_list.Add (info);

		}

		protected override void Initialize()
		{
			SetOutScreenUpdate(true);
		}

		// 文言設定
		public void SetFAQText(string label)
		{
			string text = MessageManager.Instance.GetMessage ("Support", label);

			TextView txtView = (TextView)layout.Root.FindViewByExId( "sw_scr_txt_sup_txt" );
			TextView txtShaView = (TextView)layout.Root.FindViewByExId( "sw_scr_txt_sup_txt_shadow" );

			// テキスト拡張
			if(txtView is TextView)
			{
				// Turns on IsVariableViewSize for both the text view and its shadow view before
				// the text is set, and only when each id resolves to a TextView.
				txtView.IsVariableViewSize = true;	
			}
			if(txtShaView is TextView)
			{
				txtShaView.IsVariableViewSize = true;	
			}

			// Passes only the main view id to SetText.
			SetText ("sw_scr_txt_sup_txt", text, true, false);
		}
	}
}
