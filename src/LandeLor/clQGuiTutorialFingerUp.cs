/*
 * Finger-guide tutorial widget shaped like clQGuiTutorialFingerDown2 but loading the tuto1b layout
 * and animation. Its optional flag goes straight to clQGuiTutorialButton, which supplies
 * everything else.
 */
using UnityEngine;
using LanbeTix;


namespace LandeLor
{
	internal class clQGuiTutorialFingerUp : clQGuiTutorialButton
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="is_use_button">ボタンを使用するかどうか</param>
		public clQGuiTutorialFingerUp(bool is_use_button = false)
			:
		base(is_use_button)
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_talk";
			info.layout = "talk_sw_tuto1b_anim_layout";
			info.anim_list.Add("talk_sw_tuto1b_anim_anim");
			info.pack_list.Add("talk_pack");
			this.AddBundleFileInfo(info);
		}
	}
}
