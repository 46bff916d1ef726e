/*
 * A two-button popup built like the one-button window: clQGuiPopWin02 runs the frame's open, loop
 * and close animations, holds exclusive touch priority and a blocked back key from In until the
 * close animation ends, and copies the child's button index on each ON_00 frame. clQGuiPopType02
 * owns the text view and the buttons m_btn_00 and m_btn_01; a release of m_btn_00 is reported as 1
 * and of m_btn_01 as 0, and GetOkButton returns m_btn_01. GetTouchButton on the window plays the
 * enter sound for 0 and the cancel sound for 1.
 */
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiPopWin02 : clQGuiBase
    {
        clQGuiPopType02 m_type_02;

        /// <summary>
        /// -1 for no button, otherwise the child's 0 or 1.
        /// </summary>
        int m_touchButton = -1;

        public clQGuiPopWin02(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
            //pop_w.swfファイル
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_pop_anim_layout";
                bf.anim_list.Add("pop_w_sw_pop_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                // Added in the constructor; Awake is empty and registers nothing further.
                bundle_file_info_list.Add(bf);
            }

            //大ポップス
            m_type_02 = new clQGuiPopType02();
            AddChild("pop_pos", m_type_02);
        }
        protected override void Awake()
        {
        }

        /// <summary>
        /// The push is matched by one pop in DoUpdate once the close animation ends.
        /// </summary>
        public override void In()
        {
            //タッチプライオリティをポップアップ用に移行
            GameManager.Instance.QguiManager.PushTouchPriority(m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
            GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_POPUP, false);

            //バックキー禁止
            LanbeTix.InputManager.Instance.BackKeyAble = false;

            base.In();
        }
        /// <summary>
        /// Does nothing when already off; the base Out is not called and DoUpdate calls Off after
        /// the 'en_' animations.
        /// </summary>
        public override void Out()
        {
            if (IsOff()) {
                return;
            }
            layout.Root.StartAllAnimGoStop("en_");
            m_phase = emPhase.ANIM_EN;
        }

        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        //ここから出典いリーアニメほか進化中アニメ
                        layout.Root.StartAllAnimLoop("lo_");
                        m_phase = emPhase.ON_00;
                    }
                    // Cleared through the whole in-animation so no earlier index carries over.
                    m_touchButton = -1;
                    break;
                case emPhase.ON_00:
                    // Copied each frame, so a release stays visible only for the frames the child
                    // reports it.
                    m_touchButton = m_type_02.GetTouchButton();
                    break;
                case emPhase.ANIM_EN:
                    // Restoring input only after the close animation keeps other layers blocked
                    // while it plays.
                    if (!layout.Root.CheckAnimation())
                    {
                        //タッチプライオリティを戻す
                        GameManager.Instance.QguiManager.PopTouchPriority();

                        //バックキー禁止解除
                        LanbeTix.InputManager.Instance.BackKeyAble = true;

                        Off();
                    }
                    m_touchButton = -1;
                    break;
            }
        }
        /// <summary>
        /// This and ChangeDefaultBtn swap the 'btntxt' texture on m_btn_01, the button whose
        /// release reads as 0.
        /// </summary>
        public void ChangeBtnToReview()
        {
            m_type_02.ChangeBtnToReview();
        }
        public void ChangeDefaultBtn()
        {
            m_type_02.ChangeDefaultBtn();
        }
        /// <summary>
        /// Returns m_btn_01, whose release GetTouchButton reports as 0.
        /// </summary>
        public clQGuiButton GetOKButton()
        {
            return m_type_02.GetOkButton();
        }
        public void SetText(string bank, string label)
        {
            m_type_02.SetText(bank , label);
        }
        public void SetText(string txt)
        {
            m_type_02.SetText(txt);
        }
        /// <summary>
        /// buttonNo names the child field, not the index GetTouchButton returns; values other than
        /// 0 and 1 are ignored.
        /// </summary>
        public void SetEnable(int buttonNo , bool enable)
        {
            m_type_02.SetEnable(buttonNo, enable);
        }
        public int GetTouchButton()
        {
            // 0 plays the enter sound, 1 the cancel sound and -1 nothing; every call that returns
            // a button plays it again.
            switch (m_touchButton)
            {
                case 0:
                    GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
                    break;
                case 1:
                    GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_CANCEL, false);
                    break;
            }

            return m_touchButton;
        }
        /// <summary>
        /// Clears the window's copy and the child's so neither reports the last button before the
        /// child's next update.
        /// </summary>
        public void ClearTouchButton()
        {
            m_touchButton = -1;
            m_type_02.ClearTouchButton();
        }
    }
    /// <summary>
    /// 大ポップス
    /// </summary>
    public class clQGuiPopType02 : clQGuiBase
    {
        clQGuiButton m_btn_00;
        clQGuiButton m_btn_01;
        /// <summary>
        /// 1 when m_btn_00 reports an off edge this frame, 0 for m_btn_01, -1 otherwise.
        /// </summary>
        int m_touchButton = -1;

        public clQGuiPopType02() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_poptype_01_layout";
                bf.pack_list.Add("pop_w_pack");
                bundle_file_info_list.Add(bf);
            }

            //ボタン作成
            m_btn_00 = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_btn_pop_la_anim_layout";
                bf.anim_list.Add("pop_w_sw_btn_pop_la_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                m_btn_00.AddBundleFileInfo(bf);
            }

            //ボタン作成
            m_btn_01 = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_btn_pop_ra_anim_layout";
                bf.anim_list.Add("pop_w_sw_btn_pop_ra_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                m_btn_01.AddBundleFileInfo(bf);
            }

            AddChild("btn_00", m_btn_00);
            AddChild("btn_01", m_btn_01);
        }

        public void SetEnable(int buttonNo , bool enable)
        {
            // SetEnable(0) changes m_btn_00, whose release reports 1, so button number and
            // reported index differ.
            if(buttonNo == 0)
            {
                m_btn_00.Enable = enable;
            }else if(buttonNo == 1)
            {
                m_btn_01.Enable = enable;
            }
        }

        public override void In()
        {
            LanbeTix.Gfx.TextView txt_off = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_poptype_01_poptxt_00");
            //アニメの過程で0.7の透明度になる時があるので念のため
            txt_off.FadeStop();
            base.In();
        }
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    // No animation is waited for; touch checks switch on in the first ANIM_IN
                    // frame.
                    EnableTouchCheck(true);
                    m_phase = emPhase.ON_00;
                    m_touchButton = -1;
                    break;
                case emPhase.ON_00:
                    //ボタンが押されているかどうか
                    if (m_btn_00.GetOffEdge())
                    {
                        m_touchButton = 1;
                    }
                    else if (m_btn_01.GetOffEdge())
                    {
                        m_touchButton = 0;
                    }
                    else 
                    { 
                        m_touchButton = -1; 
                    }
                    break;
                case emPhase.OFF_00:
                    // Going off clears the index so a closed popup reports no button.
                    m_touchButton = -1;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Textをバンク　キーで指定
        /// </summary>
        /// <param name="bank"></param>
        /// <param name="key"></param>
        public void SetText(string bank , string key)
        {
            SetText("sw_poptype_01_poptxt_00", bank, key, true);
        }

        public void SetText(string txt)
        {
            // With two strings the call would bind to SetText(bank, key) above; the flag picks the base's
            // SetText(view, text).
            SetText("sw_poptype_01_poptxt_00", txt, true);
        }

        public void ChangeBtnToReview()
        {
            // Swaps only the 'btntxt' view texture in pop_w_pack; ChangeDefaultBtn writes
            // pop_btn_btxt_r_00 to the same view.
            m_btn_01.ChengeTexture("btntxt", "pop_w_pack", "pop_btn_btxt_r_02");
        }

        public void ChangeDefaultBtn()
        {
            m_btn_01.ChengeTexture("btntxt", "pop_w_pack", "pop_btn_btxt_r_00");
        }

        /// <summary>
        /// どのボタンが押されたか
        /// </summary>
        /// <returns></returns>
        public int GetTouchButton()
        {
            return m_touchButton;
        }

        /// <summary>
        /// Lasts only until the next ON_00 frame recomputes the value.
        /// </summary>
        public void ClearTouchButton()
        {
            m_touchButton = -1;
        }

        public clQGuiButton GetOkButton()
        {
            return m_btn_01;
        }
    }
}
