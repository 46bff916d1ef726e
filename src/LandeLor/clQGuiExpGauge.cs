/*
 * EXP gauge bar: Awake adds the main bundle's EXP bar layout, animation and pack to the bundle
 * list, and clQGuiMainMenu attaches it as "expbar" and sets its percentage.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// EXPバー用ゲージ
	/// </summary>
	public class clQGuiExpGauge : clQGuiBar
	{
		public clQGuiExpGauge() : base()
		{
			
		}
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_sw_frm_expbar_layout";
			info.anim_list.Add("main_sw_frm_expbar_anim");
			info.pack_list.Add("main_pack");
			bundle_file_info_list.Add( info );
		}
	}
}
