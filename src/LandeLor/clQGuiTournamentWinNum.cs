/*
 * Shows the entry popup with three rows, each holding a rank icon and a count, plus one button.
 * Awake registers the layouts and the button, and Initialize finds each row's views under
 * "rank_01" to "rank_03". The setters write into the cached views by row index, so they need
 * Initialize to have run first. IsPushButton exposes the button to the caller.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiTournamentWinNum : clQGuiBase
    {
        /// <summary>
        /// Row count; SetRewardRank checks the index against this and the rank against RANK_NUM.
        /// </summary>
        private const int WINNUM_NUM = 3;    //勝敗表示の数
        private const int RANK_NUM = 3;    //勝敗の数
        private clQGuiButton m_Button;

        struct WinNumView
        {
            public ImageView RankIcon;
            public TextView WinNum;
        }

        /// <summary>
        /// Created in Initialize, so SetWinNum and SetRewardRank need Initialize to have run before
        /// they are called.
        /// </summary>
        private WinNumView[] m_WinNums;

        public clQGuiTournamentWinNum(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4) : base(layer) { }

        protected override void Awake()
        {
            var info = new AssetBundleFileInfo();
            info.bundle = "Layout_tour";
            info.layout = "tour_root_tour_nyusho_layout";
            info.anim_list.Add("tour_root_tour_nyusho_anim");
            info.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            bundle_file_info_list.Add(info);

            var info2 = new AssetBundleFileInfo();
            info2.bundle = "Layout_result";
            info2.pack_list.Add("result_pack");
            bundle_file_info_list.Add(info2);

            var info3 = new AssetBundleFileInfo();
            info3.bundle = "Layout_common";
            info3.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(info3);

            //---------------------------------------
            m_Button = new clQGuiButton();

            AssetBundleFileInfo bun_info = new AssetBundleFileInfo();
            bun_info.bundle = "Layout_tour";
            bun_info.layout = "tour_sw_btn_pop_anim_layout";
            bun_info.anim_list.Add("tour_sw_btn_pop_anim_anim");
            bun_info.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            m_Button.AddBundleFileInfo(bun_info);

            AssetBundleFileInfo bun_info2 = new AssetBundleFileInfo();
            bun_info2.bundle = "Layout_common";
            bun_info2.pack_list.Add("common_00_pack");
            m_Button.AddBundleFileInfo(bun_info2);

            m_Button.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

            AddChild("btn", m_Button);
        }

        protected override void Initialize()
        {
            m_WinNums = new WinNumView[RANK_NUM];

            for (int i = 0; i < RANK_NUM; i++)
            {
                // Row containers are looked up by one-based, two-digit ids, so i = 0 finds
                // "rank_01". Each row's own "rank" and "rank_num" views are looked up inside its
                // container.
                var rank = (AbsoluteLayout)layout.Root.FindViewById("rank_" + (i + 1).ToString("D2"));

                // The fields are assigned through the array element itself, so the stored struct
                // is changed; copying the element to a local first would leave the array
                // untouched.
                m_WinNums[i].RankIcon = (ImageView)rank.FindViewById("rank");
                m_WinNums[i].WinNum = (TextView)rank.FindViewById("rank_num");

                // Row i starts with rank icon i, so the rows show "tour_rank_00" to
                // "tour_rank_02".
                SetRewardRank(i, i);
            }

            //固定文字
            SetText("sw_tour_nyusho_jouikai", "UI_tournament", "tour_top_jouikai");

            m_Button.SetText("sw_btn_pop_btntxt", "UI_tournament", "tour_btn01");
        }

        public void SetRewardRank(int index, int rank)
        {
            if (index < 0 || index >= WINNUM_NUM)
            {
                return;
            }
            if (rank < 0 || rank >= RANK_NUM)
            {
                return;
            }

            m_WinNums[index].RankIcon.SetTexture(uvMan.GetTexUVList(TextReplace.Instance.AddRegionName("tournament_pack")),
                                            uvMan.GetUVData("tour_rank_" + rank.ToString("D2")));
        }

        public void SetWinNum(int index, string numtext)
        {
            // Bounded by RANK_NUM, which equals WINNUM_NUM, so the check covers the same three
            // rows.
            if (index < 0 || index >= RANK_NUM)
            {
                return;
            }

            // The text is written as given, with no formatting.
            m_WinNums[index].WinNum.Text = numtext;
        }

        public bool IsPushButton()
        {
            return m_Button.GetOffEdge();
        }
    }
} //namespace LandeLor
