/*
 * Tutorial step with bottom text and three down fingers, types 0 to 2, each at its own pos_tuto15
 * child. The fingers are built with false, so isPlaying follows each finger's clQGuiButton IsAnim;
 * with no isFinishable override, the base treats every type as finishable.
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
	internal class clQGuiTutorial15 : clQGuiTutorialBase
	{
		public clQGuiTutorial15()
			: base(TUTORIAL_TEXTPOS_BOTTOM)
		{
		}

		private clQGuiTutorialFingerDown m_finger;
		private clQGuiTutorialFingerDown m_finger_2;
		private clQGuiTutorialFingerDown m_finger_3;

		protected override void doAwake()
		{
			// False keeps clQGuiTutorialButton.IsAnim from returning false outright, so it defers
			// to the clQGuiButton version.
			m_finger = new clQGuiTutorialFingerDown(false);
			m_finger_2 = new clQGuiTutorialFingerDown(false);
			m_finger_3 = new clQGuiTutorialFingerDown(false);

			AddChild("pos_tuto15_ic1a", m_finger);
			AddChild("pos_tuto15_2_ic1a", m_finger_2);
			AddChild("pos_tuto15_3_ic1a", m_finger_3);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch(type){
				case 0:
					m_finger.In();
					break;
				case 1:
					m_finger_2.In();
					break;
				case 2:
					m_finger_3.In();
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
			switch(type){
				case 0:
					m_finger.Out();
					break;
				case 1:
					m_finger_2.Out();
					break;
				case 2:
					m_finger_3.Out();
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
					result |= m_finger.IsAnim();
					break;
				case 1:
					result |= m_finger_2.IsAnim();
					break;
				case 2:
					result |= m_finger_3.IsAnim();
					break;
			}
			return result;
		}
	}
}
