/*
 * Runs an evolution screen where a base character card is chosen and the materials its evolution
 * needs are shown and checked. clQGuiEvolution loads the layout, owns an EvolutionOperator, and
 * calls the operator's DoUpdate every frame in each of its phases. The operator draws the base
 * icon, five material icons and character panels in the "sozai_ch" scroll view, and turns their
 * button edges into touch, hold, release and liberation callbacks. The screen passes these
 * callbacks to an OperationFuncs object unless the list is scrolling. Material checks compare the
 * base card's EvolItem list with the Sacrifices counts, so Sacrifices must be assigned before a
 * base with evolution items is set.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LandeLor.Game.Menu;
using UnityEngine;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor
{
    /// <summary>
    /// Holds the selected base card and the materials it needs, owns the base and material buttons
    /// it attaches to the parent screen, and runs a per-frame touch state machine over those
    /// buttons and the character panels.
    /// </summary>
    public class EvolutionOperator
    {
        /// <summary>
        /// Passes the touched button, its kind (BASE_BUTTON, MATERIAL_BUTTON or CHARALIST_BUTTON)
        /// and its position in its own list to a callback; the base button always reports index 0.
        /// A new instance is built for every callback call.
        /// </summary>
        public class PackParamater
        {
            public clQGuiButton _button;
            public int _type;
            public int _index;
            public PackParamater(clQGuiButton button, int type, int index)
            {
                _button = button;
                _type = type;
                _index = index;
            }
        }


        /// <summary>
        /// eInit runs once to draw the buttons; eWait looks for a new touch; ePush adds up hold
        /// time; eHold follows a fired hold; eMove follows the button reporting IsRelease; eRelease
        /// lasts one frame, resets the timer and goes back to eWait.
        /// </summary>
        private enum eStep
        {
            eInit,
            eWait,
            ePush,
            eHold,
            eMove,
            eRelease,
        }

        public const int BASE_BUTTON = 0;
        public const int MATERIAL_BUTTON = 1;
        public const int CHARALIST_BUTTON = 2;

        /// <summary>
        /// Seconds, summed from Time.deltaTime in ePush, before HoldFunc fires; IsHolding uses the
        /// same threshold.
        /// </summary>
        private const float HOLD_TIME = 1.0f;

        /// <summary>
        /// UpdatePanelButtons uses each position in m_materialInfo as an index into m_materials, so
        /// a base card must list at most this many evolution items.
        /// </summary>
        private const int MATERIAL_NUM = 5;


        private List<clQGuiCharaStatPanel> m_panels;
        private List<clQGuiItemIconButton> m_materials;
        private clQGuiBaseIconButton m_base;
        /// <summary>
        /// Copied from the base card's EvolItem list by UpdatePanelButtons; empty while no base is
        /// set. Position i matches material button i.
        /// </summary>
        private List<clItemInfo> m_materialInfo;
        /// <summary>
        /// Null means no base is set; UpdatePanelButtons, LoadIconUpdate, IsAbleEvolution and
        /// IsSetBaseArea all branch on it.
        /// </summary>
        private CardData m_baseInfo = null;
        private eStep m_step;
        /// <summary>
        /// Reset when a new touch starts, when eMove goes back to ePush, and in eRelease; it is not
        /// advanced in eHold or eMove.
        /// </summary>
        private float m_holding_elapsed;
        /// <summary>
        /// The stored touch is passed to every callback until the next touch in eWait replaces it.
        /// </summary>
        private clQGuiButton m_TouchButton;
        // 0:ベース素材 
        // 1:素材
        // 2:キャラリスト
        private int m_buttonType;
        /// <summary>
        /// Index within m_panels or m_materials, depending on m_buttonType.
        /// </summary>
        private int m_TouchIndex;

        /// <summary>
        /// Hosts the buttons and the scroll view, and supplies owned sacrifice counts.
        /// </summary>
        protected clQGuiEvolution Parent;


        /// <summary>
        /// Called in eWait when a button has an on-edge. Each callback is skipped when null;
        /// clQGuiEvolution.Awake assigns all four.
        /// </summary>
        public Action<PackParamater> TouchFunc
        {
            get;
            set;
        }

        /// <summary>
        /// Fires once per touch, when the ePush timer reaches HOLD_TIME.
        /// </summary>
        public Action<PackParamater> HoldFunc
        {
            get;
            set;
        }
        /// <summary>
        /// Fires on an off-edge during ePush or eHold.
        /// </summary>
        public Action<PackParamater> ReleaseFunc
        {
            get;
            set;
        }
        /// <summary>
        /// Fires when the button becomes waiting during eMove, in place of ReleaseFunc.
        /// </summary>
        public Action<PackParamater> LiberationFunc
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the five material buttons and attaches them as "item_00" to "item_04" ("D02"
        /// pads to two digits), then the base as "ch_base". Character panels come later through
        /// AddPanel.
        /// </summary>
        public EvolutionOperator(clQGuiEvolution parent)
        {
            Parent = parent;

            m_panels = new List<clQGuiCharaStatPanel>();
            m_materials = new List<clQGuiItemIconButton>();
            m_base = new clQGuiBaseIconButton();

            for (int i = 0; i < MATERIAL_NUM; ++i)
            {
                m_materials.Add(new clQGuiItemIconButton());
                Parent.AddChild("item_" + i.ToString("D02"), m_materials[i]);
            }

            m_materialInfo = new List<clItemInfo>();

            Parent.AddChild("ch_base", m_base);
        }

        public void DoUpdate()
        {
            // Runs before the step switch, so the base icon texture is set or hidden on every
            // frame in every step.
            LoadIconUpdate();
            switch (m_step)
            {
                case eStep.eInit:
                    {

                        UpdatePanelButtons();
                        m_step = eStep.eWait;
                        break;
                    }
                case eStep.eWait:
                    {

                        // Panels, then materials, then the base are checked. Each break leaves
                        // only its own loop, so if several groups have an on-edge in one frame,
                        // TouchFunc fires for the first hit in each group and the group checked
                        // last keeps the stored touch.
                        for (int i = 0; i < m_panels.Count; ++i)
                        {
                            if (m_panels[i].GetOnEdge())
                            {
                                m_TouchButton = m_panels[i];
                                m_buttonType = CHARALIST_BUTTON;
                                m_TouchIndex = i;
                                if (TouchFunc != null)
                                    TouchFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                                m_step = eStep.ePush;
                                m_holding_elapsed = 0;
                                break;
                            }
                        }

                        for (int i = 0; i < m_materials.Count; ++i)
                        {
                            if (m_materials[i].GetOnEdge())
                            {

                                m_TouchButton = m_materials[i];
                                m_buttonType = MATERIAL_BUTTON;
                                m_TouchIndex = i;
                                if (TouchFunc != null)
                                    TouchFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                                m_step = eStep.ePush;
                                m_holding_elapsed = 0;
                                break;
                            }
                        }

                        if (m_base.GetOnEdge())
                        {
                            m_TouchButton = m_base;
                            m_buttonType = BASE_BUTTON;
                            m_TouchIndex = 0;
                            if (TouchFunc != null)
                                TouchFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                            m_step = eStep.ePush;
                            m_holding_elapsed = 0;
                        }
                    }
                    break;
                case eStep.ePush:
                    // The checks below run in order and later ones overwrite the step. Example: if
                    // the timer reaches 1.0 s in the same frame as an off-edge, HoldFunc and then
                    // ReleaseFunc both fire and the step ends as eRelease.
                    m_holding_elapsed += Time.deltaTime;
                    if (m_holding_elapsed >= HOLD_TIME)
                    {
                        if (HoldFunc != null)
                        {
                            HoldFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                        }
                        m_step = eStep.eHold;
                    }

                    if (m_TouchButton.IsRelease())
                    {
                        m_step = eStep.eMove;
                    }

                    if (m_TouchButton.GetOffEdge())
                    {


                        m_step = eStep.eRelease;
                        if (ReleaseFunc != null)
                            ReleaseFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                    }
                    if (m_TouchButton.IsWaiting())
                    {
                        m_step = eStep.eRelease;
                    }

                    break;
                case eStep.eHold:

                    // Same exits as ePush but with no timer, so HoldFunc cannot fire again for
                    // this touch.
                    if (m_TouchButton.IsRelease())
                    {
                        m_step = eStep.eMove;
                    }
                    if (m_TouchButton.GetOffEdge())
                    {


                        m_step = eStep.eRelease;
                        if (ReleaseFunc != null)
                            ReleaseFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                    }
                    if (m_TouchButton.IsWaiting())
                    {
                        m_step = eStep.eRelease;
                    }

                    break;
                case eStep.eMove:

                  

                    // When the button is held again, the timer decides: past HOLD_TIME goes back
                    // to eHold without a second hold event; otherwise ePush starts again from
                    // zero.
                    if (m_TouchButton.IsHold())
                    {

                        if (IsHolding())
                        {
                            m_step = eStep.eHold;
                        }
                        else
                        {
                            m_step = eStep.ePush;
                            m_holding_elapsed = 0;
                        }
                    }
                    if (m_TouchButton.IsWaiting())
                    {
                        m_step = eStep.eRelease;
                        if (LiberationFunc != null)
                            LiberationFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));


                    }

                    break;
                case eStep.eRelease:
                    // One frame here clears the timer before eWait, so the next touch starts from
                    // zero.
                    m_holding_elapsed = 0;
                    m_step = eStep.eWait;
                    break;
            }
        }

        /// <summary>
        /// The panel's position in m_panels becomes the index reported to callbacks for it.
        /// </summary>
        public void AddPanel(clQGuiCharaStatPanel panel)
        {
            Parent.AddInScrollViewX("sozai_ch", panel);

            m_panels.Add(panel);
        }

        /// <summary>
        /// Stays true after the threshold until the timer is reset by a new touch, a return to
        /// ePush or eRelease.
        /// </summary>
        public bool IsHolding()
        {
            return m_holding_elapsed >= HOLD_TIME;
        }

        /// <summary>
        /// Always returns true; passing null has the same effect as RemoveBaseChara.
        /// </summary>
        public bool SetBaseChara(CardData info)
        {
            m_baseInfo = info;
            UpdatePanelButtons();

            return true;
        }

        /// <summary>
        /// Index matches the material button index from the callbacks; an index outside
        /// m_materialInfo throws ArgumentOutOfRangeException.
        /// </summary>
        public clItemInfo GetItemInfo(int index)
        {

            return m_materialInfo[index];
        }

        public void RemoveBaseChara()
        {
			m_baseInfo = null;
            UpdatePanelButtons();
        }

        /// <summary>
        /// Redraws the buttons and sets the base icon at once, without waiting for the next
        /// DoUpdate.
        /// </summary>
        public void Resume()
        {
            UpdatePanelButtons();
            LoadIconUpdate();
        }

        /// <summary>
        /// Compares the argument to the stored base with ==; with no base set, only null matches.
        /// </summary>
        public bool IsSetBaseArea(CardData info)
        {
            return m_baseInfo == info;
        }

        public void UpdatePanelData(List<PossessionData> list)
        {

        }

        /// <summary>
        /// Rebuilds the whole button display from m_baseInfo. Every material button is turned off,
        /// m_materialInfo is rebuilt from EvolItem, and only the first Count buttons are turned
        /// back on. Example: an item needing 3 with 2 owned is grayed out and shows SetNum(2, 3).
        /// </summary>
        private void UpdatePanelButtons()
        {

            if (m_baseInfo == null)
            {
                m_base.Off();
            }
            else
            {
                m_base.In();

                m_base.HideParamIcon();

                m_base.SetType(m_baseInfo.Attribute);

                m_base.SetBaseText("Base", "Lv." + m_baseInfo.Lv.ToString());

                // Favorite is stored as an int; only 1 marks the card as a favorite.
                m_base.SetFavorite(m_baseInfo.Favorite == 1 ? true : false);

                m_base.SetCheckBox(false);
            }

            foreach (var material in m_materials)
            {
                material.Off();
            }

            // Cleared before refilling, so repeated calls do not pile up entries.
            m_materialInfo.Clear();

            if (m_baseInfo != null)
            {
                for (int i = 0; i < m_baseInfo.EvolItem.Count; ++i)
                {
                    clItemInfo info = new clItemInfo();
                    info.ItemID = m_baseInfo.EvolItem[i].ItemID;
                    info.Num = m_baseInfo.EvolItem[i].Num;
                    m_materialInfo.Add(info);
                }
            }

            for (int i = 0; i < m_materialInfo.Count; ++i)
            {
                m_materials[i].In();
                var uv = LanbeTix.Singleton<DlTextureManager>.Instance.GetItemUVInfo(2, m_materialInfo[i].ItemID);
                m_materials[i].SetTextue(uv.UVList, uv.UVData);
                int total = m_materialInfo[i].Num;
                int num   = Parent.GetSacrificesNum(m_materialInfo[i].ItemID);
                m_materials[i].SetGrayOut(num < total);
                m_materials[i].SetNum(Parent.GetSacrificesNum(m_materialInfo[i].ItemID), m_materialInfo[i].Num);
            }
        }

        /// <summary>
        /// Sets the base icon texture from the card ID, or hides the icon when no base is set.
        /// </summary>
        private void LoadIconUpdate()
        {
            if (m_baseInfo != null)
            {
                m_base.SetTexture(m_baseInfo.ID);
            }
            else
            {
                m_base.HideIconData();
            }
        }

        /// <summary>
        /// Removes every panel from the scroll view and empties the list, so panels added
        /// afterwards get indices from 0 again.
        /// </summary>
        public void RemovePanelData()
        {
            foreach (var panel in m_panels)
            {
                Parent.RemoveFromScrollView("sozai_ch", panel, true);
            }

            m_panels.Clear();
        }

        /// <summary>
        /// Does not redraw the buttons; the base icon is hidden on the next DoUpdate through
        /// LoadIconUpdate.
        /// </summary>
        public void Clear()
        {
            RemovePanelData();
            m_materialInfo.Clear();
            m_baseInfo = null;
        }

        /// <summary>
        /// False with no base. Otherwise each required item needs an owned count of at least its
        /// Num; a base with no evolution items gives true.
        /// </summary>
        public bool IsAbleEvolution()
        {
       

            if (m_baseInfo == null)
                return false;

            for (int i = 0; i < m_materialInfo.Count; ++i)
            {
                int num = Parent.GetSacrificesNum(m_materialInfo[i].ItemID);
                if (num < m_materialInfo[i].Num)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the same check on any card without storing it, using the card's own EvolItem list
        /// instead of m_materialInfo.
        /// </summary>
        public bool CheckAbleEvolution(CardData info)
        {

            for (int i = 0; i < info.EvolItem.Count; ++i)
            {
                int num = Parent.GetSacrificesNum(info.EvolItem[i].ItemID);
                if (num < info.EvolItem[i].Num)
                {
                    return false;
                }
            }

            return true;
        }



    }



    /// <summary>
    /// Evolution screen: loads its layout bundles, runs a phase machine for the evolve and sort
    /// buttons, forwards operator events to OperationFuncs, and moves a dragged icon clone with the
    /// touch.
    /// </summary>
    public class clQGuiEvolution : clQGuiBase
    {

        /// <summary>
        /// IDs passed to the InputDelegate to tell which button an event comes from.
        /// </summary>
        const int EvolutionButton = 0;
        const int SortButton = 1;

        InputDelegate m_delegate;
        clQGuiPartyEditButton m_evolutionButton;
        clQGuiPartySortButton m_sortButton;
        clQGuiButton m_TouchButton;

        private EvolutionOperator m_operator;

        /// <summary>
        /// Receives the operator's events; Awake creates a default instance and SetOperationFuncs
        /// replaces it.
        /// </summary>
        private OperationFuncs funcs_;

        /// <summary>
        /// Clone of a held icon that follows touch 0; non-null from CharaIconHold until
        /// CharaIconRemove.
        /// </summary>
        private LanbeTix.Gfx.ImageView icon_image;
        /// <summary>
        /// Last render position of touch 0 recorded while an icon is dragged; IsInBaseArea
        /// hit-tests this point.
        /// </summary>
        private Vector2 m_movePos = new Vector2();


        /// <summary>
        /// 生贄
        /// </summary>
        public List<LandeLor.Net.MonsterEvolutionTop.Response.SacrificeData> Sacrifices
        {
            get;
            set;
        }


        public EvolutionOperator Operator
        {
            get { return m_operator; }
        }


        /// <summary>
        /// コンストラクタ 
        /// </summary>
        public clQGuiEvolution()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        /// <summary>
        /// Registers the screen layout bundle and the common pack, creates the two buttons, then
        /// the operator. The operator's constructor attaches its own buttons to this screen, and
        /// its four callbacks are set to the handlers below.
        /// </summary>
        protected override void Awake()
        {
            AssetBundleFileInfo info = new AssetBundleFileInfo();
            info.bundle = "Layout_party2";
            info.layout = "party2_root_sw_sinka_layout";
            info.pack_list.Add("party_pack");
            bundle_file_info_list.Add(info);

            AssetBundleFileInfo bundle_info = new AssetBundleFileInfo();
            bundle_info.bundle = "Layout_common";
            bundle_info.pack_list.Add("common_00_pack");
            AddBundleFileInfo(bundle_info);

            m_evolutionButton = new clQGuiPartyEditButton();
            m_sortButton = new clQGuiPartySortButton();
            AddChild("edit_btn_02", m_evolutionButton);
            AddChild("aw_btn_sort", m_sortButton);

            m_operator = new EvolutionOperator(this);
            m_operator.TouchFunc = OnTouchFunc;
            m_operator.HoldFunc = OnHoldingFunc;
            m_operator.ReleaseFunc = OnReleaseFunc;
            m_operator.LiberationFunc = OnLiberationFunc;

            funcs_ = new OperationFuncs();

        }


        /// <summary>
        /// ANIM_IN waits for the layout animation to end, then turns on touch checking and moves to
        /// ON_00. ON_00 feeds touch 0 to the layout and handles button presses. ANIM_TOUCH waits
        /// for the pressed button to finish. The operator is updated in all three phases.
        /// </summary>
        protected override void DoUpdate()
        {

            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    {
                        m_operator.DoUpdate();

                        // in表示なら入力をチェック
                        // チェック開始
                        if (!layout.Root.CheckAnimation())
                        {
                            // SetSozaiWrapContentMode
                            var scroll = (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById("sozai_ch");
                            scroll.WrapContent = LanbeTix.Gfx.ScrollView.WRAP_ANIME_MODE.FORWARD;

                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;
                        }
                        break;
                    }
                case emPhase.ON_00:
                    {
                        var touchInfo = LanbeTix.InputManager.Instance.GetTouchInfo(0);
                        m_operator.DoUpdate();

                        if (touchInfo != null)
                        {
                            layout.Root.TouchUpdate(touchInfo);
                        }


                        // Each break exits the whole switch, so when a delegate call returns false
                        // the sort button is not checked this frame. A locked evolve button only
                        // calls OffEdgeFunc and AnimeEndFunc and keeps the phase at ON_00.
                        if (m_evolutionButton.GetOffEdge())
                        {
                            if (m_delegate != null)
                                m_delegate.OffEdgeFunc(EvolutionButton);

                            if (m_evolutionButton.IsLock == true)
                            {
                                if (m_delegate != null)
                                {
                                    if (!m_delegate.AnimeEndFunc(EvolutionButton)) break;
                                }
                            }
                            else {

                                m_TouchButton = m_evolutionButton;
                                EnableTouchCheck(false, true);
                                m_phase = emPhase.ANIM_TOUCH;
                                if (m_delegate != null)
                                {

                                    if (!m_delegate.OnEdgeFunc(EvolutionButton))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // The sort button always enters ANIM_TOUCH, then calls OffEdgeFunc before
                        // OnEdgeFunc.
                        if (m_sortButton.GetOffEdge())
                        {
                            m_TouchButton = m_sortButton;
                            EnableTouchCheck(false, true);
                            m_phase = emPhase.ANIM_TOUCH;
                            if (m_delegate != null)
                            {

                                m_delegate.OffEdgeFunc(SortButton);

                                if (!m_delegate.OnEdgeFunc(SortButton))
                                {
                                    break;
                                }
                            }
                        }

                        break;
                    }
                case emPhase.ANIM_TOUCH:
                    {
                        m_operator.DoUpdate();

                        // Once the pressed button is back to waiting, touch is turned on again and
                        // AnimeEndFunc reports which button finished; these breaks only skip the
                        // remaining delegate calls.
                        if (m_TouchButton.IsWaiting())
                        {
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;

                            if (m_TouchButton == m_evolutionButton && m_delegate != null)
                            {
                                if (!m_delegate.AnimeEndFunc(EvolutionButton))
                                {
                                    break;
                                }
                            }

                            if (m_TouchButton == m_sortButton && m_delegate != null)
                            {
                                if (!m_delegate.AnimeEndFunc(SortButton))
                                {
                                    break;
                                }
                            }


                        }
                        break;
                    }
            }

            // Runs after the phase switch in every phase: the dragged clone is moved to touch 0's
            // render position, which is also saved for IsInBaseArea.
            if (icon_image != null)
            {
                var touchInfo = LanbeTix.InputManager.Instance.GetTouchInfo(0);

                if (touchInfo != null)
                {

                    var pos = touchInfo.renderPosition;

                    var x = pos.x;
                    icon_image.MoveX = x;
                    m_movePos.x = x;

                    x = touchInfo.renderPosition.y;
                    icon_image.MoveY = x;
                    m_movePos.y = x;

                }
            }

        }

        /// <summary>
        /// Null is allowed; every delegate call checks for it.
        /// </summary>
        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }

        public void AddPanel(clQGuiCharaStatPanel panel)
        {
            m_operator.AddPanel(panel);
        }

        public void SetBase(CardData info)
        {
            m_operator.SetBaseChara(info);
        }

        public void RemoveBase()
        {
            m_operator.RemoveBaseChara();
        }

        /// <summary>
        /// m_movePos only changes while a clone exists, so after CharaIconRemove this tests the
        /// last drag position.
        /// </summary>
        public bool IsInBaseArea()
        {
            var view = layout.Root.FindViewByExId("root_sw_sinka_sinka_base");

            return view.LayoutHitCheck(m_movePos.x, m_movePos.y);
        }

        public bool IsSetBaseArea(CardData info)
        {

            return m_operator.IsSetBaseArea(info);
        }

        public void Resume()
        {
            m_operator.Resume();
        }



        /// <summary>
        /// Puts the coin count into the coin text field.
        /// </summary>
        public void SetCoin(int coin)
        {
            SetText("sw_kyo_coin_kyo_coin", coin.ToString(), true, false);
        }

        public void SetCharacterNum(string msg)
        {
            SetText("sw_kyo_num_num", msg, true, false);
        }

        /// <summary>
        /// Sets the sort and evolve button labels and the scroll view wrap mode; the layout must
        /// already be loaded.
        /// </summary>
        public void Initialize()
        {
            m_sortButton.ChangeText("T_Party", "party_ch_sort");
            m_evolutionButton.ChangeText(clQGuiPartyEditButton.eTexType.eType_Evol);

            var scroll = (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById("sozai_ch");
            scroll.WrapContent = LanbeTix.Gfx.ScrollView.WRAP_ANIME_MODE.FORWARD;

        }


        public void UpdatePanelData(List<PossessionData> info)
        {


            m_operator.UpdatePanelData(info);

        }

        public void ClearPanelData()
        {
            m_operator.RemovePanelData();
        }

        public void ClearOperationData()
        {
            m_operator.Clear();
        }

        /// <summary>
        /// Linear search returning the first entry whose Id matches, with Num cast to int, or 0
        /// when there is none. Example: with Sacrifices holding {Id 10, Num 4}, id 10 gives 4 and
        /// id 11 gives 0.
        /// </summary>
        public int GetSacrificesNum(int id)
        {
            for (int i = 0; i < Sacrifices.Count; ++i)
            {
                if (Sacrifices[i].Id == id)
                {
                    return (int)Sacrifices[i].Num;
                }
            }

            return 0;

        }

        /// <summary>
        /// Returns the operator's check for the current base: true only when every required
        /// material has enough owned items.
        /// </summary>
        public bool IsAbleSacrificeNum()
        {
            return m_operator.IsAbleEvolution();
        }

        public bool CheckAbleEvolution(CardData info)
        {
            return m_operator.CheckAbleEvolution(info);
        }


        /// <summary>
        /// A base-type press clones the base button's icon; every other type is cast to
        /// clQGuiCharaIconButton. The clone is unmasked, drawn on layer 7 and added to the root
        /// view so it can follow the finger. Callers pair this with CharaIconRemove.
        /// </summary>
        public void CharaIconHold(clQGuiButton button, int type)
        {

            if (type == EvolutionOperator.BASE_BUTTON)
            {
             
                var base_button = (clQGuiBaseIconButton)button;
                icon_image = base_button.GetIconClone();
            }
            else
            {
                var chara_button = (clQGuiCharaIconButton)button;
                icon_image = chara_button.GetIconClone();
            }
            icon_image.IsMask = false;
            icon_image.DrawLayer = 7;
            layout.Root.AddView(icon_image);
        }



        /// <summary>
        /// Does nothing when no icon is held; clearing the field stops DoUpdate from moving it.
        /// </summary>
        public void CharaIconRemove()
        {
            if (icon_image != null)
            {
                layout.Root.RemoveView(icon_image);
                icon_image = null;
            }
        }

        /// <summary>
        /// All four handlers drop the event while the "sozai_ch" scroll view is moving, so a drag
        /// that scrolls the list is not treated as a touch on a panel.
        /// </summary>
        protected void OnTouchFunc(EvolutionOperator.PackParamater param)
        {
            if (funcs_ != null )
            {
                if (IsScroll())
                {
                    return;
                }

                funcs_.TouchFunc(param._button, param._type, param._index, m_operator);

            }
        }

        protected void OnHoldingFunc(EvolutionOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (IsScroll())
                {
                    return;
                }

                funcs_.HoldingFunc(param._button, param._type, param._index, m_operator);
            }
        }

        protected void OnReleaseFunc(EvolutionOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (IsScroll())
                {
                    return;
                }
                funcs_.ReleaseFunc(param._button, param._type, param._index, m_operator);
            }
        }

        protected void OnLiberationFunc(EvolutionOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (IsScroll())
                {
                    return;
                }
                funcs_.LiberationFunc(param._button, param._type, param._index, m_operator);
            }
        }


        /// <summary>
        /// Passing null turns off all event forwarding, since every handler checks funcs_.
        /// </summary>
        public void SetOperationFuncs(OperationFuncs funcs)
        {
            this.funcs_ = funcs;
        }


        /// <summary>
        /// スクロールが限界まで行ったか判定
        /// </summary>
        public bool IsScrollLimit()
        {
            // Returns the scroll view's LimitLower flag; the cast uses as, so a view of another
            // type gives null here.
            var view = layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView;

            return view.LimitLower;
        }

        /// <summary>
        /// スクロール中か判定
        /// </summary>
        public bool IsScroll()
        {
            var view = layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView;

            return view.Movement;

        }

        /// <summary>
        /// A locked evolve button makes ON_00 call AnimeEndFunc at once instead of starting the
        /// touch animation.
        /// </summary>
        public void SetLock(bool locked)
        {
            m_evolutionButton.SetLock(locked);
        }
    }
}
