/*
 * Battle overlay built from one asset bundle entry that Awake adds straight to the bundle list,
 * with the base class's out-screen update flag turned on in Initialize.
 */
namespace LandeLor
{
	using LanbeTix.Gfx;

	public class clQGuiInfiniteCharrengeFin : clQGuiBase
	{
		public clQGuiInfiniteCharrengeFin() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle_en";
			assetBundleFileInfo.layout = "battle_en_sw_charrengef_anim_layout";
			assetBundleFileInfo.anim_list.Add("battle_en_sw_charrengef_anim_anim");
			assetBundleFileInfo.pack_list.Add("battle_en_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
		}

		protected override void Initialize()
		{
			this.SetOutScreenUpdate(true);
		}
	}
}
