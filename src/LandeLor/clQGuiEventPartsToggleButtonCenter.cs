/*
 * Center toggle button. doAwake registers the hc animated layout and event_pack from Layout_event,
 * and doInitialize binds hc, hc_light and hc_1 as the base, light and active sub-layouts that the
 * base class drives.
 */
namespace LandeLor
{
	public class clQGuiEventPartsToggleButtonCenter : clQGuiEventPartsToggleButtonBase
	{
		protected override void doAwake()
        {
			AssetBundleFileInfo layout_info = new AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_ev_btn_hc_anim_layout";
			layout_info.anim_list.Add("event_sw_ev_btn_hc_anim_anim");
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);
		}

		protected override void doInitialize()
        {
			m_base  = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById( "hc" );
			m_base_light = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById("hc_light");
			m_active = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById( "hc_1" );
		}
	}
}
