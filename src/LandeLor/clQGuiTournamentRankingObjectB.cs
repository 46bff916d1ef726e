/*
 * Type B player row for the tournament ranking. It supplies its layout and packs to the base class
 * and sets the view-name prefix that the base's text setters build on.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiTournamentRankingObjectB : clQGuiTournamentRankingObjectBase
    {
        private TextView m_PlayerNoteView;

        public clQGuiTournamentRankingObjectB() { }

        protected override void doAwake()
        {
            // Must be set here, because the base's SetPlayerInfo builds ids such as
            // "sw_tour_player_b_p_name" from it.
            m_BaseLayoutName = "sw_tour_player_b";    //レイアウトファイルrootの名前

            var info1 = new AssetBundleFileInfo();
            info1.bundle = "Layout_tour";
            info1.layout = "tour_sw_tour_player_b_layout";
            info1.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            bundle_file_info_list.Add(info1);

            var info2 = new AssetBundleFileInfo();
            info2.bundle = "Layout_result";
            info2.pack_list.Add("result_pack");
            bundle_file_info_list.Add(info2);

            var info3 = new AssetBundleFileInfo();
            info3.bundle = "Layout_common";
            info3.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(info3);
        }

        public override void DoInitialize()
        {
            m_PlayerNoteView = (TextView)layout.Root.FindViewById("p_txt");
        }

        public void SetPlayerNote(string text)
        {
            // With the prefix above, the text goes to "sw_tour_player_b_p_txt".
            SetText(m_BaseLayoutName + "_p_txt", text);
        }

        public void SetBaseType(int type)
        {
            // Size 0 gives the full-size background, for example "tour_rank_base01" for type 1.
            SetBaseType(type, 0);
        }

    }
} //namespace LandeLor
