/*
 * Five-marker tutorial step with text at the top. Types 0 to 4 each map to one marker, two down
 * fingers then three up fingers, attached at the pos_tuto8 layout children in that order.
 * Entering, leaving, animation checks and finishability all dispatch on the same index, so a new
 * marker needs a field, an AddChild and a case in every switch.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial08 : clQGuiTutorialBase
	{
		public clQGuiTutorial08()
			: base(TUTORIAL_TEXTPOS_TOP)
		{
		}

		private clQGuiTutorialFingerDown m_finger_down;
		private clQGuiTutorialFingerDown m_finger_down_2;
		private clQGuiTutorialFingerUp m_finger_up;
		private clQGuiTutorialFingerUp m_finger_up_2;
		private clQGuiTutorialFingerUp m_finger_up_3;

		/// <summary>
		/// Called from the base Awake after the root talk layout and skip button are in place; each
		/// name is the layout child the marker attaches under.
		/// </summary>
		protected override void doAwake()
		{
			m_finger_down = new clQGuiTutorialFingerDown(true);
			m_finger_down_2 = new clQGuiTutorialFingerDown(true);
			m_finger_up = new clQGuiTutorialFingerUp(true);
			m_finger_up_2 = new clQGuiTutorialFingerUp(true);
			m_finger_up_3 = new clQGuiTutorialFingerUp(true);

			AddChild("pos_tuto8_ic1a", m_finger_down);
			AddChild("pos_tuto8_2_ic1a", m_finger_down_2);
			AddChild("pos_tuto8_2_ic1b", m_finger_up);
			AddChild("pos_tuto8_3_ic1b", m_finger_up_2);
			AddChild("pos_tuto8_4_ic1b", m_finger_up_3);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch ( type ) {
				case 0:
					m_finger_down.In();
					break;
				case 1:
					m_finger_down_2.In();
					break;
				case 2:
					m_finger_up.In();
					break;
				case 3:
					m_finger_up_2.In();
					break;
				case 4:
					m_finger_up_3.In();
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
					m_finger_down_2.Out();
					break;
				case 2:
					m_finger_up.Out();
					break;
				case 3:
					m_finger_up_2.Out();
					break;
				case 4:
					m_finger_up_3.Out();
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
					// Types 0 and 1 use down fingers built with true, whose IsAnim always returns
					// false, so these cases never hold the enter or leave type open.
					result |= m_finger_down.IsAnim();
					break;
				case 1:
					result |= m_finger_down_2.IsAnim();
					break;
				case 2:
					result |= m_finger_up.IsAnim();
					break;
				case 3:
					result |= m_finger_up_2.IsAnim();
					break;
				case 4:
					result |= m_finger_up_3.IsAnim();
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
					result |= m_finger_down_2.GetOffEdge();
					break;
				case 2:
					result |= m_finger_up.GetOffEdge();
					break;
				case 3:
					result |= m_finger_up_2.GetOffEdge();
					break;
				case 4:
					result |= m_finger_up_3.GetOffEdge();
					break;
				// Only types outside 0 to 4, such as -1, skip waiting for a marker's off edge.
				default:
					result = true;
					break;
			}
			return result;
		}
	}
}
