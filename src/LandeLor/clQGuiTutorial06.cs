/*
 * Tutorial step that shows a finger-down guide at the pos_tuto6_ic1a node, with the tutorial text
 * placed by TUTORIAL_TEXTPOS_TOP. The overrides answer per category, and only category 0 is
 * handled. For that category, entering and leaving call In and Out on the finger, playing reports
 * its animation, and finishing waits for its off edge.
 */
using UnityEngine;
using LanbeTix;


namespace LandeLor
{
	internal class clQGuiTutorial06 : clQGuiTutorialBase
	{
		//#################################################
		//変数
		//#################################################
		/// <summary>スライドUI</summary>
		private clQGuiTutorialFingerDown m_finger;

		//#################################################
		//公開関数
		//#################################################
		/// <summary>
		/// チュートリアルUI初期化
		/// </summary>
		public clQGuiTutorial06()
			:
		base(TUTORIAL_TEXTPOS_TOP)
		{
		}

		//#################################################
		//オーバーライド関数
		//#################################################
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void doAwake()
		{
			m_finger = new clQGuiTutorialFingerDown(true);
			this.AddChild("pos_tuto6_ic1a", m_finger);
		}

		/// <summary>
		/// 演出入り開始
		/// </summary>
		/// <param name="type">カテゴリ</param>
		/// <returns></returns>
		protected override bool doEnter(int type)
		{
			var ret = true;
			switch(type)
			{
			// Any other category returns false without touching the finger.
			default: ret = false; break;
			case 00:
				m_finger.In();
				break;
			}
			return ret;
		}

		/// <summary>
		/// 演出おち開始
		/// </summary>
		/// <param name="type">カテゴリ</param>
		/// <returns></returns>
		protected override bool doLeave(int type)
		{
			var ret = true;
			switch(type)
			{
			default: ret = false; break;
			case 00:
				m_finger.Out();
				break;
			}
			return ret;
		}

		/// <summary>
		/// 再生中？
		/// </summary>
		/// <param name="type">カテゴリ</param>
		/// <returns></returns>
		protected override bool isPlaying(int type)
		{
			var ret = false;
			switch(type)
			{
			case 00:
				ret |= m_finger.IsAnim();
				break;
			}
			// Categories other than 0 report not playing.
			return ret;
		}

		//----------------------------------------------------------
		/// <summary>
		/// 演出おち終了？
		/// </summary>
		/// <param name="type">カテゴリ</param>
		/// <returns></returns>
		protected override bool isFinishable(int type)
		{
			var ret = false;
			switch(type)
			{
			case 00:
				ret |= m_finger.GetOffEdge();
				break;
			// Unknown categories are finishable at once, while category 0 waits until the finger
			// reports its off edge.
			default:
				ret = true;
				break;
			}
			return ret;
		}
	}
}
