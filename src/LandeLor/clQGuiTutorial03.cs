/*
 * Tutorial step with two finger markers, type 0 at pos_tuto3_ic1a and type 1 at pos_tuto3_2_ic1b,
 * and the talk text in the top slot. The base class calls doEnter and doLeave as the shown type
 * changes, polls isPlaying, and asks isFinishable before the step may advance.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial03 : clQGuiTutorialBase
	{
		public clQGuiTutorial03()
			: base(TUTORIAL_TEXTPOS_TOP)
		{
		}


		private clQGuiTutorialFingerDown m_finger_down;
		private clQGuiTutorialFingerUp m_finger_up;

		protected override void doAwake()
		{
			m_finger_down = new clQGuiTutorialFingerDown(true);
			m_finger_up = new clQGuiTutorialFingerUp(true);

			AddChild("pos_tuto3_ic1a", m_finger_down);
			AddChild("pos_tuto3_2_ic1b", m_finger_up);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch ( type ) {
				case 0:
					m_finger_down.In();
					break;
				case 1:
					m_finger_up.In();
					break;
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
					m_finger_down.Out();
					break;
				case 1:
					m_finger_up.Out();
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
					// This finger was built with true, so its IsAnim returns false and the base
					// drops the enter or leave type on its next update.
					result |= m_finger_down.IsAnim();
					break;
				case 1:
					result |= m_finger_up.IsAnim();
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
					result |= m_finger_down.GetOffEdge();
					break;
				case 1:
					result |= m_finger_up.GetOffEdge();
					break;
				// Type -1, meaning nothing is shown, also lands here and counts as finishable.
				default:
					result = true;
					break;
			}
			return result;
		}
	}
}
