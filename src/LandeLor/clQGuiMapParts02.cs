/*
 * Map part whose looping animation depends on whether it is cleared: after the entry animation it
 * loops lo_01 if cleared or lo_ if not, and after a go animation it loops the variant for
 * m_go_target and marks itself cleared.
 */
using LanbeTix;

namespace LandeLor
{
	public class clQGuiMapParts02 : clQGuiBase
	{
		public clQGuiMapParts02()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Initialize()
		{
			SetOutScreenUpdate(true);
			SetIsOverSizeDraw(true);
		}


		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch (m_phase)
			{
				case clQGuiBase.emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						if (m_bIsClear == true)
						{
							layout.Root.StartAllAnimLoop("lo_01");
							m_phase = clQGuiBase.emPhase.ON_01;
						}
						else
						{
							layout.Root.StartAllAnimLoop("lo_");
							m_phase = clQGuiBase.emPhase.ON_00;
						}
					}
					break;
				case clQGuiBase.emPhase.ANIM_GO:
					if (layout.Root.CheckAnimation() == false)
					{
						// The target chooses both the loop name and the phase; for target 1, the
						// loop is lo_01 and the phase is ON_00 plus 1.
						layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
						m_bIsClear = true;
						m_phase = (emPhase.ON_00 + m_go_target);
					}
					break;
				case clQGuiBase.emPhase.ANIM_EN:
					if (layout.Root.CheckAnimation() == false)
					{
						Off();
					}
					break;
				case clQGuiBase.emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		public void SetClear()
		{
			m_bIsClear = true;
		}


		bool m_bIsClear = false;
	}
}
