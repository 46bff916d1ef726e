/*
 * Alternate record-screen buttons in which an explicit State, enOff or enOn, replaces the lit flag
 * and image swapping. The detail button only registers its layout. The left and right buttons
 * share one DoUpdate phase machine: an enOff button reacts to a touch press through Go(1), and the
 * ON_02 step turns it enOn. An enOn button ignores touches; only a ForceBtn request takes it
 * through Go(3) to ON_03, which sets it back to enOff. IsDelegate is never read here; the owning
 * screen sets and clears it around its callbacks.
 */
namespace LandeLor
{
    public class clQGuiTorophyDetButtonEx : clQGuiButton
    {
        public clQGuiTorophyDetButtonEx()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            {
                // Same bundle entry as clQGuiTorophyDetButton: the detail layout, one animation
                // and rec_pack.
                AssetBundleFileInfo info = new AssetBundleFileInfo();
                info.bundle = "Layout_record";
                info.layout = "record_sw_btn_det_anim_layout";
                info.anim_list.Add("record_sw_btn_det_anim_anim");
                info.pack_list.Add("rec_pack");
                bundle_file_info_list.Add(info); 
            }
        }
    }

    public class clQGuiTorophyLeftButtonEx : clQGuiButton
    {
		/// <summary>
		/// Two-valued toggle state. enOff accepts touch presses in ON_00; enOn ignores them and
		/// waits for ForceBtn.
		/// </summary>
		public enum State
		{
			enOff,
			enOn
		}

        /// <summary>
        /// Pending forced toggle. ON_00 acts on it, and clears it, only while the state is enOn, so
        /// a request made while enOff stays pending until the button turns on.
        /// </summary>
        private bool m_bForceBtn;
        /// <summary>
        /// Mark for the owning screen, which sets it when the button is released and clears it when
        /// the end callback runs. DoUpdate never reads it.
        /// </summary>
        private bool m_bIsDelegate;
        private State m_eBtnState;

        public bool ForceBtn
        {
            set { m_bForceBtn = value; }
            get { return m_bForceBtn; }
        }

        public State BtnState
        {
            set { m_eBtnState = value; }
            get { return m_eBtnState; }
        }

        public bool IsDelegate
        {
            set { m_bIsDelegate = value; }
            get { return m_bIsDelegate; }
        }

        /// <summary>
        /// The state passed here decides the first loop in ANIM_IN: enOff starts "lo_", enOn starts
        /// "lo_02".
        /// </summary>
        public clQGuiTorophyLeftButtonEx(State state)
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            BtnState = state;
        }

        protected override void Awake()
        {
            {
                AssetBundleFileInfo info = new AssetBundleFileInfo();
                info.bundle = "Layout_record";
                info.layout = "record_sw_btn_l_anim_layout";
                info.anim_list.Add("record_sw_btn_l_anim_anim");
                info.pack_list.Add("rec_pack");
                bundle_file_info_list.Add(info);
            }
        }

        //--------------------------------------------
        /*
         * @brief		フレーム更新処理
         */
        protected override void DoUpdate()
        {
            LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo(LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE);
            // Refreshes the touch state that the queries in each case read.
            UpdateTouchStat();//ボタンのタッチ状態を判定
            switch (m_phase)
            {
                //開始：移動中
                case emPhase.ANIM_IN:
                    {
                        // After the intro animation, starts one loop per state; touch is enabled
                        // in both cases.
                        if (!layout.Root.CheckAnimation())
                        {
                            if (BtnState == State.enOff)
                            {
                                layout.Root.StartAllAnimLoop("lo_");
                            }
                            else
                            {
                                layout.Root.StartAllAnimLoop("lo_02");
                            }
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                //通常
                case emPhase.ON_00:
                    {
                        // enOff: a press edge starts Go(1), and ForceBtn is neither checked nor
                        // cleared. enOn: presses are ignored, and a ForceBtn request is cleared
                        // and jumps straight to ON_02.
                        if (BtnState == State.enOff)
                        {
                            if (GetOnEdge())
                            {
                                Go(1);
                            }
                        }
                        else if (ForceBtn)
                        {
                            ForceBtn = false;
                            m_phase = emPhase.ON_02;
                        }
                        break;
                    }
                //ボタンを長押し状態
                case emPhase.ON_01:
                    {
                        // An off edge or lost touch starts Go(2). A release in the same frame then
                        // sets ON_04 after Go(2) has run.
                        if (GetOffEdge() || IsNone())
                        {
                            Go(2);
                        }
                        if (IsRelease())
                        {
                            m_phase = emPhase.ON_04;
                        }
                        break;
                    }
                case emPhase.ON_02:
                    {
                        // Example: enOff after a press cycle sets the "lo_02" loop and enOn and
                        // returns to ON_00 in the same frame. enOn after a forced request calls
                        // Go(3) instead.
                        if (BtnState == State.enOff)
                        {
                            layout.Root.StartAllAnimLoop("lo_02");
							m_eBtnState = State.enOn;
                            m_phase = emPhase.ON_00;
                        }
                        else
                        {
                            Go(3);
                        }
                        break;
                    }
                //ボタンを長押し状態からスワイプによる移動
                case emPhase.ON_03:
                    {
						// Unlike the non-Ex buttons, ON_03 waits for no touch: in one frame it
						// restores the "lo_" loop, sets enOff and returns to ON_00.
						layout.Root.StartAllAnimLoop("lo_");
						m_eBtnState = State.enOff;
                        m_phase = emPhase.ON_00;
                        break;
                    }
                //ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
                case emPhase.ON_04:
                    {
                        // A renewed hold goes back to ON_01. With no touch, the "lo_" loop resumes
                        // and the state stays as it was.
                        if (IsHold())
                        {
                            m_phase = emPhase.ON_01;
                        }
                        if (IsNone())
                        {
                            layout.Root.StartAllAnimLoop("lo_");
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                //変態中
                case emPhase.ANIM_GO:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            // Example: m_go_target 1 starts "lo_01" and selects the phase one
                            // place after ON_00.
                            layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
                            m_phase = (emPhase)(emPhase.ON_00 + m_go_target);
                        }
                        break;
                    }
                //終了（タッチ）
                case emPhase.ANIM_EN:
                    {
                        // Touch is disabled and Off is called only after the end animation
                        // finishes.
                        if (!layout.Root.CheckAnimation())
                        {
                            EnableTouchCheck(false, true);
                            Off();
                        }
                        break;
                    }
                //オフ
                case emPhase.OFF_00:
                    {
                        // The root view stays disabled while the button is off.
                        layout.Root.enabled = false;
                        break;
                    }
            }
        }
    }

    public class clQGuiTorophyRightButtonEx : clQGuiButton
    {
		/// <summary>
		/// Same values as the left button's State, but a separate nested type, so callers must name
		/// clQGuiTorophyRightButtonEx.State.
		/// </summary>
		public enum State
		{
			enOff,
			enOn
		}

        /// <summary>
        /// These fields and properties behave exactly like the left Ex button's.
        /// </summary>
        private bool m_bForceBtn;
        private bool m_bIsDelegate;
        private State m_eBtnState;

        public bool ForceBtn
        {
            set { m_bForceBtn = value; }
            get { return m_bForceBtn; }
        }

        public State BtnState
        {
            set { m_eBtnState = value; }
            get { return m_eBtnState; }
        }

        public bool IsDelegate
        {
            set { m_bIsDelegate = value; }
            get { return m_bIsDelegate; }
        }

        /// <summary>
        /// As with the left button, this state picks "lo_" or "lo_02" when the intro ends.
        /// </summary>
        public clQGuiTorophyRightButtonEx(State state)
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            BtnState = state;
        }

        protected override void Awake()
        {
            {
                AssetBundleFileInfo info = new AssetBundleFileInfo();
                info.bundle = "Layout_record";
                // Right-hand layout and animation from the same bundle and pack.
                info.layout = "record_sw_btn_r_anim_layout";
                info.anim_list.Add("record_sw_btn_r_anim_anim");
                info.pack_list.Add("rec_pack");
                bundle_file_info_list.Add(info);
            }
        }

        /// <summary>
        /// Same phase machine as clQGuiTorophyLeftButtonEx.DoUpdate.
        /// </summary>
        protected override void DoUpdate()
        {
            LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo(LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE);
            UpdateTouchStat();//ボタンのタッチ状態を判定
            switch (m_phase)
            {
                //開始：移動中
                case emPhase.ANIM_IN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            if (BtnState == State.enOff)
                            {
                                layout.Root.StartAllAnimLoop("lo_");
                            }
                            else
                            {
                                layout.Root.StartAllAnimLoop("lo_02");
                            }
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                //通常
                case emPhase.ON_00:
                    {
                        // A press works only while enOff; ForceBtn is consumed only while enOn.
                        if (BtnState == State.enOff)
                        {
                            if (GetOnEdge())
                            {
                                Go(1);
                            }
                        }
                        else if (ForceBtn)
                        {
                            ForceBtn = false;
                            m_phase = emPhase.ON_02;
                        }
                        break;
                    }
                //ボタンを長押し状態
                case emPhase.ON_01:
                    {
                        if (GetOffEdge() || IsNone())
                        {
                            Go(2);
                        }
                        if (IsRelease())
                        {
                            m_phase = emPhase.ON_04;
                        }
                        break;
                    }
                case emPhase.ON_02:
                    {
                        // enOff turns enOn here; enOn starts Go(3) toward ON_03.
                        if (BtnState == State.enOff)
                        {
                            layout.Root.StartAllAnimLoop("lo_02");
							m_eBtnState = State.enOn;
                            m_phase = emPhase.ON_00;
                        }
                        else
                        {
                            Go(3);
                        }
                        break;
                    }
                //ボタンを長押し状態からスワイプによる移動
                case emPhase.ON_03:
                    {
						// Returns to enOff and the "lo_" loop immediately.
						layout.Root.StartAllAnimLoop("lo_");
						m_eBtnState = State.enOff;
                        m_phase = emPhase.ON_00;
                        break;
                    }
                //ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
                case emPhase.ON_04:
                    {
                        if (IsHold())
                        {
                            m_phase = emPhase.ON_01;
                        }
                        if (IsNone())
                        {
                            layout.Root.StartAllAnimLoop("lo_");
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                //変態中
                case emPhase.ANIM_GO:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
                            m_phase = (emPhase)(emPhase.ON_00 + m_go_target);
                        }
                        break;
                    }
                //終了（タッチ）
                case emPhase.ANIM_EN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            EnableTouchCheck(false, true);
                            Off();
                        }
                        break;
                    }
                //オフ
                case emPhase.OFF_00:
                    {
                        layout.Root.enabled = false;
                        break;
                    }
            }
        }
    }
}
