/*
 * Tutorial step in the default text slot with one up finger at pos_tuto18_ic1b as type 0;
 * isFinishable is not overridden, so the base treats every type as finishable.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// ゲームの説明（カードの説明とか）
	/// </summary>
	internal class clQGuiTutorial18 : clQGuiTutorialBase
	{
		public clQGuiTutorial18()
			: base(TUTORIAL_TEXTPOS_DEFAULT)
		{
		}

		private clQGuiTutorialFingerUp m_finger;

		protected override void doAwake()
		{
			m_finger = new clQGuiTutorialFingerUp(false);

			AddChild("pos_tuto18_ic1b", m_finger);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch(type){
				case 0:
					m_finger.In();
					break;
				// False makes EnterTutorial set the shown type to none.
				default:
					result = false;
					break;
			}
			return result;
		}
		protected override bool doLeave(int type)
		{
			bool result = true;
			switch(type){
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
			switch(type){
				case 0:
					// isPlaying uses CheckAnimation here rather than IsAnim, as tutorial 12 does
					// for its finger.
					result |= m_finger.CheckAnimation ();
					break;
			}
			return result;
		}
	}
}
