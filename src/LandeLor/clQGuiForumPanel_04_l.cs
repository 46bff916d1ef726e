/*
 * Fills one forum entry row from the 04_l layout. Awake registers that layout and attaches the
 * base class's two buttons as btn and btn_c. ChangeParam writes the name, message and time, and
 * toggles the new marker.
 */
using LanbeTix;
using LanbeTix.Gfx;
using ExcelDataStructure;

namespace LandeLor
{
	public class clQGuiForumPanel_04_l : clQGuiForumPanel
    {
        public clQGuiForumPanel_04_l() : base()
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
            item.layout = "user_fri_sw_base_04_l_layout";
            bundle_file_info_list.Add(item);

            AddChild("btn", m_button);
            AddChild("btn_c", m_button_c);

        }

        public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
        {

            // This left-hand variant writes the name into swtex_name_00_lv_name, while the
            // right-hand variants write it into swtex_name_01_lv_name.
            SetText("swtex_name_00_lv_name", name);
            SetText("sw_base_04_l_usertex", usertxt);
            // ymdhm is treated as a UNIX time and converted to display text before it is set.
            SetText("sw_base_04_l_ymdhm", Utility.GetDayTimeStringFromUNIXTime(ymdhm));
            ViewBase isNewView = layout.Root.FindViewById("new");
            // If no ImageView has id new, the is test fails and isNew has no effect.
            if (isNewView is ImageView)
            {
                ImageView image = (ImageView)isNewView;
                image.IsRender = isNew;
            }

        }

    }
}
