/*
 * Tutorial step with top text that shows a down finger for type 0 and an upward arrow for type 1.
 * Without an isFinishable override, every type is finishable through the base class.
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
	internal class clQGuiTutorial12 : clQGuiTutorialBase
	{
		public clQGuiTutorial12()
			: base(TUTORIAL_TEXTPOS_TOP)
		{
		}

		private clQGuiTutorialFingerDown m_finger;
		private clQGuiTutorialArrowUp m_arrow;

		protected override void doAwake()
		{
			// Built with false, so this finger's IsAnim falls through to clQGuiButton instead of
			// returning false.
			m_finger = new clQGuiTutorialFingerDown(false);
			m_arrow = new clQGuiTutorialArrowUp();

			AddChild("pos_tuto12_ic1a", m_finger);
			AddChild("pos_tuto12_2_ic2b", m_arrow);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch(type){
				case 0:
					m_finger.In();
					break;
				case 1:
					m_arrow.In();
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
			switch(type){
				case 0:
					m_finger.Out();
					break;
				case 1:
					m_arrow.Out();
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
					// CheckAnimation is true only during the finger's ANIM_IN or ANIM_EN phase, so
					// isPlaying follows the slide animations rather than IsAnim.
					result |= m_finger.CheckAnimation ();
					break;
				case 1: 
					result |= m_arrow.IsAnim();
					break;
			}
			return result;
		}
	}
}
