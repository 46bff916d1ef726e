/*
 * Two-marker tutorial step with bottom text: type 0 shows a clQGuiTutorialFingerDown2 at
 * pos_tuto7_ic1a and type 1 an up finger at pos_tuto7_2_ic1b. Only type 0 makes finishing wait on
 * its marker's off edge.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial07 : clQGuiTutorialBase
	{
		public clQGuiTutorial07()
			: base(TUTORIAL_TEXTPOS_BOTTOM)
		{
		}

		private clQGuiTutorialFingerDown2 m_finger_down;
		private clQGuiTutorialFingerUp m_finger_up;

		protected override void doAwake()
		{
			m_finger_down = new clQGuiTutorialFingerDown2(true);
			m_finger_up = new clQGuiTutorialFingerUp(false);

			AddChild("pos_tuto7_ic1a", m_finger_down);
			AddChild("pos_tuto7_2_ic1b", m_finger_up);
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
				// A false result makes EnterTutorial reset the shown type to none rather than
				// record this one.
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
				// Type 1 has no case here, so it, -1 and unknown types all count as finishable
				// immediately.
				default:
					result = true;
					break;
			}
			return result;
		}
	}
}
