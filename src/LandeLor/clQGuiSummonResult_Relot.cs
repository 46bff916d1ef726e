/*
 * Summon result screen with left and right buttons. Awake registers the result layout and packs,
 * then builds "btn_l" and "btn_r", each with its own layout, animation and packs. Their order in
 * m_buttons makes them report to the delegate as PANEL_NUM and PANEL_NUM + 1. Initialize runs the
 * base hook and flags the two mask views.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonResult_Relot : clQGuiSummonResult
	{		
		protected override void Awake()
		{
			// The base Awake must run first so m_buttons exists before buttons are added.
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
			assetBundleFileInfo3.layout = "summon_sw_btn_l_anim_layout";
			assetBundleFileInfo3.anim_list.Add("summon_sw_btn_l_anim_anim");
			assetBundleFileInfo3.pack_list.Add("summon_04_pack");
			button.AddBundleFileInfo(assetBundleFileInfo3);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo4 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo4.bundle = "Layout_common";
			assetBundleFileInfo4.pack_list.Add("common_00_pack");
			button.AddBundleFileInfo(assetBundleFileInfo4);
			// The left button goes first, so its delegate index is PANEL_NUM.
			this.m_buttons.Add(button);
			base.AddChild("btn_l", button);
			// The local variable is reused; the left button is already stored in m_buttons and
			// attached as a child.
			button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo5 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo5.bundle = "Layout_summon";
			assetBundleFileInfo5.layout = "summon_sw_btn_r_anim_layout";
			assetBundleFileInfo5.anim_list.Add("summon_sw_btn_r_anim_anim");
			assetBundleFileInfo5.pack_list.Add("summon_04_pack");
			button.AddBundleFileInfo(assetBundleFileInfo5);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo6 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo6.bundle = "Layout_common";
			assetBundleFileInfo6.pack_list.Add("common_00_pack");
			button.AddBundleFileInfo(assetBundleFileInfo6);
			// The right button goes second, so its delegate index is PANEL_NUM + 1.
			this.m_buttons.Add(button);
			base.AddChild("btn_r", button);
		}
		
		
		public override void Initialize()
		{
			base.Initialize();
			// Both mask views have IsOutScreenUpdate set to true.
			ImageView imageView = base.layout.Root.FindViewById("mask1") as ImageView;
			imageView.IsOutScreenUpdate = true;
			imageView = (base.layout.Root.FindViewById("mask2") as ImageView);
			imageView.IsOutScreenUpdate = true;
		}
	}
}
