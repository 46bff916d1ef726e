/*
 * Divider rule part with no behavior of its own. Its Awake only registers the rulerewa_05 layout
 * and event_pack from Layout_event.
 */
namespace LandeLor
{
	public class clQGuiEventRulePartsBorder : clQGuiEventRulePartsBase {
		
		
		protected override void Awake()
        {
			//
			// ■アセットバンドル情報を設定
			//
			AssetBundleFileInfo layout_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_rulerewa_05_layout";
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);
		}
	}
}
