/*
 * Defines the monster forum's message panels: a shared base that runs each panel's input, and a
 * left and a right variant that differ only in layout and text ids. Each panel has a main button
 * and a like button. When one is released, the panel locks its touch and reports PanelID and a
 * button index to its delegate, then reports again once that button is idle. PanelType chooses
 * both the layout the constructor loads and the text ids ChangeParam writes to.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
	/// <summary>
	/// パネルベースクラス
	/// </summary>
	public class clQGuiMonsterForumPanel : clQGuiBase {
		// ボタン
		protected clQGuiFriendPanelButton	m_button;
		/// <summary>
		/// Like button; its index in delegate calls is 1, while m_button uses 0.
		/// </summary>
		protected clQGuiFriendPanelButton_d	m_iineButton;


		private bool m_show_delbutton;

		//パネルのID
		public int PanelID{get;set;}
		//パネルのタイプ
		public int PanelType{get;set;}

		/// <summary>
		/// デリゲート
		/// </summary>
		private InputDelegate	m_delegate;
		/// <summary>
		/// ボタン（押されたボタンの格納に使う)
		/// </summary>
		private clQGuiButton m_TouchButton;
        /// <summary>
        /// タッチしたインデックス
        /// </summary>
        private int m_touchIndex;

		public clQGuiMonsterForumPanel() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
        /// <summary>
        /// 入力
        /// </summary>
        public override void In()
        {
            base.In();
            // Unless SetDelButton(true) was called before In, the main button is switched off each
            // time the panel comes in.
            if (!m_show_delbutton)
                m_button.Off();
        }

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch( m_phase ) {
			case emPhase.ANIM_IN:
				if( !layout.Root.CheckAnimation() ) {
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				// Both buttons are checked in the same frame. If both report an off edge, the like
				// button and its index 1 are what ANIM_TOUCH keeps, but the delegate still gets
				// OffEdgeFunc for both.
				if( m_button.GetOffEdge() ) {
					EnableTouchCheck( false, true );
					m_phase = emPhase.ANIM_TOUCH;
					m_TouchButton = m_button;
                    m_touchIndex = 0;
                    // PanelID lets one delegate serve many panels; the second argument is the
                    // button index.
                    if (m_delegate != null )
                        m_delegate.OffEdgeFunc(PanelID,0);
				}
                if (m_iineButton.GetOffEdge())
                {
                    EnableTouchCheck(false, true);
                    m_phase = emPhase.ANIM_TOUCH;
                    m_TouchButton = m_iineButton;
                    m_touchIndex = 1;
                    if (m_delegate != null)
                        m_delegate.OffEdgeFunc(PanelID,1);
                }

				break;
			case emPhase.ANIM_TOUCH:
				// m_touchIndex carries which button was pressed through to AnimeEndFunc once that
				// button is idle again.
				if(m_TouchButton.IsWaiting()) {
					EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;
					//押されたボタンによって挙動変動させる場合はこちら
					if( m_delegate != null )
						m_delegate.AnimeEndFunc(PanelID,m_touchIndex);
				}
				break;
			}
		}

		/// <summary>
		/// パラメータ更新
		/// </summary>
		/// <param name="name"></param>
		public virtual void ChangeParam(string name, string ymdhm, string usertxt, bool isTop){}
       
		/// <summary>
		/// 削除ボタンを表示設定
		/// </summary>
		/// <param name="show"></param>
		public void SetDelButton(bool show)
		{
			m_show_delbutton = show;
		}
		/// <summary>
		/// いいね数の反映
		/// </summary>
		/// <param name="count"></param>
		public void SetGoodCount(int count)
		{
			m_iineButton.ChangeIineNum (count);
		}
		/// <summary>
		/// デリゲート
		/// </summary>
		/// <param name="clDelegate"></param>
		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

        public int GetTextLineNume(string text)
        {
            // Measures text by writing it into the "usertex" view, so that view's text is replaced
            // as a side effect; 1 is returned when the view is missing or is not a TextView.
            var view = layout.Root.FindViewById("usertex");
            if (view is TextView)
            {
                var txtview = (TextView)view;
                txtview.Text = text;
                return txtview.GetTextLineNum();
            }
            return 1;
        }
	}

	/// <summary>
	/// 左パネル
	/// </summary>
	public class clQGuiMonsterForumPanel_l : clQGuiMonsterForumPanel {
		/// <summary>
		/// The layout name puts a literal 0 before PanelType, so PanelType 2 loads
		/// user_fri_sw_mf_base_02_layout, and ChangeParam's D02 also gives 02 for it.
		/// </summary>
		public clQGuiMonsterForumPanel_l(int PanelType, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT)
		{
			this.PanelType = PanelType;

            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_user_fri";
            LayoutInfo.pack_list.Add("user_fri_pack");
            LayoutInfo.layout = "user_fri_sw_mf_base_0" + PanelType.ToString() + "_layout";
			bundle_file_info_list.Add(LayoutInfo);

            var CommonInfo = new AssetBundleFileInfo();
            CommonInfo.bundle = "Layout_common";
            CommonInfo.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(CommonInfo);

            // Children are created in the constructor, not in Awake, and attached as btn and
            // btn_ii.
            m_button = new clQGuiFriendPanelButton();
			m_iineButton = new clQGuiFriendPanelButton_d();

            AddChild("btn", m_button);
			AddChild("btn_ii", m_iineButton);
		}



		/// <summary>
		/// パラメータ更新
		/// </summary>
		/// <param name="name"></param>
		public override void ChangeParam(string name, string ymdhm, string usertxt, bool isTop)
		{
			SetText("swtex_name_00_lv_name", name);
			// For PanelType 2 the text goes to sw_mf_base_02_ymdhm and sw_mf_base_02_usertex.
			SetText("sw_mf_base_" + PanelType.ToString("D02") + "_ymdhm", ymdhm);
			SetText("sw_mf_base_" + PanelType.ToString("D02") + "_usertex", usertxt);

			//一番上の時に表示及びスクロールバーを綺麗に見せたいためのスプライト
			var view = layout.Root.FindViewById("top");
			if (view is ImageView)
			{
				var topView = (ImageView)view;
				topView.Show = isTop;
			}
		}
	}

	/// <summary>
	/// 右パネル
	/// </summary>
	public class clQGuiMonsterForumPanel_r : clQGuiMonsterForumPanel {
		/// <summary>
		/// Same as the left panel but with _r ids, so PanelType 2 loads
		/// user_fri_sw_mf_base_02_r_layout.
		/// </summary>
		public clQGuiMonsterForumPanel_r(int PanelType, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT)
		{
			this.PanelType = PanelType;

            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_user_fri";
            LayoutInfo.pack_list.Add("user_fri_pack");
            LayoutInfo.layout = "user_fri_sw_mf_base_0" + PanelType.ToString() + "_r_layout";
			bundle_file_info_list.Add(LayoutInfo);

            var CommonInfo = new AssetBundleFileInfo();
            CommonInfo.bundle = "Layout_common";
            CommonInfo.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(CommonInfo);

            m_button = new clQGuiFriendPanelButton();
			m_iineButton = new clQGuiFriendPanelButton_d();

			AddChild("btn", m_button);
			AddChild("btn_ii", m_iineButton);
		}

		/// <summary>
		/// パラメータ更新
		/// </summary>
		/// <param name="name"></param>
		public override void ChangeParam(string name, string ymdhm, string usertxt, bool isTop)
		{
			// The right panel writes its name to the _01_ name id, and the left panel to the _00_
			// one.
			SetText("swtex_name_01_lv_name", name);
			SetText("sw_mf_base_" + PanelType.ToString("D02") + "_r_ymdhm", ymdhm);
			SetText("sw_mf_base_" + PanelType.ToString("D02") + "_r_usertex", usertxt);

			//一番上の時に表示及びスクロールバーを綺麗に見せたいためのスプライト
			var view = layout.Root.FindViewById("top");
			if (view is ImageView)
			{
				var topView = (ImageView)view;
				topView.Show = isTop;
			}
		}
	}
}
