/*
 * Single-marker tutorial step in the default text slot: type 0 shows an up finger at
 * pos_tuto11_ic1b. isFinishable is not overridden, so the base version returns true for every type
 * and the step never waits on the marker.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorial11 : clQGuiTutorialBase
	{
		public clQGuiTutorial11()
			: base(TUTORIAL_TEXTPOS_DEFAULT)
		{
		}
		
		private clQGuiTutorialFingerUp m_finger;

		protected override void doAwake()
		{
			m_finger = new clQGuiTutorialFingerUp(false);

			AddChild("pos_tuto11_ic1b", m_finger);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch ( type ) {
				case 0:
					m_finger.In();
					break;
				// Other types return false, so EnterTutorial records nothing as shown.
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
					result |= m_finger.IsAnim();
					break;
			}
			return result;
		}
	}
}
