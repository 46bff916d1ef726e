/*
 * Runs the takeover prompt panel, which has a new game button and a takeover button. DoUpdate
 * feeds the first touch to the layout every frame and then steps the phase. Once the in animation
 * finishes, it starts the loop animations and enables touch checks. Once the end animation
 * finishes, it turns itself off. The query methods return each button's GetOffEdge result.
 */
using LanbeTix;
using LandeLor.Game;
using LandeLor.Game.Menu;

namespace LandeLor
{
    internal class clQGuiTakeoverPop : clQGuiBase
    {
        private clQGuiButton m_NewGame;
        private clQGuiButton m_TakeOver;

        public clQGuiTakeoverPop()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_typ2_hikitugi_layout";
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);
            }
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_common";
                bundle.pack_list.Add("common_00_pack");
                // A second entry adds the common pack without a layout.
                bundle_file_info_list.Add(bundle);

            }

            m_NewGame = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_btn_d_anim_layout";
                bundle.anim_list.Add("title_sw_tit_btn_d_anim_anim");
                bundle.pack_list.Add("title_pack");
                m_NewGame.AddBundleFileInfo(bundle);

                AddChild("btn_d_00", m_NewGame);
            }

            // Both buttons use the same layout, and only the takeover button's text image is
            // swapped in Initialize.
            m_TakeOver = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_btn_d_anim_layout";
                bundle.anim_list.Add("title_sw_tit_btn_d_anim_anim");
                bundle.pack_list.Add("title_pack");
                m_TakeOver.AddBundleFileInfo(bundle);

                AddChild("btn_d_01", m_TakeOver);
            }
        }

        protected override void Initialize()
        {
            SetText("sw_tit_typ2_hikitugi_txt_00", "T_Title", "Take_Over_01", true);
            // Only the takeover button's "txt" image is changed to tit_btn_d_txt3; the new game
            // button keeps the layout's own text image.
            m_TakeOver.ChengeTexture("txt", "title_pack", "tit_btn_d_txt3");
        }

        protected override void DoUpdate()
        {
            // Touch is forwarded before the phase switch and in every phase, not only in ON_00.
            TouchInfo touchInfo = InputManager.Instance.GetTouchInfo(0);

            if (touchInfo != null)
            {
                layout.Root.TouchUpdate(touchInfo);
            }

            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            // Touch checks are enabled only after the in animation has ended,
                            // together with the switch to ON_00.
                            layout.Root.StartAllAnimLoop("lo_");
                            EnableTouchCheck(true, true);

                            m_phase = emPhase.ON_00;
                        }
                    }
                    break;
                case emPhase.ON_00:
                    break;
                case emPhase.ANIM_EN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            Off();
                        }
                    }
                    break;
                case emPhase.OFF_00:
                    // In OFF_00 the root view is disabled again on every frame.
                    layout.Root.enabled = false;
                    break;
            }
        }

        public bool IsPushNewGame()
        {
            return m_NewGame.GetOffEdge();
        }

        public bool IsPushTakeOver()
        {
            return m_TakeOver.GetOffEdge();
        }
    }
}
