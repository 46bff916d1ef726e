/*
 * Selection result screen with two double buttons and two fixed character panel slots. Buttons are
 * stored B then A, and Initialize assigns them select indices 0 and 1 in that order. Panels are
 * attached to named anchors instead of the base scroll area, and child setup reruns after each
 * panel is added.
 */
namespace LandeLor
{
	public class clQGuiSummonResult_Select : clQGuiSummonResult
	{		
		protected override void Awake()
		{
			base.Awake();
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_root_selsummon_layout";
			assetBundleFileInfo.pack_list.Add("summon_04_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
			// B is added first, so it is m_buttons[0] and reports as PANEL_NUM.
			clQGuiButton button = new clQGuiSummonDoubleButton_B();
			this.m_buttons.Add(button);
			base.AddChild("btn_b_01", button);
			button = new clQGuiSummonDoubleButton_A();
			this.m_buttons.Add(button);
			base.AddChild("btn_b_00", button);
		}
		
		
		public override void Initialize()
		{
			base.Initialize();
			// The casts rely on Awake having filled m_buttons with double buttons in B, A order.
			clQGuiSummonDoubleButton doubleButton = (clQGuiSummonDoubleButton)this.m_buttons[0];
			doubleButton.SetSelectButton(0);
			doubleButton = (clQGuiSummonDoubleButton)this.m_buttons[1];
			doubleButton.SetSelectButton(1);
		}
		
		
		public override void AddPanel(clQGuiSummonResultPanel panel)
		{
			// The first panel goes to "chdetail_00". Every later panel, including a third, goes to
			// "chdetail_01".
			if (this.m_panel.Count == 0)
			{
				base.AddChild("chdetail_00", panel);
			}
			else
			{
				base.AddChild("chdetail_01", panel);
			}
			this.m_panel.Add(panel);
			// Child setup is rerun so the newly attached panel is initialised.
			base.InitializeChild();
		}
		
		
		public override void SetSetumei2(string txt)
		{
			// Writes the second description text that the base class leaves as a no-op.
			base.SetText("sw_setumei_2_txt_01", txt, true, false);
		}
	}
}
