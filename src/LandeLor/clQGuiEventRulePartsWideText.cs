/*
 * Wide-text rule part. It registers the rulerewa_02 layout, binds the txt_00 text view in
 * Initialize, and SetText writes into that view, so SetText must not run before Initialize.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRulePartsWideText : clQGuiEventRulePartsBase {
		private TextView m_Text = null;
		
		protected override void Awake()
        {
			//
			// ■アセットバンドル情報を設定
			//
			AssetBundleFileInfo layout_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_rulerewa_02_layout";
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);
		}

		protected override void Initialize()
        {
			m_Text = (LanbeTix.Gfx.TextView)layout.Root.FindViewById( "txt_00" );
		}

		public void SetText( string text )
        {
			m_Text.Text = text;
		}
	}
}
