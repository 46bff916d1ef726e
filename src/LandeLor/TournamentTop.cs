/*
 * Builds the tournament top screen: a rank badge with points, a decide button that shows a number,
 * an entry button and three reward panels. Awake registers the layouts and creates the children,
 * and Initialize caches views and gives each panel its default rank. The public setters check the
 * panel index and forward to a clqGuiTournamentTopPanel, which switches between a character icon
 * and an item gauge by reward type. IsPushDecide and IsPushChange expose the two buttons to the
 * caller.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiTournamentTop : clQGuiBase
    {
        /// <summary>
        /// Upper bound for rank colours and also for the numeric element accepted by
        /// SetCharaElement(int).
        /// </summary>
        private const int COLOR_MAX = 5;
        private const int REWARD_NUM = 3;   //ランキング報酬の数
        private const int RANK_NUM = 3;    //ランキング報酬表示の数
        private const int MP_DIGIT_NUM = 6;     //MP桁数

        /// <summary>
        /// The decide button; it also carries the "sw_mp_mp_num" text set by SetMagicPowerNum.
        /// </summary>
        private clQGuiButton m_Decide;
        /// <summary>
        /// The entry button; Initialize swaps its "btntxt" texture.
        /// </summary>
        private clQGuiButton m_Change;

        /// <summary>
        /// One panel per reward row; the index used by every public setter here is an index into
        /// this array.
        /// </summary>
        private clQGuiTournamentTopPanel[] m_Panel;

        private ImageView m_MakaiRankTextView;
        private ImageView m_MakaiRankImageView;
        private TextView m_MakaiRankPtsView;
        private TextView m_NextRankView;

        public clQGuiTournamentTop(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP3) : base(layer) { }

        protected override void Awake()
        {
            var info = new AssetBundleFileInfo();
            info.bundle = "Layout_tour";
            info.layout = "tour_root_tour_top_layout";
            info.anim_list.Add("tour_root_tour_top_anim");
            info.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            bundle_file_info_list.Add(info);

            var info2 = new AssetBundleFileInfo();
            // The result and common bundles are listed only for their texture packs; SetMakaiRank
            // and SetArenaMode read "result_pack" through uvMan.
            info2.bundle = "Layout_result";
            info2.pack_list.Add("result_pack");
            bundle_file_info_list.Add(info2);

            var info3 = new AssetBundleFileInfo();
            info3.bundle = "Layout_common";
            info3.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(info3);

            //---------------------------------------------
            m_Decide = new clQGuiButton();

            AssetBundleFileInfo bun_info = new AssetBundleFileInfo();
            bun_info.bundle = "Layout_common";
            bun_info.pack_list.Add("common_00_pack");
            m_Decide.AddBundleFileInfo(bun_info);

            AssetBundleFileInfo bun_info1 = new AssetBundleFileInfo();
            bun_info1.bundle = "Layout_tour";
            bun_info1.layout = "tour_sw_btn_a_anim_layout";
            bun_info1.anim_list.Add("tour_sw_btn_a_anim_anim");
            bun_info1.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            m_Decide.AddBundleFileInfo(bun_info1);

            m_Decide.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

            AddChild("btn", m_Decide);

            //---------------------------------------------
            m_Change = new clQGuiButton();

            AssetBundleFileInfo bun_info3 = new AssetBundleFileInfo();
            bun_info3.bundle = "Layout_tour";
            bun_info3.layout = "tour_sw_btn_nyusho_anim_layout";
            bun_info3.anim_list.Add("tour_sw_btn_nyusho_anim_anim");
            bun_info3.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            m_Change.AddBundleFileInfo(bun_info3);

            m_Change.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

            AddChild("btn_nyusho", m_Change);

            //---------------------------------------------

            m_Panel = new clQGuiTournamentTopPanel[RANK_NUM];

            for (int i = 0; i < RANK_NUM; i++)
            {
                m_Panel[i] = new clQGuiTournamentTopPanel();

                // Panels become children "rank_01" to "rank_03"; the index is shifted by one and
                // the "0" is a literal, so this naming only holds while RANK_NUM stays below 10.
                AddChild("rank_0" + (i + 1), m_Panel[i]);
            }
        }

        protected override void Initialize()
        {
            m_MakaiRankTextView = (ImageView)layout.Root.FindViewById("ranktxt");
            m_MakaiRankImageView = (ImageView)layout.Root.FindViewByExId("sw_makairank_00_rank");
            m_MakaiRankPtsView = (TextView)layout.Root.FindViewById("makaipts_num");
            m_NextRankView = (TextView)layout.Root.FindViewById("nextrank_num");

            for (int i = 0; i < RANK_NUM; i++)
            {
                // Panel i starts with reward rank i, so the rows show rank icons 00, 01 and 02
                // until a caller changes them.
                SetRewardRank(i, i);
            }

            // Replaces the "btntxt" image on the entry button with "tour_btntxt_00" from the
            // region-named tournament pack.
            m_Change.ChengeTexture("btntxt", TextReplace.Instance.AddRegionName("tournament_pack"), "tour_btntxt_00");

            //固定文字
            SetText("sw_tour_top_makaipts", "UI_tournament", "tour_top_makaipts");
            SetText("sw_tour_top_nextrank", "UI_tournament", "tour_top_next");
            SetText("sw_tour_top_houshu", "UI_tournament", "tour_top_nyusho");
        }

        public void SetMakaiRank(int rank, int rankcolor)
        {
            // The passed colour must be 0 to 4 even though ranks 1 to 22 overwrite it below; only
            // ranks outside that range use the caller's colour.
            if (rankcolor < 0 || rankcolor >= COLOR_MAX)
            {
                return;
            }

            TexUVList cUv = uvMan.GetTexUVList("result_pack");

            // Ranks map to colour bands: 1-8 → 0, 9-12 → 1, 13-16 → 2, 17-20 → 3, 21-22 → 4. For
            // example, rank 10 picks "res_tour_mkiranktxt_10" for the text and
            // "res_tour_makairank_01" for the badge.
            switch (rank)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    rankcolor = 0;
                    break;
                case 9:
                case 10:
                case 11:
                case 12:
                    rankcolor = 1;
                    break;
                case 13:
                case 14:
                case 15:
                case 16:
                    rankcolor = 2;
                    break;
                case 17:
                case 18:
                case 19:
                case 20:
                    rankcolor = 3;
                    break;
                case 21:
                case 22:
                    rankcolor = 4;
                    break;
            }

            m_MakaiRankTextView.SetTexture(cUv, cUv.GetUVData("res_tour_mkiranktxt_" + rank.ToString("D2")));
            m_MakaiRankImageView.SetTexture(cUv, cUv.GetUVData("res_tour_makairank_" + rankcolor.ToString("D2")));
        }

        public void SetRankPointNum(string numstr)
        {
            m_MakaiRankPtsView.Text = numstr;
        }

        public void SetNextRankPointNum(string numstr)
        {
            m_NextRankView.Text = numstr;
        }

        public void SetMagicPowerNum(int num)
        {
            // Written as plain decimal with no padding or grouping; MP_DIGIT_NUM is not applied
            // here.
            m_Decide.SetText("sw_mp_mp_num", num.ToString());
        }

        /// <summary>
        /// Only the index is checked here; the panel rejects ranks outside 0 to 2 on its own.
        /// </summary>
        public void SetRewardRank(int index, int rank)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetRewardRank(rank);
        }

        public void SetItemNum(int index, int num)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetItemNum(num);
        }

        public void SetItemTexture(int index, TexUVList uvlist, TexUVData uvdata)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetItemTexture(uvlist, uvdata);
        }

        /// <summary>
        /// アイテムIDから画像をセットします。アイテムの種類を上から渡す事で、どのアイテムか分かるように作成されています。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="itemType"></param>
        /// <param name="itemId"></param>
        public void SetItemById(int index, int itemType, int itemId)
        {
            // The reward type is set to 1 before the lookup, so the row's visibility changes even
            // if no texture is found.
            SetRewardType(index, 1);
            stTexUVInfo item = DlTextureManager.Instance.GetItemUVInfo(itemType, itemId);
            // The texture is applied only when both the list and the data were returned; otherwise
            // the previous item image stays.
            if (item.UVList != null && item.UVData != null)
            {
                SetItemTexture(index, item.UVList, item.UVData);
            }
        }

        public void SetCharaById(int index, int charaId)
        {
            // This setter forwards the index without the range check the other setters use.
            m_Panel[index].SetCharacter(charaId);
        }

        public void SetCharaElement(int index, BelratorGlobal.emElement element)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetCharaElement(element);
        }

        public void SetCharaElement(int index, int element)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            // Only 1 to 4 are accepted; 0 and anything from COLOR_MAX upward are ignored. The
            // value passes through byte before becoming the enum.
            if (element <= 0 || element >= COLOR_MAX)
            {
                return;
            }

            BelratorGlobal.emElement element1 = (BelratorGlobal.emElement)(byte)element;
            SetCharaElement(index, element1);
        }

        public void SetCharaTexture(int index, TexUVList uvlist, TexUVData uvdata)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetCharaTexture(uvlist, uvdata);
        }

        public void SetCharaFrameType(int index, int type)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetCharaFrameType(type);
        }

        public void SetRewardType(int index, int type)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetRewardType(type);
        }

        public void SetCoinNum(int index, string numtext)
        {
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            m_Panel[index].SetCoinNum(numtext);
        }

        public bool IsPushDecide()
        {
            // Reports the decide button's off-edge state; no state is kept on this screen.
            return m_Decide.GetOffEdge();
        }

        public bool IsPushChange()
        {
            return m_Change.GetOffEdge();
        }

        /// <summary>
        /// トーナメントのモードによって、モード名とネームプレートのテクスチャを変更する
        /// </summary>
        public void SetArenaMode(int mode)
        {
            string iconStr, nameStr;
            // Mode 1 selects the arena textures, and every other value falls back to the
            // tournament ones.
            switch (mode)
            {
                case 1:
                    iconStr = "res_tour_makairank_name2";       //闘技場
                    nameStr = "tour_koutxt_02";
                    break;
                default:    //イレギュラーは0で設定しておく
                    iconStr = "res_tour_makairank_name";        //トーナメント
                    nameStr = "tour_koutxt_00";
                    break;
            }

            var iconView = (ImageView)layout.Root.FindViewByExId("sw_makairank_00_name");
            // The icon comes from "result_pack", while the name plate below reads
            // "tournament_pack" without the region name that the other lookups here add.
            iconView.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData(iconStr));

            var nameView = (ImageView)layout.Root.FindViewByExId("tourtop_popbase_txt_00");
            nameView.SetTexture(uvMan.GetTexUVList("tournament_pack"), uvMan.GetUVData(nameStr));
        }

    }

    /// <summary>
    /// One reward row with a rank icon, a coin count, an item gauge and a character icon.
    /// SetRewardType chooses which of the two children is enabled.
    /// </summary>
    class clQGuiTournamentTopPanel : clQGuiBase
    {
        private const int RANK_NUM = 3;    //ランキング報酬表示の数

        private clQGuiCharacter m_Chara;
        private clQGuiItem m_Item;

        private ImageView m_RankIcon;
        private TextView m_CoinNum;

        public clQGuiTournamentTopPanel() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        protected override void Awake()
        {
            AssetBundleFileInfo info = new AssetBundleFileInfo();
            info.bundle = "Layout_tour";
            info.layout = "tour_sw_rankbar_a_layout";
            info.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            bundle_file_info_list.Add(info);

            var infoc = new AssetBundleFileInfo();
            infoc.bundle = "Layout_common";
            infoc.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(infoc);

            //アイテムゲージクラス
            m_Item = new clQGuiItem();
            AddChild("item", m_Item);

            //キャラクラス
            m_Chara = new clQGuiCharacter();
            AddChild("ch", m_Chara);
        }

        protected override void Initialize()
        {
            // Called after Awake's layouts are loaded; the character child is set to show neither
            // checkbox nor favourite mark.
            m_RankIcon = (ImageView)layout.Root.FindViewById("rank");
            m_CoinNum = (TextView)layout.Root.FindViewById("coin_num");

            m_Chara.SetDispCheckbox(false);
            m_Chara.SetDispFavorite(false);
        }

        public void SetRewardRank(int rank)
        {
            // Ranks 0 to 2 map to "tour_rank_00" to "tour_rank_02"; other values leave the icon
            // unchanged.
            if (rank < 0 || rank >= RANK_NUM)
            {
                return;
            }

            m_RankIcon.SetTexture(uvMan.GetTexUVList(TextReplace.Instance.AddRegionName("tournament_pack")), uvMan.GetUVData("tour_rank_" + rank.ToString("D2")));
        }

        public void SetItemNum(int num)
        {
            m_Item.SetItemNum(num);
        }

        public void SetItemTexture(TexUVList uvlist, TexUVData uvdata)
        {
            m_Item.SetItemTexture(uvlist, uvdata);
        }

        public void SetCharacter(int charaId)
        {
            m_Chara.SetCharacter(charaId);
        }

        public void SetCharaElement(BelratorGlobal.emElement element)
        {
            m_Chara.SetCharaElement(element);
        }

        public void SetCharaTexture(TexUVList uvlist, TexUVData uvdata)
        {
            m_Chara.SetCharaTexture(uvlist, uvdata);
        }

        public void SetCharaFrameType(int type)
        {
            m_Chara.SetCharaRarity(type);
        }

        public void SetRewardType(int type)
        {
            // A value matching none of the three cases leaves both children as they were. Both
            // Null and Coin also clear the character's icon data.
            switch ((PackGlobal.emArenaRewardType)type)
            {
                case PackGlobal.emArenaRewardType.Null:
                    m_Chara.SetEnable(false);
                    m_Chara.HideIconData();
                    m_Item.SetEnable(false);
                    break;
                case PackGlobal.emArenaRewardType.Character:
                    m_Chara.SetEnable(true);
                    m_Item.SetEnable(false);
                    break;
                case PackGlobal.emArenaRewardType.Coin:
                    m_Chara.SetEnable(false);
                    m_Chara.HideIconData();
                    m_Item.SetEnable(true);
                    break;
            }
        }

        public void SetCoinNum(string numtext)
        {
            m_CoinNum.Text = numtext;
        }
    }
} //namespace LandeLor
