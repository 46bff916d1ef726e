/*
 * Test GUI for an empty label frame whose ChangeState picks one of four looping animations by
 * index and switches the element straight to the on phase.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUI。
    /// </summary>
    public class clQGuiTestEmptyFrame : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestEmptyFrame() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            resLayoutName = "Layout/_test/_test/test/LabelEmptyFrame/_test_swtbl_empty_layout";
            resAnimNameList.Add("Layout/_test/_test/test/LabelEmptyFrame/_test_swtbl_empty_anim");
            resTextureNameList.Add("Layout/_test/_test/test_pack");
        }

        public void ChangeState(int no)
        {
            // Indices outside 0–3 return before the layout is touched, so the switch below always
            // sets a name.
            if (no < 0) { return; }
            if (no > 3) { return; }

            string lo = string.Empty;
            switch (no)
            {
                // For example, no = 2 selects "lo_03".
                case 0: lo = "lo_01";  break;
                case 1: lo = "lo_02";  break;
                case 2: lo = "lo_03";  break;
                case 3: lo = "lo_04";  break;
            }

            layout.Root.StartAllAnimLoop(lo);
            layout.Root.enabled = true;
            LayoutDraw = true;
            // Sets ON_00 directly, with no in-animation phase before it.
            m_phase = emPhase.ON_00;
        }
    }
}
