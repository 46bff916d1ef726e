/*
 * Tutorial step in the default text slot whose only marker is an upward arrow, type 0, at
 * pos_tuto13_ic2b; there is no isFinishable override, so the base treats every type as finishable.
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
	internal class clQGuiTutorial13 : clQGuiTutorialBase
	{
		public clQGuiTutorial13()
			: base(TUTORIAL_TEXTPOS_DEFAULT)
		{
		}

		private clQGuiTutorialArrowUp m_arrow;

		protected override void doAwake()
		{
			m_arrow = new clQGuiTutorialArrowUp();

			AddChild("pos_tuto13_ic2b", m_arrow);
		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch(type){
				case 0:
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
					// Once the arrow's IsAnim turns false, the base stops tracking the enter or
					// leave of this type.
					result |= m_arrow.IsAnim();
					break;
			}
			return result;
		}
	}
}
