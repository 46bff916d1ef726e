/*
 * Runs the name registration panel. Initialize fills its captions, one of them with the allowed
 * name length inserted. DoUpdate steps the phase and tracks touches on the name plate. During
 * ON_00, a touch that lands on the name base area sets a flag that stays true until a frame with
 * no touch. IsPushNamePlate reads that flag, and IsPushDecide returns the decide button's
 * GetOffEdge result. SetNameText picks a SetText flag from the width available per character.
 */
using LanbeTix;
using LandeLor.Game;
using LandeLor.Game.Menu;

namespace LandeLor
{
    internal class clQGuiUserNameRegisterPop : clQGuiBase
    {
        private clQGuiButton m_Decide;

        private LanbeTix.Gfx.TextView m_Name;

        private bool m_pushed_name_plate;

        public clQGuiUserNameRegisterPop()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_typ0_user_layout";
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);
            }

            m_Decide = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_btn_c_anim_layout";
                bundle.anim_list.Add("title_sw_tit_btn_c_anim_anim");
                bundle.pack_list.Add("title_pack");
                m_Decide.AddBundleFileInfo(bundle);

                AddChild("btn_c", m_Decide);
            }
        }

        protected override void Initialize()
        {
            SetText("sw_tit_typ0_user_txt_00", "T_Title", "User_Resist_00", true);

            string l_text01 = MessageManager.Instance.GetMessage("T_Title", "User_Resist_01");
            // The rule's UserNameLength is put into the User_Resist_01 message through
            // TextReplace.Num before the text is shown.
            l_text01 = TextReplace.Instance.Num(l_text01, BelratorGlobal.Instance.Rule.UserNameLength);

            SetText("sw_tit_typ0_user_txt_01", l_text01, true, false);
            // The third caption starts empty.
            SetText("sw_tit_typ0_user_txt_02", string.Empty, true, false);

            m_Name = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("name");
        }

        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                // ANIM_ST and ANIM_EN both end with Off once their animation has finished.
                case emPhase.ANIM_ST:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            Off();
                        }
                    }
                    break;
                case emPhase.ANIM_IN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            layout.Root.StartAllAnimLoop("lo_");
                            m_phase = emPhase.ON_00;
                        }
                    }
                    break;
                case emPhase.ON_00:
                    {
                        // Touch is read only in ON_00, so in other phases the name plate flag
                        // keeps its last value.
                        TouchInfo touchInfo = InputManager.Instance.GetTouchInfo(0);

                        if (touchInfo != null)
                        {
                            LanbeTix.Gfx.ViewBase wViewSqare = layout.Root.FindViewByExId("sw_tit_typ0_user_namebase");

                            layout.Root.TouchUpdate(touchInfo);

                            if (wViewSqare != null)
                            {
                                if (wViewSqare.LayoutHitCheck(touchInfo.renderPosition.x, touchInfo.renderPosition.y))
                                {
                                    // The flag is set on any frame the touch is inside the plate,
                                    // not on release. Moving the touch outside does not clear it;
                                    // only a frame with no touch info does.
                                    m_pushed_name_plate = true;
                                }
                            }
                        }
                        else
                        {
                            m_pushed_name_plate = false;
                        }
                    }
                    break;
                case emPhase.ANIM_GO:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            // m_go_target picks both the loop animation and the phase. For
                            // example, target 1 starts "lo_01" and moves to ANIM_GO_00 plus 1.
                            layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
                            m_phase = (emPhase)((int)emPhase.ANIM_GO_00 + m_go_target);
                        }
                    }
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
                    layout.Root.enabled = false;
                    break;
            }
        }

        public void SetNameText(string text)
        {
            LanbeTix.Gfx.TextView wTextView = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_tit_typ0_user_name");

            // The width per character decides the last SetText flag. With a view 200 wide, 10
            // characters give 20, which is below a text size of 24 and makes the flag true. With 5
            // characters the width is 40, which makes it false.
            float wTextOneLenth = wTextView.Width / text.Length;

            if (wTextOneLenth < wTextView.TextSize)
            {
                SetText("sw_tit_typ0_user_name", text, false, true);
            }
            else
            {
                SetText("sw_tit_typ0_user_name", text, false, false);
            }
        }

        public bool IsPushNamePlate()
        {
            return m_pushed_name_plate;
        }

        public bool IsPushDecide()
        {
            return m_Decide.GetOffEdge();
        }
    }
}
