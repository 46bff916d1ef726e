/*
 * MP gauge bar: Awake adds the main bundle's MP bar layout, animation and pack to the bundle list,
 * and clQGuiMainMenu attaches it as "mpbar" and sets its percentage.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マジック用のバー
	/// </summary>
	public class clQGuiMagicGauge : clQGuiBar
	{
		public clQGuiMagicGauge():base()
		{
			
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_sw_frm_mpbar_layout";
			info.anim_list.Add("main_sw_frm_mpbar_anim");
			info.pack_list.Add("main_pack");
			bundle_file_info_list.Add( info );
		}
	}
}
