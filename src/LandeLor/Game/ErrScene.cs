/*
 * Error scene that resets the GUI touch priority and releases the purchase system on start, then
 * switches to TitleScene on its first GUI pass.
 */
using LanbeTix;
using UnityEngine;

namespace LandeLor.Game
{
	public class ErrScene : GameSceneBase
	{
		public ErrScene()
		{
		}

		protected override void DoAwake()
		{
		}

		protected override void DoStart()
		{
			Fps = DefaultFps;
			base.DoStart();
			GameManager.Instance.QguiManager.SetTouchPriority(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.NORMAL);

			LanbeTix.Purchase.Release();

		}

		protected override void DoUpdateMain()
		{
		}

		protected override void DoOnGUI()
		{
			NextScene("TitleScene");
		}
	}

}   //namespace LandeLor.Game
