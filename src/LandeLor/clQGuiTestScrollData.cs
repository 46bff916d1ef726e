/*
 * Content element for the scroll-text test: a layout holding the "test_yoko" text view, whose
 * SetText turns off word wrap before setting the text. Its DoOnGUI override is empty.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// スクロール用テキストのデータの準備。
    /// </summary>
    public class clQGuiTestScrollData : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestScrollData() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            resLayoutName = "Layout/_test/_test_scroll_text/scroll_text/_test_scroll_text_text_t_layout";
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");
        }

        public void SetText(string text)
        {
            // If the view is missing or is not a TextView, the call does nothing.
            ViewBase v = layout.Root.FindViewById("test_yoko");
            if (v is TextView)
            {
                TextView t = (TextView)v;
                // Word wrap is turned off before the text is assigned.
                t.WordWrap = false;
                t.Text = text;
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
