/*
 * Builds the title screen from a root layout, three small buttons named btn_00 to btn_02, and a
 * tap area whose press IsPushStart reports. Initialize gives the buttons the info, support and
 * option/download images in index order, and the IsPush methods map indexes 0, 1 and 2 to those
 * roles. Version and id strings go to two text views found during Initialize.
 */
using LandeLor.Game;

namespace LandeLor
{
    internal class clQGuiTitle : clQGuiBase
    {
        /// <summary>
        /// This is the length of m_Info, and SetInfoTexture and SetBtnEnable check indexes against
        /// it.
        /// </summary>
        private const int BUTTON_NUM = 3;

        /// <summary>
        /// Button indexes for SetBtnEnable, in the order Initialize gives them.
        /// </summary>
        public static class BTN_ID
        {
            public const int OPTION = 2;
        }

        private clQGuiTitleButton[] m_Info;
        private clQGuiButton m_TitleTap;
        private LanbeTix.Gfx.TextView m_Id;
        private LanbeTix.Gfx.TextView m_Version;

        public clQGuiTitle(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
            : base(layer)
        {

        }

        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_root_title_layout";
                bundle.anim_list.Add("title_root_title_anim");
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);
            }
            m_Info = new clQGuiTitleButton[BUTTON_NUM];

            for (int i = 0; i < BUTTON_NUM; i++)
            {
                m_Info[i] = new clQGuiTitleButton();
                // D2 padding names the children btn_00, btn_01 and btn_02.
                AddChild("btn_" + i.ToString("D2"), m_Info[i]);
            }

            m_TitleTap = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_btn_tap_anim_layout";
                bundle.anim_list.Add("title_sw_btn_tap_anim_anim");
                bundle.pack_list.Add("title_pack");
                m_TitleTap.AddBundleFileInfo(bundle);

                AddChild("tap", m_TitleTap);
            }

        }

        protected override void Initialize()
        {
            m_Id = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("id");
            m_Version = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("ver");
            SetOutScreenUpdate(true);
            // 表示領域からはみ出した場合でも、表示する
            SetIsOverSizeDraw(true);
            
            // Index and type are equal here, so button 0 shows tit_btn_info, button 1
            // tit_btn_support and button 2 tit_btn_dl.
            SetInfoTexture(0, 0);
            SetInfoTexture(1, 1);
            SetInfoTexture(2, 2);
        }

        public void SetInfoTexture(int index, int type)
        {
            // Out-of-range indexes are ignored without any error, and SetBtnEnable uses the same
            // check.
            if (index < 0 || index >= BUTTON_NUM)
            {
                return;
            }
            m_Info[index].SetType(type);
        }
	    public void SetBtnEnable(int index,bool flag)
	    {
            if (index < 0 || index >= BUTTON_NUM)
            {
                return;
            }
	        m_Info[index].SetEnable(flag);
	    }

	    /// <summary>
	    /// Needs Initialize to have run, since both views are found there.
	    /// </summary>
	    public void SetVersionAndID(string version,string id)
	    {
	        m_Version.Text = version;
	        m_Id.Text = id;
	    }

	    /// <summary>
	    /// Index 0 is read whatever type it was given; changing images with SetInfoTexture does not
	    /// change which query reads which index.
	    /// </summary>
	    public bool IsPushInfo()
        {
	        return  m_Info[0].GetOffEdge();
        }
        public bool IsPushSupport()
        {
            return m_Info[1].GetOffEdge();
        }
        public bool IsPushOptionDownLoad()
        {
	        return m_Info[2].GetOffEdge();
        }
        public bool IsPushStart()
        {
            return m_TitleTap.GetOffEdge();
        }

    }

    internal class clQGuiTitleButton : clQGuiButton
    {
        public clQGuiTitleButton()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }
        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_sw_btn_anim_layout";
                bundle.anim_list.Add("title_sw_btn_anim_anim");
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);
            }
        }

		/// <summary>
		/// Disabling sets nouse and hides the button image, while enabling clears nouse and shows
		/// the image again. The image is looked up on every call.
		/// </summary>
		public void SetEnable( bool isEnable )
		{
			nouse = ! isEnable;
            LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("btn_info_btn");
            imageView.Show = isEnable;
		}
		/// <summary>
		/// タイプに応じて画像を変更
		/// </summary>
		/// <param name="type">0:インフォメーション 1:サポート 2:オプション/DL</param>
		public void SetType( int type )
		{
			// Any type other than 0, 1 or 2 leaves l_uvData null and passes that to SetTexture.
			LanbeTix.Gfx.TexUVList l_uvList = uvMan.GetTexUVList("title_pack");
			LanbeTix.Gfx.TexUVData l_uvData = null;
			switch(type){
			case 0:
				l_uvData = uvMan.GetUVData("tit_btn_info");
				break;
			case 1:
				l_uvData = uvMan.GetUVData("tit_btn_support");
				break;
			case 2:
				l_uvData = uvMan.GetUVData("tit_btn_dl");
				break;
			}
            LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("btn_info_btn");
            imageView.SetTexture(l_uvList, l_uvData);
		}
    }
}
