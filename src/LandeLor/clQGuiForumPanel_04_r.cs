/*
 * Fills one forum entry row from the 04_r layout. Awake registers that layout and attaches the
 * base class's two buttons, and ChangeParam writes the name, message and time and toggles the new
 * marker. The code matches the 03_r panel except for its layout and text ids.
 */
using LanbeTix;
using LanbeTix.Gfx;
using ExcelDataStructure;

namespace LandeLor
{
	public class clQGuiForumPanel_04_r : clQGuiForumPanel
    {
        public clQGuiForumPanel_04_r() : base()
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
            item.layout = "user_fri_sw_base_04_r_layout";
            bundle_file_info_list.Add(item);

            AddChild("btn", m_button);
            AddChild("btn_c", m_button_c);

        }

        public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
        {
            // Right-hand panels share the name label id swtex_name_01_lv_name.
            SetText("swtex_name_01_lv_name", name);
            SetText("sw_base_04_r_usertex", usertxt);
            SetText("sw_base_04_r_ymdhm", Utility.GetDayTimeStringFromUNIXTime(ymdhm));
            // The new marker is toggled only when a view with that id is an ImageView; otherwise
            // the call leaves it unchanged.
            ViewBase isNewView = layout.Root.FindViewById("new");
            if (isNewView is ImageView)
            {
                ImageView image = (ImageView)isNewView;
                image.IsRender = isNew;
            }
        }
    }
}
