/*
 * Single-marker tutorial step with text in the top slot: type 0 brings in a down finger at
 * pos_tuto5_ic1a, and the step becomes finishable when that finger reports an off edge.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial05 : clQGuiTutorialBase
	{
		public clQGuiTutorial05()
			: base(TUTORIAL_TEXTPOS_TOP)
		{
		}

		private clQGuiTutorialFingerDown m_finger;

		protected override void doAwake()
		{
			m_finger = new clQGuiTutorialFingerDown(true);

			AddChild("pos_tuto5_ic1a", m_finger);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch ( type ) {
				case 0:
					m_finger.In();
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
					m_finger.Out();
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
					// The finger was built with true, so IsAnim here is always false and the enter
					// type clears on the next base update.
					result |= m_finger.IsAnim();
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
				// Any type other than 0, including -1, is finishable at once.
				default:
					result = true;
					break;
			}
			return result;
		}
	}
	
}
