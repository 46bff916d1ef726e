namespace LandeLor
{
	/// <summary>
	/// One row of the records (achievement) list: the layout record_sw_list_layout of the
	/// Layout_record bundle. On its own it only carries the layout, which BelratorGlobal caches
	/// ahead (CacheXml); clQGuiTorophyListEx fills the row with an achievement.
	/// </summary>
	public class clQGuiTorophyList : clQGuiBase
	{
		public clQGuiTorophyList()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_record";
				info.layout = "record_sw_list_layout";
				info.pack_list.Add("rec_pack");
				bundle_file_info_list.Add(info);
			}
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_common";
				info.pack_list.Add("common_00_pack");
				bundle_file_info_list.Add(info);
			}
		}
	}
}
