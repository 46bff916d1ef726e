/*
 * Abstract toggle button for event screens. A subclass registers its layout in doAwake and binds
 * the m_base, m_base_light and m_active sub-layouts in doInitialize; Initialize then reapplies the
 * stored text type. DoUpdate runs a per-frame phase machine. The intro animation leads to ON_00
 * (selected). A press while m_IsActive moves to ON_01, and when that touch ends the button goes to
 * ON_02 (unselected). ON_11 and ON_13 wait between a release and the next hold or idle.
 * SetToggleState jumps straight to a state, and SetText and SetActive swap the caption image on
 * both the base and the active sub-layouts.
 */
namespace LandeLor
{
    public abstract class clQGuiEventPartsToggleButtonBase : clQGuiButton
    {
        protected abstract void doAwake();   // Awake()内で呼ばれる

        /// <summary>
        /// Gates the press in ON_00. Only SetText (for types 3 and 4) and SetToggleState write it.
        /// </summary>
        protected bool m_IsActive = true;           // 初期状態はアクティブ

        /// <summary>
        /// Upper bound for SetToggleState: only state values 0 and 1 pass its range check.
        /// </summary>
        private const int STATE_NUM = 2;
        /// <summary>
        /// Value reported by GetToggleState. It becomes SELECTED when the intro ends and UNSELECTED
        /// when a press in ON_01 ends; ON_03 never changes it.
        /// </summary>
        private int m_ToggleState;

        /// <summary>
        /// Holds the last type SetText accepted (0 to 4), and stays 0 until then. Initialize and
        /// SetActive reuse it.
        /// </summary>
        protected int m_BtntxtType;    //テキストタイプ

        /// <summary>
        /// These three are filled by the subclass doInitialize. SetText and DoUpdate dereference
        /// them, so neither may run before Initialize.
        /// </summary>
        protected LanbeTix.Gfx.AbsoluteLayout m_base_light;
        protected LanbeTix.Gfx.AbsoluteLayout m_base;
        protected LanbeTix.Gfx.AbsoluteLayout m_active;

        protected override void Awake()
        {
            doAwake();
        }

        protected abstract void doInitialize();     // Initialize()内で呼ばれる
        protected override void Initialize()
        {
            // doInitialize must run first, because SetTextType writes into m_base and m_active.
            doInitialize();
            SetTextType( m_BtntxtType );
        }

        public int GetToggleState()
        {
            return m_ToggleState;
        }

        protected clQGuiEventPartsToggleButtonBase() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
        public override void In()
        {
            // Touch checking is switched on before the base entry starts; DoUpdate switches it on
            // again when the intro animation ends.
            EnableTouchCheck(true,true);
            base.In();
        }


        // テキスト変更 アクティブかどうか
        public void SetTextType( int type )
        {
            // Passes the current active flag, so only the caption changes.
            SetText( type , m_IsActive );
        }

        // アクティブかどうか
        public void SetActive( bool is_active )
        {
            // Only types 3 and 4 store the flag. With m_BtntxtType 1, SetActive(false) leaves
            // m_IsActive true and redraws the same caption.
            SetText( m_BtntxtType , is_active );
        }

        // テキスト変更 アクティブかどうか
        public virtual void SetText( int type , bool is_active )
        {
            LanbeTix.Gfx.TexUVList tex_uv_list = uvMan.GetTexUVList("event_pack");
            // Types outside 0 to 4 leave uv_name empty, so the textures and m_BtntxtType stay as
            // they were.
            string uv_name = string.Empty;
            switch( type )
            {
                case 0:uv_name = "ev_btn_dtxt_00";break;
                case 1:uv_name = "ev_btn_dtxt_01";break;
                case 2:uv_name = "ev_btn_dtxt_02";break;
                // Types 3 and 4 have an inactive caption variant, and they are the only types that
                // copy is_active into m_IsActive.
                case 3:uv_name = is_active ?  "ev_btn_dtxt_03" :  "ev_btn_dtxt_03_1";m_IsActive = is_active; break;
                case 4:uv_name = is_active ?  "ev_btn_dtxt_04" :  "ev_btn_dtxt_04_1";m_IsActive = is_active; break;
            }
            if( uv_name != string.Empty )
            {
                m_BtntxtType = type;
                ((LanbeTix.Gfx.ImageView)m_base.FindViewById("btntxt")).SetTexture(tex_uv_list, uvMan.GetUVData(uv_name));
                ((LanbeTix.Gfx.ImageView)m_active.FindViewById("btntxt")).SetTexture(tex_uv_list, uvMan.GetUVData(uv_name));
            }
        }

        protected override void DoUpdate()
        {
            // Touch status is refreshed ahead of the switch, so the edge, hold and release checks
            // below see this frame's input.
            base.UpdateTouchStat();
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                        base.EnableTouchCheck(true,true);
                        m_ToggleState = (int)Define.STATE.SELECTED;
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:// touch to.
                    // While selected, the base and light layers are enabled every frame; ON_02
                    // disables them every frame.
                    m_base.enabled = true;
                    m_base_light.enabled = true;
                    // A press is ignored while m_IsActive is false, so the button stays selected.
                    if (m_IsActive && this.GetOnEdge() == true)
                    {
                        this.Go(1);
                    }
                    break;
                case emPhase.ON_01:// touching.
                    // No touch or an off edge marks the state UNSELECTED and animates toward phase
                    // 2. IsRelease instead parks the button in ON_11 until it is held again or let
                    // go.
                    if ((this.IsNone() == true) || (this.GetOffEdge() == true))
                    {
                        this.m_ToggleState = (int)Define.STATE.UNSELECTED;
                        this.Go(2);
                    }
                    if (this.IsRelease() == true)
                    {
                        m_phase = emPhase.ON_11;
                    }
                    break;
                case emPhase.ON_02:// free to.
                    m_base.enabled = false;
                    m_base_light.enabled = false;
                    // Unlike ON_00, this press is not gated by m_IsActive.
                    if (this.GetOnEdge() == true)
                    {
                        this.Go(3);
                        m_base.StopAllAnim();
                        m_base_light.StopAllAnim();
                    }
                    break;
                case emPhase.ON_03:// freeing.
                    // Ending the touch here plays lo_02 once and returns toward phase 2, leaving
                    // m_ToggleState UNSELECTED.
                    if ((this.IsNone() == true) || (this.GetOffEdge() == true))
                    {
                        this.Go(2);
                        this.layout.Root.StartAllAnimGoStop("lo_02");
                        m_base.StopAllAnim();
                        m_base_light.StopAllAnim();
                    }
                    if (this.IsRelease() == true)
                    {
                        m_phase = emPhase.ON_13;
                    }
                    break;
                case emPhase.ON_11:
                    // ON_11 and ON_13 are waits after a release. A new hold resumes the pressed
                    // phase; no touch restores the idle loop and phase without touching
                    // m_ToggleState.
                    if (this.IsHold() == true) // touch -> hold
                    {
                        m_phase = emPhase.ON_01;
                    }
                    if (this.IsNone() == true) // release
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_13:
                    if (this.IsHold() == true) // touch -> hold
                    {
                        m_phase = emPhase.ON_03;
                    }
                    if (this.IsNone() == true) // release
                    {
                        layout.Root.StartAllAnimLoop("lo_02");
                        m_phase = emPhase.ON_02;
                    }
                    break;
                case emPhase.ANIM_GO:
                    if (!this.layout.Root.CheckAnimation())
                    {
                        // For example, target 2 loops lo_02 and sets phase ON_00 + 2, while the
                        // selected target uses the plain lo_ loop. The next phase is always ON_00
                        // offset by the target.
                        if (this.m_go_target == (int)Define.STATE.SELECTED)
                        {
                            this.layout.Root.StartAllAnimLoop("lo_");
                        }
                        else
                        {
                            this.layout.Root.StartAllAnimLoop("lo_" + this.m_go_target.ToString("D02"));
                        }
                        m_phase = (emPhase.ON_00 + this.m_go_target);
                    }
                    break;
                case emPhase.ANIM_EN:
                    if (!this.layout.Root.CheckAnimation())
                    {
                        // Touch is disabled before Off, so the hidden button stops reacting.
                        EnableTouchCheck(false,true);
                        this.Off();
                    }
                    break;
                case emPhase.OFF_00:
                    this.layout.Root.enabled = false;
                    break;
            }
        }

        public override bool IsAnim()
        {
            // Phase values strictly between ANIM_TOP and ANIM_END count as animating, besides the pressed
            // phases below.
            if (((int)this.m_phase > (int)emPhase.ANIM_TOP) && ((int)this.m_phase < (int)emPhase.ANIM_END))
            {
                return true;
            }
            // The pressed and just-released phases also count as busy.
            switch (m_phase)
            {
                case emPhase.ON_01:
                case emPhase.ON_03:
                case emPhase.ON_11:
                case emPhase.ON_13:
                    return true;
            }
            return false;
        }

        public void SetToggleState(int state)
        {
            //バッファがステートの範囲外ならリターン
            if (state < 0 || state >= STATE_NUM) return;
            //ステートによって処理切り分け
            switch ((Define.STATE)state)
            {
                // Each case restarts the matching loop and sets the phase directly, with no
                // ANIM_GO transition.
                case Define.STATE.SELECTED:
                    setEnable();
                    m_ToggleState = (int)Define.STATE.SELECTED;
                    layout.Root.StartAllAnimLoop("lo_");
                    m_base.enabled = true;
                    m_base_light.enabled = true;
                    m_phase = emPhase.ON_00;
                    break;
                case Define.STATE.UNSELECTED:
                    setEnable();
                    m_ToggleState = (int)Define.STATE.UNSELECTED;
                    layout.Root.StartAllAnimLoop("lo_02");
                    m_base.enabled = false;
                    m_base_light.enabled = false;
                    m_phase = emPhase.ON_02;
                    break;
                // DISABLE clears m_IsActive, keeps the selected look and enters ON_04. DoUpdate
                // has no branch for ON_04, so the button then does not react to touch.
                case Define.STATE.DISABLE:
                    setDisable();
                    m_ToggleState = (int)Define.STATE.DISABLE;
                    layout.Root.StartAllAnimLoop("lo_");
                    m_base.enabled = true;
                    m_base_light.enabled = true;
                    m_phase = emPhase.ON_04;
                    break;
            }
        }

        private void setEnable()
        {
            m_IsActive = true;
        }

        private void setDisable()
        {
            m_IsActive = false;
        }
    }
}
