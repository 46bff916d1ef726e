/*
 * Manages a pair of quiz buttons and records which one was pressed. In ON_00 the first button with
 * a release edge is held in m_PushButton and touch is turned off. ANIM_TOUCH waits until that
 * button is waiting again, then turns touch back on and stores the button's index, or -1 when
 * SetButtonEnable has turned choice off. Light and Dark play target animations 2 and 3 on one
 * button.
 */
using System.Collections.Generic;

namespace LandeLor
{
	public class clQGuiSel2QuizBtnMng : clQGuiBase
	{
		/// <summary>
		/// Index 0 or 1 of the accepted press, or -1; In and SetButtonEnable(false) clear it.
		/// </summary>
		private int m_push_btn_no;

		private bool m_buttonEnable;

		private List<clQGuiBtlQuiz2Btn> m_btn_list;

		private clQGuiButton m_PushButton;

		public clQGuiSel2QuizBtnMng()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		public int GetPushingButtonNo()
		{
			return m_push_btn_no;
		}

		public void SetButtonEnable(bool enable)
		{
			m_buttonEnable = enable;
			if (!enable)
			{
				// Disabling also drops any press that was already accepted.
				m_push_btn_no = -1;
			}
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_root_quiz_btn_02_pos_layout";
			assetBundleFileInfo.anim_list.Add("battle_root_quiz_btn_02_pos_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			m_push_btn_no = -1;
			m_btn_list = new List<clQGuiBtlQuiz2Btn>();
			for (int i = 0; i < 2; i++)
			{
				clQGuiBtlQuiz2Btn item = new clQGuiBtlQuiz2Btn();
				m_btn_list.Add(item);
			}
			AddChild("btn_01", m_btn_list[0]);
			AddChild("btn_02", m_btn_list[1]);
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
			// Only the second button gets a different "icon" texture; the first keeps the one from
			// its layout.
			m_btn_list[1].ChengeTexture("icon", LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"), "battle_quiz_icon_02");
		}

		protected override void DoUpdate()
		{
			switch (m_phase)
			{
			case clQGuiBase.emPhase.ON_00:
			{
				foreach (clQGuiBtlQuiz2Btn btn in m_btn_list)
				{
					if (btn.GetOffEdge())
					{
						m_PushButton = btn;
						EnableTouchCheck(false, true);
						m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
						break;
					}
				}
				break;
			}
			case clQGuiBase.emPhase.ANIM_TOUCH:
				if (m_PushButton.IsWaiting())
				{
					EnableTouchCheck(true, true);
					m_phase = clQGuiBase.emPhase.ON_00;
					// The pressed button's list index, 0 or 1, is recovered by reference
					// comparison.
					int num = m_btn_list.FindIndex((clQGuiBtlQuiz2Btn obj) => obj == m_PushButton);
					if (m_buttonEnable)
					{
						m_push_btn_no = num;
					}
					else
					{
						m_push_btn_no = -1;
					}
				}
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if (!base.layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			}
		}

		public override void In()
		{
			m_push_btn_no = -1;
			base.In();
			// The phase is set to ON_00 after base.In, so presses are read without waiting for an
			// intro phase.
			m_phase = clQGuiBase.emPhase.ON_00;
		}

		public override void Out()
		{
			EnableTouchCheck(false, true);
			base.Out();
		}

		public void Light(int no)
		{
			// Any no other than 0 selects the second button.
			if (no == 0)
			{
				m_btn_list[0].Go(2);
			}
			else
			{
				m_btn_list[1].Go(2);
			}
		}

		public void Dark(int no)
		{
			if (no == 0)
			{
				m_btn_list[0].Go(3);
			}
			else
			{
				m_btn_list[1].Go(3);
			}
		}
	}
}
