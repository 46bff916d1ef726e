/*
 * Moves a tournament opponent's info panel along a row of slots and shows how that opponent
 * answered. m_nowPos tracks the current slot and is 9 after a reset. In slides the panel from
 * there to slot rank + 1, and PlayShift moves it one slot lower on each call. Reaching slot 0, or
 * calling Out, starts the exit phase, and ANIM_EN waits until both this layout and the child part
 * stop animating before calling Off, which resets the slot to 9. Answer marks and the portrait are
 * handled by the child part.
 */
namespace LandeLor
{
	internal class clQGuiTournamentGhost : clQGuiBase
	{
		/// <summary>
		/// Starting slot used by In and restored by Off.
		/// </summary>
		private const int GHOST_INIT_POS = 9;

		private clQGuiTournamentGhostPart m_ghost;

		private int m_monsterId = -1;

		private int m_nowPos = GHOST_INIT_POS;

		/// <summary>
		/// In accepts ranks 0 to 7, which gives slots 1 to 8.
		/// </summary>
		private int GHOST_NUM = 8;

		public clQGuiTournamentGhost()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_root_tnm_info_layout";
			assetBundleFileInfo.anim_list.Add("battle_root_tnm_info_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			m_ghost = new clQGuiTournamentGhostPart();
			AddChild("info1", m_ghost);
			m_monsterId = -1;
		}

		protected override void DoUpdate()
		{
			switch (m_phase)
			{
			case clQGuiBase.emPhase.ANIM_ST:
				if (!base.layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case clQGuiBase.emPhase.ANIM_IN:
				if (!base.layout.Root.CheckAnimation())
				{
					base.layout.Root.StartAllAnimLoop("lo_");
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				break;
			case clQGuiBase.emPhase.ANIM_GO:
				if (!base.layout.Root.CheckAnimation())
				{
					base.layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
					m_phase = (clQGuiBase.emPhase)((int)clQGuiBase.emPhase.ON_00 + m_go_target);
				}
				break;
			case clQGuiBase.emPhase.ANIM_EN:
			{
				// Also waits for the child's win animation, because Out(1) starts only that one.
				bool flag = base.layout.Root.CheckAnimation() || m_ghost.CheckAnimation();
				if (!flag)
				{
					Off();
				}
				break;
			}
			case clQGuiBase.emPhase.OFF_00:
				base.layout.Root.enabled = false;
				break;
			}
		}

		public void In(int rank)
		{
			if (rank >= 0 && rank < GHOST_NUM && m_phase == clQGuiBase.emPhase.OFF_00)
			{
				base.layout.Root.enabled = true;
				// The animation runs between slot names, so rank 2 after a reset plays "9" to "3".
				base.layout.Root.StartAllAnimGoStop(m_nowPos.ToString(), (rank + 1).ToString());
				m_ghost.In();
				m_nowPos = rank + 1;
				base.layout.Root.SetActiveGameObject(true);
				LayoutDraw = true;
				m_phase = clQGuiBase.emPhase.ANIM_IN;
			}
		}

		public void Out(int direction)
		{
			if (!IsOff())
			{
				// Only directions 0 and 1 act; any other value leaves the panel as it is.
				switch (direction)
				{
				case 0:
					base.layout.Root.StartAllAnimGoStop(m_nowPos.ToString(), "0");
					m_nowPos = 0;
					m_phase = clQGuiBase.emPhase.ANIM_EN;
					break;
				case 1:
					m_ghost.OutWin();
					m_phase = clQGuiBase.emPhase.ANIM_EN;
					break;
				}
			}
		}

		public void PlayShift()
		{
			if (m_nowPos > 0)
			{
				// From slot 3 this plays "3" to "2"; reaching 0 starts the exit.
				base.layout.Root.StartAllAnimGoStop(m_nowPos.ToString(), (m_nowPos - 1).ToString());
				m_nowPos--;
				if (m_nowPos == 0)
				{
					m_phase = clQGuiBase.emPhase.ANIM_EN;
				}
			}
		}

		public override void Off()
		{
			m_nowPos = GHOST_INIT_POS;
			base.Off();
		}

		public void SetAnswer(bool is_ansed, bool is_correct)
		{
			m_ghost.SetAnswer(is_ansed, is_correct);
		}

		public void SetCharaTexture(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
		{
			m_ghost.SetCharaTexture(list, data);
		}

		public void SetCharaTextureById(int charaId)
		{
			if (m_monsterId != charaId)
			{
				// The id is reduced modulo 9999 before lookup, so 10005 loads icon 6; a null
				// texture list leaves the portrait unchanged.
				m_monsterId = charaId % 9999;
				LanbeTix.Gfx.TexUVList iconTexList = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(m_monsterId);
				LanbeTix.Gfx.TexUVData iconTexData = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(m_monsterId);
				if (iconTexList != null)
				{
					SetCharaTexture(iconTexList, iconTexData);
				}
			}
		}

		public bool IsAnimAnsInfo()
		{
			return m_ghost.IsAnim();
		}
	}
}
