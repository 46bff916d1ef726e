/*
 * Test GUI that names a second round-number text layout, its animation and the test texture pack
 * in Awake, and adds nothing else.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUI。
    /// </summary>
    public class clQGuiTestRotate : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestRotate() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            // Same texture pack as clQGuiTestBlend, with a different layout and animation.
            resLayoutName = "Layout/_test/_test/test/Round/_test_sw_round_num_txt_anim2_layout";
            resAnimNameList.Add("Layout/_test/_test/test/Round/_test_sw_round_num_txt_anim2_anim");
            resTextureNameList.Add("Layout/_test/_test/test_pack");
        }
    }
}
