/*
 * Button that loads the status bundle's "status_sw_btn_b_layout" with its animation and pack
 * through AddBundleFileInfo; the comment editor uses it as its OK button.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiStatusCommentBtn : clQGuiButton
	{

		public clQGuiStatusCommentBtn() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_status";
			aBundleFI.layout = "status_sw_btn_b_layout";
			aBundleFI.anim_list.Add("status_sw_btn_b_anim");
			aBundleFI.pack_list.Add("status_pack");
			
			this.AddBundleFileInfo(aBundleFI);
		}
	}
}
