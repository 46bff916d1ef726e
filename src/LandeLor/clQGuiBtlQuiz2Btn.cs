/*
 * Steps one of the two quiz choice buttons through its touch and animation phases on each update.
 * DoUpdate first refreshes the touch state, then advances m_phase. When the intro animation ends
 * it loops "lo_" and turns touch on, and a press edge calls Go(1). After that, release, hold and
 * idle states move the button between the ON_ phases. A target animation reached through ANIM_GO
 * ends in a loop named from m_go_target, and the exit animation ends in Off.
 */
namespace LandeLor
{
	public class clQGuiBtlQuiz2Btn : clQGuiButton
	{
		public clQGuiBtlQuiz2Btn()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_quiz_btn_2_anim_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_quiz_btn_2_anim_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
		}

		public void ChangeTexture(int no)
		{
		}

		protected override void DoUpdate()
		{
			// Touch state is refreshed before the switch so the edge, hold and release tests below
			// see this frame's input.
			UpdateTouchStat();
			switch (m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (!base.layout.Root.CheckAnimation())
				{
					base.layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck(true, true);
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				if (GetOnEdge())
				{
					Go(1);
				}
				break;
			case clQGuiBase.emPhase.ON_01:
				// Both tests run in order; when a release is also reported, the later assignment
				// to ON_04 wins.
				if (IsNone() || GetOffEdge())
				{
					base.layout.Root.StartAllAnimLoop("lo_");
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				if (IsRelease())
				{
					m_phase = clQGuiBase.emPhase.ON_04;
				}
				break;
			case clQGuiBase.emPhase.ON_02:
			case clQGuiBase.emPhase.ON_03:
				m_phase = clQGuiBase.emPhase.ON_00;
				break;
			case clQGuiBase.emPhase.ON_04:
				if (IsHold())
				{
					m_phase = clQGuiBase.emPhase.ON_01;
				}
				if (IsNone())
				{
					base.layout.Root.StartAllAnimLoop("lo_");
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ANIM_GO:
				if (!base.layout.Root.CheckAnimation())
				{
					// m_go_target is padded to two digits, so target 2 loops "lo_02" and sets the
					// phase to enum value 11.
					base.layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
					m_phase = (clQGuiBase.emPhase)(9 + m_go_target);
				}
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if (!base.layout.Root.CheckAnimation())
				{
					EnableTouchCheck(false, true);
					Off();
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
				base.layout.Root.enabled = false;
				break;
			}
		}
	}
}
