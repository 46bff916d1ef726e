/*
 * Large right toggle button. doAwake registers the c animated layout and event_pack from
 * Layout_event, and doInitialize binds btn_c_0 and btn_c_1. Its light layer is looked up under
 * cl0_light, the same id the large left variant uses. SetText is overridden to address the caption
 * image by a different id.
 */
namespace LandeLor
{
	public class clQGuiEventPartsToggleButtonRightLarge : clQGuiEventPartsToggleButtonBase {
		protected override void doAwake()
        {
			AssetBundleFileInfo layout_info = new AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_ev_btn_c_anim_layout";
			layout_info.anim_list.Add("event_sw_ev_btn_c_anim_anim");
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);
		}

		protected override void doInitialize()
        {
			m_base  = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById( "btn_c_0" );
            m_base_light = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById("cl0_light");
			m_active = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewById( "btn_c_1" );
		}

        // テキスト変更 アクティブかどうか
        public override void SetText(int type, bool is_active)
        {
            // Mirrors the base SetText mapping, including storing is_active for types 3 and 4, but
            // writes to the image with id txt in each sub-layout.
            LanbeTix.Gfx.TexUVList tex_uv_list = uvMan.GetTexUVList("event_pack");
            string uv_name = string.Empty;
            switch (type)
            {
                case 0: uv_name = "ev_btn_dtxt_00"; break;
                case 1: uv_name = "ev_btn_dtxt_01"; break;
                case 2: uv_name = "ev_btn_dtxt_02"; break;
                case 3: uv_name = is_active ? "ev_btn_dtxt_03" : "ev_btn_dtxt_03_1"; m_IsActive = is_active; break;
                case 4: uv_name = is_active ? "ev_btn_dtxt_04" : "ev_btn_dtxt_04_1"; m_IsActive = is_active; break;
            }
            if( uv_name != string.Empty )
            {
                m_BtntxtType = type;
                ((LanbeTix.Gfx.ImageView)m_base.FindViewById("txt")).SetTexture(tex_uv_list, uvMan.GetUVData(uv_name));
                ((LanbeTix.Gfx.ImageView)m_active.FindViewById("txt")).SetTexture(tex_uv_list, uvMan.GetUVData(uv_name));
            }
        }
	}
}
