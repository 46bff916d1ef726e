/*
 * Defines the abstract base for help-screen parts, all on the DEFAULT layer. Each part must supply
 * its own Awake to register a layout, plus DoResourceInitialized. The border part only registers a
 * layout and does nothing when resources are ready.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public abstract class clQGuiHelpDispPartsBase : clQGuiBase
	{
		protected clQGuiHelpDispPartsBase() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected abstract override void Awake();

		/// <summary>
		/// Hook that each part implements. The image parts use it to apply their texture.
		/// </summary>
		public abstract void DoResourceInitialized();
	}

	public class clQGuiHelpDispPartsBorder : clQGuiHelpDispPartsBase
	{
		public clQGuiHelpDispPartsBorder()
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_help";
			item.layout = "help_sw_b_sub_parts04_layout";
			item.pack_list.Add("help_pack");
			base.AddBundleFileInfo(item);
		}

		public override void DoResourceInitialized()
		{
		}
	}
}
