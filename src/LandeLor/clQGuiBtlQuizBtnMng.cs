/*
 * Owns the four answer buttons of a battle quiz and reports which one the player pressed. Awake
 * creates the buttons and attaches them as children btn_01 to btn_04, and InitializeChild brings
 * each one in and gives it its number texture. On each update in ON_00 it looks for the first
 * enabled button with a release edge. It stores that button's index in m_push_btn_no and turns
 * touch off until the button is no longer touched. Callers read the choice through
 * GetPushingButtonNo, then call Correct or Incorrect to play the result animations.
 */
using System.Collections.Generic;

namespace LandeLor
{
	public class clQGuiBtlQuizBtnMng : clQGuiBase
	{
		/// <summary>
		/// Index 0 to 3 of the last pressed button, or -1 until one is pressed; In resets it.
		/// </summary>
		private int m_push_btn_no;

		private List<clQGuiBtlQuizBtn> m_btn_list;

		public clQGuiBtlQuizBtnMng()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_quiz_btn_pos_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_quiz_btn_pos_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			m_push_btn_no = -1;
			m_btn_list = new List<clQGuiBtlQuizBtn>();
			for (int i = 0; i < 4; i++)
			{
				m_btn_list.Add(new clQGuiBtlQuizBtn());
			}
			// Child order matches list order, so list index 0 is "btn_01" and index 3 is "btn_04".
			AddChild("btn_01", m_btn_list[0]);
			AddChild("btn_02", m_btn_list[1]);
			AddChild("btn_03", m_btn_list[2]);
			AddChild("btn_04", m_btn_list[3]);
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				m_btn_list[i].In();
				// Button i gets number texture i, so index 0 shows "battle_quiz_btn_num_01".
				m_btn_list[i].ChangeSelect(i);
			}
		}

		public void SetText(int no, string text)
		{
			// The per-button setters ignore indexes outside 0 to 3, and GetEnable returns false
			// for them.
			if (no >= 0 && no <= 3)
			{
				m_btn_list[no].ChangeText(text);
			}
		}

		public void SetEnable(int no, bool enable, bool bColorChange)
		{
			if (no >= 0 && no <= 3)
			{
				m_btn_list[no].SetEnable(enable, bColorChange);
			}
		}

		public bool GetEnable(int no)
		{
			if (no >= 0 && no <= 3)
			{
				return m_btn_list[no].GetEnable();
			}
			return false;
		}

		public void DeleteAnswer(int no)
		{
			if (no >= 0 && no <= 3)
			{
				m_btn_list[no].DeleteAnswer();
			}
		}

		public int GetPushingButtonNo()
		{
			return m_push_btn_no;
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
					base.layout.Root.StartAllAnimLoop("st_");
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				for (int i = 0; i < m_btn_list.Count; i++)
				{
					// Disabled buttons are skipped, and the break keeps the lowest index when
					// several buttons release in the same frame.
					if (m_btn_list[i].GetEnable() && m_btn_list[i].GetOffEdge())
					{
						m_push_btn_no = i;
						EnableTouchCheck(false, true);
						m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
						break;
					}
				}
				break;
			case clQGuiBase.emPhase.ANIM_TOUCH:
				// Stays here while the pushed button is still touched; the stored index remains
				// readable afterwards.
				if (!m_btn_list[m_push_btn_no].IsTouch())
				{
					m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if (!base.layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
				base.layout.Root.enabled = false;
				break;
			}
		}

		public override void In()
		{
			// Only starts from OFF_00, so a second In while the buttons are shown does nothing.
			if (m_phase == clQGuiBase.emPhase.OFF_00)
			{
				m_push_btn_no = -1;
				base.layout.Root.enabled = true;
				base.layout.Root.StartAllAnimGoStop("in_hairu");
				// Children are brought in here, which lets each button replay its removed-answer
				// look.
				for (int i = 0; i < base.child_list.Count; i++)
				{
					base.child_list[i].In();
				}
				LayoutDraw = true;
				m_phase = clQGuiBase.emPhase.ANIM_IN;
			}
		}

		public override void Out()
		{
			EnableTouchCheck(false, true);
			base.layout.Root.StartAllAnimGoStop("en_taijo");
			for (int i = 0; i < base.child_list.Count; i++)
			{
				base.child_list[i].Out();
			}
			m_phase = clQGuiBase.emPhase.ANIM_EN;
		}

		public void ResetDeleteAnswer()
		{
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				m_btn_list[i].ResetDeleteAnswer();
			}
		}

		public void Correct(int sel)
		{
			m_btn_list[sel].Correct();
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				if (i != sel)
				{
					// The selected button keeps its effect, and every other button loses its
					// effect.
					m_btn_list[i].SetButtonEffect(false);
				}
			}
		}

		public void Incorrect(int sel, int cor)
		{
			// A negative sel skips the wrong-answer animation but still marks cor as correct.
			if (sel >= 0)
			{
				m_btn_list[sel].Incorrect();
			}
			m_btn_list[cor].Correct();
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				m_btn_list[i].SetButtonEffect(false);
			}
		}
	}
}
