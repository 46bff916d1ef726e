/*
 * Popup scroll-window test that uses the POPUP1 layer unless another layer is passed. Its update
 * waits for the in-animation to finish, then loops the "st_" animations and forwards the first
 * touch to the layout each frame. Every GUI pass draws the "scroll" view.
 */
using LanbeTix;
using LanbeTix.Gfx;
using UnityEngine;

namespace LandeLor
{
    /// <summary>
    /// テスト用スクロールウィンドウ。
    /// </summary>
    public class clQGuiTestPopupScrollWindow : clQGuiBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestPopupScrollWindow(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
            resLayoutName = "Layout/_test/_test_popw/test/popw/_test_popw_im_popwin3_layout";
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");
            resTextureNameList.Add("Layout/com/common_scroll/scroll_pack");
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
        }

        /// <summary>
        /// 更新処理。
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                // Moves on only once CheckAnimation reports that no animation is still playing.
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        layout.Root.StartAllAnimLoop("st_");
                        m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // Only touch index 0 is read; a null result means there is no touch to forward
                    // that frame.
                    LanbeTix.TouchInfo info = LanbeTix.InputManager.Instance.GetTouchInfo(0);
                    if (info != null)
                    {
                        layout.Root.TouchUpdate(info);
                    }
                    break;

                // OFF_00 does nothing; other phases, including ANIM_EN, are not handled here.
                case emPhase.OFF_00:
                    break;
            }
        }

        /// <summary>
        /// OnGUI時の処理を行う。
        /// </summary>
        protected override void DoOnGUI()
        {
            // Looked up on every GUI pass; the cast requires "scroll" to be a ScrollView.
            ScrollView scroll = (ScrollView)layout.Root.FindViewById("scroll");
            scroll.GUIDraw();
        }
    }
}
