/*
 * One-step tutorial overlay at the default text position. Step 0 brings an up arrow in and out,
 * and any other step makes enter and leave return false. Playing is reported only while that arrow
 * animates during step 0.
 */
namespace LandeLor
{
	internal class clQGuiTutorial02 : clQGuiTutorialBase
	{
		
		public clQGuiTutorial02() : base(TUTORIAL_TEXTPOS_DEFAULT)
		{
		}
		
		
		protected override void doAwake()
		{
			this.m_arrow = new clQGuiTutorialArrowUp();
			base.AddChild("pos_tuto2_ic2b", this.m_arrow);
		}
		
		
		protected override bool doEnter(int type)
		{
			bool result = true;
			if (type != 0)
			{
				result = false;
			}
			else
			{
				this.m_arrow.In();
			}
			return result;
		}
		
		
		protected override bool doLeave(int type)
		{
			bool result = true;
			if (type != 0)
			{
				result = false;
			}
			else
			{
				this.m_arrow.Out();
			}
			return result;
		}
		
		
		/// <summary>
		/// Only step 0 has a helper, so every other step reports that nothing is playing.
		/// </summary>
		protected override bool isPlaying(int type)
		{
			bool result = false;
			if (type == 0)
			{
				result |= this.m_arrow.IsAnim();
			}
			return result;
		}
		
		
		private clQGuiTutorialArrowUp m_arrow;
	}
}
