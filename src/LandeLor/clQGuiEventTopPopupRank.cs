/*
 * Event top popup with three animated buttons and a current-rank number field. doAwake registers
 * the popup's event layout and the common texture pack, gives each button its own bundle info, and
 * attaches the buttons to the btn_a_00, btn_a_01 and btn_a_02 anchors. doInitialize then finds the
 * rank text view and gives each button its own label texture. Callers poll IsPushRanking and
 * IsPushPastRank and pass a rank string to SetNowRank.
 */
namespace LandeLor
{
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiEventTopPopupRank : clQGuiEventTopPopup
	{
		protected override void doAwake()
		{
			this.m_Rule = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			this.m_DispRank = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			this.m_PastRank = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			// Root bundle: the event layout plus the event pack; the second entry adds only the
			// common texture pack and has no layout.
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_event";
			assetBundleFileInfo.layout = "event_sw_evtop_01_layout";
			assetBundleFileInfo.pack_list.Add("event_pack");
			this.AddBundleFileInfo(assetBundleFileInfo);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.AddBundleFileInfo(assetBundleFileInfo2);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo3 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo3.bundle = "Layout_event";
			assetBundleFileInfo3.layout = "event_sw_ev_btn_a_anim_layout";
			assetBundleFileInfo3.anim_list.Add("event_sw_ev_btn_a_anim_anim");
			assetBundleFileInfo3.pack_list.Add("event_pack");
			this.m_DispRank.AddBundleFileInfo(assetBundleFileInfo3);
			// Each button gets a separate AssetBundleFileInfo with matching contents, so no info
			// object is shared between children.
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo4 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo4.bundle = "Layout_event";
			assetBundleFileInfo4.layout = "event_sw_ev_btn_a_anim_layout";
			assetBundleFileInfo4.anim_list.Add("event_sw_ev_btn_a_anim_anim");
			assetBundleFileInfo4.pack_list.Add("event_pack");
			this.m_Rule.AddBundleFileInfo(assetBundleFileInfo4);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo5 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo5.bundle = "Layout_event";
			assetBundleFileInfo5.layout = "event_sw_ev_btn_a_anim_layout";
			assetBundleFileInfo5.anim_list.Add("event_sw_ev_btn_a_anim_anim");
			assetBundleFileInfo5.pack_list.Add("event_pack");
			this.m_PastRank.AddBundleFileInfo(assetBundleFileInfo5);
			// The anchor names set each button's place: btn_a_01 holds the rule button, btn_a_00
			// the ranking button and btn_a_02 the past-ranking button.
			this.AddChild("btn_a_01", this.m_Rule);
			this.AddChild("btn_a_00", this.m_DispRank);
			this.AddChild("btn_a_02", this.m_PastRank);
		}

		protected override void doInitialize()
		{
			this.m_NowRank = (layout.Root.FindViewById("txt_03_num") as TextView);
			// All three buttons use one layout, so the texture on their txt element is what tells
			// them apart.
			this.m_Rule.ChengeTexture("txt", "event_pack", "ev_btn_txt_00");
			this.m_DispRank.ChengeTexture("txt", "event_pack", "ev_btn_txt_01");
			this.m_PastRank.ChengeTexture("txt", "event_pack", "ev_btn_txt_02");
		}

		/// <summary>
		/// True only while that button reports its off edge, so it has to be polled on each update.
		/// </summary>
		public bool IsPushRanking()
		{
			return this.m_DispRank.GetOffEdge();
		}

		public bool IsPushPastRank()
		{
			return this.m_PastRank.GetOffEdge();
		}

		public void SetNowRank(string nowrank)
		{
			// m_NowRank is looked up in doInitialize, so this relies on that step having run
			// first.
			this.m_NowRank.Text = nowrank;
		}

		private clQGuiButton m_DispRank;

		private clQGuiButton m_PastRank;

		private TextView m_NowRank;
	}
}
