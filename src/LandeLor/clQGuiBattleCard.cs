/*
 * Builds the battle-screen card for one character. The card layout holds child widgets for status
 * icons, two element-effect layers, an HP bar, three rotating damage numbers, a character icon and
 * a quick-magic panel. Each class lists its layout bundles in Awake, attaches children under
 * layout anchor names, and runs a per-frame DoUpdate state machine on m_phase, where most ANIM_*
 * phases wait for the running animation to end before moving to a looping ON_* phase or turning
 * off. Battle code drives the card through public methods that forward to the matching child, and
 * many of them act only in one specific phase, so calls made during other phases are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;

namespace LandeLor
{
    /// <summary>
    /// Root card widget. It owns every child created in Awake and is the only class here that reads
    /// touch input.
    /// </summary>
    public class clQGuiBattleCard : clQGuiBase
    {
        //	ステータスコンポジット
        private clQGuiBtlCardStatus m_status;

        //	属性エフェクト
        private clQGuiBtlCardElementEff1 m_element_eff_1;
        private clQGuiBtlCardElementEff2 m_element_eff_2;

        //	HPバー
        private clQGuiBtlCardHpBar m_hp_bar;

        //	ダメージテキスト
        private clQGuiBtlDmgNum[] m_dmg_num;

        //	キャラアイコン
        private clQGuiCharacter m_chara_icon;
        /// <summary>
        /// Slot in m_dmg_num used by the next SetDmgNum/PlayDmgNum pair. PlayDmgNum wraps it by the
        /// array length, so it stays in 0..2.
        /// </summary>
        private int m_dmg_num_counter;

        //	クイックマジック
        private clQGuiBattleCardQM m_qm;

        /// <summary>
        /// True while a touch is held over a hit view of the layout during ON_00 or ON_01. It is
        /// cleared in every other phase where DoUpdate runs the touch code.
        /// </summary>
        private bool m_bTouch = false;

        /// <summary>
        /// Release edge: DoUpdate clears it at the start of every frame, so it is true for exactly
        /// one frame after a touch on the card ends.
        /// </summary>
        private bool m_bTrigger = false;

        private bool m_active;

        /// <summary>
        /// Alive flag kept apart from the phase, so Death and Raise don't disturb animations or
        /// touch handling.
        /// </summary>
        private bool m_bIsAlive = true;

        public clQGuiBattleCard()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// m_chara_icon is created in Awake, so this only works after Awake has run.
        /// </summary>
        public void SetCharaTexture(int charaId)
        {
            this.m_chara_icon.SetCharacter(charaId);
        }

        public override bool IsTouch()
        {
            return this.m_bTouch;
        }

        /// <summary>
        /// Returns the one-frame release flag rather than the held state that IsTouch returns.
        /// </summary>
        public override bool GetOffEdge()
        {
            return this.m_bTrigger;
        }

        /// <summary>
        /// Registers two bundle entries: the card layout with its animation and region-specific
        /// battle pack, plus the common texture pack with no layout. Children are then attached by
        /// anchor name.
        /// </summary>
        protected override void Awake()
        {
            AssetBundleFileInfo info;
            AssetBundleFileInfo info2;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_swtex_ch_anim_layout";
            info.anim_list.Add("battle_swtex_ch_anim_anim");
            // AddRegionName alters the pack name for the current region, so the same code loads
            // region-specific textures.
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
            info2 = new AssetBundleFileInfo();
            info2.bundle = "Layout_common";
            info2.pack_list.Add("common_00_pack");
            this.AddBundleFileInfo(info2);

            this.m_element_eff_1 = new clQGuiBtlCardElementEff1();
            this.m_element_eff_2 = new clQGuiBtlCardElementEff2();

            this.m_status = new clQGuiBtlCardStatus();

            this.m_hp_bar = new clQGuiBtlCardHpBar();

            // Three damage-number widgets let up to three popups overlap. A fourth popup reuses
            // slot 0 (see PlayDmgNum).
            this.m_dmg_num = new clQGuiBtlDmgNum[3];
            for (int i = 0; i < this.m_dmg_num.Length; i++)
            {
                this.m_dmg_num[i] = new clQGuiBtlDmgNum();
            }

            this.m_chara_icon = new clQGuiCharacter();
            this.m_dmg_num_counter = 0;

            this.m_qm = new clQGuiBattleCardQM();

            this.AddChild("st", this.m_status);
            this.AddChild("type_eff", this.m_element_eff_1);
            // Both element layers share the "type_eff" anchor and draw at the same spot. The same
            // goes for the three damage numbers under "num".
            this.AddChild("type_eff", this.m_element_eff_2);
            this.AddChild("hp_pl", this.m_hp_bar);
            for (int i = 0; i < this.m_dmg_num.Length; i++)
            {
                this.AddChild("num", this.m_dmg_num[i]);
            }
            this.AddChild("ch", this.m_chara_icon);
            this.AddChild("qm_info", this.m_qm);
        }

        protected override void Initialize()
        {
            // Turns off the icon's checkbox, favorite mark, rarity and status overlays for use
            // inside the card.
            m_chara_icon.SetDispCheckbox(false);
            m_chara_icon.SetDispFavorite(false);
            m_chara_icon.HideRarity();
            m_chara_icon.HideStatus();
        }

        protected override void DoUpdate()
        {
            // Touch slot 0 is read every frame. A null result means no finger is down.
            TouchInfo touch = InputManager.Instance.GetTouchInfo(0);
            this.m_bTrigger = false;
            switch (m_phase)
            {
                // Reached after In and also after DamageAnim. Touch is ignored until the animation
                // ends, then the "lo_" loops start and the card goes idle.
                case emPhase.ANIM_IN:
                    this.m_bTouch = false;
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.layout.Root.StartAllAnimLoop("lo_");
                        this.m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:
                case emPhase.ON_01:
                    // Press then release fires the trigger. For example, frame 1 with a touch over
                    // the card sets m_bTouch. Frame 2 with no touch sets m_bTrigger and clears
                    // m_bTouch. Frame 3 clears m_bTrigger again. If the finger slides off,
                    // TouchUpdate returns empty, m_bTouch drops, and the release fires nothing.
                    if (this.layout.Root.IsTouchCheck)
                    {
                        if (touch != null)
                        {
                            if (this.layout.TouchUpdate(touch) != string.Empty)
                            {
                                this.m_bTouch = true;
                            }
                            else
                            {
                                this.m_bTouch = false;
                            }
                        }
                        else if (this.m_bTouch)
                        {
                            this.m_bTrigger = true;
                            this.m_bTouch = false;
                        }
                    }
                    else
                    {
                        this.m_bTrigger = false;
                        this.m_bTouch = false;
                    }
                    break;
                case emPhase.ANIM_01:
                    //	HPゲージアニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ANIM_GO:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        // m_go_target picks both the loop and the phase to settle in. Target 1
                        // gives "lo_01" and ON_00 + 1. Target 0 gives "lo_00" and ON_00.
                        this.layout.Root.StartAllAnimLoop("lo_" + this.m_go_target.ToString("D02"));
                        this.m_phase = emPhase.ON_00 + this.m_go_target;
                    }
                    break;
                case emPhase.ANIM_EN:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.Off();
                    }
                    break;
                // The root is disabled every frame while off. In re-enables it.
                case emPhase.OFF_00:
                    this.layout.Root.enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Works only from OFF_00, so repeated calls while visible do nothing. It restarts the HP
        /// bar, icon, both element layers and quick-magic panel, but not the status widget
        /// (AddStatus enables that) or the damage numbers.
        /// </summary>
        public override void In()
        {
            if (this.m_phase != emPhase.OFF_00)
            {
                return;
            }
            this.layout.Root.enabled = true;
            this.layout.Root.StartAllAnimGoStop("in_");

            this.m_hp_bar.In();
            this.m_chara_icon.In();
            this.m_element_eff_1.In();
            this.m_element_eff_2.In();
            this.m_qm.In();

            this.LayoutDraw = true;
            this.m_phase = emPhase.ANIM_IN;
        }

        public Vector2 GetPos()
        {
            return layout.Root.CurrentMtx.MultiplyVector(Vector2.zero);
        }

        public Rect GetCharaRect()
        {
            return m_chara_icon.GetRect();
        }

        public Rect GetRect()
        {
            return layout.Root.GUIRect;
        }

        public void SetHp(float hp)
        {
            // Takes a fraction, which the bar receives as a percentage. For example, 0.75 becomes
            // 75.
            m_hp_bar.SetPercent(hp * 100.0f, 0);
        }

        public void SetElement(LandeLor.Game.BelratorGlobal.emElement element)
        {
            // Both layers get the element. The first one uses it to choose its loop label.
            m_element_eff_1.SetElement(element);
            m_element_eff_2.SetElement(element);
        }

        /// <summary>
        /// Enabling works only from idle ON_00: it plays "go_00_01" and sets target 1, so ANIM_GO
        /// settles into "lo_01". Enabling while already in attack mode, animating or hidden is
        /// ignored.
        /// </summary>
        public void SetAttackEnable(bool enable)
        {
            if (enable)
            {
                if (this.m_phase != emPhase.ON_00)
                {
                    return;
                }
                this.m_go_target = 1;
                string anim_trg = "go_00_01";
                this.layout.Root.StartAllAnimGoStop(anim_trg);
                this.m_phase = emPhase.ANIM_GO;
            }
            else
            {
                // Leaving attack mode only starts from attack mode (ON_01) or one of its go
                // animations, where it plays "go_02_00" back to ON_00, even mid-animation; a call
                // while idle, hidden or playing in or out is ignored.
                if (this.m_phase != emPhase.ON_01 && this.m_phase != emPhase.ANIM_GO)
                {
                    return;
                }
                this.m_go_target = 0;
                string anim_trg = "go_02_00";
                this.layout.Root.StartAllAnimGoStop(anim_trg);
                this.m_phase = emPhase.ANIM_GO;
            }
        }

        /// <summary>
        /// Works only in attack mode. It replays "go_01_01" with target 1, so the card returns to
        /// the "lo_01" loop when the animation ends.
        /// </summary>
        public void PlayAttack()
        {
            if (this.m_phase != emPhase.ON_01)
            {
                return;
            }

            this.m_go_target = 1;
            string anim_trg = "go_01_01";
            this.layout.Root.StartAllAnimGoStop(anim_trg);
            this.m_phase = emPhase.ANIM_GO;
        }

        /// <summary>
        /// Sets the turn-step flag and then deactivates charge. If the second layer is in its
        /// active loop, its next update drops it to ON_00, and the update after that sees the
        /// pending step and plays "st_turn".
        /// </summary>
        public void PlayChargeMagicStep()
        {
            this.m_element_eff_2.PlayTurnStep();
            SetChargeMagicActive(false);
        }

        public void SetChargeMagicReady(bool is_ready)
        {
        }

        /// <summary>
        /// Both layers only store the flag. They react on their own next DoUpdate.
        /// </summary>
        public void SetChargeMagicActive(bool is_active)
        {
            this.m_element_eff_2.SetActive(is_active);
            this.m_element_eff_1.SetPlay(is_active);
        }

        /// <summary>
        /// Ignored unless the quick-magic panel is idle (ON_00).
        /// </summary>
        public void PlayQuickMagicAnswer()
        {
            this.m_qm.PlayAnswer();
        }

        public void PlayQuickMagicActive()
        {
            this.m_qm.PlayActive();
        }

        /// <summary>
        /// The values go to the panel's status child, which maps them to icons the same way
        /// clQGuiBtlCardStatus.SetStatus does.
        /// </summary>
        public void SetQuickMagicStatus(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
        {
            this.m_qm.SetStatus(type, effect, element);
        }

        /// <summary>
        /// Works only from idle. It plays "st_" and borrows ANIM_IN, so when the hit animation ends
        /// the card restarts its "lo_" loop and returns to ON_00, ignoring touch in between.
        /// </summary>
        public void DamageAnim()
        {
            if (m_phase != emPhase.ON_00)
            {
                return;
            }

            layout.Root.StartAllAnimGoStop("st_");
            m_phase = emPhase.ANIM_IN;
        }

        /// <summary>
        /// Keep the returned handle: RemoveStatus finds entries by reference, so it is the only way
        /// to remove this icon later.
        /// </summary>
        public clQGuiBtlCardStatus.StatusIcon AddStatus(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
        {
            return this.m_status.AddStatus(type, effect, element);
        }

        public void AddStatus(clQGuiBtlCardStatus.StatusIcon status)
        {
            this.m_status.AddStatus(status);
        }

        public void RemoveStatus(clQGuiBtlCardStatus.StatusIcon status)
        {
            this.m_status.RemoveStatus(status);
        }

        /// <summary>
        /// Only empties the list. The status widget turns itself off on its next ON_00 update.
        /// </summary>
        public void ClearStatus()
        {
            this.m_status.ClearStatus();
        }

        /// <summary>
        /// Greys the icon and clears the alive flag. The card's phase is unchanged, so it still
        /// animates and accepts touch.
        /// </summary>
        public void Death()
        {
            this.m_bIsAlive = false;
            this.m_chara_icon.SetGrayOut(true);
        }

        public void Raise()
        {
            this.m_bIsAlive = true;
            this.m_chara_icon.SetGrayOut(false);
        }

        /// <summary>
        /// true plays the icon's attack motion, false plays its appear motion.
        /// </summary>
        public void Attack(bool on)
        {
            if (on)
            {
                this.m_chara_icon.PlayAttack();
            }
            else
            {
                this.m_chara_icon.PlayAppear();
            }
        }

        public bool IsAlive()
        {
            return this.m_bIsAlive;
        }

        /// <summary>
        /// Fills the current slot without advancing it. Call PlayDmgNum afterwards to show it and
        /// move to the next slot.
        /// </summary>
        public void SetDmgNum(int num, bool is_heal)
        {
            this.m_dmg_num[m_dmg_num_counter].SetDmgNum(num, is_heal);
        }

        /// <summary>
        /// Plays the current slot, then advances with wraparound. For example, counter 2 plays slot
        /// 2, then (2 + 1) % 3 gives 0.
        /// </summary>
        public void PlayDmgNum()
        {
            this.m_dmg_num[m_dmg_num_counter].PlayDamage();
            m_dmg_num_counter++;
            m_dmg_num_counter %= m_dmg_num.Length;
        }
    }

    /// <summary>
    /// Standalone character portrait with its own phase machine. Attack and appear play the "st_01"
    /// animation forwards and in reverse, and death is stored as a phase.
    /// </summary>
    public class clQGuiBtlCardChara : clQGuiBase
    {
        public clQGuiBtlCardChara()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            AssetBundleFileInfo info2;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_sw_battle_ch_C0001_layout";
            info.anim_list.Add("battle_sw_battle_ch_C0001_anim");
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
            info2 = new AssetBundleFileInfo();
            info2.bundle = "Layout_common";
            info2.pack_list.Add("common_00_pack");
            this.AddBundleFileInfo(info2);
        }

        protected override void DoUpdate()
        {
            switch (this.m_phase)
            {
                // Turns off once the "st_" style animation has finished.
                case emPhase.ANIM_ST:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.Off();
                    }
                    break;
                case emPhase.ANIM_IN:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.layout.Root.StartAllAnimLoop("lo_");
                        this.m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:
                    break;
                // After the forward "st_01" attack pose ends, holds it with the "lo_01" loop in
                // ON_01.
                case emPhase.ANIM_01:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.layout.Root.StartAllAnimLoop("lo_01");
                        this.m_phase = emPhase.ON_01;
                    }
                    break;
                case emPhase.ON_01:
                case emPhase.ON_02:
                    break;
                case emPhase.ANIM_EN:
                    //	アニメーションが終わるまで待つ
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.Off();
                    }
                    break;
                case emPhase.OFF_00:
                    this.layout.Root.enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Looks up the "C0001" image view and the icon texture for charaId. If either the view or
        /// the texture list is missing, the current image stays as it is.
        /// </summary>
        public void SetCharaTexture(int charaId)
        {
            LanbeTix.Gfx.ImageView view = (this.layout.FindViewById("C0001") as LanbeTix.Gfx.ImageView);
            if (view != null)
            {
                LanbeTix.Gfx.TexUVList iconTexList = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(charaId);
                LanbeTix.Gfx.TexUVData uVData = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(charaId);
                if (iconTexList != null)
                {
                    view.SetTexture(iconTexList, uVData);
                }
            }
        }

        public void Attack()
        {
            this.layout.Root.StartAllAnimGoStop("st_01");
            this.m_phase = emPhase.ANIM_01;
        }

        /// <summary>
        /// Plays "st_01" backwards from the attack pose. ANIM_IN then starts the "lo_" loop and
        /// returns to ON_00.
        /// </summary>
        public void Appear()
        {
            this.layout.Root.StartAllAnimInverseGoStop("st_01");
            this.m_phase = emPhase.ANIM_IN;
        }

        /// <summary>
        /// Jumps straight to ON_00 with no animation.
        /// </summary>
        public void Raise()
        {
            this.m_phase = emPhase.ON_00;
        }

        public void Death()
        {
            this.m_phase = emPhase.ON_02;
        }

        /// <summary>
        /// Alive means any phase except ON_02. Attack, Appear or Raise after Death therefore makes
        /// this true again.
        /// </summary>
        public bool IsAlive()
        {
            return this.m_phase != emPhase.ON_02;
        }
    }

    /// <summary>
    /// Element-coloured loop layer that shows only while charge is active. The loop label comes
    /// from SetElement.
    /// </summary>
    public class clQGuiBtlCardElementEff1 : clQGuiBase
    {
        /// <summary>
        /// Loop label chosen by SetElement. It is null until then, and an element outside the four
        /// handled cases leaves the previous label.
        /// </summary>
        private string m_label;

        private bool m_is_active = false;

        public clQGuiBtlCardElementEff1()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_sw_battle_ch_type_eff__layout";
            info.anim_list.Add("battle_sw_battle_ch_type_eff__anim");
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
        }

        public void SetElement(LandeLor.Game.BelratorGlobal.emElement element)
        {
            switch (element)
            {
                case LandeLor.Game.BelratorGlobal.emElement.FIRE:
                    m_label = "lo_01";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.WATER:
                    m_label = "lo_02";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.TREE:
                    m_label = "lo_03";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.NONE:
                    m_label = "lo_04";
                    break;
            }
        }

        /// <summary>
        /// After the base In, an already active layer jumps straight to ON_00 and starts its loop.
        /// DoUpdate then moves it on to ON_01.
        /// </summary>
        public override void In()
        {
            base.In();
            if (m_is_active)
            {
                m_phase = emPhase.ON_00;
                layout.Root.StartAllAnimLoop(m_label);
            }
        }

        public override void Out()
        {
            base.Out();
        }

        public override void Off()
        {
            base.Off();
        }

        /// <summary>
        /// Always reports false, whatever is playing.
        /// </summary>
        public override bool IsAnim()
        {
            return false;
        }

        public void SetPlay(bool play)
        {
            this.m_is_active = play;
        }

        /// <summary>
        /// ON_00 hides the animation and calls StartAllAnimGoStop(1, 1) every frame while inactive.
        /// Activation shows it and moves to ON_01. There the element loop restarts whenever it
        /// stops, until deactivation returns the layer to ON_00.
        /// </summary>
        protected override void DoUpdate()
        {
            base.DoUpdate();
            switch (m_phase)
            {
                case emPhase.ON_00:
                    layout.Root.SetShowAllAnimation(false);
                    layout.Root.StartAllAnimGoStop(1, 1);
                    if (m_is_active)
                    {
                        layout.Root.SetShowAllAnimation(true);
                        m_phase = emPhase.ON_01;
                    }
                    break;
                case emPhase.ON_01:
                    if (!layout.Root.CheckAnimation())
                    {
                        layout.Root.StartAllAnimLoop(this.m_label);
                    }
                    if (!m_is_active)
                    {
                        m_phase = emPhase.ON_00;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Charge effect layer with three modes: hidden idle, the "lo_" loop while active, and a
    /// one-off "st_turn" animation requested by PlayTurnStep.
    /// </summary>
    public class clQGuiBtlCardElementEff2 : clQGuiBase
    {
        private bool m_is_active = false;
        /// <summary>
        /// Pending turn-step request. It is set by PlayTurnStep and cleared when ON_02 starts
        /// "st_turn".
        /// </summary>
        private bool m_step = false;

        public clQGuiBtlCardElementEff2()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            AssetBundleFileInfo info2;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_sw_battle_ch_type_eff_2_layout";
            info.anim_list.Add("battle_sw_battle_ch_type_eff_2_anim");
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
            info2 = new AssetBundleFileInfo();
            info2.bundle = "Layout_common";
            info2.pack_list.Add("common_00_pack");
            this.AddBundleFileInfo(info2);
        }

        /// <summary>
        /// Gives the effect image a fixed texture from the region battle pack and hides the "type"
        /// view if it exists. The ex-id lookup is not null-checked, so the layout must contain that
        /// view.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            var iv = (layout.FindViewByExId("ch_type_eff_2_type_eff") as LanbeTix.Gfx.ImageView);
            LanbeTix.Gfx.TexUVList uv = uvMan.GetTexUVList(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            var resId = "battle_ch_info_type_eff_2";
            iv.SetTexture(uv, uvMan.GetUVData(resId));

            var v = (layout.FindViewById("type") as LanbeTix.Gfx.ImageView);
            if (v != null)
            {
                v.IsRender = false;
            }
        }

        public void SetElement(LandeLor.Game.BelratorGlobal.emElement element)
        {
        }

        public override void In()
        {
            base.In();
        }

        public void SetActive(bool is_active)
        {
            m_is_active = is_active;
        }

        protected override void DoUpdate()
        {
            base.DoUpdate();
            switch (m_phase)
            {
                case emPhase.ON_00:
                    layout.Root.SetShowAllAnimation(false);
                    layout.Root.StartAllAnimGoStop(1, 1);
                    // Active wins over step. If both are set, the layer loops in ON_01 and the
                    // step waits until charge is off and the layer is back in ON_00.
                    if (m_is_active)
                    {
                        layout.Root.SetShowAllAnimation(true);
                        m_phase = emPhase.ON_01;
                    }
                    else if(m_step)
                    {
                        layout.Root.SetShowAllAnimation(true);
                        m_phase = emPhase.ON_02;
                    }
                    break;
                case emPhase.ON_01:
                    if (!layout.Root.CheckAnimation())
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                    }
                    if (!m_is_active)
                    {
                        m_phase = emPhase.ON_00;
                    }
                    break;
                // One-frame phase: starts "st_turn", clears the request, then waits in ANIM_02.
                case emPhase.ON_02:
                    layout.Root.StartAllAnimGoStop("st_turn");
                    m_step = false;
                    m_phase = emPhase.ANIM_02;
                    break;
                case emPhase.ANIM_02:
                    // After the turn animation, the layer goes back to the loop or to idle
                    // according to the active flag at that moment, not the flag from when the step
                    // was requested.
                    if (!layout.Root.CheckAnimation())
                    {
                        if (m_is_active)
                        {
                            m_phase = emPhase.ON_01;
                        }
                        else
                        {
                            m_phase = emPhase.ON_00;
                        }
                    }
                    break;
            }
        }

        public void PlayTurnStep()
        {
            m_step = true;
        }
    }

    /// <summary>
    /// Shows a card's status effects one at a time. It cycles through a list of icons, switching
    /// when the "lo_" animation ends or after 10 seconds, and turns itself off when the list is
    /// empty.
    /// </summary>
    public class clQGuiBtlCardStatus : clQGuiBase
    {
        private LanbeTix.Gfx.ImageView m_ElementView;
        private LanbeTix.Gfx.ImageView m_TypeView;
        private LanbeTix.Gfx.ImageView m_EffectView;
        /// <summary>
        /// Seconds left before the next icon is forced. Zero makes DoUpdate switch on its next
        /// ON_00 frame.
        /// </summary>
        private float m_timeCounter;
        /// <summary>
        /// Index of the icon to show next, not the one on screen.
        /// </summary>
        private int m_currentStatusIndex;

        public class StatusIcon
        {
            private int m_type;
            private int m_effect;
            private LandeLor.Game.BelratorGlobal.emElement m_element;

            private StatusIcon() { }
            public StatusIcon(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
            {
                m_type = type;
                m_effect = effect;
                m_element = element;
            }

            public int Type
            {
                get { return m_type; }
                set { m_type = value; }
            }

            public int Effect
            {
                get { return m_effect; }
                set { m_effect = value; }
            }

            public LandeLor.Game.BelratorGlobal.emElement Element
            {
                get { return m_element; }
                set { m_element = value; }
            }
        }

        /// <summary>
        /// Created in Initialize, so Add, Remove and Clear assume Initialize has run.
        /// </summary>
        List<StatusIcon> m_statusList;

        public clQGuiBtlCardStatus()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_swtex_battle_ch_info_st_anim_layout";
            info.anim_list.Add("battle_swtex_battle_ch_info_st_anim_anim");
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
        }

        protected override void Initialize()
        {
            base.Initialize();
            m_ElementView = (layout.FindViewByExId("swtex_battle_ch_info_st_type") as LanbeTix.Gfx.ImageView);
            m_TypeView = (layout.FindViewByExId("swtex_battle_ch_info_st_st1") as LanbeTix.Gfx.ImageView);
            m_EffectView = (layout.FindViewByExId("swtex_battle_ch_info_st_st2") as LanbeTix.Gfx.ImageView);
            m_currentStatusIndex = 0;
            m_statusList = new List<StatusIcon>();
            m_timeCounter = 0.0f;
        }

        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ON_00:
                    // Switches when the timer has run out or the "lo_" animation is no longer
                    // running. The timer only counts down on frames without a switch. For example,
                    // with two icons and index 0, icon 0 is shown and the index becomes 1, and the
                    // next switch shows icon 1 and wraps the index to 0.
                    if (m_statusList.Count > 0)
                    {
                        bool isNextStatus = false;
                        if (m_timeCounter <= 0.0f || !layout.Root.CheckAnimation())
                        {
                            isNextStatus = true;
                        }

                        if (isNextStatus)
                        {
                            SetStatus(m_statusList[m_currentStatusIndex]);
                            m_currentStatusIndex = (m_currentStatusIndex + 1) % m_statusList.Count;

                            m_timeCounter = 10.0f;
                            layout.Root.StartAllAnimGoStop("lo_");
                            m_phase = emPhase.ON_00;
                        }
                        else
                        {
                            m_timeCounter -= Time.deltaTime;
                        }
                    }
                    else
                    {
                        m_timeCounter = 0.0f;
                        Off();
                    }
                    break;
                case emPhase.OFF_00:
                    layout.Root.enabled = false;
                    break;
            }
        }

        public StatusIcon AddStatus(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
        {
            StatusIcon ret = new StatusIcon(type, effect, element);
            AddStatus(ret);
            return ret;
        }

        /// <summary>
        /// Zeroing the timer and pointing the index at the new entry makes it show on the next
        /// update. The widget is also re-enabled and put back in ON_00 even if it had turned off.
        /// </summary>
        public void AddStatus(StatusIcon status)
        {
            m_statusList.Add(status);

            m_timeCounter = 0.0f;
            m_currentStatusIndex = m_statusList.Count - 1;
            layout.Root.StartAllAnimGoStop("lo_");
            layout.Root.enabled = true;
            m_phase = emPhase.ON_00;
        }

        /// <summary>
        /// Removal is by reference. If the index now points past the end, it restarts at 0. An icon
        /// already on screen stays visible until the next switch.
        /// </summary>
        public void RemoveStatus(StatusIcon status)
        {
            m_statusList.Remove(status);
            if (m_currentStatusIndex >= m_statusList.Count)
            {
                m_currentStatusIndex = 0;
            }
        }

        /// <summary>
        /// The index is not reset. The next AddStatus sets it anyway, and an empty list turns the
        /// widget off.
        /// </summary>
        public void ClearStatus()
        {
            m_statusList.Clear();
        }

        /// <summary>
        /// Maps type 0..6 to "battle_ch_st1_01".."07" and effect 0..6 to "battle_ch_st2_01".."07",
        /// so type 3 gives "battle_ch_st1_04". Elements map to four "battle_ctg_type" images. Any
        /// value outside these cases hides that view instead of showing a stale image.
        /// </summary>
        void SetStatus(StatusIcon status)
        {
            int type = status.Type;
            int effect = status.Effect;
            LandeLor.Game.BelratorGlobal.emElement element = status.Element;
            LanbeTix.Gfx.TexUVList uv = uvMan.GetTexUVList(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));

            string type_res = null;
            switch (type)
            {
                case 0:
                    type_res = "battle_ch_st1_01";
                    break;
                case 1:
                    type_res = "battle_ch_st1_02";
                    break;
                case 2:
                    type_res = "battle_ch_st1_03";
                    break;
                case 3:
                    type_res = "battle_ch_st1_04";
                    break;
                case 4:
                    type_res = "battle_ch_st1_05";
                    break;
                case 5:
                    type_res = "battle_ch_st1_06";
                    break;
                case 6:
                    type_res = "battle_ch_st1_07";
                    break;
            }
            if (type_res == null)
            {
                m_TypeView.enabled = false;
            }
            else
            {
                m_TypeView.enabled = true;
                m_TypeView.SetTexture(uv, uvMan.GetUVData(type_res));
            }

            string effect_res = null;
            switch (effect)
            {
                case 0:
                    effect_res = "battle_ch_st2_01";
                    break;
                case 1:
                    effect_res = "battle_ch_st2_02";
                    break;
                case 2:
                    effect_res = "battle_ch_st2_03";
                    break;
                case 3:
                    effect_res = "battle_ch_st2_04";
                    break;
                case 4:
                    effect_res = "battle_ch_st2_05";
                    break;
                case 5:
                    effect_res = "battle_ch_st2_06";
                    break;
                case 6:
                    effect_res = "battle_ch_st2_07";
                    break;
            }
            if (effect_res == null)
            {
                m_EffectView.enabled = false;
            }
            else
            {
                m_EffectView.enabled = true;
                m_EffectView.SetTexture(uv, uvMan.GetUVData(effect_res));
            }

            string element_res = null;
            switch (element)
            {
                case LandeLor.Game.BelratorGlobal.emElement.FIRE:
                    element_res = "battle_ctg_type_01";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.WATER:
                    element_res = "battle_ctg_type_02";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.TREE:
                    element_res = "battle_ctg_type_03";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.NONE:
                    element_res = "battle_ctg_type_04";
                    break;
            }
            if (element_res == null)
            {
                m_ElementView.enabled = false;
            }
            else
            {
                m_ElementView.enabled = true;
                m_ElementView.SetTexture(uv, uvMan.GetUVData(element_res));
            }
        }
    }

    /// <summary>
    /// Quick-magic panel that owns a status child and an effect child. It settles back to idle once
    /// their animations have ended.
    /// </summary>
    public class clQGuiBattleCardQM : clQGuiBase
    {
        private clQGuiBattleCardQMst m_st;
        private clQGuiBattleCardQMeff m_eff;

        public clQGuiBattleCardQM()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_sw_qm_info_layout";
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
            this.m_st = new clQGuiBattleCardQMst();
            this.AddChild("st", this.m_st);
            this.m_eff = new clQGuiBattleCardQMeff();
            this.AddChild("eff", this.m_eff);
        }

        /// <summary>
        /// Works only from OFF_00, and does nothing while the inherited nouse flag is set.
        /// </summary>
        public override void In()
        {
            if (this.m_phase != emPhase.OFF_00)
            {
                return;
            }
            if (this.nouse)
            {
                return;
            }
            this.layout.Root.enabled = true;
            this.layout.Root.StartAllAnimGoStop("in_");
            this.layout.Root.SetActiveGameObject(true);

            this.LayoutDraw = true;
            this.m_phase = emPhase.ANIM_IN;
        }

        /// <summary>
        /// Works only when idle. It clears nouse on the effect child, fires it once, and ANIM_01
        /// waits until that child stops playing.
        /// </summary>
        public void PlayAnswer()
        {
            if (this.m_phase != emPhase.ON_00)
            {
                return;
            }
            m_eff.nouse = false;
            m_eff.OneShot();
            this.m_phase = emPhase.ANIM_01;
        }

        /// <summary>
        /// Like PlayAnswer, but it also fires the status child, and ANIM_02 waits until both
        /// children have stopped.
        /// </summary>
        public void PlayActive()
        {
            if (this.m_phase != emPhase.ON_00)
            {
                return;
            }
            m_st.OneShot();
            m_eff.nouse = false;
            m_eff.OneShot();
            this.m_phase = emPhase.ANIM_02;
        }

        public void SetStatus(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
        {
            this.m_st.SetStatus(type, effect, element);
        }

        public override bool IsAnim()
        {
            return false;
        }

        protected override void DoUpdate()
        {
            switch (this.m_phase)
            {
                // Goes to ON_00 on the first update without waiting for the "in_" animation.
                case emPhase.ANIM_IN:
                    this.m_phase = emPhase.ON_00;
                    break;
                case emPhase.ON_00:
                    break;
                case emPhase.ANIM_01:
                    if (!m_eff.IsPlay())
                    {
                        this.m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ANIM_02:
                    if (!m_st.IsPlay() && !m_eff.IsPlay())
                    {
                        this.m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ANIM_EN:
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.Off();
                    }
                    break;
                case emPhase.OFF_00:
                    this.layout.Root.enabled = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Fixed single status display inside the quick-magic panel. It uses the same three icon views
    /// and mapping as clQGuiBtlCardStatus, with no list or timer.
    /// </summary>
    class clQGuiBattleCardQMst : clQGuiBase
    {
        private LanbeTix.Gfx.ImageView m_ElementView;
        private LanbeTix.Gfx.ImageView m_TypeView;
        private LanbeTix.Gfx.ImageView m_EffectView;

        public clQGuiBattleCardQMst()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            AssetBundleFileInfo info;
            info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle";
            info.layout = "battle_sw_qm_info_st_layout";
            info.anim_list.Add("battle_sw_qm_info_st_anim");
            info.pack_list.Add(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
            this.AddBundleFileInfo(info);
        }

        protected override void Initialize()
        {
            m_ElementView = (layout.FindViewByExId("swtex_battle_ch_info_st_type") as LanbeTix.Gfx.ImageView);
            m_TypeView = (layout.FindViewByExId("swtex_battle_ch_info_st_st1") as LanbeTix.Gfx.ImageView);
            m_EffectView = (layout.FindViewByExId("swtex_battle_ch_info_st_st2") as LanbeTix.Gfx.ImageView);
        }

        /// <summary>
        /// Works only from OFF_00 when nouse is clear. It starts "in_", calls In on every attached
        /// child, and marks the widget for drawing.
        /// </summary>
        public override void In()
        {
            if (this.m_phase != emPhase.OFF_00)
            {
                return;
            }
            if (this.nouse)
            {
                return;
            }
            this.layout.Root.enabled = false;
            this.layout.Root.StartAllAnimGoStop("in_");
            for (int i = 0; i < this.child_list.Count; i++)
            {
                this.child_list[i].In();
            }
            this.layout.Root.SetActiveGameObject(true);

            this.LayoutDraw = true;
            this.m_phase = emPhase.ANIM_IN;
        }

        /// <summary>
        /// Enables the root and plays "st_" once.
        /// </summary>
        public void Play()
        {
            this.layout.Root.enabled = true;
            this.layout.Root.StartAllAnimGoStop("st_");
        }

        /// <summary>
        /// True while any root animation is still running. The parent's ANIM_02 phase polls it.
        /// </summary>
        public bool IsPlay()
        {
            return this.layout.Root.CheckAnimation();
        }

        /// <summary>
        /// A separate copy of the icon table in clQGuiBtlCardStatus.SetStatus, so a new type,
        /// effect or element image must be added in both places. Values outside the cases hide the
        /// matching view.
        /// </summary>
        public void SetStatus(int type, int effect, LandeLor.Game.BelratorGlobal.emElement element)
        {
            LanbeTix.Gfx.TexUVList uv = uvMan.GetTexUVList(Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));

            string type_res = null;
            switch (type)
            {
                case 0:
                    type_res = "battle_ch_st1_01";
                    break;
                case 1:
                    type_res = "battle_ch_st1_02";
                    break;
                case 2:
                    type_res = "battle_ch_st1_03";
                    break;
                case 3:
                    type_res = "battle_ch_st1_04";
                    break;
                case 4:
                    type_res = "battle_ch_st1_05";
                    break;
                case 5:
                    type_res = "battle_ch_st1_06";
                    break;
                case 6:
                    type_res = "battle_ch_st1_07";
                    break;
            }
            if (type_res == null)
            {
                m_TypeView.enabled = false;
            }
            else
            {
                m_TypeView.enabled = true;
                m_TypeView.SetTexture(uv, uvMan.GetUVData(type_res));
            }

            string effect_res = null;
            switch (effect)
            {
                case 0:
                    effect_res = "battle_ch_st2_01";
                    break;
                case 1:
                    effect_res = "battle_ch_st2_02";
                    break;
                case 2:
                    effect_res = "battle_ch_st2_03";
                    break;
                case 3:
                    effect_res = "battle_ch_st2_04";
                    break;
                case 4:
                    effect_res = "battle_ch_st2_05";
                    break;
                case 5:
                    effect_res = "battle_ch_st2_06";
                    break;
                case 6:
                    effect_res = "battle_ch_st2_07";
                    break;
            }
            if (effect_res == null)
            {
                m_EffectView.enabled = false;
            }
            else
            {
                m_EffectView.enabled = true;
                m_EffectView.SetTexture(uv, uvMan.GetUVData(effect_res));
            }

            string element_res = null;
            switch (element)
            {
                case LandeLor.Game.BelratorGlobal.emElement.FIRE:
                    element_res = "battle_ctg_type_01";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.WATER:
                    element_res = "battle_ctg_type_02";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.TREE:
                    element_res = "battle_ctg_type_03";
                    break;
                case LandeLor.Game.BelratorGlobal.emElement.NONE:
                    element_res = "battle_ctg_type_04";
                    break;
            }
            if (element_res == null)
            {
                m_ElementView.enabled = false;
            }
            else
            {
                m_ElementView.enabled = true;
                m_ElementView.SetTexture(uv, uvMan.GetUVData(element_res));
            }
        }
    }
}
