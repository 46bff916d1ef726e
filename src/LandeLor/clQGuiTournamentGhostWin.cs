using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Menu.TitleRoom;

namespace LandeLor
{
	/// <summary>
	/// Panel that slides through ranking positions. m_nowPos is the position label the layout is
	/// at, from 0 to GHOST_INIT_POS; each move plays the animation from the current label to the
	/// target label.
	/// </summary>
	public class clQGuiTournamentGhostWin : clQGuiBase
	{
		private const int GHOST_INIT_POS = 9;
		private clQGuiTournamentGhostWinPart m_ghost;
		private int m_nowPos = GHOST_INIT_POS;
		/// <summary>
		/// Valid ranks for In are 0 to GHOST_NUM-1, so the target label is 1 to 8.
		/// </summary>
		private int GHOST_NUM = 8;

		public clQGuiTournamentGhostWin() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		protected override void Awake()
		{
			AssetBundleFileInfo f1 = new AssetBundleFileInfo();
			f1.bundle = "Layout_battle";
			f1.layout = "battle_root_tnm_win2_layout";
			f1.anim_list.Add("battle_root_tnm_win2_anim");
			f1.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(f1);

			m_ghost = new clQGuiTournamentGhostWinPart();
			AddChild("info1", m_ghost);
		}

		protected override void DoUpdate()
		{
			switch(m_phase) {
			case emPhase.ANIM_ST:
				if(layout.Root.CheckAnimation() == false) {
					Off();
				}
				break;
			case emPhase.ANIM_IN:
				if(layout.Root.CheckAnimation() == false) {
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				break;
			case emPhase.ANIM_GO:
				if(layout.Root.CheckAnimation() == false) {
					layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
					// The phase is offset from ON_04 by the go target, so target 2 lands on ON_04
					// + 2.
					m_phase = (emPhase.ON_04 + m_go_target);
				}
				break;
			case emPhase.ANIM_EN:
				// Stay up until both this layout and the win part have finished animating, so the
				// win display is never cut off.
				bool flag = (layout.Root.CheckAnimation() || m_ghost.CheckAnimation());
				if(flag == false) Off();
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}

		public void In(int rank)
		{
			if(rank < 0 || rank >= GHOST_NUM)
			{
				return;
			}
			if(m_phase != emPhase.OFF_00)
			{
				return;
			}
			layout.Root.enabled = true;
			// Animates from the current label to rank+1; for example rank 0 from the initial 9
			// plays "9" to "1".
			layout.Root.StartAllAnimGoStop(m_nowPos.ToString(), (rank+1).ToString());
			// Store the new label so the next PlayShift or Out starts from where this one stopped.
			m_nowPos = rank + 1;
			layout.Root.SetActiveGameObject(true);
			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
		}

		public void Out()
		{
			if(IsOff())
			{
				return;
			}
			// Position 0 is the exit label; the panel turns off in ANIM_EN once the animations
			// end.
			layout.Root.StartAllAnimGoStop((m_nowPos).ToString(), "0");
			m_nowPos = 0;
			m_phase = emPhase.ANIM_EN;
		}

		public void PlayShift()
		{
			// At 0 the panel is already leaving, so a further shift would ask for label -1.
			if(m_nowPos <= 0)
			{
				return;
			}
			layout.Root.StartAllAnimGoStop((m_nowPos).ToString(), (m_nowPos-1).ToString());
			m_nowPos -= 1;
			// Shifting down to label 0 is the same as Out, so it ends the same way.
			if(m_nowPos == 0)
			{
				m_phase = emPhase.ANIM_EN;
			}
		}

		public override void Off()
		{
			// Reset so the next In animates from label 9 again.
			m_nowPos = GHOST_INIT_POS;
			base.Off();
		}

		public void DispWin()
		{
			m_ghost.In();
		}
	}

	public class clQGuiTournamentGhostWinPart : clQGuiBase 
	{
		public clQGuiTournamentGhostWinPart() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		protected override void Awake()
		{
			AssetBundleFileInfo f1 = new AssetBundleFileInfo();
			f1.bundle = "Layout_battle";
			f1.layout = "battle_sw_tnm_win_layout";
			f1.anim_list.Add("battle_sw_tnm_win_anim");
			f1.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(f1);
		}

		public override void Out()
		{
			layout.Root.StopAllAnim();
			base.Out();
		}

		public bool IsPlaying()
		{
			return layout.Root.CheckAnimation();
		}

		public bool CheckAnimation()
		{
			return layout.Root.CheckAnimation();
		}
	}
}
