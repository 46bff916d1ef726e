/*
 * Loads the rank-keep layout and its animation as a panel with no children or setters.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRankResultRankKeep : clQGuiBase
	{
		public clQGuiEventRankResultRankKeep() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_result";
			info.layout = "result_sw_touev_rankkeep_layout";
			info.anim_list.Add("result_sw_touev_rankkeep_anim");
			info.pack_list.Add("result_pack");
			AddBundleFileInfo(info);

			nouse = true;
		}

		/// <summary>
		/// The override is empty, so calling In neither plays anything nor runs clQGuiBase.In.
		/// </summary>
		public override void In()
		{}
	}
}
