/*
 * Single-line title label on the DEFAULT layer that loads the scrtext title layout from
 * Layout_event. SetText writes the given string into the label with word wrap off; the update and
 * GUI hooks add nothing of their own.
 */
using LanbeTix.Gfx;
namespace LandeLor
{
	
	
	public class clQGuiEventPatsScrollText : clQGuiBase {

        public clQGuiEventPatsScrollText() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }

		protected override void Awake()
        {
			//
			// ■アセットバンドル情報を設定
			//
			AssetBundleFileInfo layout_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_scrtext_titletxt_layout";
			AddBundleFileInfo(layout_info);
            
		}

        public void SetText(  string text )
        {
            // The text is written only when the found view is a TextView; otherwise the call does
            // nothing.
            LanbeTix.Gfx.ViewBase label = layout.Root.FindViewByExId( "sw_scrtext_titletxt_title_txt" );
            if( label is LanbeTix.Gfx.TextView )
            {
                LanbeTix.Gfx.TextView quest_title = (LanbeTix.Gfx.TextView)label;
                quest_title.WordWrap = false;
                quest_title.Text = text;
            }
        }

		protected override void DoOnGUI()
        {
		}

		protected override void DoUpdate()
        {
			base.DoUpdate();
		}
	}
}
