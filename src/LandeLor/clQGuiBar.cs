/*
 * Maps an animated percentage onto a layout's animation frame. SetPercent clamps its input to
 * 0–100 (130 becomes 100, -5 becomes 0), hands it and the frame count to the FloatAnm, poses the
 * layout and shows it; DoUpdate then advances the value each update and keeps re-posing the layout
 * while it still animates.
 */
namespace LandeLor
{
	public class clQGuiBar : clQGuiBase
	{
		FloatAnm percent = new FloatAnm(0, 0.0f, 100.0f);

		public FloatAnm Parcent { get { return percent; } }

		public clQGuiBar() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{

		}

		protected override void DoUpdate()
		{
			percent.Update();

			switch (m_phase)
			{
				case emPhase.ON_00: break;
				case emPhase.ANIM_01:
					// Start and stop frames are both the truncated value, so a value of 42.7 holds
					// the layout still on frame 42.
					layout.Root.StartAllAnimGoStop((int)(percent.param), (int)(percent.param));
					if (!percent.IsAnm) m_phase = emPhase.ON_00;
					break;
				case emPhase.OFF_00: 
					layout.Root.enabled = false;
					break;
			}
		}

		public void SetPercent(float percent_,int frame = 0 ) 
		{
			var clampedPercent = percent_;
			if (clampedPercent < 0) clampedPercent = 0;
			if (clampedPercent > 100) clampedPercent = 100;
			percent.Start(clampedPercent, frame);

			layout.Root.StartAllAnimGoStop((int)(percent.param), (int)(percent.param));
			if (percent.IsAnm) m_phase = emPhase.ANIM_01;
			else m_phase = emPhase.ON_00;

			layout.Root.enabled = true;
			LayoutDraw = true;
		}

		public override void In()
		{
			SetPercent(percent.param, 0);
		}

		public override void Out()
		{
			Off();
		}
	}
}
