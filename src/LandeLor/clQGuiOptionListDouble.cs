/*
 * Runs an option row with two buttons, home on the left and register on the right. Each plays the
 * enter sound on release and calls its own delegate both at release and when its animation ends.
 * Which buttons take input depends on two flags: the registered state set by ChangeZaltevikTex and
 * the flag that ChangeGoogleTex sets. The row reads touch 0 only in ON_00, and it keeps the
 * pressed button in m_Input until that button is idle.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor{
    /// <summary>
    /// オプション画面のリスト左右二つボタンクラス
    /// </summary>
    public class clQGuiOptionListDouble : clQGuiBase
    {
		InputDelegate	m_homeDelegate;
        InputDelegate m_registDelegate;

        /// <summary>
        /// ボタンクラス
        /// </summary>
        private clQGuiOptionButton m_Input;
        private clQGuiOptionButton m_HomeButton;
        private clQGuiOptionButton m_RegistButton;
        private bool m_bIsRegisted = false;
        private bool m_bIsGooglePlay = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public clQGuiOptionListDouble() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        /// <summary>
        /// 生成
        /// </summary>
        protected override void Awake()
        {
            //子供の作成
            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_option";
            LayoutInfo.layout = "option_sw_list3_layout";
            LayoutInfo.pack_list.Add("option_pack");
            bundle_file_info_list.Add(LayoutInfo);
            // Both fields start null, so each button is created here and then attached as btn1 and
            // btn2.
            if (m_HomeButton == null)
                m_HomeButton = new clQGuiOptionButton();
            if (m_RegistButton == null)
                m_RegistButton = new clQGuiOptionButton();
            
            if (m_HomeButton != null)
                AddChild("btn1", m_HomeButton);
            if (m_RegistButton != null)
			    AddChild("btn2", m_RegistButton);
			
        }
        /// <summary>
        /// 更新
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    // The row enters ON_00 without calling EnableTouchCheck here.
                    if (!layout.Root.CheckAnimation())
                        m_phase = emPhase.ON_00;
                    break;
                case emPhase.ON_00:
                    {
                        TouchInfo touchInfo0 = InputManager.Instance.GetTouchInfo(0);
                        if (touchInfo0 != null)
                            layout.Root.TouchUpdate(touchInfo0);
                        //リスト左ボタンの操作
                        if (m_bIsRegisted || m_bIsGooglePlay)
                        {
                            // Registered alone enables only home, and unregistered alone enables
                            // only register. Once ChangeGoogleTex has run, both buttons are
                            // enabled, because it always sets m_bIsGooglePlay to true.
                            if (m_HomeButton.GetOffEdge())
                            {
                                m_Input = m_HomeButton;
                                EnableTouchCheck(false, true);
                                m_phase = emPhase.ANIM_TOUCH;

                                if (m_HomeButton != null)
                                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
                                // If the home delegate's OffEdgeFunc returns false, the break
                                // leaves the switch and skips the register check for this frame;
                                // true falls through to that check.
                                if (m_homeDelegate != null && !m_homeDelegate.OffEdgeFunc())
                                {
                                    break;
                                }
                            }

                        }

                        if (!m_bIsRegisted || m_bIsGooglePlay)
                        {
                            if (m_RegistButton.GetOffEdge())
                            {
                                m_Input = m_RegistButton;
                                EnableTouchCheck(false, true);
                                m_phase = emPhase.ANIM_TOUCH;
                                if (m_RegistButton != null)
                                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
                                if (m_registDelegate != null && m_registDelegate.OffEdgeFunc())
                                {
                                }
                            }
                        }
                    }
                    break;
                case emPhase.ANIM_TOUCH:
                    // AnimeEndFunc goes to the delegate of whichever button was stored at release.
                    if (m_Input.IsWaiting())
                    {
                        EnableTouchCheck(true, true);
                        m_phase = emPhase.ON_00;

                        if (m_Input == m_HomeButton)
                        {
                            if (m_homeDelegate != null)
                                m_homeDelegate.AnimeEndFunc();
                        }
                        else if (m_Input == m_RegistButton)
                        {
                            if (m_registDelegate != null)
                                m_registDelegate.AnimeEndFunc();
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// デリゲート設定
        /// </summary>
        /// <param name="home"></param>
        /// <param name="regist"></param>
        public void SetDelegate(InputDelegate home, InputDelegate regist)
        {
            m_homeDelegate = home;
            m_registDelegate = regist;
        }

        //テキストの変更
        public void ChangeText(string bank, string key)
        {
            string text = Singleton<LanbeTix.MessageManager>.Instance.GetMessage(bank,key);
            SetText("sw_list_base_txt_title", text);
        }

        //ボタンの画像切り替え
        public void ChangeZaltevikTex(bool isRegisted)
        {
            // Both buttons read the same flag with opposite effect: registered gives an active
            // home button and a blocked register button, and unregistered gives the reverse.
            m_HomeButton.BtnHome(isRegisted);
            m_RegistButton.BtnRegist(isRegisted);
            m_bIsRegisted = isRegisted;
        }
        public void ChangeGoogleTex(bool isLogin)
        {
            // m_bIsGooglePlay becomes true whatever isLogin is; isLogin only picks the images and
            // whether the home button is blocked.
            m_HomeButton.BtnAchievement(isLogin);
            m_RegistButton.BtnLogin(isLogin);
            m_bIsGooglePlay = true ;
        }
    }
}
