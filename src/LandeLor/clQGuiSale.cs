/*
 * Runs the sell screen: a scrolling list of owned cards, ten material slots holding the cards
 * picked to sell, a price and count display, a sale button and a sort button. SaleOperator is a
 * per-frame state machine that turns slot and list-panel presses into touch, hold, release and
 * liberation callbacks, and it keeps the picked cards in slot order. clQGuiSale drives the
 * operator from each phase of its own DoUpdate and forwards its callbacks to a replaceable
 * OperationFuncs, passing the operator along so handlers can add or remove materials. A held icon
 * can be cloned to follow the finger, and IsInMaterialArea checks whether its last position lies
 * over a slot frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Lib2D;

using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LandeLor.Core;


namespace LandeLor
{
    /// <summary>
    /// Handler base for the sale screen. Every method is empty, so input does nothing until
    /// SetOperationFuncs supplies a subclass. clQGuiSale passes the button type, the index and the
    /// SaleOperator in param, in that order.
    /// </summary>
    public class OperationFuncs
    {
        public OperationFuncs() { }

        // 通常押し
        public virtual void TouchFunc(clQGuiButton button, params object [] param ) { }

        // 押し続け
        public virtual void HoldingFunc(clQGuiButton button, params object[] param) { }

        public virtual void ReleaseFunc(clQGuiButton button, params object[] param) { }

        public virtual void LiberationFunc(clQGuiButton button, params object[] param) { }

    }


    public class SaleOperator
    {
        #region enum 宣言
        /// <summary>
        /// eRelease lasts one frame: it only resets the timer and then returns to eWait.
        /// </summary>
        enum eStep
        {
            eInit,
            eWait,
            ePush,
            eHold,
            eMove,
            eRelease,
        }
        #endregion

        #region クラス

        // コールバック用パラメータ
        public class PackParamater
        {
            /// <summary>
            /// The pressed button, whether it is a MATERIAL_BUTTON or a CHARALIST_BUTTON, and its
            /// index within m_materials or m_panels.
            /// </summary>
            public clQGuiButton _button;
            public int _type;
            public int _index;

            public PackParamater(clQGuiButton button, int type, int index) { _button = button; _type = type; _index = index; }
        }

        #endregion

        #region メンバ
        /// <summary>
        /// Seconds of continuous press, summed from Time.deltaTime, before HoldFunc fires. At 60
        /// fps this is about 60 frames.
        /// </summary>
        private const float HOLD_TIME = 1f;
        /// <summary>
        /// Slot count. It fixes how many material buttons the constructor creates and caps the size
        /// of m_materialInfo.
        /// </summary>
        private const int MATERIAL_NUM = 10;
        public const int MATERIAL_BUTTON = 0;
        public const int CHARALIST_BUTTON = 1;
        /// <summary>
        /// The button type a handler receives: a chosen material slot or an icon of the owned list.
        /// </summary>
        public enum emCustomButtonType
        {
            Remove = MATERIAL_BUTTON,
            IconButton = CHARALIST_BUTTON,
        }

        // 所持スクロールから選択するボタングループ
        private List<clQGuiCharaStatPanel> m_panels;
        // 選択したボタングループ
        private List<clQGuiCharaIconButton> m_materials;
        // 選択したボタングループのデータ
        private List<LandeLor.Game.CardData> m_materialInfo;

        /// <summary>
        /// Starts at eInit, the enum's default value, so the first DoUpdate redraws the slots.
        /// </summary>
        private eStep m_step;
        // 経過時間
        private float m_holding_elapsed;
        // 選択ボタン
        private clQGuiButton m_TouchButton;
        // 選択ボタン種類
        private int m_buttonType;
        // 選択番号
        private int m_TouchIndex;

        protected clQGuiSale Parent;
        #endregion

        #region 外部移譲
        //---------------------------------------------------------------
        //生成メソッド
        public SaleOperator(clQGuiSale parent)
        {
            Parent = parent;

            // 初期化
            m_panels = new List<clQGuiCharaStatPanel>();
            m_materials = new List<clQGuiCharaIconButton>();
            // The slots are named sozai_00 to sozai_09 by the D02 format, and they become children
            // of the sale screen, not of this object.
            for (int i = 0; i < MATERIAL_NUM; ++i)
            {
                m_materials.Add(new clQGuiCharaIconButton());
                parent.AddChild("sozai_" + i.ToString("D02"), m_materials[i]);
            }

            m_materialInfo = new List<CardData>();
        }

        public System.Action<PackParamater> TouchFunc { get; set; }
        public System.Action<PackParamater> HoldFunc { get; set; }
        public System.Action<PackParamater> ReleaseFunc { get; set; }
        public System.Action<PackParamater> LiberationFunc { get; set; }

        /// <summary>
        /// Only one button is tracked at a time, and new presses are looked for only in eWait.
        /// </summary>
        public void DoUpdate()
        {
            switch (m_step)
            {
                //---------------------------------------------------------
                case (eStep.eInit):
                    UpdatePanelButtons();

                    m_step = eStep.eWait;
                    break;
                //---------------------------------------------------------
                case (eStep.eWait):
                    // 所持リストを確認

                    for (int i = 0; i < m_panels.Count; ++i)
                    {
                        // The break leaves only this loop, so the material scan below still runs
                        // in the same frame and can replace the tracked button.
                        if (m_panels[i].GetOnEdge())
                        {
                            m_TouchButton = m_panels[i];
                            m_buttonType = CHARALIST_BUTTON;
                            m_TouchIndex = i;
                            if (TouchFunc != null)
                            {
                                TouchFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                            }
                            m_step = eStep.ePush;
                            m_holding_elapsed = 0f;
                            break;
                        }
                    }

                    // 選択したボタングループの確認

                    for (int i = 0; i < m_materials.Count; ++i)
                    {
                        if (m_materials[i].GetOnEdge())
                        {
                            m_TouchButton = m_materials[i];
                            m_buttonType = MATERIAL_BUTTON;
                            m_TouchIndex = i;
                            if (TouchFunc != null)
                            {
                                TouchFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                            }
                            m_step = eStep.ePush;
                            m_holding_elapsed = 0f;
                            break;
                        }
                    }
                    break;
                case (eStep.ePush):
                    // The checks below run in order and each can overwrite m_step. For example, a
                    // release seen in the same frame as the hold threshold ends in eMove, after
                    // HoldFunc has already fired.
                    m_holding_elapsed += Time.deltaTime;

                    if (m_holding_elapsed >= HOLD_TIME)
                    {
                        if (HoldFunc != null)
                        {
                            HoldFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                        }
                        m_step = eStep.eHold;
                    }
                    //離した場合はRelease
                    if (m_TouchButton.IsRelease())
                    {
                        //リストリリース
                        m_step = eStep.eMove;
                    }
                    //オフイベントはキャンセル
                    if (m_TouchButton.GetOffEdge())
                    {
                        m_step = eStep.eRelease;

                        if (ReleaseFunc != null)
                        {
                            ReleaseFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                        }
                    }
                    //何も無し
                    if (m_TouchButton.IsWaiting())
                    {
                        m_step = eStep.eRelease;
                    }
                    break;
                case (eStep.eHold):
                    if (m_TouchButton.IsRelease())
                    {
                        //リストリリース
                        m_step = eStep.eMove;
                    }
                    //オフイベントはキャンセル
                    if (m_TouchButton.GetOffEdge())
                    {
                        m_step = eStep.eRelease;

                        if (ReleaseFunc != null)
                        {
                            ReleaseFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                        }
                    }
                    //何も無し
                    if (m_TouchButton.IsWaiting())
                    {
                        m_step = eStep.eRelease;
                    }
                    break;
                case (eStep.eMove):
                    // Pressing again returns to eHold if the earlier press had already passed
                    // HOLD_TIME. Otherwise the timer restarts from zero in ePush.
                    if (m_TouchButton.IsHold())
                    {
                        if (IsHolding())
                        {
                            m_step = eStep.eHold;
                        }
                        else
                        {
                            m_step = eStep.ePush;
                            m_holding_elapsed = 0f;
                        }
                    }
                    //何も無し
                    if (m_TouchButton.IsWaiting())
                    {
                        // Liberation fires only from eMove, that is, after the button was released
                        // and then went back to waiting.
                        m_step = eStep.eRelease;

                        if (LiberationFunc != null)
                        {
                            LiberationFunc(new PackParamater(m_TouchButton, m_buttonType, m_TouchIndex));
                        }
                    }
                    break;
                case (eStep.eRelease):
                    m_holding_elapsed = 0f;
                    m_step = eStep.eWait;
                    break;
                default:
                    break;
            }
        }

        // パネル登録
        public void AddPanel(clQGuiCharaStatPanel panel)
        {
            // The panel goes into the parent's sozai_ch scroll view and is kept here for edge
            // checks and later removal.
            Parent.AddInScrollViewX("sozai_ch", panel);
            m_panels.Add(panel);
        }

        // 保持しているかどうか
        public bool IsHolding()
        {
            return m_holding_elapsed >= HOLD_TIME;
        }


        public bool SetMaterialChara(CardData info)
        {
            // Refuses when all ten slots are filled or when the same card (compared by ==) is
            // already set, and returns false so the caller can react.
            if (m_materialInfo.Count < MATERIAL_NUM && IsSetMaterialArea(info) == false)
            {
                m_materialInfo.Add(info);

                UpdatePanelButtons();
                return true;
            }
            else
            {
                return false;
            }
        }

        public void RemoveMaterialChara(CardData info)
        {
            // List.Remove does nothing if info is absent. The slots are redrawn either way.
            m_materialInfo.Remove(info);

            UpdatePanelButtons();
        }

        public void RemoveMaterialChara(int index)
        {
            // Index i matches slot i because UpdatePanelButtons fills slots in list order.
            // Removing a card shifts every later card one slot to the left.
            m_materialInfo.RemoveAt(index);
            UpdatePanelButtons();
        }

        public void RemoveMaterialChara(clQGuiButton button)
        {
            //ボタングループからボタンを特定
            var wIndex = m_materials.FindIndex(obj => obj == button);

            // A button that is not one of the slots gives -1, which RemoveAt rejects with
            // ArgumentOutOfRangeException.
            RemoveMaterialChara(wIndex);
        }

        // 再開
        public void Resume()
        {
            UpdatePanelButtons();
        }

        //--------------------------------------------------------------------
        //検索関数
        public bool IsSetMaterialArea(CardData info)
        {
            // Lookup by ==, the same test SetMaterialChara uses to block duplicates.
            var wData = m_materialInfo.Find((obj) => obj == info);
            return !(wData == null);
        }

        public void UpdatePanelData(List<PossessionData> list)
        {
        }

        public void RemovePanelData()
        {
            // Each panel is detached from the scroll view with the third argument true. The list
            // is then emptied, so DoUpdate no longer scans those panels.
            foreach (var panel in m_panels)
            {
                Parent.RemoveFromScrollView("sozai_ch", panel, true);
            }
            m_panels.Clear();
        }

        public void Clear()
        {
            RemovePanelData();
            m_materialInfo.Clear();

            UpdatePanelButtons();
        }
        #endregion

        #region 内部処理

        private void UpdatePanelButtons()
        {
            // Every slot is switched off first, so a slot freed by a removal ends up hidden.
            foreach (var material in m_materials)
            {
                material.Off();
            }

            for (int i = 0; i < m_materialInfo.Count; ++i)
            {
                // Count never exceeds MATERIAL_NUM because SetMaterialChara is the only place that
                // adds, so m_materials[i] is in range. A Favorite value of 1 marks the card as a
                // favourite.
                m_materials[i].In();
                m_materials[i].HideParamIcon();
                m_materials[i].SetType(m_materialInfo[i].Attribute);
                m_materials[i].SetFavorite(m_materialInfo[i].Favorite == 1);
                m_materials[i].SetCheckBox(false);
                m_materials[i].SetTexture(m_materialInfo[i].ID);
            }
        }
        #endregion
    }

    /////////////////////////////////////////////////////////////////////
    public class clQGuiSale : clQGuiBase
    {
        /// <summary>
        /// Ids sent to the InputDelegate in its object arrays, telling it which button acted.
        /// </summary>
        const int SaleButton = 0;
        const int SortButton = 1;

        //ボタン
        clQGuiPartyEditButton m_saleButton;
        clQGuiPartySortButton m_sortButton;

        clQGuiButton m_TouchButton;
        InputDelegate m_delegate;

        /// <summary>
        /// The clone shown while an icon is dragged. It is set by CharaIconHold and cleared by
        /// CharaIconRemove.
        /// </summary>
        ImageView icon_image;

        OperationFuncs funcs_;

        SaleOperator m_operator;

        /// <summary>
        /// The last touch position taken while the clone exists. IsInMaterialArea tests against
        /// this point.
        /// </summary>
        Vector2 m_movePos = new Vector2();
        
        //---------------------------------------------------------------------
        //コンストラクタ
        public clQGuiSale ()
            : base (PostRenderManager.emGuiLayer.DEFAULT)
        {}

        //---------------------------------------------------------------------
        //描画前の前処理
        protected override void Awake ()
        {
            AssetBundleFileInfo file_info = new AssetBundleFileInfo ();
            file_info.bundle = "Layout_party2";
            file_info.layout = "party2_root_baikyaku_layout";

            file_info.pack_list.Add ("party_pack");

            bundle_file_info_list.Add (file_info);

            // This second bundle entry supplies only the common_00_pack atlas, and it is added
            // through AddBundleFileInfo rather than to the list directly.
            AssetBundleFileInfo info02 = new AssetBundleFileInfo();
            info02.bundle = "Layout_common";
            info02.pack_list.Add("common_00_pack");

            AddBundleFileInfo(info02);


            m_saleButton = new clQGuiPartyEditButton();
            m_sortButton = new clQGuiPartySortButton();


            // Creating the operator adds the ten slot children to this screen. Its four callbacks
            // are routed through the On*Func methods below.
            m_operator = new SaleOperator(this);
            m_operator.TouchFunc = OnTouchFunc;
            m_operator.HoldFunc = OnHoldingFunc;
            m_operator.ReleaseFunc = OnReleaseFunc;
            m_operator.LiberationFunc = OnLiberationFunc;

            AddChild("aw_btn_sort", m_sortButton);
            AddChild("edit_btn_02", m_saleButton);

            funcs_ = new OperationFuncs();
        }

        //---------------------------------------------------------------------
        //実行アップデート
        protected override void DoUpdate ()
        {
            //------操作系--------//

            switch (m_phase)
            {
                //表示アニメ
                case (emPhase.ANIM_IN):
                    // The operator is updated in every phase, so a press or drag on the list keeps
                    // being tracked during the intro animation and during the button effect.
                    m_operator.DoUpdate();
                    if (!layout.Root.CheckAnimation())
                    {
                        EnableTouchCheck(true, true);
                        m_phase = emPhase.ON_00;
                    }
                    break;
                //操作入力待ち
                case (emPhase.ON_00):
                    TouchInfo touchInfo = InputManager.Instance.GetTouchInfo(0);

                    m_operator.DoUpdate();
                    
                    if (touchInfo != null)
                        layout.Root.TouchUpdate(touchInfo);

                    // 販売ボタンがタッチされた
                    if (m_saleButton.GetOffEdge())
                    {
                        // OffEdgeFunc is sent first, whether or not the sale button is locked.
                        if (m_delegate != null)
                            m_delegate.OffEdgeFunc(new object[] { SaleButton });


                        // A locked sale button skips the press effect and calls AnimeEndFunc at
                        // once. A false return leaves the switch, so the sort button is not
                        // checked this frame.
                        if (m_saleButton.IsLock)
                        {
                            if (m_delegate != null && !m_delegate.AnimeEndFunc(new object[] { SaleButton }))
                            {
                                break;
                            }
                        }
                        else
                        {
                            // When unlocked, touch is turned off and ANIM_TOUCH waits for the
                            // button to return to waiting before AnimeEndFunc is sent.
                            m_TouchButton = m_saleButton;
                            EnableTouchCheck(false, true);
                            m_phase = emPhase.ANIM_TOUCH;
                            if (m_delegate != null && !m_delegate.OnEdgeFunc(new object[] { SaleButton }))
                            {
                                break;
                            }
                        }
                    }

                    // ソートボタンがタッチされた
                    if (m_sortButton.GetOffEdge())
                    {
                        // The sort button always takes the press-effect path, sending OffEdgeFunc
                        // and then OnEdgeFunc.
                        m_TouchButton = m_sortButton;
                        EnableTouchCheck(false, true);
                        m_phase = emPhase.ANIM_TOUCH;

                        if (m_delegate != null)
                        {
                            m_delegate.OffEdgeFunc(new object[] { SortButton });
                            if (!m_delegate.OnEdgeFunc(new object[] { SortButton }))
                            {
                                break;
                            }
                        }
                    }
                    break;
                //ボタンエフェクト
                case (emPhase.ANIM_TOUCH):
                    m_operator.DoUpdate();

                    //戻る
                    if (m_TouchButton.IsWaiting())
                    {
                        // Touch is turned back on here, and the delegate is told which button
                        // finished by comparing m_TouchButton with each button.
                        EnableTouchCheck(true, true);
                        m_phase = emPhase.ON_00;


                        if (m_TouchButton == m_saleButton && m_delegate != null && !m_delegate.AnimeEndFunc(new object[] { SaleButton }))
                        {
                            break;
                        }

                        if (m_TouchButton == m_sortButton && m_delegate != null && !m_delegate.AnimeEndFunc(new object[] { SortButton }))
                        {
                            break;
                        }
                    }
                    break;
            }

            //------操作系--------//

            if (icon_image != null)
            {
                // The clone follows the touch position every frame whatever the phase. m_movePos
                // keeps the last point once no touch is reported.
                TouchInfo info = InputManager.Instance.GetTouchInfo(0);

                if (info != null)
                {
                    var pos = info.renderPosition;

                    var x = pos.x;

                    icon_image.MoveX = x;
                    m_movePos.x = x;
                    
                    var y = info.renderPosition.y;

                    icon_image.MoveY = y;
                    m_movePos.y = y;
                }
            }
        }

        //---------------------------------------------------------------------

        //---------------------------------------------------------------------
        //販売価格設定
        public void SetPrice(int price)
        {
            SetText ("sw_bai_goukei_bai_goukei", price.ToString ());
        }

        //---------------------------------------------------------------------
        //編成キャラクター数設定
        public void SetCharacterNum(string msg)
        {
            SetText ("sw_kyo_num_num", msg);
        }
        //---------------------------------------------------------------------
        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }

        //---------------------------------------------------------------------
        // 所持リスト登録
        public void AddPanel(clQGuiCharaStatPanel panel)
        {
            m_operator.AddPanel(panel);
        }

        //---------------------------------------------------------------------
        // 素材情報登録
        public bool SetMaterial(LandeLor.Game.CardData info)
        {
            return m_operator.SetMaterialChara(info);
        }

        //---------------------------------------------------------------------
        // 空き枠
        public void RemoveMaterial(LandeLor.Game.CardData info)
        {
            m_operator.RemoveMaterialChara(info);
        }

        public bool IsInMaterialArea()
        {
            // Frame ids are numbered from 1, so i = 0..9 checks waku1 to waku10. The first hit
            // returns true.
            for (int i = 0; i < 10; ++i)
            {
                var node = layout.Root.FindViewByExId("kyo_uebase_waku3_waku" + (i + 1));
                if (node.LayoutHitCheck(m_movePos.x, m_movePos.y))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSetMaterialArea(LandeLor.Game.CardData info)
        {
            return m_operator.IsSetMaterialArea(info);
        }

        // 再開
        public void Resume()
        {
            m_operator.Resume();
        }

        //---------------------------------------------------------------------
        // 初期化
        public void Initialize()
        {
            m_sortButton.ChangeText("T_Party", "party_ch_sort");
            m_saleButton.ChangeText(clQGuiPartyEditButton.eTexType.eType_Sale);


            
            // The wrap mode is set on sozai_ch, the same list the operator adds panels to.
            ScrollView scroll = layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView;
            scroll.WrapContent = ScrollView.WRAP_ANIME_MODE.FORWARD;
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

        public void SetOperationFuncs(OperationFuncs funcs)
        {
            funcs_ = funcs;
        }

        // スクロールタッチコントロールの左
        public bool IsScrollLimit()
        {
            ScrollView scroll = (layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView);
            return scroll.LimitLower;
        }

        // スクロールで触っているかどうか
        public bool IsScroll()
        {
            // Movement is what the On*Func handlers check to drop input while the list is
            // scrolling.
            ScrollView scroll = (layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView);
            return scroll.Movement;
        }

        public void CharaIconHold(clQGuiButton button, int type)
        {
            // The cast throws InvalidCastException if button is not a clQGuiCharaIconButton.
            clQGuiCharaIconButton chara_icon = (clQGuiCharaIconButton)button;
            icon_image = chara_icon.GetIconClone();
            // The clone is unmasked, given draw layer 7 and added to the root so that DoUpdate can
            // move it. Pair each call with CharaIconRemove.
            icon_image.IsMask = false;
            icon_image.DrawLayer = 7;
            layout.Root.AddView(icon_image);
        }

        public void CharaIconRemove()
        {
            // Does nothing when no clone is held.
            if(icon_image != null)
            {
                layout.Root.RemoveView(icon_image);
                icon_image = null;
            }
        }

        /// <summary>
        /// Each handler drops the event while the list scrolls, so a swipe over the list does not
        /// count as a press. The operator is appended to the arguments so the handler can change
        /// the materials.
        /// </summary>
        protected void OnTouchFunc(SaleOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if(!IsScroll())
                {
                    funcs_.TouchFunc(param._button, param._type, param._index, m_operator);
                }
            }
        }
        protected void OnHoldingFunc(SaleOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (!IsScroll())
                {
                    funcs_.HoldingFunc(param._button, param._type, param._index, m_operator);
                }
            }
        }
        protected void OnReleaseFunc(SaleOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (!IsScroll())
                {
                    funcs_.ReleaseFunc(param._button, param._type, param._index, m_operator);
                }
            }
        }
        protected void OnLiberationFunc(SaleOperator.PackParamater param)
        {
            if (funcs_ != null)
            {
                if (!IsScroll())
                {
                    funcs_.LiberationFunc(param._button, param._type, param._index, m_operator);
                }
            }
        }
        public void SetLock(bool locked)
        {
            // DoUpdate reads this lock to choose between the press effect and an immediate
            // AnimeEndFunc.
            m_saleButton.SetLock(locked);
        }
    }
}
