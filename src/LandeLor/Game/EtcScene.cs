/*
 * Menu scene whose GUI pass draws a row of five bottom buttons, each switching to its named scene
 * when pressed.
 */
using LanbeTix;
using UnityEngine;

namespace LandeLor.Game
{
	public class EtcScene : GameSceneBase
	{
		public EtcScene()
		{
		}

		protected override void DoAwake()
		{
		}

		protected override void DoStart()
		{
			base.DoStart();
		}

		protected override void DoUpdateMain()
		{
		}

		protected override void DoOnGUI()
		{
			if (BottomButton(0, 0,"MAP"))
			{
				NextScene("MapScene");
			}
			if (BottomButton(1, 0,"PARTY"))
			{
				NextScene("PartyScene");
			}
			if (BottomButton(2, 0,"SUMMON"))
			{
				NextScene("SummonScene");
			}
			if (BottomButton(3, 0,"SHOP"))
			{
				NextScene("ShopScene");
			}
			if (BottomButton(4, 0, "MY MENU"))
			{
				NextScene("MyMenuScene");
			}
		}

		bool TestButton(int x, int y,string name)
		{
			// Grid layout of 200 by 130 buttons on a 210 by 140 pitch, starting at 50, 50.
			float posX = 50 + 210 * x;			
			float posY = 50 + 140 * y;			
			if (ScaleGUI.Button(new Rect(posX, posY, 200, 130),name))
			{
				return true;
			}
			return false;
		}
		bool BottomButton(int x, int y, string name)
		{
			// Buttons are 90 units square on a 100-unit pitch from x 25, y 850; for example, x 2,
			// y 0 places a button at 225, 850.
			float posX = 25 + 100 * x;
			float posY = 850 + 100 * y;
			if (ScaleGUI.Button(new Rect(posX, posY, 90, 90), name))
			{
				return true;
			}
			return false;
		}
	}

}   //namespace LandeLor.Game
