/*
 * Summon result screen with a single button. Awake registers the result layout and packs and
 * builds one button with its own layout and packs under "btn_a". As the only entry in m_buttons,
 * it reports to the delegate as index PANEL_NUM. Initialize flags the two mask views.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonResult_OneButton : clQGuiSummonResult
	{
		
		public clQGuiSummonResult_OneButton()
		{
		}
		
		
		protected override void Awake()
		{
			// The base Awake must run first so m_buttons exists before the button is added.
			base.Awake();
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_root_summonresult_layout";
			assetBundleFileInfo.pack_list.Add("summon_04_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
			clQGuiButton button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo3 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo3.bundle = "Layout_summon";
			assetBundleFileInfo3.layout = "summon_sw_btn_a_anim_layout";
			assetBundleFileInfo3.anim_list.Add("summon_sw_btn_a_anim_anim");
			assetBundleFileInfo3.pack_list.Add("summon_04_pack");
			// The button's layout bundles are registered on the button itself, not on this screen.
			button.AddBundleFileInfo(assetBundleFileInfo3);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo4 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo4.bundle = "Layout_common";
			assetBundleFileInfo4.pack_list.Add("common_00_pack");
			button.AddBundleFileInfo(assetBundleFileInfo4);
			// Being first in m_buttons, this button is reported as PANEL_NUM + 0.
			this.m_buttons.Add(button);
			base.AddChild("btn_a", button);
		}
		
		
		public override void Initialize()
		{
			// Both mask views have IsOutScreenUpdate set to true.
			ImageView imageView = base.layout.Root.FindViewById("mask1") as ImageView;
			imageView.IsOutScreenUpdate = true;
			imageView = (base.layout.Root.FindViewById("mask2") as ImageView);
			imageView.IsOutScreenUpdate = true;
		}
	}
}
