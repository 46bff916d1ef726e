/*
 * Runs one of the four answer buttons of a battle quiz. It loads its layout, shows the answer text
 * and number texture, and steps m_phase on each update like the two-choice button, but a press
 * only advances while m_bEnable is set. The manager sets enable and text, then calls Correct,
 * Incorrect or DeleteAnswer, each of which starts a "go_00_" animation and hands over to ANIM_GO.
 * A disable with colour change is kept in m_IsAnswerDeleted and replayed as DeleteAnswer on the
 * next In.
 */
namespace LandeLor
{
	public class clQGuiBtlQuizBtn : clQGuiButton
	{
		/// <summary>
		/// Effect sub-layout found in Initialize; SetButtonEffect relies on that lookup having run.
		/// </summary>
		private LanbeTix.Gfx.AbsoluteLayout m_Effect;

		private bool m_bEnable;

		/// <summary>
		/// Set by SetEnable and cleared only by ResetDeleteAnswer, so it persists across In calls.
		/// </summary>
		private bool m_IsAnswerDeleted;

		public clQGuiBtlQuizBtn()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_quiz_btn_anim_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_quiz_btn_anim_anim");
			assetBundleFileInfo.anim_list.Add("battle_quiz_btn_eff_anim_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
		}

		protected override void Initialize()
		{
			m_Effect = (LanbeTix.Gfx.AbsoluteLayout)(object)base.layout.Root.FindViewById("eff_anim");
			m_bEnable = false;
		}

		protected override void DoUpdate()
		{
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
					if (m_bEnable)
					{
						Go(1);
					}
					else
					{
						// A press on a disabled button clears the button state, so the press is
						// dropped and the push animation does not start.
						m_stat = BUTTON_STAT.eNone;
					}
				}
				break;
			case clQGuiBase.emPhase.ON_01:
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
			case clQGuiBase.emPhase.ANIM_01:
				if (!base.layout.Root.CheckAnimation())
				{
					base.layout.Root.StartAllAnimLoop("lo_01");
					m_phase = clQGuiBase.emPhase.ANIM_PUSH;
				}
				break;
			case clQGuiBase.emPhase.ANIM_GO:
			{
				LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewByExId("sw_quiz_btn_anim_btn");
				// Only this button view's animation is waited on, so other views in the layout,
				// such as the effect, do not hold back the switch to the loop.
				if (!viewBase.IsAnimation())
				{
					base.layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
					m_phase = (clQGuiBase.emPhase)(9 + m_go_target);
				}
				break;
			}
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

		public void ChangeText(string str)
		{
			LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById("answer");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)(object)viewBase;
				textView.IsUseBestFit = true;
				// Best fit lets long answers shrink to fit, with a minimum rate of 0.1.
				textView.BestFitMinRate = 0.1f;
				textView.Text = str;
			}
		}

		public string GetText()
		{
			LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById("answer");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)(object)viewBase;
				return textView.Text;
			}
			return string.Empty;
		}

		public void SetEnable(bool enable, bool bColorChange)
		{
			if (bColorChange)
			{
				LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById("answer");
				if (viewBase is LanbeTix.Gfx.TextView)
				{
					// The flag changes only when the answer view is a text view; otherwise only
					// m_bEnable changes.
					m_IsAnswerDeleted = !enable;
				}
			}
			m_bEnable = enable;
		}

		public bool GetEnable()
		{
			return m_bEnable;
		}

		public override void In()
		{
			base.In();
			// Replays the removed-answer look each time the button comes in, because the flag
			// persists.
			if (m_IsAnswerDeleted)
			{
				DeleteAnswer();
			}
		}

		public void ChangeSelect(int no)
		{
			int num = 4;
			// Numbers outside 0 to 3 are ignored and the current texture stays.
			if (no < 0 || num <= no)
			{
				return;
			}
			LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)(object)base.layout.FindViewByExId("swtex_quiz_btn_btn_num");
			string[] array = new string[4]
			{
				"battle_quiz_btn_num_01",
				"battle_quiz_btn_num_02",
				"battle_quiz_btn_num_03",
				"battle_quiz_btn_num_04"
			};
			// For no 2 the texture "battle_quiz_btn_num_03" is looked up in the region-named
			// battle pack.
			imageView.SetTexture(uvMan.GetTexUVList(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack")), uvMan.GetUVData(array[no]));
		}

		public void SetButtonEffect(bool is_disp)
		{
			if (is_disp)
			{
				m_Effect.StartAllAnimLoop("lo_");
			}
			else
			{
				m_Effect.StartAllAnimGoStop("en_");
			}
		}

		public void Correct()
		{
			// Target 2 makes ANIM_GO loop "lo_02" once "go_00_02" has finished.
			m_go_target = 2;
			base.layout.Root.StartAllAnimGoStop("go_00_02");
			m_phase = clQGuiBase.emPhase.ANIM_GO;
		}

		public void Incorrect()
		{
			m_go_target = 3;
			base.layout.Root.StartAllAnimGoStop("go_00_03");
			m_phase = clQGuiBase.emPhase.ANIM_GO;
		}

		public void DeleteAnswer()
		{
			// Uses the same target and animation as Incorrect, so a removed answer looks like a
			// wrong one.
			m_go_target = 3;
			base.layout.Root.StartAllAnimGoStop("go_00_03");
			m_phase = clQGuiBase.emPhase.ANIM_GO;
		}

		public void ResetDeleteAnswer()
		{
			m_IsAnswerDeleted = false;
		}
	}
}
