/*
 * Two-step tutorial overlay with text at the top. Step 0 shows a down arrow and a category marker;
 * step 1 shows a finger. Enter and leave return false for any other step. Step 1 can finish only
 * after the finger reports a release, while every other step may finish at once.
 */
namespace LandeLor
{
	internal class clQGuiTutorial01 : clQGuiTutorialBase
	{
		
		public clQGuiTutorial01() : base(TUTORIAL_TEXTPOS_TOP)
		{
		}
		
		
		protected override void doAwake()
		{
			this.m_arrow = new clQGuiTutorialArrowDown();
			this.m_category = new clQGuiTutorialCategory();
			this.m_finger = new clQGuiTutorialFingerUp(true);
			// The anchor names place each helper in the tutorial layout.
			base.AddChild("pos_tuto1_ic2a", this.m_arrow);
			base.AddChild("pos_tuto1_ic3a", this.m_category);
			base.AddChild("pos_tuto1_ic1b", this.m_finger);
		}
		
		
		protected override bool doEnter(int type)
		{
			bool result = true;
			switch (type)
			{
			case 0:
				this.m_arrow.In();
				this.m_category.In();
				break;
			case 1:
				this.m_finger.In();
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
			switch (type)
			{
			case 0:
				this.m_arrow.Out();
				this.m_category.Out();
				break;
			case 1:
				this.m_finger.Out();
				break;
			default:
				result = false;
				break;
			}
			return result;
		}
		
		
		/// <summary>
		/// True while any helper of the given step is still animating. Unknown steps report false.
		/// </summary>
		protected override bool isPlaying(int type)
		{
			bool result = false;
			switch (type)
			{
			case 0:
				result |= this.m_arrow.IsAnim();
				result |= this.m_category.IsAnim();
				break;
			case 1:
				result |= this.m_finger.IsAnim();
				break;
			}
			return result;
		}
		
		
		protected override bool isFinishable(int type)
		{
			bool result = false;
			// Every step except 1 is finishable at once. Step 1 waits for the finger's release
			// edge.
			if (type != 1)
			{
				result = true;
			}
			else
			{
				result |= this.m_finger.GetOffEdge();
			}
			return result;
		}
		
		
		private clQGuiTutorialArrowDown m_arrow;
		
		
		private clQGuiTutorialCategory m_category;
		
		
		private clQGuiTutorialFingerUp m_finger;
	}
}
