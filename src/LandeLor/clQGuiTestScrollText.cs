/*
 * Scroll-text test container. SetTextGui takes another GUI element, such as a
 * clQGuiTestScrollData, sets up the layout's auto-scroll view, and registers the element with that
 * scroll view and as a child under the name "test_yoko".
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// スクロール用テキストのテスト。
    /// </summary>
    public class clQGuiTestScrollText : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestScrollText() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            resLayoutName = "Layout/_test/_test_scroll_text/scroll_text/_test_scroll_text_scroll_t_layout";
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");
        }

        public void SetTextGui(clQGuiBase text)
        {
            // Looked up by ex ID, not by plain ID; if the view is missing or is not an
            // AutoScrollView, nothing is added.
            ViewBase v = layout.Root.FindViewByExId("scroll_t_test_yoko");
            if (v is AutoScrollView)
            {
                AutoScrollView a_view = (AutoScrollView)v;
                // Scrolls over the content, using the start_end_stop scroll type.
                a_view.ScrollArea = AutoScrollView.EScrollArea.content;
                a_view.ScrollType = AutoScrollView.EScrollType.start_end_stop;

                // The same name, "test_yoko", is used for the scroll registration and for the
                // child entry.
                AddInScrollViewX("test_yoko", text);//画面外には非表示。
                AddChild("test_yoko", text);
            }
        }

        /// <summary>
        /// OnGUI時の処理を行う。
        /// </summary>
        protected override void DoOnGUI()
        {
        }
    }
}
