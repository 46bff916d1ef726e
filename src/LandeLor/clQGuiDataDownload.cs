/*
 * Shows a download progress window in which a title root layout hosts a clQGuiDataDownloadPop, and
 * every progress and text call is forwarded to that pop. Passing a nonzero type also adds a cancel
 * button, which IsPushCancel polls.
 */
namespace LandeLor
{
    internal class clQGuiDataDownload : clQGuiBase
    {
        private int m_type;
        private clQGuiDataDownloadPop m_pop;
        private clQGuiButton m_Cancel;

        /// <summary>
        /// Bundles and children are registered here in the constructor rather than in an Awake
        /// override, and the pop is attached under the name "typ_0".
        /// </summary>
        public clQGuiDataDownload(int type = 0)
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_root_tit_typ0_layout";
                bundle.anim_list.Add("title_root_tit_typ0_anim");
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);

                m_pop = new clQGuiDataDownloadPop();
                AddChild("typ_0", m_pop);
            }
            // With the default type 0, no cancel button is created and m_type stays 0.
            if (type != 0)
            {
                m_type = type;
                m_Cancel = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
                {
                    var bundle = new AssetBundleFileInfo();

                    bundle.bundle = "Layout_title";
                    bundle.layout = "title_sw_tit_btn_c2_anim_layout";
                    bundle.anim_list.Add("title_sw_tit_btn_c2_anim_anim");
                    bundle.pack_list.Add("title_pack");
                    m_Cancel.AddBundleFileInfo(bundle);
                    
                    AddChild("btn", m_Cancel);
                }
            }
        }

        public void SetProgressBar(float percent, int frame = 0)
        {
            m_pop.SetProgressBar(percent, frame);
        }

        public void SetProgressText(string text)
        {
            m_pop.SetProgressText(text);
        }
        /// <summary>
        /// Returns false whenever the window was built with type 0, because m_Cancel is then null;
        /// otherwise it returns the button's GetOffEdge result.
        /// </summary>
        public bool IsPushCancel(){
            if (m_Cancel != null){
                return m_Cancel.GetOffEdge();
            }
            return false;
        }

        public void SetText00(string str)
        {
            m_pop.SetText00(str);
        }

        public void SetText01(string str)
        {
            m_pop.SetText01(str);
        }
    }
}
