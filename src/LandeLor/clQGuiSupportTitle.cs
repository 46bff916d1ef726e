/*
 * Support-screen title bar. Awake registers its layout and pack from Layout_support. SetTitle
 * looks up label in the "Support" message category and writes the result into the
 * sw_sup_title_sup_tit text view.
 */
namespace LandeLor
{
	public class clQGuiSupportTitle : clQGuiBase
	{
		public clQGuiSupportTitle()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		protected override void Awake()
		{
			{
				clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
				item.bundle = "Layout_support";
				item.layout = "support_sw_sup_title_layout";
				item.pack_list.Add("support_pack");
				bundle_file_info_list.Add(item);
			}
		}
		public void SetTitle(string label)
		{
			string msg = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Support", label);
			SetText("sw_sup_title_sup_tit", msg, true, false);
		}
	}
}
