/*
 * A friend list row with one button and a character portrait. Awake adds the sw_list_00 layout
 * after the base packs, creates the button as m_button[0] and attaches the character view with
 * loading turned off. ChangePalamater fills the self-introduction, level and name,
 * ChangeIconDirFollow and ChangeIconDirFollower pick the follow-state icon, and ChangeLeaderInfo
 * shows a monster from the Excel monster data.
 */
using LanbeTix;
using LanbeTix.Gfx;
using ExcelDataStructure;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiListPanel_Single : clQGuiFriendListPanel
    {
        private clQGuiCharacter m_chara;

        public clQGuiListPanel_Single()
            : base()
        {

        }

        //****************************************
        // 初期化.
        //****************************************
        protected override void Awake()
        {
            base.Awake();
            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_user_fri";
            item.layout = "user_fri_sw_list_00_layout";
            bundle_file_info_list.Add(item);

            // This single button is index 0 in m_button, the index the base DoUpdate reports to
            // the delegate.
            m_button.Add(new clQGuiFriendPanelButton_c());

            AddChild("btn_00", m_button[0]);

            m_chara = new clQGuiCharacter();
            AddChild("ch", m_chara);
            m_chara.NoUseLoading();
        }

        public override void ChangePalamater(string time, string receive, string userinfo, string lv, string name)
        {
            // The time and receive arguments are not used by this row.
            m_button[0].ChangeTextImage("uf_btn_c00_5");
            m_chara.SetDispLoading(false);

            // The user's text is shown as written, braces included.
            SetText("sw_list_00_jikotext", userinfo);
            SetText("sw_list_00_lv", string.Format(lv, new object[] {}));
            
            TextView nameView = (TextView)layout.FindViewByExId("sw_list_00_name");

            // The label width is shared among the name's characters to choose the last SetText
            // argument. For example, width 200 and a 10-character name give 20; with TextSize 24,
            // 20 is below 24, so true is passed.
            float charWidth = nameView.Width / name.Length;

            if (charWidth < nameView.TextSize)
            {
                SetText("sw_list_00_name", name, false, true);
            }
            else
            {
                SetText("sw_list_00_name", name, false, false);
            }

        }

        //右フォロー
        public void ChangeIconDirFollow(long isMutual)
        {
            ImageView aView = (ImageView)layout.Root.FindViewByExId("sw_list_00_sougo");
            if (aView is ImageView)
            {
                // isMutual 0 uses common_icon_follow_2 from common_00_pack; any other value uses
                // common_icon_follow_1 from user_fri_pack.
                if (isMutual == 0)
                {
                    aView.SetTexture(uvMan.GetTexUVList("common_00_pack"), uvMan.GetUVData("common_icon_follow_2"));
                }
                else
                {
                    aView.SetTexture(uvMan.GetTexUVList("user_fri_pack"), uvMan.GetUVData("common_icon_follow_1"));
                }
            }
        }

        public void ChangeIconDirFollower(long isMutual)
        {
            ImageView aView = (ImageView)layout.Root.FindViewByExId("sw_list_00_sougo");
            if (aView is ImageView)
            {
                // Same choice as the follow case, except that a zero isMutual uses
                // common_icon_follow_3.
                if (isMutual == 0)
                {
                    aView.SetTexture(uvMan.GetTexUVList("common_00_pack"), uvMan.GetUVData("common_icon_follow_3"));
                }
                else
                {
                    aView.SetTexture(uvMan.GetTexUVList("user_fri_pack"), uvMan.GetUVData("common_icon_follow_1"));
                }
            }
        }

        public void ChangeLeaderInfo(int monstId)
        {
            // The monster's record supplies the rarity, and the checkbox and favorite marks are
            // hidden on this portrait.
            stMonsterList charaInfo = BelratorGlobal.Instance.GetExcelMonsterData(monstId);

            m_chara.SetCharacter(monstId);
            m_chara.SetRarity(charaInfo.m_rarity);
            m_chara.SetDispCheckbox(false);
            m_chara.SetDispFavorite(false);
        }

        public override float GetHeight()
        {
            // The result is the layout root height, the same as the base version.
            return layout.Root.Height;
        }
    }
}
