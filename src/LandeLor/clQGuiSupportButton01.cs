/*
 * A support-screen button with a text label. Awake queues its layout, animation and the support
 * pack, and ChangeText sets the label from a message key.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiSupportButton01 : clQGuiButton
	{
		public clQGuiSupportButton01() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_sw_btn_01_anim_layout";
			info.anim_list.Add ("support_sw_btn_01_anim_anim");
			info.pack_list.Add ("support_pack");	
			bundle_file_info_list.Add (info);
		}

		public void ChangeText(string label)
		{
			// Passes "Support" beside the label, so callers give message keys such as
			// support_menu_btn_accounting rather than display text.
			SetText ("sw_btn_01_btntxt", "Support", label, true);
		}
	}
}
