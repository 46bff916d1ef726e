/*
 * Large variant of the summon-list button. It fixes the bundle ID to "2000", starts the UV-list
 * download and registers the anim3 layout with its animation and texture packs.
 */
namespace LandeLor
{
	public class clQGuiSummonMenuButton_L : clQGuiSummonMenuButton
	{
		
		public clQGuiSummonMenuButton_L()
		{
		}
		
		
		protected override void Awake()
		{
			// The base Awake must run first because it creates the `common` queue used two lines
			// below.
			base.Awake();
			this.BundleIdentifier = "2000";
			// With ID "2000" this becomes "dl_summon_2000_pack_uvlist_" followed by the language
			// setting. LoadedCommonUVData stores the result in m_uvData.
			string text = "dl_summon_" + this.BundleIdentifier + "_pack_uvlist_" + LanbeTix.Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage;
			this.common.Request(text + ".xab", AssetBundleRequest.CreateCallBack<string>(new AssetBundleRequest.CallBackBind<string>.CallBack(this.LoadedCommonUVData), text), true);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_sw_btn_sumlist_anim3_layout";
			assetBundleFileInfo.anim_list.Add("summon_sw_btn_sumlist_anim3_anim");
			assetBundleFileInfo.pack_list.Add("summon_01_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
		}
	}
}
