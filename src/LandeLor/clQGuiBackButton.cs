/*
 * Back button that adds the main bundle's back-button layout, animation and pack, and is attached
 * as the "btn" child of clQGuiMenuCaption and clQGuiMenuCaption2, which watch its release.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// メインメニューのボタンが押された時に表示されるバックボタン
	/// </summary>
	public class clQGuiBackButton : clQGuiButton
	{
		public clQGuiBackButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		//	初期化.
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_sw_back_btn_layout";
			info.anim_list.Add("main_sw_back_btn_anim");
			info.pack_list.Add("main_pack");
			AddBundleFileInfo( info );
		}

	}
}
