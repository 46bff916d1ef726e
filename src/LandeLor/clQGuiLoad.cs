/*
 * Loading animation using the load2 layout and the shared load pack, placed on the TOUCH layer
 * unless another layer is passed, with entry and exit left to the base class.
 */
namespace LandeLor
{
	using System.Runtime.InteropServices;
	using LanbeTix.Gfx;

	public class clQGuiLoad : clQGuiBase
	{
		public clQGuiLoad([Optional, DefaultParameterValue(PostRenderManager.emGuiLayer.TOUCH)] PostRenderManager.emGuiLayer layer) : base(layer)
		{
			this.resLayoutName = "Layout/com/load/load_sw_load2_anim_layout";
			this.resAnimNameList.Add("Layout/com/load/load_sw_load2_anim_anim");
			this.resTextureNameList.Add("Layout/com/load/load_pack");
		}
	}
}
