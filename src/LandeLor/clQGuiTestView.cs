/*
 * Test GUI that loads one view-display layout and its texture pack in the constructor; Awake does
 * nothing.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// View表示テスト用GUIベース。
    /// </summary>
    public class clQGuiTestView : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestView() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            resLayoutName = "Layout/_test/_test_view/disp/_test_view_sw_view_layout";
            resTextureNameList.Add("Layout/_test/_test_view/test_view_pack");
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
        }
    }
}
