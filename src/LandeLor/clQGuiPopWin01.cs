/*
 * A one-button popup: clQGuiPopWin01 plays the frame's open, loop and close animations and holds a
 * clQGuiPopType01 child at 'pop_pos' that owns the text view and one button. In takes exclusive
 * touch priority and blocks the back key, and DoUpdate undoes both only after the close animation
 * started by Out ends, so each In needs an Out and enough updates to finish ANIM_EN. While in
 * ON_00 the window copies the child's button index, 0 on a release and -1 otherwise, into
 * m_touchButton for GetTouchButton.
 */
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiPopWin01 : clQGuiBase
    {
        clQGuiPopType01 m_type_01;

        /// <summary>
        /// -1 means no button; 0 is the only other value the child reports.
        /// </summary>
        int m_touchButton = -1;

        public clQGuiPopWin01(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {
            //pop_w.swftファイル
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_pop_anim_layout";
                bf.anim_list.Add("pop_w_sw_pop_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                // Registered from the constructor, so the empty Awake adds nothing.
                bundle_file_info_list.Add(bf);
            }

            //小ポップス
            m_type_01 = new clQGuiPopType01();
            AddChild("pop_pos", m_type_01);

            m_touchButton = -1;
        }
        protected override void Awake()
        {
        }

        protected override void InitializeChild()
        {
            base.InitializeChild();
        }

        public void SetText(string bank , string label)
        {
            m_type_01.SetText(bank, label);
        }
        public void SetText(string text)
        {
            m_type_01.SetText(text);
        }

        /// <summary>
        /// Each push here is matched by one pop in DoUpdate when the close animation ends.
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
        /// Ignored when already off; the base Out is not called, and DoUpdate calls Off once the
        /// 'en_' animations end.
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
                    // Cleared on every in-animation frame so no index from an earlier showing
                    // survives.
                    m_touchButton = -1;
                    break;
                case emPhase.ON_00:
                    // Refreshed each frame from the child, which recomputes its own value in its
                    // DoUpdate.
                    m_touchButton = m_type_01.GetTouchButton();
                    break;
                case emPhase.ANIM_EN:
                    // Priority and back key come back only after the close animation, so input
                    // stays blocked while it plays.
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
        /// PopType_01の配下のボタンの番号を返す
        /// </summary>
        /// <returns></returns>
        public int GetTouchButton()
        {
            // The enter sound plays on every call that returns a button, so two calls in one frame
            // play it twice.
            if (m_touchButton != -1)
            {
                GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
            }
            return m_touchButton;
        }
        /// <summary>
        /// Clears both copies, so neither reports the button again until the child's next update
        /// sets it.
        /// </summary>
        public void ClearTouchButton()
        {
            m_touchButton = -1;
            m_type_01.ClearTouchButton();
        }
    }
    /// <summary>
    /// 小ポップス
    /// </summary>
    public class clQGuiPopType01 : clQGuiBase
    {
        clQGuiButton m_btn_00;
        /// <summary>
        /// 0 on a frame when m_btn_00 reports an off edge, -1 otherwise.
        /// </summary>
        int m_touchButton = -1;

        /// <summary>
        /// Registers its own layout and builds the single button with its animated layout, attached
        /// as 'btn_00'.
        /// </summary>
        public clQGuiPopType01() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_poptype_00_layout";
                bf.pack_list.Add("pop_w_pack");
                bundle_file_info_list.Add(bf);
            }

            // ボタン作成                                   1    
            m_btn_00 = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_pop_w";
                bf.layout = "pop_w_sw_btn_pop_c1_anim_layout";
                bf.anim_list.Add("pop_w_sw_btn_pop_c1_anim_anim");
                bf.pack_list.Add("pop_w_pack");
                m_btn_00.AddBundleFileInfo(bf);
            }

            AddChild("btn_00", m_btn_00);
        }

        public override void In()
        {
            LanbeTix.Gfx.TextView txt_off = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_poptype_00_poptxt_00");
            //アニメの過程で0.7の透明度になる時があるので念のため
            txt_off.FadeStop();
            base.In();
        }

        protected override void Initialize()
        {
        }

        /// <summary>
        /// No animation is waited for: the first ANIM_IN frame enables touch checks on the root and
        /// moves straight to ON_00.
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    layout.Root.EnableTouchCheck(true);
                    m_phase = emPhase.ON_00;
                    m_touchButton = -1;
                    break;
                case emPhase.ON_00:
                    //ボタンが押されているかどうか
                    if (m_btn_00.GetOffEdge())
                    {
                        m_touchButton = 0;
                    }
                    else 
                    { 
                        m_touchButton = -1; 
                    }
                    break;
                case emPhase.OFF_00:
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
            SetText("sw_poptype_00_poptxt_00", bank, key, true);
        }

        public void SetText(string txt)
        {
            // With two strings the call would bind to SetText(bank, key) above; the flag picks the base's
            // SetText(view, text).
            SetText("sw_poptype_00_poptxt_00", txt, true);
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
        /// Clearing lasts only until the next ON_00 frame recomputes the value.
        /// </summary>
        public void ClearTouchButton()
        {
            m_touchButton = -1;
        }

    }
}
