/*
 * Result screen root with an OK button and a result panel that subclasses supply. Awake registers
 * the result layout, builds the OK button at the btn anchor and calls doAwake last, so a subclass
 * can create m_res and attach it. In plays the in_01 to in_04 entry animations and calls In on
 * each child, and the Set*Text methods pass their strings to m_res.
 */
namespace LandeLor
{
	using LanbeTix.Gfx;

	public class clQGuiInfiniteEstimateResRoot : clQGuiBase
	{
		public clQGuiInfiniteEstimateResRoot() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected virtual void doAwake()
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_result";
			assetBundleFileInfo.layout = "result_root_res_mugen_01_layout";
			assetBundleFileInfo.pack_list.Add("result_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			this.m_OK = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_result";
			assetBundleFileInfo2.layout = "result_sw_btn_anim_layout";
			assetBundleFileInfo2.anim_list.Add("result_sw_btn_anim_anim");
			assetBundleFileInfo2.pack_list.Add("result_pack");
			this.m_OK.AddBundleFileInfo(assetBundleFileInfo2);
			this.AddChild("btn", this.m_OK);
			// Called after the OK button is added, so subclass children are attached after it.
			this.doAwake();
		}

		public override void In()
		{
			// Only starts from OFF_00, so calling In while it is showing or animating does
			// nothing.
			if (this.m_phase != clQGuiBase.emPhase.OFF_00)
			{
				return;
			}
			// A root flagged nouse never enters, even from the off phase.
			if (base.nouse)
			{
				return;
			}
			this.layout.Root.enabled = true;
			this.layout.Root.DoInLayout(true);
			this.layout.Root.DoAnimeLayout(true);
			this.layout.Root.StartAllAnimGoStop("in_01", "in_04");
			for (int i = 0; i < this.child_list.Count; i++)
			{
				this.child_list[i].In();
			}
			this.LayoutDraw = true;
			this.m_phase = clQGuiBase.emPhase.ANIM_IN;
		}

		public void SetTitle(string title)
		{
			this.SetText("sw_areaname_areaname", title, false, false);
		}

		public void SetBattleText(string str)
		{
			this.m_res.SetBattleText(str);
		}

		public void SetTurnText(string str)
		{
			this.m_res.SetTurnText(str);
		}

		public void SetTimeText(string str)
		{
			this.m_res.SetTimeText(str);
		}

		public bool IsPushOkBtn()
		{
			return this.m_OK.GetOffEdge();
		}

		/// <summary>
		/// Assigned by the subclass doAwake overrides, and used as the target of the three text
		/// setters.
		/// </summary>
		protected clQGuiInfiniteEstimateRes m_res;

		private clQGuiButton m_OK;
	}
}
