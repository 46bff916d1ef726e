/*
 * Shows one line of ability text in the status layout. Awake queues the layout and the status
 * texture pack, and ChangeText looks up a message by bank and key and writes it into the single
 * text view sw_abi_abi_txt.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;

namespace LandeLor
{
	public class clQGuiAbilityBar : clQGuiBase
	{

		public clQGuiAbilityBar() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_status";
			info.layout = "status_sw_abi_layout";
			info.pack_list.Add ("status_pack");
			bundle_file_info_list.Add (info);
		}

		// 能力テキストの変更
		public void ChangeText(string bank,string key)
		{
			string text = MessageManager.Instance.GetMessage(bank,key);

			SetText("sw_abi_abi_txt",text,true,false);
		}

		// デバッグ用
		public void DebugChangeText(string text)
		{
			// Writes the given string directly and skips the message lookup.
			SetText("sw_abi_abi_txt",text,true,false);
		}
	}
}
