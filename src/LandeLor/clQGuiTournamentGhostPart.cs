/*
 * Child panel for a tournament opponent. It loads its own layout, the common pack, and two overlay
 * children for correct and incorrect answers. It also exposes the portrait view and its root
 * animation state to its parent. SetAnswer shows at most one overlay, OutWin starts the win exit,
 * and CheckAnimation lets the parent wait on this layout before turning off.
 */
namespace LandeLor
{
	public class clQGuiTournamentGhostPart : clQGuiBase
	{
		/// <summary>
		/// Overlay shown for a correct answer; both overlays are attached under the same "icon"
		/// name.
		/// </summary>
		private clQGuiBase m_Correct;

		private clQGuiBase m_Incorrect;

		private LanbeTix.Gfx.ImageView m_CharaView;

		public clQGuiTournamentGhostPart()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			m_Correct = new clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			m_Incorrect = new clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_tnm_info_anim_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_tnm_info_anim_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			// This info carries only a texture pack and no layout.
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			AddBundleFileInfo(assetBundleFileInfo2);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo3 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo3.bundle = "Layout_battle";
			assetBundleFileInfo3.layout = "battle_sw_tnm_q1_layout";
			assetBundleFileInfo3.anim_list.Add("battle_sw_tnm_q1_anim");
			assetBundleFileInfo3.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			m_Correct.AddBundleFileInfo(assetBundleFileInfo3);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo4 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo4.bundle = "Layout_battle";
			assetBundleFileInfo4.layout = "battle_sw_tnm_q2_layout";
			assetBundleFileInfo4.anim_list.Add("battle_sw_tnm_q2_anim");
			assetBundleFileInfo4.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			m_Incorrect.AddBundleFileInfo(assetBundleFileInfo4);
			AddChild("icon", m_Correct);
			AddChild("icon", m_Incorrect);
		}

		protected override void Initialize()
		{
			// SetCharaTexture depends on this lookup having run.
			m_CharaView = (LanbeTix.Gfx.ImageView)(object)base.layout.Root.FindViewById("ch_tex");
		}

		public override void In()
		{
			// Only starts from OFF_00; the overlays are not brought in here, because SetAnswer
			// controls them.
			if (m_phase == clQGuiBase.emPhase.OFF_00)
			{
				base.layout.Root.enabled = true;
				base.layout.Root.StartAllAnimGoStop("in_");
				base.layout.Root.SetActiveGameObject(true);
				LayoutDraw = true;
				m_phase = clQGuiBase.emPhase.ANIM_IN;
			}
		}

		public void SetAnswer(bool is_ansed, bool is_correct)
		{
			if (is_ansed)
			{
				// One overlay is brought in and the other is turned off, so a changed answer
				// replaces the old mark.
				clQGuiBase shown = (is_correct ? m_Correct : m_Incorrect);
				clQGuiBase hidden = (!is_correct) ? m_Correct : m_Incorrect;
				shown.In();
				hidden.Off();
			}
			else
			{
				// With no answer, both marks are hidden.
				m_Correct.Off();
				m_Incorrect.Off();
			}
		}

		public void SetCharaTexture(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
		{
			m_CharaView.SetTexture(list, data);
		}

		public void OutWin()
		{
			// Switches from the "lo_" loop to "lo_01"; the parent's ANIM_EN waits for this through
			// CheckAnimation.
			base.layout.Root.StartAllAnimGoStop("lo_", "lo_01");
			m_phase = clQGuiBase.emPhase.ANIM_EN;
		}

		public bool CheckAnimation()
		{
			return base.layout.Root.CheckAnimation();
		}
	}
}
