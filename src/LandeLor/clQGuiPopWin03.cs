/*
 * A confirmation popup with two buttons, built like the other popup windows: the window runs the
 * frame animations, holds exclusive touch priority and a blocked back key from In until its close
 * animation ends, and copies the child's button index on each ON_00 frame. clQGuiPopType03 owns
 * the text view and the buttons m_btn_00, reported as 1 on release, and m_btn_01, reported as 0.
 * Unlike the two-button window, GetTouchButton here plays no sound.
 */
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiPopWin03 : clQGuiBase
    {
        clQGuiPopType03 m_type_03;

        /// <summary>
        /// -1 for no button, otherwise the child's 0 or 1.
        /// </summary>
        int m_touchButton = -1;

        public clQGuiPopWin03(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
            //pop_w.swfファイル
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_pop_anim_layout";
                bf.anim_list.Add("pop_w_sw_pop_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                bundle_file_info_list.Add(bf);
            }

            //確認ポップス
            m_type_03 = new clQGuiPopType03();
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_poptype_02_layout";
                bf.pack_list.Add("pop_w_pack");
                m_type_03.AddBundleFileInfo(bf);
            }

            
            AddChild("pop_pos", m_type_03);
        }
        protected override void Awake()
        {
        }

        protected override void InitializeChild()
        {
            base.InitializeChild();
        }

        /// <summary>
        /// Each push is undone by one pop in DoUpdate after the close animation ends.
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
        /// Already-off windows are left as they are; DoUpdate finishes the close and calls Off, and
        /// the base Out is not called.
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
                    // Kept at -1 throughout the in-animation so no earlier index carries over.
                    m_touchButton = -1;
                    break;
                case emPhase.ON_00:
                    // Copied every frame, so the value follows the child's frame by frame.
                    m_touchButton = m_type_03.GetTouchButton();
                    break;
                case emPhase.ANIM_EN:
                    // Touch priority and the back key are restored only when the close animation
                    // is over, keeping input blocked while it plays.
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

        public void SetText(string bank, string label)
        {
            m_type_03.SetText(bank, label);
        }

        public void SetText(string txt)
        {
            m_type_03.SetText(txt);
        }
        /// <summary>
        /// PopType_03の配下のボタンの番号を返す
        /// </summary>
        /// <returns></returns>
        public int GetTouchButton()
        {
            // Returns the stored index with no sound: 1 for m_btn_00, 0 for m_btn_01, -1 for none.
            return m_touchButton;
        }
        /// <summary>
        /// Clears the child's value as well, so neither reports the last button before the child's
        /// next update.
        /// </summary>
        public void ClearTouchButton()
        {
            m_touchButton = -1;
            m_type_03.ClearTouchButton();
        }
    }
    /// <summary>
    /// 確認ポップス
    /// </summary>
    public class clQGuiPopType03 : clQGuiBase
    {
        clQGuiButton m_btn_00;
        clQGuiButton m_btn_01;
        /// <summary>
        /// 1 when m_btn_00 reports an off edge this frame, 0 for m_btn_01, -1 otherwise.
        /// </summary>
        int m_touchButton = -1;

        public clQGuiPopType03() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_poptype_02_layout";
                bf.pack_list.Add("pop_w_pack");
                bundle_file_info_list.Add(bf);
            }

            // ボタン作成   
            m_btn_00 = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_btn_pop_lb_anim_layout";
                bf.anim_list.Add("pop_w_sw_btn_pop_lb_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                m_btn_00.AddBundleFileInfo(bf);
            }
            // ボタン作成   
            m_btn_01 = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_btn_pop_rb_anim_layout";
                bf.anim_list.Add("pop_w_sw_btn_pop_rb_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                m_btn_01.AddBundleFileInfo(bf);
            }

            // m_btn_01 is attached before m_btn_00; the indices reported in DoUpdate do not depend
            // on this order.
            AddChild("btn_01", m_btn_01);
            AddChild("btn_00", m_btn_00);
        }

        protected override void Initialize()
        {
        }

        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                // No animation is awaited: touch checks turn on and the phase moves to ON_00 in
                // the first ANIM_IN frame.
                case emPhase.ANIM_IN:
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
                    // Off clears the index so a closed popup reports no button.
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
        public void SetText(string bank, string key)
        {
            // Text is written to the 'sw_poptype_02_poptxt_00' view from a bank and key.
            SetText("sw_poptype_02_poptxt_00", bank, key, true);
        }

        public void SetText(string txt)
        {
            // With two strings the call would bind to SetText(bank, key) above; the flag picks the base's
            // SetText(view, text).
            SetText("sw_poptype_02_poptxt_00", txt, true);
        }
        /// <summary>
        /// どのボタンが押されたか
        /// </summary>
        /// <returns></returns>
        public int GetTouchButton()
        {
            return m_touchButton;
        }

        public void ClearTouchButton()
        {
            // The cleared value lasts until the next ON_00 frame recomputes it.
            m_touchButton = -1;
        }
    }
}
