/*
 * Fills one forum entry row from the 03_r layout. Awake registers that layout and attaches the
 * base class's two buttons as children btn and btn_c. ChangeParam then writes the poster name, the
 * message text and the posting time, and shows or hides the new marker.
 */
using LanbeTix;
using LanbeTix.Gfx;
using ExcelDataStructure;

namespace LandeLor
{
	public class clQGuiForumPanel_03_r : clQGuiForumPanel
    {
        public clQGuiForumPanel_03_r() : base()
        {

        }

        //****************************************
        // 初期化.
        //****************************************
        protected override void Awake()
        {
            // The layout entry is added after base.Awake, so it goes into bundle_file_info_list
            // after any entries the base class puts there.
            base.Awake();
            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_user_fri";
            item.layout = "user_fri_sw_base_03_r_layout";
            bundle_file_info_list.Add(item);

            AddChild("btn", m_button);
            AddChild("btn_c", m_button_c);

        }

        public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
        {
            SetText("swtex_name_01_lv_name", name);
            SetText("sw_base_03_r_usertex", usertxt);
            // ymdhm is handed to Utility.GetDayTimeStringFromUNIXTime as a UNIX time, and the
            // label receives that string.
            SetText("sw_base_03_r_ymdhm", Utility.GetDayTimeStringFromUNIXTime(ymdhm));
            ViewBase isNewView = layout.Root.FindViewById("new");
            // Only a view with id new that is an ImageView is toggled; if the view is missing or
            // of another type, the is test fails and the marker is left alone.
            if (isNewView is ImageView)
            {
                ImageView image = (ImageView)isNewView;
                image.IsRender = isNew;
            }
        }
    }
}
