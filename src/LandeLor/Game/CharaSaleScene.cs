/*
 * Runs the character sale screen, where the player marks owned characters as sale materials and
 * sells them for coins. DoAwake builds the GUI parts and queues AsyncDataLoad; DoUpdate then steps
 * one coroutine in m_async_func and one popup coroutine in m_popup_func each frame, and replacing
 * either field is how one step hands off to the next. Character entries come from a shared
 * PossessionData pool, and the selected materials are the same CardData objects those entries
 * hold, so matching between lists is done by reference. Sorting is done on the server while only
 * part of the list is loaded, and in memory once every character is present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;
using LandeLor.Net;

namespace LandeLor.Game
{

    public class CharaSaleScene : LocalSceneBase
    {
        /// <summary>
        /// Popup codes passed to BeginErrorPopup; each value is an index into the message array
        /// built in AsyncErrorPopup, so their order must match that array.
        /// </summary>
        public class ErrorPopupCode
        {
            public const int NO_MATERIAL_CHARA = 0;
            public const int SET_FAVORITE = 1;
            public const int IN_USE_PARTY = 2;
            public const int SET_FAVORITE_AFT = 3;
        }

        private clQGuiMenuCaption m_caption;
        private clQGuiSale m_gui;
        private clQGuiBackGroundOverlay m_qgui_overlay_sort;
        private clQGuiSortPopWin m_sort;
        /// <summary>
        /// Panel loaded at startup only so AsyncDataLoad can wait for its IsReady before building
        /// the real panels; it is never shown and is deleted in DoFinalize.
        /// </summary>
        private clQGuiCharaStatPanel m_preLoad;

        //データ
        private List<PossessionData> m_charas;
        /// <summary>
        /// Entries currently shown, kept in the same order as m_buttons: index i of one matches
        /// index i of the other, which UpdateButtonParam and the touch handlers rely on.
        /// </summary>
        private List<PossessionData> m_view_charas;
        List<CardData> m_materials;
        List<clQGuiCharaStatPanel> m_buttons;
        CardData m_info;
        /// <summary>
        /// Total count reported by the latest top-page or server-sort response; paging in DoUpdate
        /// keeps loading while this exceeds the number of loaded entries.
        /// </summary>
        int m_monster_max;
        /// <summary>
        /// Total reported by the unfiltered top-page load or reload only; the server-sort path does
        /// not change it, so m_is_all_get compares against the full owned count.
        /// </summary>
        int m_all_monsters;
        /// <summary>
        /// True when every owned character is loaded; DoSort then sorts locally instead of asking
        /// the server.
        /// </summary>
        bool m_is_all_get;
        /// <summary>
        /// Refine codes sent as the filter; holding all four codes means no filter, and
        /// AsyncDataReload reads a count of 4 back as eRefine_All.
        /// </summary>
        List<long> m_select_type;
        /// <summary>
        /// Current sort order, read from save data at startup and written back by DoSort.
        /// </summary>
        long m_sort_type;

        /// <summary>
        /// Coroutine stepped once per DoUpdate; the coroutines here also assign this field to chain
        /// into the next one.
        /// </summary>
        private IEnumerator m_async_func;
        /// <summary>
        /// Popup coroutine, stepped beside m_async_func; BeginErrorPopup and BeginSalePopup ignore
        /// a request while it is set, so only one popup runs at a time.
        /// </summary>
        private IEnumerator m_popup_func;

        /// <summary>
        /// Global list of reusable PossessionData entries; on non-cheap devices the loaders take
        /// entry n for the nth character of a response instead of allocating one.
        /// </summary>
        List<PossessionData> DataPool;
        //--------------------------------------
        #region QuickFunction

        // Use this for initialization
        public CharaSaleScene(LocalSceneList parent) : base(parent)
        {
            DataPool = Singleton<BelratorGlobal>.Instance.PossessionList;
        }

        /// <summary>
        /// DoUpdate runs the Awake branch's DoAwake when this is null, so a value set from outside
        /// before the first update replaces the normal startup load.
        /// </summary>
        public IEnumerator Async
        {
            get { return m_async_func; }
            set { m_async_func = value; }
        }

        public List<CardData> Materials { get { return m_materials; } }
        public List<PossessionData> Charas { get { return m_charas; } }
        public List<PossessionData> ViewChara { get { return m_view_charas; } }
        public List<clQGuiCharaStatPanel > Buttons { get { return m_buttons; } }
        public clQGuiSortPopWin SortPopup { get { return m_sort; } }
        public clQGuiSale Gui { get { return m_gui; } }
        #endregion

        #region Function

        //初期化
        public override void DoAwake()
        {
            m_caption = new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
            m_gui = new clQGuiSale();
            m_sort = new clQGuiSortPopWin(PostRenderManager.emGuiLayer.POPUP5);
            m_preLoad = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
            m_qgui_overlay_sort = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP3);

            m_charas = new List<PossessionData>();
            m_view_charas = new List<PossessionData>();
            m_materials = new List<CardData>();
            m_buttons = new List<clQGuiCharaStatPanel>();

            m_caption.SetDelegate(new CaptionButtonDelegate(this));

            m_gui.SetDelegate(new SaleButtonDelegate(this));
            m_sort.SetDelegate(new SortButtonDelegate(this));
            m_gui.SetOperationFuncs(new CustomOperation(this));

            // Starts with all four refine codes, that is, no filter.
            m_select_type = new List<long>();
            m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Normal);
            m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Positive);
            m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Multi);
            m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Healing);

            // The saved value is a byte (DoSort writes it back cast to byte), widened here to
            // long.
            m_sort_type = Singleton<clSaveData>.Instance.SellSortType;
            InitializeCommonGui();
            m_caption.Load();
            m_gui.Load();
            m_sort.Load();
            m_preLoad.Load();
            m_qgui_overlay_sort.Load();

            // Started here so the character icons can load while AsyncDataLoad waits on the
            // network.
            Singleton<BelratorGlobal>.Instance.BeginCharaIconData();
            m_async_func = AsyncDataLoad();
        }
        
        public override void DoUpdate()
        {
            // Awake steps the startup coroutine until it finishes, then switches to Update; Update
            // runs the screen.
            switch (SceneState)
            {
                case STATE.eState_Awake:
                    {
                        // First frame only: DoAwake sets m_async_func, so later Awake frames take
                        // the else branch.
                        if (m_async_func == null)
                        {
                            DoAwake();
                        }
                        else
                        {
                            // The finished iterator is left in m_async_func; the first Update
                            // frame's MoveNext returns false again and clears it.
                            if (!m_async_func.MoveNext())
                            {
                                SceneState = STATE.eState_Update;
                            }
                        }
                    }
                    break;

                case STATE.eState_Update:
                    {
                        //売却価格計算
                        m_gui.SetPrice(CalcSalePrice());

                        //表示ポップアップ
                        if (m_popup_func != null && !m_popup_func.MoveNext())
                        {
                            // MoveNext advances the popup a frame; a false return ends it and
                            // clears the slot so another popup can start.
                            m_popup_func = null;
                        }

                        // Any coroutine that assigned m_async_func while running (AsyncDataReload
                        // through DoSort, AsyncCharaSale through ReloadSettings, AsyncSalePopup)
                        // yields once afterward, so its own MoveNext returns true here and the new
                        // coroutine runs from the next frame instead of being cleared.
                        if (m_async_func != null)
                        {
                            //非同期処理
                            if (!m_async_func.MoveNext())
                            {
                                m_async_func = null;
                            }
                        }
                        else
                        {
                            //ボタン接触可能
                            SetPermitBtnTouch(true);

                            // Computed only when no coroutine is running, so the value reflects a
                            // finished load.
                            m_is_all_get = (m_all_monsters == Charas.Count);
                            // Paging: when the list is scrolled to its end and the server reported
                            // more characters than are loaded, fetch the next block starting from
                            // the current count; for example, 40 loaded of 95 starts a fetch with
                            // base 40.
                            if (m_gui.IsScrollLimit() && m_monster_max > Charas.Count)
                            {
                                m_async_func = AsyncDataLoad_More(Charas.Count);
                            }
                        }

                        // The sale button stays locked when there are no materials or any material
                        // is a favourite; otherwise it is unlocked.
                        if (Materials.Count == 0)
                        {
                            m_gui.SetLock(true);
                        }
                        else
                        {
                            if (!CheckFavoriteMaterial())
                            {
                                m_gui.SetLock(true);
                            }
                            else
                            {
                                m_gui.SetLock(false);
                            }
                        }

                    }
                    break;
            }
        }

        //スリープ
        public override void Sleep()
        {
            m_caption.Off();
            m_gui.Off();
        }

        //スリープから復帰
        public override void Resume()
        {
            // Called when returning from a pushed scene such as the detail view; UpdateButtonParam
            // redraws every panel from the current entry data.
            m_caption.In();
            m_gui.In();
            UpdateButtonParam();
            m_gui.Resume();
        }

        //離脱
        public override void Leave()
        {
            //ポップアップ
            GetPopupWindow1().Out();
            // Leaving runs in this order: close popups, hide the GUI and release the icon pool
            // wait, pop this scene, then show the main menu again.
            GetPopupWindow2().Out();

            //入れ替え(後)
            Release();

            //一つ前の画面に戻る
            Parent.PopScene();

            //メインへ戻る
            Singleton<BelratorGlobal>.Instance.MainMenu.In();
        }

        //入れ替え(後)で解放されるフレームワーク
        public override void Release() 
        {
            // Release only hides; the GUI objects are deleted later in DoFinalize, which is why
            // both check for null.
            if (m_caption != null)
            {
                m_caption.Off();
            }

            if (m_gui != null)
            {
                m_gui.Off();
            }

            //キャラアイコンプールで待機を解除
            Singleton<BelratorGlobal>.Instance.SetCharaIconDataPoolWait(true);
        }

        //解放
        public override void DoFinalize()
        {
            if (m_gui != null)
            {
                m_gui.Delete();
            }

            if (m_caption != null)
            {
                m_caption.Delete();
            }

            if (m_preLoad != null)
            {
                m_preLoad.Delete();
            }

            if (m_sort != null)
            {
                m_sort.Delete();
            }

            if (m_qgui_overlay_sort != null)
            {
                m_qgui_overlay_sort.Delete();
            }

            
        }

        //---------------------------------------------------

        public bool InMaterialArea()
        {
            return m_gui.IsInMaterialArea();
        }

        public void UpdateButtonParam()
        {
            // Panels and ViewChara are read with the same index, so ViewChara must hold at least
            // as many entries as Buttons. Every panel's display is rebuilt from its entry's
            // favourite, attribute, check state, texture, selectability and party flag.
            for (int i = 0; i < Buttons.Count; i++)
            {
                Buttons[i].ClearDispData();
                Buttons[i].SetFavorite(ViewChara[i]._info.Favorite == 1);
                Buttons[i].SetType(ViewChara[i]._info.Attribute);
                Buttons[i].SetCheckBox(ViewChara[i]._use);
                Buttons[i].SetTexture(ViewChara[i]._info.ID);
                
                //お気に入りなら選択不可
                if (ViewChara[i]._info.Favorite == 1)
                {
                    Buttons[i].SetSelectable(false);
                }
                else
                {
                    Buttons[i].SetSelectable(true);
                }

                //編成中フラグ
                if( ViewChara[i]._inParty )
                {
                    Buttons[i].SetInParty( true );
                }
                else
                {
                    Buttons[i].SetInParty( false );
                }
            }
        }

        /// <summary>
        /// Discards all loaded state, including the material selection, and restarts loading with
        /// AsyncDataReload; the coroutine takes over on the next DoUpdate frame.
        /// </summary>
        public void ReloadSettings()
        {
            Materials.Clear();
            Charas.Clear();
            ViewChara.Clear();
            Buttons.Clear();

            m_gui.ClearOperationData();
            m_async_func = AsyncDataReload();
        }

        public void DoSort(clSortMonster.SortType sort, clRefineMonster.RefineType type)
        {
            //リファインタイプ保存
            m_select_type.Clear();
            // eRefine_All stands for all four codes; any other refine type is stored by its
            // numeric value as a single code.
            if (type == clRefineMonster.RefineType.eRefine_All)
            {
                m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Normal);
                m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Positive);
                m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Multi);
                m_select_type.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Healing);
            }
            else
            {
                m_select_type.Add((long)type);
            }

            //ソートタイプ保存
            m_sort_type = (long)sort;
            // Stored as a byte, so only sort values up to 255 survive the save.
            Singleton<clSaveData>.Instance.SellSortType = (byte)m_sort_type;
            Singleton<clSaveData>.Instance.Export();

            // With only part of the list loaded, a local sort would order only the loaded entries,
            // so the server is asked for a fresh first page in the new order instead.
            if (!m_is_all_get)
            {
                m_async_func = AsyncSortData_Net( sort, type );
            }
            else
            {
                m_async_func = AsyncSortData(sort, type);
            }
        }

        public void SortPopupOpen()
        {
            m_sort.In();
            m_qgui_overlay_sort.In();
        }

        public void SortPopupClose()
        {
            m_sort.Off();
            m_qgui_overlay_sort.Off();
        }

        //エラーポップアップ
        public void BeginErrorPopup(int err)
        {
            // A request made while another popup is open is dropped, not queued.
            if (m_popup_func == null)
            {
                m_popup_func = AsyncErrorPopup(err);
            }
        }

        public void BeginSalePopup()
        {
            //売却ポップアップ
            if (m_popup_func == null)
            {
                m_popup_func = AsyncSalePopup();
            }
        }

        public int CalcSalePrice()
        {
            // Adds each material's sell price from the monster table; for example, materials
            // selling for 100 and 250 give 350. Called every Update frame, and an empty selection
            // gives 0.
            int sum = 0;
            foreach (CardData info in Materials)
            {
                ExcelDataStructure.stMonsterList obj = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(info.ID);
                sum += obj.m_sell_price;
            }

            return sum;
        }

        //素材に一体でもお気に入りがいるとfalse
        public bool CheckFavoriteMaterial()
        {
            // Returns true for an empty list, so callers check Materials.Count separately.
            foreach (CardData info in Materials)
            {
                if (info.Favorite == 1)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion


        #region IEnumrator

        /// <summary>
        /// Startup load: fetch the first page with the saved filter and sort, wait for every GUI
        /// part to be ready, then create one panel per character and fill it once the last panel is
        /// ready.
        /// </summary>
        private IEnumerator AsyncDataLoad()
        {
            //Fps
            Fps = 300;

            //ネットワークからデータ取得
            MonsterSellTop protocol = new MonsterSellTop();
            // The list object itself is passed, not a copy of its contents.
            protocol.request_.Select = m_select_type;
            protocol.request_.Sort = m_sort_type;
            GameManager.Instance.LoadingInfo = true;
            protocol.Send();
            // Each wait loop yields a frame while the condition holds, so the steps below run only
            // after the response and each GUI part is ready.
            while (protocol.IsRun())
            {
                yield return null;
            }

            //すべてのクラスが初期化されるまで待つ
            while (!m_gui.IsReady() || !m_caption.IsReady() || !m_sort.IsReady() || !IsReady())
            {
                yield return null;
            }

            //プールの初期化待ち
            while (!m_preLoad.IsReady())
            {
                yield return null;
            }

            //ソートのロード待ち
            while (!m_sort.IsLoadEnd())
            {
                yield return null;
            }

            //全体の初期化
            m_gui.Initialize();
            // The sort popup is set up with the saved sort type.
            m_sort.Initialize((int)m_sort_type, 0);
            m_gui.SetLock(true);

            //データの作成とボタン生成
            m_all_monsters = m_monster_max = (int)protocol.response_.MonsterSum;
            // Shows the reported total against the player's holding limit.
            m_gui.SetCharacterNum(GetMessage("T_Party", "party_org_chara_num", new int[] { m_monster_max, GetGlobal().PlayerInfo.HolderMax }));
            var data = protocol.response_.MonsterSellList;

            // counter is the response index; it selects the matching icon from CharaIconList and
            // the matching pool entry, so a response longer than either list fails on indexing.
            int counter = 0;
            foreach (var info in data)
            {
                clQGuiCharaStatPanel panel;
                // On a cheap device panels get no pooled icon and entries are allocated fresh
                // instead of taken from DataPool.
                if (GameManager.Instance.IsCheapDevice())
                {
                    panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
                }
                else
                {
                    panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT); //ボタンのロード処理
                }

                PossessionData poss;
                if (GameManager.Instance.IsCheapDevice())
                {
                    poss = new PossessionData();
                    poss._info = new CardData();
                }
                else
                {
                    poss = DataPool[counter]; //高速化用のプール参照
                }
                panel.Load();

                // The card is filled in place, so on the pooled path whatever the entry held
                // before is overwritten.
                var card = poss._info;
                card.UniqueID = (int)info.UniqueId;
                card.ID = (int)info.MonsterId;
                card.Lv = (int)info.Level;
                card.Favorite = (int)info.Favorite; //お気に入り
                card.SetDefaultData(card.ID, card.Lv);
                card.HP = (int)info.Hp;
                card.STR = (int)info.Atk;
                poss._use = false;
                poss._inParty = (info.InParty == 1);
                Charas.Add(poss);
                ViewChara.Add(poss);
                Buttons.Add(panel);

                ++counter;
            }

            //ロード待ち
            if (Buttons.Count > 0)
            {
                // Only the last panel's readiness is polled before every panel is filled in.
                while (!Buttons[Buttons.Count - 1].IsReady())
                {
                    yield return null;
                }

                // Rarity is set here, and SetViewParamType then sets the value matching the
                // current sort; for a level sort, for example, the icon also gets SetLv.
                for (int index = 0; index < Buttons.Count; index++)
                {
                    var info = ViewChara[index]._info;
                    clQGuiCharaStatPanel panel = Buttons[index];
                    panel.SetFavorite(info.Favorite == 1);
                    panel.SetRarity(info.Rarity); //先に戻してOK
                    panel.SetType(info.Attribute);
                    panel.SetCheckBox(false);
                    panel.SetTexture(info.ID);

                    //編成中かどうか
                    if(ViewChara[index]._inParty)
                    {
                        panel.SetInParty( true );
                    }
                    else
                    {
                        panel.SetInParty( false );
                    }

                    if (info.Favorite == 1)
                    {
                        panel.SetSelectable(false);
                    }
                    else
                    {
                        panel.SetSelectable(true);
                    }

                    SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
                    panel.Icon.UnuseLock(true);
                    m_gui.AddPanel(panel); //dataPanelに追加
                }
            }

            m_caption.ChangeText(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_menu_sell"));
            m_caption.In();
            m_gui.In();

            // Restores the normal frame rate that was raised to 300 at the start of the load.
            Fps = DefaultFps;
            GameManager.Instance.LoadingInfo = false;
        }

        /// <summary>
        /// Rebuilds the entry lists after a sale, then calls DoSort, which starts the coroutine
        /// that creates the panels.
        /// </summary>
        private IEnumerator AsyncDataReload()
        {
            MonsterSellTop protocol = new MonsterSellTop();
            List<long> select = new List<long>();
            select.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Normal);
            select.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Positive);
            select.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Multi);
            select.Add((long)clMonsterParam.eREFINE_CODE.eRefine_Healing);
            protocol.request_.Select = select;
            // The request uses no filter and sort 0; DoSort below reapplies the current filter and
            // sort.
            protocol.request_.Sort = 0;
            GameManager.Instance.LoadingInfo = true;
            protocol.Send();
            while (protocol.IsRun())
            {
                yield return null;
            }

            m_gui.SetLock(true);

            //データの作成とボタン生成
            m_all_monsters = m_monster_max = (int)protocol.response_.MonsterSum;
            m_gui.SetCharacterNum(GetMessage("T_Party", "party_org_chara_num", new int[] { m_monster_max, GetGlobal().PlayerInfo.HolderMax }));
            var data = protocol.response_.MonsterSellList;

            // Pooled entries are reused from index 0 as in AsyncDataLoad, but no panels are made
            // here.
            int counter = 0;
            foreach (var info in data)
            {

                PossessionData poss;
                if (GameManager.Instance.IsCheapDevice())
                {
                    poss = new PossessionData();
                    poss._info = new CardData();
                }
                else
                {
                    poss = DataPool[counter];
                }
                var card = poss._info;
                card.UniqueID = (int)info.UniqueId;
                card.ID = (int)info.MonsterId;
                card.Lv = (int)info.Level;
                card.Favorite = (int)info.Favorite; //お気に入り
                card.SetDefaultData(card.ID, card.Lv);
                card.HP = (int)info.Hp;
                card.STR = (int)info.Atk;
                poss._info = card;
                poss._use = false;
                poss._inParty = (info.InParty == 1);
                Charas.Add(poss);
                ViewChara.Add(poss);

                ++counter;
            }

            //ソートだけしてもらう
            m_caption.ChangeText(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_menu_sell"));
            m_caption.In();
            // Turns the stored filter back into a refine type: four codes mean eRefine_All,
            // otherwise the single stored code is cast back.
            if (m_select_type.Count == 4)
            {
                DoSort((clSortMonster.SortType)m_sort_type, clRefineMonster.RefineType.eRefine_All);
            }
            else
            {
                DoSort((clSortMonster.SortType)m_sort_type, (clRefineMonster.RefineType)m_select_type[0]);
            }

            // DoSort has already replaced m_async_func; this yield keeps DoUpdate from clearing
            // the new coroutine before it runs.
            yield return null;
        }

        /// <summary>
        /// Fetches the next block after the loaded entries and appends panels for it, keeping the
        /// current filter and sort.
        /// </summary>
        private IEnumerator AsyncDataLoad_More(long uniqueId)
        {
            MonsterSellMore more = new MonsterSellMore();
            GameManager.Instance.LoadingInfo = true;
            more.request_.GetDir = 0;
            // BaseUniqueId is given the position passed in, which DoUpdate sets to the current
            // count of Charas.
            more.request_.BaseUniqueId = uniqueId;
            more.request_.Select = m_select_type;
            more.request_.Sort = m_sort_type;
            more.Send();
            while (more.IsRun())
            {
                yield return null;
            }

            //データの作成とボタン生成
            var data = more.response_.MonsterSellList;

            // Indexes continue after the existing panels, so the new entries use the next pooled
            // entries and icons and the fill loop below handles only the new range.
            int counter = m_buttons.Count;
            int begin_index = counter;

            foreach (var info in data)
            {
                clQGuiCharaStatPanel panel;
                if (GameManager.Instance.IsCheapDevice())
                {
                    panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
                }
                else
                {
                    panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT); //ボタンのロード処理
                }


                PossessionData poss;
                if (GameManager.Instance.IsCheapDevice())
                {
                    poss = new PossessionData();
                    poss._info = new CardData();
                }
                else
                {
                    poss = DataPool[counter]; //高速化用のプール参照                    
                }
                // Pooled entries may already hold a card that is in Materials; TakeBackPicked
                // sorts that out before the card is overwritten below, and its result restores the
                // entry's check state.
                bool picked = TakeBackPicked(poss, (int)info.UniqueId);
                panel.Load();

                var card = poss._info;
                card.UniqueID = (int)info.UniqueId;
                card.ID = (int)info.MonsterId;
                card.Lv = (int)info.Level;
                card.Favorite = (int)info.Favorite; //お気に入り
                card.SetDefaultData(card.ID, card.Lv);
                card.HP = (int)info.Hp;
                card.STR = (int)info.Atk;
                poss._use = picked;
                poss._inParty = (info.InParty == 1);
                Charas.Add(poss);
                ViewChara.Add(poss);
                Buttons.Add(panel);

                ++counter;
            }

            //ロード待ち
            if (Buttons.Count > 0)
            {
                // Only new panels are filled, from begin_index; earlier panels keep their state.
                while (!Buttons[Buttons.Count - 1].IsReady())
                {
                    yield return null;
                }

                // SetCheckBox(false) here is overridden by UpdateButtonParam after the loop, which
                // sets the box from _use.
                for (int index = begin_index; index < Buttons.Count; index++)
                {
                    var info = ViewChara[index]._info;
                    clQGuiCharaStatPanel panel = Buttons[index];
                    panel.SetFavorite(info.Favorite == 1);
                    panel.SetRarity(info.Rarity); //先に戻してOK
                    panel.SetType(info.Attribute);
                    panel.SetCheckBox(false);
                    panel.SetTexture(info.ID);
                    
                    //編成中かどうか
                    if (ViewChara[index]._inParty)
                    {
                        panel.SetInParty(true);
                    }
                    else
                    {
                        panel.SetInParty(false);
                    }

                    if (info.Favorite == 1)
                    {
                        panel.SetSelectable(false);
                    }
                    else
                    {
                        panel.SetSelectable(true);
                    }

                    SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
                    panel.Icon.UnuseLock(true);
                    m_gui.AddPanel(panel); //dataPanelに追加
                    panel.In();

                }
            }

            // Reapplies check marks and flags to all panels, including picked entries restored by
            // TakeBackPicked.
            UpdateButtonParam();
            GameManager.Instance.LoadingInfo = false;
        }

        /// <summary>
        /// Server sort and filter, used while not every monster is loaded. The list restarts from
        /// the first page of the new order.
        /// </summary>
        /// <summary>
        /// A picked card of the same character is reused, and a picked card is never overwritten
        /// with another character. The entry that held the picked card takes this entry's card,
        /// so no two entries share one. True when the entry is a picked one.
        /// </summary>
        private bool TakeBackPicked(PossessionData poss, int uniqueId)
        {
            // Worked case: the material card with unique ID 7 sits in pool entry 2, and entry 0
            // now receives ID 7. Entry 2 takes entry 0's old card, entry 0 takes the material
            // card, and the result is true, so entry 0 shows as checked.
            CardData picked = Materials.Find(obj => obj.UniqueID == uniqueId);
            if (picked != null)
            {
                // The search is by reference in DataPool, the same list the loaders index into.
                PossessionData holder = DataPool.Find(obj => obj._info == picked);
                if (holder != null)
                {
                    holder._info = poss._info;
                }
                poss._info = picked;
            }
            else if (Materials.Exists(obj => obj == poss._info))
            {
                // Entry holds a material card for another character: a fresh card is given so
                // filling this entry does not change the selected material.
                poss._info = new CardData();
            }
            return (picked != null);
        }

        /// <summary>
        /// The list is cleared before the request, so the screen shows nothing until the new first
        /// page is built; the sort and refine arguments are not read, since the request uses the
        /// fields DoSort just set.
        /// </summary>
        private IEnumerator AsyncSortData_Net(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
        {
            // m_view_charas is cleared in place, so it stays the same list object as Charas if a
            // local sort replaced it earlier.
            m_charas.Clear();
            m_view_charas.Clear();
            m_buttons.Clear();
            m_gui.ClearPanelData();

            //ネットワークへ
            MonsterSellTop more = new MonsterSellTop();
            more.request_.Select = m_select_type;
            more.request_.Sort = m_sort_type;
            GameManager.Instance.LoadingInfo = true;
            more.Send();
            while (more.IsRun())
            {
                yield return null;
            }


            // Only m_monster_max takes the filtered total; m_all_monsters keeps the unfiltered
            // total, so m_is_all_get stays false while a filter hides characters.
            m_monster_max = (int)more.response_.MonsterSum;

            //データの作成とボタン生成
            var data = more.response_.MonsterSellList;

            int counter = 0;
            foreach (var info in data)
            {
                clQGuiCharaStatPanel panel;
                if (GameManager.Instance.IsCheapDevice())
                {
                    panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
                }
                else
                {
                    panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT); //ボタンのロード処理
                }


                PossessionData poss;
                if (GameManager.Instance.IsCheapDevice())
                {
                    poss = new PossessionData();
                    poss._info = new CardData();
                }
                else
                {
                    poss = DataPool[counter]; //高速化用のプール参照
                }
                // Pooled entries are reused from index 0, so material cards held by them are moved
                // back by TakeBackPicked as in AsyncDataLoad_More.
                bool picked = TakeBackPicked(poss, (int)info.UniqueId);
                panel.Load();

                var card = poss._info;
                card.UniqueID = (int)info.UniqueId;
                card.ID = (int)info.MonsterId;
                card.Lv = (int)info.Level;
                card.Favorite = (int)info.Favorite; //お気に入り
                card.SetDefaultData(card.ID, card.Lv);
                card.HP = (int)info.Hp;
                card.STR = (int)info.Atk;
                poss._use = picked;
                poss._inParty = (info.InParty == 1);
                // These entries go to both Charas and ViewChara, so paging and lookups see them.
                Charas.Add(poss);
                ViewChara.Add(poss);
                Buttons.Add(panel);

                ++counter;
            }

            //ロード待ち
            if (Buttons.Count > 0)
            {
                while (!Buttons[Buttons.Count - 1].IsReady())
                {
                    yield return null;
                }

                // Every panel is rebuilt, since the list was cleared at the start.
                for (int index = 0; index < Buttons.Count; index++)
                {
                    var info = ViewChara[index]._info;
                    clQGuiCharaStatPanel panel = Buttons[index];
                    panel.SetFavorite(info.Favorite == 1);
                    panel.SetRarity(info.Rarity); //先に戻してOK
                    panel.SetType(info.Attribute);
                    panel.SetCheckBox(false);
                    panel.SetTexture(info.ID);

                    //編成中かどうか
                    if (ViewChara[index]._inParty)
                    {
                        panel.SetInParty(true);
                    }
                    else
                    {
                        panel.SetInParty(false);
                    }

                    if (info.Favorite == 1)
                    {
                        panel.SetSelectable(false);
                    }
                    else
                    {
                        panel.SetSelectable(true);
                    }

                    SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
                    panel.Icon.UnuseLock(true);
                    m_gui.AddPanel(panel); //dataPanelに追加
                    panel.In();

                }
            }

            // Sets check marks from _use, which TakeBackPicked restored for materials still
            // selected.
            UpdateButtonParam();
            GameManager.Instance.LoadingInfo = false;
        }

        /// <summary>
        /// Local sort, used when every character is loaded: filter Charas into a new ViewChara
        /// list, sort it in place, and rebuild one panel per entry. Entries are not reassigned, so
        /// material selections and _use flags carry over.
        /// </summary>
        private IEnumerator AsyncSortData(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
        {
            // Only the panel lists are cleared; Charas keeps all entries for later filters.
            m_buttons.Clear();
            m_gui.ClearPanelData();

            //現在のリファインに合わせる
            m_view_charas = clRefineMonster.Refine(Charas, refine);
            // One frame passes between filtering and sorting.
            yield return null;

            //ソートをかけて整列しなおす
            clSortMonster.Sort(ViewChara, sort);

            // counter picks the icon for each position in the new order.
            int counter = 0;
            foreach (var info in ViewChara)
            {
                clQGuiCharaStatPanel panel;
                if (GameManager.Instance.IsCheapDevice())
                {
                    panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
                }
                else
                {
                    panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT); //ボタンのロード処理
                }
                panel.Load();
                Buttons.Add(panel);

                ++counter;
            }

            if (Buttons.Count > 0)
            {
                //イメージの読み込み待ち
                while (!Buttons[Buttons.Count - 1].IsReady()) //イメージが読み込まれるか
                {
                    yield return null;
                }

                for (int index = 0; index < Buttons.Count; index++)
                {
                    var info = ViewChara[index]._info;
                    clQGuiCharaStatPanel panel = Buttons[index];
                    panel.SetFavorite(info.Favorite == 1);
                    panel.SetRarity(info.Rarity); //先に戻してOK
                    panel.SetType(info.Attribute);
                    panel.SetCheckBox(false);

                    panel.SetTexture(info.ID);

                    //編成中かどうか
                    if (ViewChara[index]._inParty)
                    {
                        panel.SetInParty(true);
                    }
                    else
                    {
                        panel.SetInParty(false);
                    }

                    if (info.Favorite == 1)
                    {
                        panel.SetSelectable(false);
                    }
                    else
                    {
                        panel.SetSelectable(true);
                    }

                    SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
                    panel.Icon.UnuseLock(true);
                    panel.In();
                    m_gui.AddPanel(panel); //dataPanelに追加
                }
            }

            GameManager.Instance.LoadingInfo = false;
            // The GUI is handed the new ViewChara list, since the filter replaced the old list
            // object.
            m_gui.UpdatePanelData(ViewChara);
            UpdateButtonParam();
        }

        //キャラクター売却確認画面
        private IEnumerator AsyncSalePopup()
        {
            // The extra warning text is appended when any material has rarity 3 or more.
            string common = GetMessage("T_Party", "chrsele_cmn_saleact");
            string rare = GetMessage("T_Party", "chrsele_cmn_saleact_over3", new int[]{ 3 });
            int input_button = -1;
            bool isRare = false;
            // Stops at the first such material.
            foreach (var info in Materials)
            {
                if ( info.Rarity >= 3 )
                {
                    isRare = true;
                    break;
                }
            }

            string msg;
            if (isRare)
            {
                msg = common + "\n" + rare;
            }
            else
            {
                msg = common;
            }

            GetPopupWindow2().SetText(msg);
            GetPopupWindow2().In();

            //選択待ち
            while (input_button < 0)
            {
                // GetTouchButton returns a negative value until a button is pressed, so the loop
                // waits a frame at a time.
                input_button = GetPopupWindow2().GetTouchButton();
                yield return null;
            }

            GetPopupWindow2().Out();

            // Only the positive button starts the sale; any other button just closes the popup.
            if (input_button == (int)clQGuiPositiveNegativeSelectCaption.emButton.BUTTON_POSITIVE)
            {
                m_async_func = AsyncCharaSale();
                yield return null;
            }            
        }

        //エラーポップアップ表示
        private IEnumerator AsyncErrorPopup(int errtype)
        {
            // Array order matches the ErrorPopupCode values 0 to 3; a code outside that range
            // throws IndexOutOfRangeException.
            string[] err_msg = new string[] { 
                GetMessage("T_Party","chrsele_cmn_notsale"),
                GetMessage("T_Party","chrpow_cmn_powjudg9_msg"),
                GetMessage("T_Party","chrpow_cmn_powjudg8_msg"),
                GetMessage("T_Party","chrsele_cmn_favorite_aft")
            };

            int input_button = -1;

            // Popup window 1 is used for errors and window 2 for the sale confirmation, so both
            // can be closed separately in Leave.
            GetPopupWindow1().SetText(err_msg[errtype]);
            GetPopupWindow1().In();
            while (input_button < 0)
            {
                input_button = GetPopupWindow1().GetTouchButton();
                yield return null;
            }
            GetPopupWindow1().Out();
        }

        //売却確認押下後の非同期処理
        private IEnumerator AsyncCharaSale()
        {
            // Sends the unique ID of every selected material in one request.
            MonsterSell protocol = new MonsterSell();
            foreach (var data in Materials)
            {
                protocol.request_.UniqueIds.Add(data.UniqueID);
            }
            protocol.Send();
            while (protocol.IsRun())
            {
                yield return null;
            }

            // The player's coin total is replaced with the server's value from the response.
            Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin = (int)protocol.response_.UserCoins;
            // ReloadSettings clears Materials and sets m_async_func to the reload; the yield that
            // follows keeps DoUpdate from clearing the reload before it runs.
            ReloadSettings();

            yield return null;
        }

        /// <summary>
        /// Sets the extra value each icon shows to match the current sort: rarity for new and
        /// rarity sorts, level, cost, HP or attack for those sorts; any other sort sets nothing.
        /// </summary>
        private void SetViewParamType(clQGuiCharacter button, clSortMonster.SortType sort, CardData info)
        {
            switch (sort)
            {
                case clSortMonster.SortType.eSort_New:
                case clSortMonster.SortType.eSort_Rarity_H:
                case clSortMonster.SortType.eSort_Rarity_L:
                    button.SetRarity(info.Rarity);
                    break;

                case clSortMonster.SortType.eSort_Lv_H:
                case clSortMonster.SortType.eSort_Lv_L:
                    button.SetLv(info.Lv);
                    break;

                case clSortMonster.SortType.eSort_Cost_H:
                case clSortMonster.SortType.eSort_Cost_L:
                    button.SetCost(info.Cost);
                    break;

                case clSortMonster.SortType.eSort_Hp:
                    button.SetHp(info.HP);
                    break;

                case clSortMonster.SortType.eSort_Atk:
                    button.SetAtk(info.STR);
                    break;

            }
        }
        
        #endregion

        #region Delegate
        //キャプションボタンのデリゲート
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }

            public override bool AnimeEndFunc( params object[] param )
            {
                // The caption button's animation end is treated as the back action and leaves the
                // scene.
                CharaSaleScene scene = (CharaSaleScene)ParentScene;
                scene.Leave();
                return false;
            }
        }

        //売却ボタンのデリゲート
        private class SaleButtonDelegate : InputDelegate
        {
            public SaleButtonDelegate(MainSceneBase parent) : base(parent) { }

            /// <summary>
            /// Main-menu touch is switched off while the sale GUI button is pressed and switched
            /// back on at the end of its animation.
            /// </summary>
            public override bool OffEdgeFunc( params object[] param )
            {
                Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( false );
                return false;
            }

            public override bool AnimeEndFunc( params object[] param )
            {
                Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( true );

                // param[0] is the pressed button index; the sale button runs the sale checks and
                // any other index opens the sort popup.
                if( 1 <= param.Length )
                {
                    CharaSaleScene scene = (CharaSaleScene)ParentScene;
                    // The first failing check picks the popup: no materials, then a favourite
                    // among the materials; only when both pass is the confirmation shown.
                    int index = int.Parse( param[ 0 ].ToString() );
                    if( index == (int)clQGuiNavigatarSaleParty.emButton.BUTTON_SALE )
                    {
                        if (scene.Materials.Count == 0)
                        {
                            scene.BeginErrorPopup(ErrorPopupCode.NO_MATERIAL_CHARA);
                        }
                        else
                        {
                            if (!scene.CheckFavoriteMaterial())
                            {
                                scene.BeginErrorPopup(ErrorPopupCode.SET_FAVORITE_AFT);
                            }
                            else
                            {
                                scene.BeginSalePopup();
                            }
                        }
                    }
                    else
                    {
                        GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
                        scene.SortPopupOpen();
                    }
                }
                return false;
            }
        }


        //ソート用ダイアログのデリゲート
        private class SortButtonDelegate : InputDelegate
        {
            public SortButtonDelegate(MainSceneBase parent) : base(parent) { }

            public override bool AnimeEndFunc( params object[] param )
            {
                CharaSaleScene scene = (CharaSaleScene)ParentScene;
                // param[0] carries the sort type and param[1] the refine type, both parsed from
                // their text form.
                int sort = int.Parse( param[ 0 ].ToString() );
                int refine = int.Parse( param[ 1 ].ToString() );

                scene.DoSort( (clSortMonster.SortType)sort, (clRefineMonster.RefineType)refine );
                GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false);
                scene.SortPopupClose();
                return false;
            }
        }


        //売却用カスタムオペレーションメソッド用ファンクションクラス
        public class CustomOperation : OperationFuncs
        {
            /// <summary>
            /// The owning scene, cast back to CharaSaleScene in each handler.
            /// </summary>
            MainSceneBase _parent;
            public CustomOperation(MainSceneBase Parent) { _parent = Parent; }
            
            //タッチ反応(指内部無し）
            public override void TouchFunc(clQGuiButton button, params object[] param)
            {
                // Each handler receives button type, index and the SaleOperator in param[0..2];
                // index points into ViewChara for IconButton and into Materials for Remove.
                int type = int.Parse(param[0].ToString());
                int index = int.Parse(param[1].ToString());
                SaleOperator op = (SaleOperator)param[2];
                CharaSaleScene owner = (CharaSaleScene)_parent;

                Debug.Log("TouchFunc Type[" + type + "] index[" + index + "]");
                switch (type)
                {
                    case (int)SaleOperator.emCustomButtonType.IconButton: break; //アイコンの場合は何もなし
                    case (int)SaleOperator.emCustomButtonType.Remove:
                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
                        // Removing from the materials lane: the lane is cleared through the
                        // operator, the entry's check flag is cleared, and the card leaves
                        // Materials.
                        CardData _mat_data = owner.Materials[index];
                        op.RemoveMaterialChara( _mat_data );
                        // Materials shares CardData objects with Charas, so the owning entry, when
                        // loaded, is found by reference and its check flag cleared.
                        PossessionData _poss = owner.Charas.Find(obj => obj._info == _mat_data);
                        if (_poss != null)
                        {
                            _poss._use = false;
                        }
                        owner.Materials.Remove(_mat_data);
                        owner.UpdateButtonParam();
                        break; //削除レーンの場合はイベントとして処理

                }
            }

            //タッチ中(指内部あり）
            public override void HoldingFunc(clQGuiButton button, params object[] param)
            {
                int type = int.Parse(param[0].ToString());
                int index = int.Parse(param[1].ToString());
                SaleOperator op = (SaleOperator)param[2];
                CharaSaleScene scene = (CharaSaleScene)_parent;

                Debug.Log("HoldingFunc Type[" + type + "] index[" + index + "]");

                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);

                switch (type)
                {
                    // A long hold opens the detail scene for the character: the card is published
                    // through InfomationCard before the scene is pushed, and Resume refreshes the
                    // panels on return.
                    case (int)SaleOperator.emCustomButtonType.IconButton:
					{
                        //詳細画面に飛ぶ
						CardData select_info = scene.ViewChara[ index ]._info;
						Singleton<BelratorGlobal>.Instance.InfomationCard = select_info;

						// 遷移
						CharaDetailScene detail = new CharaDetailScene( scene.Parent, true, true );
						detail.SetShowAbilityPanel( false, 0 );
						scene.Parent.PushScene( detail ); break;
					}

                    // The same detail scene, here for a card in the materials lane.
                    case (int)SaleOperator.emCustomButtonType.Remove:
					{
                        //詳細画面に飛ぶ
						CardData select_info = scene.Materials[index];
						Singleton<BelratorGlobal>.Instance.InfomationCard = select_info;

						// 遷移
						CharaDetailScene detail = new CharaDetailScene( scene.Parent, true, true);
						detail.SetShowAbilityPanel( false, 0 );
						scene.Parent.PushScene( detail ); break;
					}
                }
            }

            //タッチ反応 (自動削除)
            public override void ReleaseFunc(clQGuiButton button, params object[] param)
            {
                // Release on an icon toggles it in the selection; release on the materials lane
                // does nothing because TouchFunc already removed the entry.
                int type = int.Parse(param[0].ToString());
                int index = int.Parse(param[1].ToString());
                SaleOperator op = (SaleOperator)param[2];
                CharaSaleScene owner = (CharaSaleScene)_parent;

                Debug.Log("ReleaseFunc Type[" + type + "] index[" + index + "]");
                // The dragged icon is removed first in every case.
                owner.Gui.CharaIconRemove();
                switch (type)
                {
                    //キャラクターを素材として登録、もしくは外す
                    case (int)SaleOperator.emCustomButtonType.IconButton:

                        // Checks run in order: a selected entry is deselected; otherwise a party
                        // member or a favourite gets an error popup, and only then is the operator
                        // asked whether the card can be added.
                        CardData data = owner.ViewChara[index]._info;

                        //既に素材にある場合は、削除する
                        if (owner.ViewChara[index]._use == true)
                        {
                            GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
                            //動的モジュールにレーンを消しますと伝える
                            op.RemoveMaterialChara( data );

                            owner.ViewChara[ index ]._use = false;
                            owner.Materials.Remove(data);
                            owner.UpdateButtonParam();
                        }
                        else
                        {
                            //編成中の場合
                            if (owner.ViewChara[ index ]._inParty)
                            {
                                owner.BeginErrorPopup(ErrorPopupCode.IN_USE_PARTY);
                            }
                            else 
                            {
                                if (data.Favorite == 1)
                                {
                                    owner.BeginErrorPopup(ErrorPopupCode.SET_FAVORITE);
                                }
                                else
                                {
                                    //動的モジュールに追加可能かどうか判定してもらう
                                    if (op.SetMaterialChara(data))
                                    {
                                        //追加
                                        GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CHECK, false);
                                        // The card joins Materials by reference, the same object
                                        // the entry holds, so later reference searches find it.
                                        owner.Materials.Add(data);
                                        owner.ViewChara[ index ]._use = true;
                                        owner.UpdateButtonParam();
                                    }
                                }
                            }
                        }
                        break;

                    //素材部分からすでにデータ消去されているのでなにもしない
                    case (int)SaleOperator.emCustomButtonType.Remove: break;

                }
            }

            //離した
            public override void LiberationFunc(clQGuiButton button, params object[] param)
            {
                int type = int.Parse(param[0].ToString());
                int index = int.Parse(param[1].ToString());
                SaleOperator op = (SaleOperator)param[2];

                Debug.Log("LiberationFunc Type[" + type + "] index[" + index + "]");

                CharaSaleScene owner = (CharaSaleScene)_parent;
                // Letting go only removes the dragged icon; neither button type changes the
                // selection here.
                owner.Gui.CharaIconRemove();
                switch (type)
                {
                    //離した場合はドロップできるかどうかを選択しなくてはならない
                    case (int)SaleOperator.emCustomButtonType.IconButton: break;

                    //離して削除ラインに来ても動的モジュールはなにもしない
                    case (int)SaleOperator.emCustomButtonType.Remove: break;
                }
            }
        }
        #endregion

    }
}
