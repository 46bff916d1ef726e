/*
 * Map part that plays its entry animation once through Action; after that animation finishes, the
 * part counts as cleared, so later In calls jump straight to its looping state.
 */
using System;
using LanbeTix;

namespace LandeLor
{
	public class clQGuiMapParts01 : clQGuiBase
	{
		public clQGuiMapParts01()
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
						// Finishing the entry animation marks the part as cleared, so a later In
						// skips the animation.
						m_bIsClear = true;
						layout.Root.StartAllAnimLoop("lo_");
						m_phase = clQGuiBase.emPhase.ON_00;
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

		public override void In()
		{
			// In does nothing until the part is cleared; Action calls base.In instead, which
			// starts the animated path.
			if (m_bIsClear == true)
			{
				layout.Root.enabled = true;
				layout.Root.StartAllAnimLoop("lo_");
				layout.Root.SetActiveGameObject(true);
				LayoutDraw = true;
				m_phase = clQGuiBase.emPhase.ON_00;
			}
		}

		public void Action()
		{
			base.In();
		}

		public void SetClear()
		{
			m_bIsClear = true;
		}

		bool m_bIsClear = false;
	}
}
