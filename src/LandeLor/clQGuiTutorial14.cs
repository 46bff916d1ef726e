/*
 * Tutorial step with bottom text and no markers: doAwake adds nothing, doEnter and doLeave always
 * report false, and isPlaying is always false. EnterTutorial therefore leaves the shown type at
 * none, and only the talk text and skip button appear.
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
	internal class clQGuiTutorial14 : clQGuiTutorialBase
	{
		public clQGuiTutorial14()
			: base(TUTORIAL_TEXTPOS_BOTTOM)
		{
		}

		protected override void doAwake()
		{

		}

		protected override bool doEnter(int type)
		{
			bool result = true;
			switch(type){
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
				default:
					result = false;
					break;
			}
			return result;
		}
		protected override bool isPlaying(int type)
		{
			bool result = false;
			return result;
		}
	}
}
