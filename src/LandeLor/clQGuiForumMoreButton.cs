/*
 * A button that queues its layout, animation and pack for loading in Awake, and shows the fixed
 * label "More" each time it is shown.
 */
namespace LandeLor
{
using LanbeTix.Gfx;

	public class clQGuiForumMoreButton : clQGuiButton
	{
		public clQGuiForumMoreButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

		protected override void Awake()
		{
			LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_user_fri";
			assetBundleFileInfo.layout = "user_fri_sw_btn_more_layout";
			assetBundleFileInfo.anim_list.Add("user_fri_sw_btn_more_anim");
			assetBundleFileInfo.pack_list.Add("user_fri_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
		}

		public override void In()
		{
			base.In();
			// The label is written on every In call, after base.In, rather than once in Awake.
			this.SetText("sw_btn_more1_more", "More", true, false);
		}
	}
}
