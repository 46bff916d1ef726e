/*
 * Past-ranking popup. clQGuiEventPastRank sits on the POPUP3 layer and hosts one
 * clQGuiEvenuPastRankList under the evkakorank slot, exposed through List. The list panel owns
 * prev and next page buttons, a page-number text, and a scroll view named listspace. m_List
 * mirrors the scroll view's items. Callers add and remove rank items, poll the page buttons, and
 * write the page label. Once its intro ends, the panel forwards touch 0 to its layout each frame.
 */
using LanbeTix;
using LanbeTix.Gfx;
using System.Collections.Generic;

namespace LandeLor
{
    /// <summary>
    /// Scrolling rank list with paging controls. Its items and page text are driven entirely by
    /// callers.
    /// </summary>
    public class clQGuiEvenuPastRankList : clQGuiBase
    {
        /// <summary>
        /// Both page buttons are created in Awake and attached as children btn_f_0 (previous) and
        /// btn_f_1 (next).
        /// </summary>
        private clQGuiButton m_NextPage;
        private clQGuiButton m_PrevPage;
        /// <summary>
        /// Found lazily by SetPageText on first use.
        /// </summary>
        private TextView m_NowPage;

        /// <summary>
        /// Tracks the items placed in listspace in insertion order. The Get and Remove by index
        /// methods use this order.
        /// </summary>
        private List<clQGuiEventPastRankItem> m_List;
        public clQGuiEvenuPastRankList() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
        protected override void Awake()
        {
            m_PrevPage = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            m_NextPage = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            //
            // ■アセットバンドル情報を設定
            //
            AssetBundleFileInfo layout_info = new clQGuiBase.AssetBundleFileInfo();
            layout_info.bundle = "Layout_event";
            layout_info.layout = "event_sw_evkakorank_layout";
            layout_info.pack_list.Add("event_pack");
            AddBundleFileInfo(layout_info);
            
            AssetBundleFileInfo common_asset_info = new clQGuiBase.AssetBundleFileInfo();
            common_asset_info.bundle = "Layout_common";
            common_asset_info.pack_list.Add("common_00_pack");
            AddBundleFileInfo(common_asset_info);
            
            
            // Each page button is given its own asset info describing the same f button layout and
            // animation.
            AssetBundleFileInfo page_button_asset_info = new clQGuiBase.AssetBundleFileInfo();
            page_button_asset_info.bundle = "Layout_event";
            page_button_asset_info.layout = "event_sw_ev_btn_f_anim_layout";
            page_button_asset_info.anim_list.Add("event_sw_ev_btn_f_anim_anim");
            page_button_asset_info.pack_list.Add("event_pack");
            m_NextPage.AddBundleFileInfo(page_button_asset_info);

            
            // A separate info instance with identical contents, used for the previous-page button.
            AssetBundleFileInfo prev_page_button_asset_info = new clQGuiBase.AssetBundleFileInfo();
            prev_page_button_asset_info.bundle = "Layout_event";
            prev_page_button_asset_info.layout = "event_sw_ev_btn_f_anim_layout";
            prev_page_button_asset_info.anim_list.Add("event_sw_ev_btn_f_anim_anim");
            prev_page_button_asset_info.pack_list.Add("event_pack");
            m_PrevPage.AddBundleFileInfo(prev_page_button_asset_info);
            AddChild("btn_f_0", m_PrevPage);
            AddChild("btn_f_1", m_NextPage);
            m_List = new List<clQGuiEventPastRankItem>();
        }
        /// <summary>
        /// Three phases are handled. ANIM_IN waits for the intro, then enables touch and loops lo_.
        /// ON_00 feeds touch to the layout. ANIM_EN calls Off once the exit animation finishes.
        /// </summary>
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case clQGuiBase.emPhase.ANIM_IN:
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.EnableTouchCheck(true,true);
                        layout.Root.StartAllAnimLoop("lo_");
                        this.m_phase = clQGuiBase.emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:
                    // Only touch index 0 is forwarded, and only when it is not null.
                    TouchInfo i = InputManager.Instance.GetTouchInfo(0);
                    if (i != null)
                    {
                        layout.Root.TouchUpdate(i);
                    }
                    break;
                case clQGuiBase.emPhase.ANIM_EN:
                    if (!this.layout.Root.CheckAnimation())
                    {
                        this.Off();
                    }
                    break;
            }
        }

        /// <summary>
        /// Running animations are stopped first, even when already off. Otherwise en_ plays once
        /// and DoUpdate finishes the exit in ANIM_EN.
        /// </summary>
        public override void Out()
        {
            layout.Root.StopAllAnim();

            if (this.IsOff())
            {
                return;
            }
            this.layout.Root.StartAllAnimGoStop("en_");
            this.m_phase = clQGuiBase.emPhase.ANIM_EN;
        }

        /// <summary>
        /// Duplicates are not checked. Adding the same item twice puts it in both the list and the
        /// scroll view twice.
        /// </summary>
        public void AddRankingObject(clQGuiEventPastRankItem item)
        {
            m_List.Add(item);
            AddInScrollViewY("listspace", item);
        }

        /// <summary>
        /// Out-of-range indexes return null instead of throwing.
        /// </summary>
        public clQGuiEventPastRankItem GetRankingObject(int index)
        {
            if(index < 0 || index >= m_List.Count)
            {
                return null;
            }


            return m_List[index];
        }
        /// <summary>
        /// List.Remove drops only the first match and does nothing if the item is absent; the
        /// scroll-view removal is requested either way.
        /// </summary>
        public void RemoveRankingObject(clQGuiEventPastRankItem item)
        {
            m_List.Remove(item);
            RemoveFromScrollView("listspace", item, true);
        }

        /// <summary>
        /// Out-of-range indexes are ignored.
        /// </summary>
        public void RemoveRankingObject(int index)
        {
            if (index < 0 || index >= m_List.Count)
            {
                return;
            }
            clQGuiEventPastRankItem item = m_List[index];
            this.RemoveRankingObject(item);
        }

        /// <summary>
        /// Calls RemoveFromScrollView directly rather than RemoveRankingObject. The latter removes
        /// from m_List, and changing m_List inside this foreach would throw
        /// InvalidOperationException.
        /// </summary>
        public void ClearRankingObject()
        {
            foreach(var item in m_List)
            {
                this.RemoveFromScrollView("listspace", item, true);
            }
            m_List.Clear();
        }

        /// <summary>
        /// Both page queries report the button's off edge and are meant to be polled by the caller.
        /// </summary>
        public bool IsPushPrevPage()
        {
            return m_PrevPage.GetOffEdge();
        }

        public bool IsPushNextPage()
        {
            return m_NextPage.GetOffEdge();
        }

        /// <summary>
        /// If the text view is not found, the text is dropped and the lookup is retried on the next
        /// call.
        /// </summary>
        public void SetPageText(string text)
        {
            if (m_NowPage == null)
            {
                m_NowPage = (TextView)layout.Root.FindViewByExId("sw_num_txt_num_txt");
            }
            if (m_NowPage != null)
            {
                m_NowPage.Text = text;
            }
        }

    }

    /// <summary>
    /// Popup root for past rankings, drawn on the POPUP3 layer.
    /// </summary>
    public class clQGuiEventPastRank : clQGuiBase
    {
        private clQGuiEvenuPastRankList m_List;

        public clQGuiEventPastRank() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3) { }
        public clQGuiEvenuPastRankList List
        {
            get
            {
                return m_List;
            }
        }
        /// <summary>
        /// Registers the popup layout and animation, then creates the list panel and attaches it
        /// under evkakorank.
        /// </summary>
        protected override void Awake()
        {
            //
            // ■アセットバンドル情報を設定
            //
            AssetBundleFileInfo layout_info = new clQGuiBase.AssetBundleFileInfo();
            layout_info.bundle = "Layout_event";
            layout_info.layout = "event_root_kakorank_layout";
            layout_info.anim_list.Add("event_root_kakorank_anim");
            layout_info.pack_list.Add("event_pack");
            AddBundleFileInfo(layout_info);
            m_List = new clQGuiEvenuPastRankList();
            AddChild("evkakorank", m_List);
        }
    }
    
}
