/*
 * Popup window test with one child test button under "btn_00". The update walks the phases: after
 * the in-animation it loops "st_", in ON_00 a touch on the button calls Out, and in ANIM_EN it
 * calls Off once the animation has ended. InitializeChild gives the button its first texture and
 * fills "win_txt2" with placeholder text. SetText later fills both the text and its shadow from
 * the "test01" messages.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用ポップアップウィンドウ。
    /// </summary>
    public class clQGuiTestPopupWindow01 : clQGuiBase
    {
        /// <summary>
        /// ボタン０１。
        /// </summary>
        private clQGuiTestButton m_btn_01;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestPopupWindow01(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
            resLayoutName = "Layout/_test/_test_popw/test/popw/_test_popw_im_popwin1_layout";
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");

            // The child is created and added in the constructor, so it exists before the base
            // class initializes children.
            m_btn_01 = new clQGuiTestButton();
            AddChild("btn_00", m_btn_01);
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
        }

        /// <summary>
        /// 子要素が初期化されるとき処理を実行。
        /// </summary>
        protected override void InitializeChild()
        {
            // Base initialization runs first so the child button's layout exists before
            // ChangeTexture uses it.
            base.InitializeChild();

            m_btn_01.ChangeTexture(0);
            ViewBase v = layout.Root.FindViewById("win_txt2");
            // The is-check is false for null too, so a missing view or one of another type is
            // skipped silently.
            if (v is TextView)
            {
                TextView choice_info = (TextView)v;
                // Placeholder text made of a fixed prefix and a random float from 0 to 100.
                choice_info.Text = "dadioa" + UnityEngine.Random.Range(0f, 100f).ToString();
            }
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
                        layout.Root.StartAllAnimLoop("st_");
                        m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // Touch polling happens only in ON_00, so the button has no effect during the
                    // in or out animations.
                    if (m_btn_01.IsTouch())
                    {
                        Out();
                    }
                    break;

                case emPhase.ANIM_EN:
                    if (!layout.Root.CheckAnimation())
                    {
                        // Off is called only after the out-animation started by Out has finished.
                        Off();
                    }
                    break;

                case emPhase.OFF_00:
                    break;
            }
        }

        /// <summary>
        /// テキスト設定。
        /// </summary>
        public void SetText(string label)
        {
            // The message is fetched by label from the "test01" set, then passed through the
            // numeric replacement with 100, 200 and 300, then the day and time replacements, each
            // step working on the previous step's result.
            ViewBase v = layout.Root.FindViewById("win_txt2");
            if (v is TextView)
            {
                TextView choice_info = (TextView)v;
                choice_info.Text = LanbeTix.MessageManager.Instance.GetMessage("test01", label);
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num(choice_info.Text, new int[] { 100, 200, 300 });
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.CurrentHardDay(choice_info.Text);
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.CurrentHardTime(choice_info.Text);
            }

            // The shadow view goes through the same steps so that its text stays identical to the
            // main text.
            v = layout.Root.FindViewById("win_txt_shadow");
            if (v is TextView)
            {
                TextView choice_info = (TextView)v;
                choice_info.Text = LanbeTix.MessageManager.Instance.GetMessage("test01", label);
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num(choice_info.Text, new int[] { 100, 200, 300 });
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.CurrentHardDay(choice_info.Text);
                choice_info.Text = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.CurrentHardTime(choice_info.Text);
            }
        }
    }
}
