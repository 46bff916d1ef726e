/*
 * Ex version of the record screen. It uses the State-based buttons: the left button (btn1) is
 * m_unAchieveBtn and starts enOff, and the right button (btn2) is m_allBtn and starts enOn. In
 * ON_00 it forwards touches. When an enOff button reports an off edge, it marks that button's
 * IsDelegate, plays SE_ENTER, calls the matching OffEdgeFunc and moves to ANIM_TOUCH. ANIM_TOUCH
 * waits until a marked button reports IsWaiting, then returns to ON_00 and runs its AnimeEndFunc.
 * ForceAllBtn and ForceUnachieveBtn let callers toggle a button that is on back to off.
 */
namespace LandeLor
{
    public class clQGuiTorophyEx : clQGuiBase
    {
        // フィールドメンバ
        private InputDelegate m_delegate;				// ボタンのデリゲート

		private InputDelegate m_allBtnDelegate;			// 全ての称号場合タッチされた時のデリゲート
		private InputDelegate m_unAchieveBtnDelegate;	// 取得している称号の場合タッチされた時のデリゲート

		/// <summary>
		/// The left button is held here and the right button in m_allBtn.
		/// </summary>
		private clQGuiTorophyLeftButtonEx m_unAchieveBtn;	//取得している称号ボタン
		private clQGuiTorophyRightButtonEx m_allBtn;		//全ての称号として使用するボタン

        public clQGuiTorophyEx()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            // 初期化
            {
                AssetBundleFileInfo info = new AssetBundleFileInfo();
                info.bundle = "Layout_record";
                info.layout = "record_root_rec_layout";
                info.pack_list.Add("rec_pack");
                bundle_file_info_list.Add(info);
            }
            {
                AssetBundleFileInfo info = new AssetBundleFileInfo();
                info.bundle = "Layout_common";
                info.pack_list.Add("common_00_pack");
                bundle_file_info_list.Add(info);
            }

            //全ての称号のボタン作成
			m_allBtn = new clQGuiTorophyRightButtonEx(clQGuiTorophyRightButtonEx.State.enOn);
            m_unAchieveBtn = new clQGuiTorophyLeftButtonEx(clQGuiTorophyLeftButtonEx.State.enOff);
            // btn1 is the left button and btn2 the right one, the same child names that
            // clQGuiTorophy uses.
            AddChild("btn1", m_unAchieveBtn);
            AddChild("btn2", m_allBtn);
        }

        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            EnableTouchCheck(true, true);
                            layout.Root.StartAllAnimLoop("lo_");
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                case emPhase.ON_00:
                    {
                        LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo(LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE);
                        if (touch != null)
                        {
                            layout.Root.TouchUpdate(touch);
                        }

                        // A release counts only while the button is enOff. IsDelegate marks which
                        // button ANIM_TOUCH must wait for. If OffEdgeFunc returns false, the break
                        // skips the left-button check for this frame.
                        if (m_allBtn.GetOffEdge() && m_allBtn.BtnState == clQGuiTorophyRightButtonEx.State.enOff)
                        {
                            EnableTouchCheck(false, true);
                            m_allBtn.IsDelegate = true;
                            m_phase = emPhase.ANIM_TOUCH;

                            if (null != m_allBtn)
                            {
                                LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
                            }

                            // 直接タッチされてから動画終了が呼ばれていないなら、中断
                            if (m_allBtnDelegate != null)
                            {
							if (m_allBtnDelegate.OffEdgeFunc() == false) { break; }
                            }
                        }

                        // Same steps for the left button: disable touch, mark it, play SE_ENTER
                        // and call its OffEdgeFunc.
                        if (m_unAchieveBtn.GetOffEdge() && m_unAchieveBtn.BtnState == clQGuiTorophyLeftButtonEx.State.enOff)
                        {
                            EnableTouchCheck(false, true);
                            m_unAchieveBtn.IsDelegate = true;
                            m_phase = emPhase.ANIM_TOUCH;

                            if (null != m_allBtn)
                            {
                                LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
                            }

                            // 直接タッチされてから動画終了が呼ばれていないなら、中断
                            if (m_unAchieveBtnDelegate != null)
                            {
                                if (m_unAchieveBtnDelegate.OffEdgeFunc() == false)
                                {
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case emPhase.ANIM_TOUCH:
                    {
                        // The else-if serves one button per frame, and the right button is checked
                        // first. A second marked button keeps IsDelegate set and is served on a
                        // later pass through ANIM_TOUCH. IsDelegate is cleared only when a
                        // delegate exists; with none, the mark stays on the button.
                        if (m_allBtn.IsWaiting() && m_allBtn.IsDelegate)
                        {
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;

                            if (m_allBtnDelegate != null)
                            {
                                m_allBtn.IsDelegate = false;

                                //デリゲート呼び出し
                                m_allBtnDelegate.AnimeEndFunc();
                            }
                        }
                        else if (m_unAchieveBtn.IsWaiting() && m_unAchieveBtn.IsDelegate)
                        {
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;

                            if (m_unAchieveBtnDelegate != null)
                            {
                                m_unAchieveBtn.IsDelegate = false;

                                //デリゲート呼び出し
                                m_unAchieveBtnDelegate.AnimeEndFunc();
                            }
                        }
                        break;
                    }
            }
        }

        protected override void Initialize()
        {
            SetOutScreenUpdateById("mask1", true);
            SetOutScreenUpdateById("mask2", true);

            base.Initialize();
        }

        /*
         * リストの追加
         */
        public void
        AddPanel(clQGuiTorophyListEx panel)
        {
            // Adds the panel to the vertical scroll view "rec_list".
            AddInScrollViewY("rec_list", panel);
        }

        /*
         * リストの削除
         */
        public void
        RemovePanel(clQGuiTorophyListEx panel)
        {
            RemoveFromScrollView("rec_list", panel, false);
        }

        /*
         * リスト移動中判定
         */
        public bool
        IsMovement()
        {
            // The "rec_list" view must be a ScrollView, or the cast throws an exception.
            LanbeTix.Gfx.ScrollView scroll = (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById("rec_list");
            return scroll.Movement;
        }

        /*
         * デリゲート設定
         */
        public void
        SetDelegate(InputDelegate back, InputDelegate unAchieve, InputDelegate all)
        {
            // The order is back, unAchieve, all: the second argument becomes the left button's
            // callback and the third the right button's.
            m_delegate = back;
            m_allBtnDelegate = all;
            m_unAchieveBtnDelegate = unAchieve;
        }

        /// <summary>
        /// 全ての称号ボタンを強制的に動かす
        /// </summary>
        public void ForceAllBtn()
        {
            // Takes effect in the right button's ON_00 only while it is enOn, cycling it through
            // ON_02 and Go(3) back to enOff. While it is enOff, the request waits.
            m_allBtn.ForceBtn = true;
        }
		/// <summary>
		/// 取得している称号ボタンを強制的に動かす
		/// </summary>
		public void ForceUnachieveBtn()
		{
			// Same for the left button: the request is acted on once the button is enOn.
			m_unAchieveBtn.ForceBtn = true;
		}
    }
}
