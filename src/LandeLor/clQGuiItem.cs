/*
 * An item slot that shows an icon with a gray copy and a digit count, and also works as a touch
 * button. SetItemById chooses the icon source by item type; a type 1 icon that is not ready yet
 * leaves its id in m_ItemTexWait, and UpdateCharaTexSet retries it at the end of every DoUpdate
 * until the icon list appears. DoUpdate steps the emPhase machine from the in-animation to waiting
 * for touches and then calls UpdateTouchButton, whose m_Stat result the phase cases read on the
 * next frame. SetItemNum, SetGrayOut and SetItemTexture use the views Initialize looks up.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor
{
    class clQGuiItem : clQGuiBase
    {
        const int HOLDCOUNT_BORDER = 30;
        /// <summary>
        /// Marks that no icon id is pending; any other value of m_ItemTexWait is an item id whose
        /// icon UpdateCharaTexSet keeps trying to set.
        /// </summary>
        const int ITEMTEXWAIT_NOACTION = -1;
        LanbeTix.Gfx.ImageView m_Icon;
        LanbeTix.Gfx.ImageView m_Gray;
        LanbeTix.Gfx.ImageView m_Num01;
        LanbeTix.Gfx.ImageView m_Num10;
        LanbeTix.Gfx.ImageView m_Num100;

        /// <summary>
        /// One-frame button state, reset to eNone at each UpdateTouchButton call and read by the
        /// query methods below.
        /// </summary>
        BUTTON_STAT m_Stat;
        /// <summary>
        /// Number of consecutive UpdateTouchButton calls that began with m_Stat at eHold; any other
        /// starting state resets it to 0.
        /// </summary>
        int m_HoldCount;
        bool m_bIsPress;

        int m_ItemTexWait = ITEMTEXWAIT_NOACTION;		//アイテムアイコンのID指定

        /// <summary>
        /// When false, In neither enables the root nor brings children in; SetEnable keeps this
        /// flag and the root's enabled state together.
        /// </summary>
        bool m_IsEnable = true;	//Item有効表示無効表示が出来るように変更

        public clQGuiItem() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_common_ch_item";
                bf.layout = "common_ch_item_sw_item_layout";
                bf.pack_list.Add("common_ch_item_pack");
                AddBundleFileInfo(bf);
            }
        }

        protected override void Initialize()
        {
            m_Icon = (ImageView)layout.Root.FindViewByExId("sw_item_item_tex");
            m_Gray = (ImageView)layout.Root.FindViewByExId("item_off_item_tex");

            m_Num01 = (ImageView)layout.Root.FindViewById("num_01");
            m_Num10 = (ImageView)layout.Root.FindViewById("num_10");
            m_Num100 = (ImageView)layout.Root.FindViewById("num_100");

            AbsoluteLayout tmp = layout.Root.FindViewById("item_off") as AbsoluteLayout;
            tmp.IsApplyColor = true;
            m_Icon.Show = true;
            m_Gray.Show = false;
        }

        /// <summary>
        /// Shows as many digit views as num has digits: 57 has length 2, so the hundreds view is
        /// hidden, tens gets res_num_05 and ones res_num_07. Above 999 all three show only the last
        /// three digits, so 1234 shows 234. A negative num hides all three and returns before any
        /// texture is set.
        /// </summary>
        public void SetItemNum(int num)
        {
            int numLen = num.ToString().Length;

            if (num >= 0)
            {
                if (numLen >= 3)
                {
                    m_Num100.Show = true;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else if (numLen == 2)
                {
                    m_Num100.Show = false;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else
                {
                    m_Num100.Show = false;
                    m_Num10.Show = false;
                    m_Num01.Show = true;
                }
            }
            else
            {
                m_Num100.Show = false;
                m_Num10.Show = false;
                m_Num01.Show = false;
                return;
            }

            TexUVList pack = uvMan.GetTexUVList("common_ch_item_pack");
            ImageView number01 = m_Num01;
            ImageView number10 = m_Num10;
            ImageView number100 = m_Num100;
            int iNo100 = ((num / 100) % 10);
            int iNo10 = ((num / 10) % 10);
            int iNo01 = (num % 10);
            string strNo100 = ("res_num_0" + iNo100);
            string strNo10 = ("res_num_0" + iNo10);
            string strNo01 = ("res_num_0" + iNo01);

            number01.SetTexture(pack, uvMan.GetUVData(strNo01));
            number10.SetTexture(pack, uvMan.GetUVData(strNo10));
            number100.SetTexture(pack, uvMan.GetUVData(strNo100));
        }

        /// <summary>
        /// Runs only from OFF_00 and not when nouse is set, so a second call while shown does
        /// nothing; it starts the 'in_' animations and sets ANIM_IN, which DoUpdate leaves once
        /// they finish.
        /// </summary>
        public override void In()
        {
            if (m_phase != emPhase.OFF_00)
            {
                return;
            }

            if (nouse)
            {
                return;
            }


            // With m_IsEnable false the root is not enabled and no child is brought in, but the
            // in-animation still starts, the game object is activated and LayoutDraw is set.
            if (m_IsEnable)
            {
                layout.Root.enabled = true;
            }
            layout.Root.StartAllAnimGoStop("in_");
            for (int i = 0; i < child_list.Count; i++)
            {
                if (m_IsEnable)
                {
                    child_list[i].In();
                }
            }

            layout.Root.SetActiveGameObject(true);

            LayoutDraw = true;
            m_phase = emPhase.ANIM_IN;
        }

        /// <summary>
        /// Type 1 needs a monster data entry or nothing changes; its icon comes from the icon
        /// texture manager, and a null list leaves the id waiting in m_ItemTexWait. Other types use
        /// DlTextureManager UV info and keep the old icon unless both list and data are non-null.
        /// </summary>
        public void SetItemById(int itemType, int itemId)
        {
            // Clearing first drops any earlier pending id, so a late icon for a previous item
            // cannot replace this one.
            m_ItemTexWait = ITEMTEXWAIT_NOACTION;
            if (itemType == 1)
            {
                ExcelDataStructure.stMonsterList monsterData = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(itemId);
                if (null == monsterData)
                {
                    return;
                }

                TexUVList list = Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(itemId);
                TexUVData data = Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(itemId);
                if (null != list)
                {
                        SetItemTexture(list, data);
                }
                else
                {
                    m_ItemTexWait = itemId;
                }
            }
            else
            {
                stTexUVInfo uvData = Singleton<DlTextureManager>.Instance.GetItemUVInfo(itemType, itemId);
                if (null != uvData.UVList && null != uvData.UVData)
                {
                    SetItemTexture(uvData.UVList, uvData.UVData);
                }
            }
        }

        public void SetItemTexture(TexUVList list, TexUVData data)
        {
            m_Icon.SetTexture(list, data);
            m_Gray.SetTexture(list, data);
        }

        /// <summary>
        /// Sets the pending icon once its list is non-null and then clears the id, so it applies
        /// only once; until then each DoUpdate asks again.
        /// </summary>
        private void UpdateCharaTexSet()
        {
            if (ITEMTEXWAIT_NOACTION != m_ItemTexWait)
            {
                {
                    TexUVList list = Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(m_ItemTexWait);
                    TexUVData data = Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(m_ItemTexWait);
                    if (null != list)
                    {
                        SetItemTexture(list, data);
                        m_ItemTexWait = ITEMTEXWAIT_NOACTION;
                    }
                }
            }
        }

        public void SetGrayOut(bool isGrayOut)
        {
            if (isGrayOut)
            {
                m_Icon.Show = false;
                m_Gray.Show = true;
            }
            else
            {
                m_Icon.Show = true;
                m_Gray.Show = false;
            }
        }
        /// <summary>
        /// The switch reads m_Stat from the previous frame because UpdateTouchButton runs after it,
        /// followed by the pending icon retry.
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    if (!layout.Root.CheckAnimation())
                    {
                        EnableTouchCheck(true);
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:
                    if (GetOnEdge())
                    {
                        Go((int)BUTTON_STAT.eOnEdge);
                    }
                    break;
                case emPhase.ON_01:
                    // No state or an end on the button calls Go with eOffEdge, while a slide off
                    // the button (eRelease) moves to ON_03 instead.
                    if (IsNone() || GetOffEdge())
                    {
                        Go((int)BUTTON_STAT.eOffEdge);
                    }
                    if(IsRelease())
                    {
                        m_phase = emPhase.ON_03;
                    }

                    break;
                case emPhase.ON_02:
                    m_phase = emPhase.ON_00;
                    break;
                // After a slide off, returning onto the button (eHold) goes back to ON_01, and no
                // state at all (eNone) goes back to ON_00.
                case emPhase.ON_03:
                    if (IsHold())
                    {
                        m_phase = emPhase.ON_01;
                    }
                    if(IsNone())
                    {
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ANIM_GO:
                    if (!layout.Root.CheckAnimation())
                    {
                        // Once the animation ends, the phase becomes the enum value m_go_target
                        // steps after OFF_01 by number, so target 0 gives OFF_01.
                        m_phase = (emPhase)((int)emPhase.OFF_01 + m_go_target);
                    }
                    break;
                case emPhase.ANIM_EN:
                    if (!layout.Root.CheckAnimation())
                    {
                        EnableTouchCheck(false);
                        Off();
                    }
                    break;
                case emPhase.OFF_00:
                    layout.Root.enabled = false;
                    break;
                default:
                    break;
            }
            UpdateTouchButton();
            UpdateCharaTexSet();
        }
        public void SetEnable(bool is_disp)
        {
            layout.Root.enabled = is_disp;
            m_IsEnable = is_disp;
        }

        /// <summary>
        /// From touch 0: eOnEdge when a touch begins on the layout, eHold when it moves on it,
        /// eOffEdge when it ends on it, eRelease when it moves off after eHold or eRelease;
        /// anything else, including no touch, leaves eNone.
        /// </summary>
        protected void UpdateTouchButton()
        {
            // Counted before m_Stat is reset, so IsLongTap turns true once eight calls in a row
            // began in eHold and the current one ends in eHold again.
            if (m_Stat == BUTTON_STAT.eHold)
            {
                ++m_HoldCount;
            }
            else { m_HoldCount = 0; }
            BUTTON_STAT preButton = m_Stat;
            m_Stat = BUTTON_STAT.eNone;

            if (GameManager.Instance.QguiManager.LayerTouchEnable((int)Layer))
            {
                TouchInfo touch = InputManager.Instance.GetTouchInfo(0 );//TOUCHINFO_ID
                if (null == touch) { return; }
                bool is_detail = false;
                string touch_pos = layout.Root.TouchUpdate(touch, ref is_detail);
                if (touch_pos != string.Empty)
                {
                    if (TouchState.BEGAN == touch.state)
                    {
                        m_Stat = BUTTON_STAT.eOnEdge;
                    }
                    else if (TouchState.MOVED == touch.state)
                    {
                        // MOVED and ENDED count only when the previous frame had a state, so a
                        // touch that starts elsewhere and slides on neither holds nor fires.
                        if (BUTTON_STAT.eNone != preButton)
                        {
                            m_Stat = BUTTON_STAT.eHold;
                        }
                    }
                    else if (TouchState.ENDED == touch.state)
                    {
                        if (BUTTON_STAT.eNone != preButton)
                        {
                            m_Stat = BUTTON_STAT.eOffEdge;
                        }
                    }
                }
                else
                {
                    if (TouchState.MOVED == touch.state)
                    {
                        if (preButton == BUTTON_STAT.eHold || preButton == BUTTON_STAT.eRelease)
                        {
                            m_Stat = BUTTON_STAT.eRelease;
                        }
                    }
                }
            }
        }

        public override bool GetOnEdge()
        {
            return (BUTTON_STAT.eOnEdge == m_Stat);
        }
        public override bool IsHold()
        {
            return (BUTTON_STAT.eHold == m_Stat);
        }
        public override bool IsRelease()
        {
            return (BUTTON_STAT.eRelease == m_Stat);
        }
        public override bool GetOffEdge()
        {
            return (BUTTON_STAT.eOffEdge == m_Stat);
        }
        public override bool IsNone()
        {
            return (BUTTON_STAT.eNone == m_Stat);
        }

        public bool IsWaiting()
        {
            return (emPhase.ON_00 == m_phase);
        }

        public bool IsPress()
        {
            return GetOffEdge();
        }

        public bool IsLongTap()
        {
            if (IsHold() && (8 <= m_HoldCount))
            {
                return true;
            }
            return false;
        }
    }
}
