/*
 * Loading animation using the load3 layout and the shared load pack, on the TOUCH layer by
 * default.
 */
namespace LandeLor
{
	using System.Runtime.InteropServices;
	using LanbeTix.Gfx;

	public class clQGuiSimpleLoad : clQGuiBase
	{
		public clQGuiSimpleLoad([Optional, DefaultParameterValue(PostRenderManager.emGuiLayer.TOUCH)] PostRenderManager.emGuiLayer layer) : base(layer)
		{
			this.resLayoutName = "Layout/com/load/load_sw_load3_anim_layout";
			this.resAnimNameList.Add("Layout/com/load/load_sw_load3_anim_anim");
			this.resTextureNameList.Add("Layout/com/load/load_pack");
		}

		public override void Out()
		{
			// Turns off at once without the exit animation that other windows run.
			this.Off();
		}
	}
}
