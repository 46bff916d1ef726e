/*
 * Summon skip button whose only addition to clQGuiButton is an Awake listing the skip layout, its
 * animation and the summon_03_pack pack from Layout_summon.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSkipButton:clQGuiButton
	{
		public clQGuiSkipButton()
			:base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}
		
		//==================================================
		//生成
		protected override void Awake()
		{
			//============
			AssetBundleFileInfo sw = new AssetBundleFileInfo();
			sw.bundle = "Layout_summon";
			sw.layout = "summon_sw_skip_anim_layout";
			sw.anim_list.Add("summon_sw_skip_anim_anim");
			sw.pack_list.Add("summon_03_pack"); 
			this.bundle_file_info_list.Add(sw);
		}
	}
}
