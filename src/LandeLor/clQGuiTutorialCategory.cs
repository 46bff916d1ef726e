/*
 * Tutorial panel with no logic of its own: Awake registers the animated tuto3a layout and the talk
 * pack from Layout_talk, and everything else comes from clQGuiBase.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	internal class clQGuiTutorialCategory : clQGuiBase
	{
		public clQGuiTutorialCategory()
			:
		base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_talk";
			info.layout = "talk_sw_tuto3a_anim_layout";
			info.anim_list.Add("talk_sw_tuto3a_anim_anim");
			info.pack_list.Add("talk_pack");
			this.AddBundleFileInfo(info);
		}
	}
}
