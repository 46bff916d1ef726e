/*
 * Five-marker tutorial step with bottom text: types 0 and 1 show up fingers built with false,
 * types 2 to 4 down fingers built with true, each at its own pos_tuto10 child. Every switch
 * dispatches on the same index, so adding a marker means a field, an AddChild and a case in each
 * of them.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial10 : clQGuiTutorialBase
	{
		public clQGuiTutorial10()
			: base(TUTORIAL_TEXTPOS_BOTTOM)
		{
		}

		private clQGuiTutorialFingerUp m_finger;
		private clQGuiTutorialFingerUp m_finger_2;
		private clQGuiTutorialFingerDown m_finger_3;
		private clQGuiTutorialFingerDown m_finger_4;
		private clQGuiTutorialFingerDown m_finger_5;

		protected override void doAwake()
		{
			m_finger = new clQGuiTutorialFingerUp(false);
			m_finger_2 = new clQGuiTutorialFingerUp(false);
			m_finger_3 = new clQGuiTutorialFingerDown(true);
			m_finger_4 = new clQGuiTutorialFingerDown(true);
			m_finger_5 = new clQGuiTutorialFingerDown(true);

			AddChild("pos_tuto10_ic1b", m_finger);
			AddChild("pos_tuto10_2_ic1b", m_finger_2);
			AddChild("pos_tuto10_3_ic1a", m_finger_3);
			AddChild("pos_tuto10_4_ic1a", m_finger_4);
			AddChild("pos_tuto10_5_ic1a", m_finger_5);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch ( type ) {
				case 0:
					m_finger.In();
					break;
				case 1:
					m_finger_2.In();
					break;
				case 2:
					m_finger_3.In();
					break;
				case 3:
					m_finger_4.In();
					break;
				case 4:
					m_finger_5.In();
					break;
				// False makes EnterTutorial set the shown type back to none.
				default:
					result = false;
					break;
			}
			return result;
		}

		protected override bool doLeave(int type)
		{
			bool result = true;
			switch (type)
			{
				case 0:
					m_finger.Out();
					break;
				case 1:
					m_finger_2.Out();
					break;
				case 2:
					m_finger_3.Out();
					break;
				case 3:
					m_finger_4.Out();
					break;
				case 4:
					m_finger_5.Out();
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		protected override bool isPlaying(int type)
		{
			bool result = false;
			switch (type)
			{
				case 0:
					result |= m_finger.IsAnim();
					break;
				case 1:
					result |= m_finger_2.IsAnim();
					break;
				case 2:
					// Types 2 to 4 use down fingers built with true, so IsAnim there always
					// returns false and the base clears the enter or leave type on the next
					// update.
					result |= m_finger_3.IsAnim();
					break;
				case 3:
					result |= m_finger_4.IsAnim();
					break;
				case 4:
					result |= m_finger_5.IsAnim();
					break;
			}
			return result;
		}

		protected override bool isFinishable(int type)
		{
			bool result = false;
			switch (type)
			{
				case 0:
					result |= m_finger.GetOffEdge();
					break;
				case 2:
					result |= m_finger_3.GetOffEdge();
					break;
				case 3:
					result |= m_finger_4.GetOffEdge();
					break;
				case 4:
					result |= m_finger_5.GetOffEdge();
					break;
				// Type 1 has no case above, so it, -1 and unknown types count as finishable
				// immediately; types 0, 2, 3 and 4 wait for their marker's off edge.
				default:
					result = true;
					break;
			}
			return result;
		}
	}
}
