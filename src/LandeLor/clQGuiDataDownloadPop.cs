/*
 * Draws the inner panel of the download window. Awake registers its layout and attaches a gauge
 * bar child. Initialize fills two default captions from the "T_Title" message bank and finds the
 * numeric text view. The setters then change the bar, the number text or either caption, and they
 * need Initialize to have run because m_ProgressText is only assigned there.
 */
using LanbeTix;
using LandeLor.Game;

namespace LandeLor
{
    internal class clQGuiDataDownloadPop : clQGuiBase
    {
        private clQGuiBar m_ProgressBar;
        private LanbeTix.Gfx.TextView m_ProgressText;

        public clQGuiDataDownloadPop()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_tit_typ0_download_layout";
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);

                m_ProgressBar = new clQGuiBar();
                {
                    var child_bundle = new AssetBundleFileInfo();

                    child_bundle.bundle = "Layout_title";
                    child_bundle.layout = "title_sw_frm_datagauge_layout";
                    child_bundle.anim_list.Add("title_sw_frm_datagauge_anim");
                    child_bundle.pack_list.Add("title_pack");
                    m_ProgressBar.AddBundleFileInfo(child_bundle);
                    AddChild("bar", m_ProgressBar);
                }
            }
        }

        protected override void Initialize()
        {
            // The two captions start from the Data_Loading_00 and Data_Loading_01 messages, and
            // SetText00 and SetText01 later replace them with raw strings.
            SetText("sw_tit_typ0_download_txt_00", "T_Title", "Data_Loading_00", true);
            SetText("sw_tit_typ0_download_txt_01", "T_Title", "Data_Loading_01", true);
            m_ProgressText = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewById("txt_00_num");
        }

        /// <summary>
        /// Passes percent and frame straight to the bar's SetPercent; no range is checked here.
        /// </summary>
        public void SetProgressBar(float percent, int frame)
        {
            m_ProgressBar.SetPercent(percent, frame);
        }

        public void SetProgressText(string text)
        {
            m_ProgressText.Text = text;
        }

        public void SetText00(string str)
        {
            SetText("sw_tit_typ0_download_txt_00", str, true, false);
        }

        public void SetText01(string str)
        {
            SetText("sw_tit_typ0_download_txt_01", str, true, false);
        }
    }
}
