/*
 * Builds one row of a past-event ranking list from an event-bundle layout. The row holds a clear
 * count, a date, a title with its shadow, a banner image, a rank drawn from digit sprites and one
 * of three medal overlays. Awake only registers bundle data and the child overlays. Initialize
 * looks up the text and image views, so the setters that use those fields work only after it has
 * run. SetRank instead looks up its digit views on every call and picks sprites from "event_pack"
 * by name.
 */
namespace LandeLor
{
    public class clQGuiEventPastRankItem : clQGuiBase
    {
        /// <summary>
        /// The three medal overlays all sit under "sw_rankdeco". SetRankDecoration turns on at most
        /// one of them.
        /// </summary>
        private clQGuiRankDecoration m_RankGold;
        private clQGuiRankDecoration m_RankSilver;
        private clQGuiRankDecoration m_RankBronze;

        /// <summary>
        /// These view fields stay null until Initialize finds them by id in the loaded layout.
        /// </summary>
        private LanbeTix.Gfx.TextView m_ClearNum;
        private LanbeTix.Gfx.TextView m_Date;
        private LanbeTix.Gfx.TextView m_Title;
        private LanbeTix.Gfx.TextView m_TitleShadow;

        private LanbeTix.Gfx.ImageView m_Banner;

        public clQGuiEventPastRankItem()
        : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            m_RankGold = new clQGuiRankDecoration();
            m_RankSilver = new clQGuiRankDecoration();
            m_RankBronze = new clQGuiRankDecoration();

            {
                LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
                info.bundle = "Layout_event";
                info.layout = "event_sw_evkakorank_lo_layout";
                info.pack_list.Add("event_pack");
                AddBundleFileInfo(info);
            }

            {
                // This entry sets only a pack and no layout. The row layout itself comes from the
                // entry above.
                LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
                info.bundle = "Layout_common";
                info.pack_list.Add("common_00_pack");
                AddBundleFileInfo(info);
            }

            {
                // Each overlay gets its own layout file. The three entries differ only in the
                // layout name.
                LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
                info.bundle = "Layout_event";
                info.layout = "event_sw_rankdeco_1_layout";
                info.pack_list.Add("event_pack");
                m_RankGold.AddBundleFileInfo(info);
            }

            {
                LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
                info.bundle = "Layout_event";
                info.layout = "event_sw_rankdeco_2_layout";
                info.pack_list.Add("event_pack");
                m_RankSilver.AddBundleFileInfo(info);
            }

            {
                LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
                info.bundle = "Layout_event";
                info.layout = "event_sw_rankdeco_3_layout";
                info.pack_list.Add("event_pack");
                m_RankBronze.AddBundleFileInfo(info);
            }

            // All three overlays go under the same name, and SetRankDecoration decides which one
            // is seen.
            AddChild("sw_rankdeco", m_RankGold);
            AddChild("sw_rankdeco", m_RankSilver);
            AddChild("sw_rankdeco", m_RankBronze);
        }
        protected override void Initialize()
        {
            SetText("sw_evkakorank_lo_clear", "UI_event", "ev_ran_clear", true);

            m_ClearNum = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("clear_num");
            m_Date = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("ydm_num");
            m_Title = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("text_01");
            m_TitleShadow = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("text_01_shadow");
            m_Banner = (LanbeTix.Gfx.ImageView)layout.Root.FindViewById("banner");
        }

        public void SetClearNum(string num)
        {
            m_ClearNum.Text = num;
        }

        public void SetRank(int ranknum)
        {
            // Draws ranknum with nine digit views, ones digit first. rankarray[0..2] hold digits
            // one to three, [3..5] digits four to six and [6..8] digits seven to nine. num_03 and
            // num_07 lie between those groups by id; they get the "ev_ranknum_10" sprite and
            // appear only once the number has four or seven digits. Digit sprites are named
            // "ev_ranknum_0" plus the digit, so 7 picks "ev_ranknum_07".
            LanbeTix.Gfx.TexUVList uvl = uvMan.GetTexUVList("event_pack");
            string uvd = "ev_ranknum_0";
            string uvd_ue = "ev_ranknum_10";
            string uvd_buttom = "ev_ranknum_11";
            LanbeTix.Gfx.ImageView[] rankarray = new LanbeTix.Gfx.ImageView[9];
            rankarray[0] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_00");
            rankarray[1] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_01");
            rankarray[2] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_02");
            rankarray[3] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_04");
            rankarray[4] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_05");
            rankarray[5] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_06");
            rankarray[6] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_08");
            rankarray[7] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_09");
            rankarray[8] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_10");
            LanbeTix.Gfx.ImageView rankarray_3 = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_03");
            LanbeTix.Gfx.ImageView rankarray_7 = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_07");

            // Values of 1,000,000,000 or more are clamped to 999,999,999 so that they fit the nine
            // digit views.
            double getMaxNum = System.Math.Pow(10, 9);
            if (getMaxNum <= ranknum)
            {
                if (ranknum < 0)
                {
                    ranknum = 0;
                }
                else
                {
                    ranknum = (int)(getMaxNum - 1);
                }
            }

            // Every digit view is hidden first, so digits left over from a longer earlier rank do
            // not remain visible.
            for (int i = 0; i < 9; ++i)
            {
                if (rankarray[i] != null)
                {
                    rankarray[i].IsRender = false;
                }

            }

            // A negative rank shows the first three views with the "ev_ranknum_11" sprite and no
            // group marks, in place of digits.
            if (ranknum < 0)
            {
                rankarray_3.IsRender = false;
                rankarray_7.IsRender = false;
                for (int i = 0; i < 9; ++i)
                {
                    rankarray[i].IsRender = i < 3;
                    rankarray[i].SetTexture(uvl, uvMan.GetUVData(uvd_buttom));
                }
                return;
            }

            // digit ends as the position of the highest nonzero digit plus one, and never less
            // than one. For 1234567 the ones-first digits are 7,6,5,4,3,2,1,0,0 and digit is 7, so
            // both marks show. For 0 only num_00 shows, with "ev_ranknum_00".
            int[] rankcount = new int[9];
            int digit = 1;
            for (int i = 0; i < 9; ++i)
            {
                int place = (int)System.Math.Pow(10, i);
                int suuji = (ranknum / place) % 10;
                if (suuji != 0)
                {
                    digit = i + 1;
                }
                rankcount[i] = suuji;
            }

            // start is a fixed zero offset into rankarray.
            int start = 0;
            rankarray_3.IsRender = digit >= 4;
            rankarray_3.SetTexture(uvl, uvMan.GetUVData(uvd_ue));
            rankarray_7.IsRender = digit >= 7;
            rankarray_7.SetTexture(uvl, uvMan.GetUVData(uvd_ue));

            for (int i = 0; i < digit; ++i)
            {
                rankarray[i + start].IsRender = true;
                rankarray[i + start].SetTexture(uvl, uvMan.GetUVData(uvd + rankcount[i].ToString()));
            }
        }

        /// <summary>
        /// 1 enables gold, 2 silver and 3 bronze. Any other value, such as 0, disables all three.
        /// </summary>
        public void SetRankDecoration(int type)
        {
            m_RankGold.SetEnable(type == 1);
            m_RankSilver.SetEnable(type == 2);
            m_RankBronze.SetEnable(type == 3);
        }

        public void SetDate(string datestr)
        {
            m_Date.Text = datestr;
        }

        public void SetBanner(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
        {

            m_Banner.SetTexture(list, data);
        }

        /// <summary>
        /// type is a bit mask: bit 0 shows the title and bit 1 its shadow, so 3 shows both and 0
        /// neither. Both views receive the name whatever the mask is.
        /// </summary>
        public void SetEventName(string name, int type)
        {
            m_Title.Show = (type & 0x01) != 0;
            m_TitleShadow.Show = (type & 0x02) != 0;
            m_Title.Text = name;
            m_TitleShadow.Text = name;
        }
    }
}
