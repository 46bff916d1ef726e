/*
 * Test GUI that names one round-number text layout, its animation and the test texture pack in
 * Awake instead of the constructor, and has no other behaviour.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUI。
    /// </summary>
    public class clQGuiTestBlend : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestBlend() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            // Resource names are set during Awake, so they are in place only from Awake onward,
            // not right after construction.
            resLayoutName = "Layout/_test/_test/test/Round/_test_sw_round_num_txt_anim_layout";
            resAnimNameList.Add("Layout/_test/_test/test/Round/_test_sw_round_num_txt_anim_anim");
            resTextureNameList.Add("Layout/_test/_test/test_pack");
        }
    }
}
