/*
 * Runs an option row with one button. It loads the option list layout and passes touch 0 to its
 * layout during ON_00. On the button's release it plays the enter sound, locks touch and calls the
 * delegate, then calls the delegate again once the button's animation is idle. The title text
 * comes from the message bank, and the button's text image is switched through BtnTexSwitch and
 * BtnTexReceive.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor{
    /// <summary>
    /// オプション画面のボタン単体リストクラス
    /// </summary>
    public class clQGuiOptionListSingle : clQGuiBase
    {

        /// <summary>
        /// デリゲータ
        /// </summary>
        InputDelegate m_delegate;

        /// <summary>
        /// ボタンクラス
        /// </summary>
        private clQGuiOptionButton m_Button;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public clQGuiOptionListSingle() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        /// <summary>
        /// 生成
        /// </summary>
        protected override void Awake()
        {
            //子供の作成
            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_option";
            LayoutInfo.layout = "option_sw_list2_layout";
            LayoutInfo.pack_list.Add("option_pack");
            bundle_file_info_list.Add(LayoutInfo);
            // The button exists only after Awake, so the methods that forward to m_Button need
            // Awake to have run.
            m_Button = new clQGuiOptionButton();

            
            if (m_Button != null)
                AddChild("btn", m_Button);
            
        }
        /// <summary>
        /// 更新
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    // Touch is not enabled on this transition; the layout still gets touch 0 from
                    // ON_00 on.
                    if (!layout.Root.CheckAnimation())
                        m_phase = emPhase.ON_00;
                    break;
                case emPhase.ON_00:
                    {
                        TouchInfo touchInfo0 = InputManager.Instance.GetTouchInfo(0);
                        if (touchInfo0 != null)
                            layout.Root.TouchUpdate(touchInfo0);
                        //ボタンの操作
                        if (m_Button.GetOffEdge())
                        {
                            EnableTouchCheck(false, true);
                            m_phase = emPhase.ANIM_TOUCH;
                            
                            if( m_Button != null )
                                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
                            // The result of OffEdgeFunc is not used, so the row moves to
                            // ANIM_TOUCH whatever the delegate returns.
                            if (m_delegate != null && m_delegate.OffEdgeFunc())
                            {
                            }
                        }
                    }
                    break;
                case emPhase.ANIM_TOUCH:
                    if (m_Button.IsWaiting())
                    {
                        EnableTouchCheck(true, true);
                        m_phase = emPhase.ON_00;
                        if (m_delegate != null)
                            m_delegate.AnimeEndFunc();
                    }
                    break;
            }
        }

        public void ChangeText(string bank, string key)
        {
            // The title is looked up by bank and key in the message manager and written to
            // sw_list_base_txt_title.
            string text = Singleton<LanbeTix.MessageManager>.Instance.GetMessage(bank,key);
            SetText("sw_list_base_txt_title", text);
        }

        public void SetDelegate(InputDelegate input)
        {
            m_delegate = input;
        }

        public void BtnTexSwitch(bool flag)
        {
            m_Button.BtnSwitch(flag);
        }

        public void BtnTexReceive()
        {
            m_Button.BtnReceive();
        }


    }
}
