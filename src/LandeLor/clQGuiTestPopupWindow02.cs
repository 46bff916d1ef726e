/*
 * Popup window test with two child test buttons, created and added during Awake together with the
 * layout and texture names. InitializeChild sets the second button to texture 2. The update loops
 * the "lo_" animations after the in-animation, and only the first button closes the window.
 * SetText writes a random-number placeholder into "win_txt2".
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用ポップアップウィンドウ。
    /// </summary>
    public class clQGuiTestPopupWindow02 : clQGuiBase
    {
        /// <summary>
        /// ボタン０１。
        /// </summary>
        private clQGuiTestButton m_btn_01;

        /// <summary>
        /// ボタン０２。
        /// </summary>
        private clQGuiTestButton m_btn_02;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestPopupWindow02(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            // Resources and children are set in Awake here, unlike clQGuiTestPopupWindow01, which
            // does so in its constructor.
            resLayoutName = "Layout/_test/_test_popw/test/popw/_test_popw_im_popwin2_layout";
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");

            m_btn_01 = new clQGuiTestButton();
            m_btn_02 = new clQGuiTestButton();

            // Each child is registered under its own name, "btn_01" or "btn_02".
            AddChild("btn_01", m_btn_01);
            AddChild("btn_02", m_btn_02);
        }

        /// <summary>
        /// 子要素が初期化されるとき処理を実行。
        /// </summary>
        protected override void InitializeChild()
        {
            // Base runs first so the children's layouts exist; only the second button's texture is
            // changed, to index 2.
            base.InitializeChild();
            m_btn_02.ChangeTexture(2);
        }

        /// <summary>
        /// 更新処理。
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        // Loops "lo_"-prefixed animations, not "st_" as the other popups do.
                        layout.Root.StartAllAnimLoop("lo_");
                        m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // Only m_btn_01 is polled; a touch on m_btn_02 does not close the window.
                    if (m_btn_01.IsTouch())
                    {
                        Out();
                    }
                    break;

                case emPhase.ANIM_EN:
                    if (!layout.Root.CheckAnimation())
                    {
                        Off();
                    }
                    break;

                case emPhase.OFF_00:
                    break;
            }
        }

        public void SetText(string label)
        {
            ViewBase v = layout.Root.FindViewById("win_txt2");
            if (v is TextView)
            {
                TextView choice_info = (TextView)v;
                // Placeholder made of a fixed prefix and a random float in 0–100.
                choice_info.Text = "dadioa" + UnityEngine.Random.Range(0f, 100f).ToString();
            }
        }
    }
}
