/*
 * Composite test GUI: a parent layout with its own animation, and a plain clQGuiBase child
 * registered under "anim" with its own layout, animation and the same texture pack. OneShot starts
 * both together, but only from the OFF_00 phase.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUI。
    /// </summary>
    public class clQGuiTestBasic : clQGuiBase
    {
        /// <summary>
        /// 子要素用クラス。
        /// </summary>
        private clQGuiBase m_child_01;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestBasic() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            resLayoutName = "Layout/_test/_test/test/animetion/_test_sw_test_pic_layout";
            resAnimNameList.Add("Layout/_test/_test/test/animetion/_test_sw_test_pic_anim");
            resTextureNameList.Add("Layout/_test/_test/test_pack");

            // The child is configured through its public resource fields instead of a subclass,
            // and it is added only after its resources are named.
            m_child_01 = new clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            m_child_01.resLayoutName = "Layout/_test/_test/test/symbol/_test_test_pic_anim_layout";
            m_child_01.resAnimNameList.Add("Layout/_test/_test/test/symbol/_test_test_pic_anim_anim");
            m_child_01.resTextureNameList.Add("Layout/_test/_test/test_pack");

            AddChild("anim", m_child_01);
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
        }

        /// <summary>
        /// 開始リクエスト。
        /// </summary>
        public override void OneShot()
        {
            // Calls made while already running or animating are ignored, so the start sequence
            // runs only from OFF_00.
            if (m_phase != emPhase.OFF_00) { return; }
            layout.Root.enabled = true;
            // The "st_"-prefixed animations are started and the child's In is called in the same
            // step, so parent and child start together.
            layout.Root.StartAllAnimGoStop("st_");
            m_child_01.In();
            LayoutDraw = true;
            m_phase = emPhase.ANIM_ST;
        }
    }
}
