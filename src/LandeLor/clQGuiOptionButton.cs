/*
 * Drives one option-screen button as a phase machine that follows touch state through press, hold
 * and release, restarting the looping animations named lo_ whenever it goes back to rest. The Btn
 * methods swap the button's text image, and in some cases its base image, from option_pack for the
 * row that owns it. Several of them also set m_bIsOff, which stops a new press from starting in
 * ON_00. IsEnableTouch toggles only the root's touch check and leaves the phase unchanged.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
    /// <summary>
    /// オプション画面のリスト左ボタンクラス
    /// </summary>
    public class clQGuiOptionButton : clQGuiButton
    {

        /// <summary>
        /// When true, ON_00 ignores the on edge, so no press can start. BtnHome and BtnAchievement
        /// set it to the inverse of their flag, and BtnRegist sets it to the flag itself.
        /// </summary>
        private bool    m_bIsOff = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public clQGuiOptionButton() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        /// <summary>
        /// 生成
        /// </summary>
        protected override void Awake()
        {
            //子供の作成
            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_option";
            LayoutInfo.layout = "option_sw_btn1_anim_layout";
            LayoutInfo.anim_list.Add("option_sw_btn1_anim_anim");
            LayoutInfo.pack_list.Add("option_pack");
            bundle_file_info_list.Add(LayoutInfo);

        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void DoUpdate()
        {
            // Touch state is refreshed before the phase switch, so every edge and hold check below
            // sees this frame's input.
            UpdateTouchStat();
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                        EnableTouchCheck(true, true);
                        m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // A new press starts only from ON_00, and only while m_bIsOff does not block
                    // it.
                    if (GetOnEdge() && m_bIsOff == false)
                        Go(1);
                    break;
                case emPhase.ON_01:
                    // Both checks run in the same frame: losing the touch or an off edge calls
                    // Go(2), and a release then sets ON_03 even after that call.
                    if (IsNone() || GetOffEdge())
                        Go(2);
                    if (IsRelease())
                        m_phase = emPhase.ON_03;
                    break;
                case emPhase.ON_02:
                    // ON_02 lasts a single frame: it restarts the rest loops and returns to ON_00.
                    layout.Root.StartAllAnimLoop("lo_");
                    m_phase = emPhase.ON_00;
                    break;
                case emPhase.ON_03:
                    // From ON_03 a renewed hold goes back to ON_01, while no touch at all restarts
                    // the rest loops and returns to ON_00.
                    if (IsHold())
                        m_phase = emPhase.ON_01;
                    if (IsNone())
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                        m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ANIM_GO:
                    if (!layout.Root.CheckAnimation())
                    {
                        // After the go animation ends, the loop named after the target plays and
                        // the phase becomes 9 plus the target, cast to emPhase; Go(2) plays lo_02
                        // and sets phase value 11.
                        layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
                        m_phase = (emPhase)(9 + m_go_target);
                    }
                    break;
                case emPhase.ANIM_EN:
                    if (!layout.Root.CheckAnimation())
                    {
                        // The end animation finishes with touch disabled and Off(), and OFF_00
                        // then keeps the root disabled every frame.
                        EnableTouchCheck(false, true);
                        Off();
                    }
                    break;
                case emPhase.OFF_00:
                    layout.Root.enabled = false;
                    break;
            }
        }

        public void BtnHome(bool flag)
        {
            if (flag == true)
            {
                // The direct cast throws if the view is not an ImageView, so the is test only
                // screens out a missing view.
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_00";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }

                // Enabling forces the button back to ON_00 with the rest loops playing, whatever
                // phase it was in. Disabling only plays lo_03 and leaves the phase alone.
                layout.Root.StartAllAnimLoop("lo_");
                EnableTouchCheck(true, true);
                m_phase = emPhase.ON_00;
            }
            else
            {
                layout.Root.StartAllAnimLoop("lo_03");
            }

            m_bIsOff = !flag;
        }

        /// <summary>
        /// Unlike BtnHome, a true flag here blocks presses: it shows the opt_btn_01 base with the
        /// opt_btn_txt_03 text and sets m_bIsOff to true.
        /// </summary>
        public void BtnRegist(bool flag)
        {
            if (flag == true)
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btn");
                if (tex1 is ImageView)
                {
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData("opt_btn_01"));
                }

                var tex2 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex2 is ImageView)
                {
                    var key = "opt_btn_txt_03";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex2.SetTexture(list, uvMan.GetUVData(key));
                }
            }
            else
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_02";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }
            }

            m_bIsOff = flag;
        }

        /// <summary>
        /// BtnSwitch, BtnReceive and BtnLogin change only the text image and leave m_bIsOff as it
        /// is.
        /// </summary>
        public void BtnSwitch(bool flag)
        {
            if (flag == true)
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_04";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }
            }
            else
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_05";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }
            }

        }
        public void BtnReceive()
        {
            var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
            if (tex1 is ImageView)
            {
                var key = "opt_btn_txt_06";
                var list = uvMan.GetTexUVList("option_pack");
                tex1.SetTexture(list, uvMan.GetUVData(key));
            }
        }
        public void BtnLogin(bool flag)
        {
            if (flag == true)
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_08";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }
            }
            else
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex1 is ImageView)
                {
                    var key = "opt_btn_txt_07";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData(key));
                }
            }

        }

        /// <summary>
        /// True shows opt_btn_00 with opt_btn_txt_09 and allows presses; false shows opt_btn_01
        /// with opt_btn_txt_10 and blocks them.
        /// </summary>
        public void BtnAchievement(bool flag)
        {
            if (flag == true)
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btn");
                if (tex1 is ImageView)
                {
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData("opt_btn_00"));
                }

                var tex2 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex2 is ImageView)
                {
                    var key = "opt_btn_txt_09";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex2.SetTexture(list, uvMan.GetUVData(key));
                }
            }
            else
            {
                var tex1 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btn");
                if (tex1 is ImageView)
                {
                    var list = uvMan.GetTexUVList("option_pack");
                    tex1.SetTexture(list, uvMan.GetUVData("opt_btn_01"));
                }

                var tex2 = (ImageView)layout.Root.FindViewByExId("sw_btn_on_btntxt");
                if (tex2 is ImageView)
                {
                    var key = "opt_btn_txt_10";
                    var list = uvMan.GetTexUVList("option_pack");
                    tex2.SetTexture(list, uvMan.GetUVData(key));
                }
            }

            m_bIsOff = !flag;
        }

        public void IsEnableTouch(bool flag)
        {
            // Only the root's touch check changes; the phase and m_bIsOff stay as they are.
            layout.Root.EnableTouchCheck(flag);
        }
    }
}
