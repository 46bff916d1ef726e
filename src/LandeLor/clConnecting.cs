/*
 * Animated indicator built from the load layout, animation and texture pack, started through
 * OneShot rather than an overridden In.
 */
namespace LandeLor
{
	using System.Runtime.InteropServices;
	using LanbeTix.Gfx;

	public class clConnecting : clQGuiBase
	{
		public clConnecting() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
			this.resLayoutName = "Layout/com/load/load_sw_load_anim_layout";
			this.resAnimNameList.Add("Layout/com/load/load_sw_load_anim_anim");
			this.resTextureNameList.Add("Layout/com/load/load_pack");
		}

		protected override void Awake()
		{
		}

		public override void OneShot()
		{
			// Only starts from the fully off phase, so calls made while it is already showing are
			// ignored.
			if (this.m_phase != clQGuiBase.emPhase.OFF_00)
			{
				return;
			}
			this.layout.Root.enabled = true;
			base.SetOffsetPos(100f, 100f);
			this.In();
			this.LayoutDraw = true;
			// Set after In, so the phase ends as ANIM_IN whatever In left it as.
			this.m_phase = clQGuiBase.emPhase.ANIM_IN;
		}
	}
}
