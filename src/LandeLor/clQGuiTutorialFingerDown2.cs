/*
 * Finger-guide tutorial widget that loads the animated tuto1b2 layout from Layout_talk. Its
 * optional flag is passed unchanged to clQGuiTutorialButton, and all other behaviour comes from
 * that base.
 */
using UnityEngine;
using LanbeTix;


namespace LandeLor
{
	internal class clQGuiTutorialFingerDown2 : clQGuiTutorialButton
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="is_use_button">ボタンを使用するかどうか</param>
		public clQGuiTutorialFingerDown2(bool is_use_button = false)
			:
		base(is_use_button)
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_talk";
			info.layout = "talk_sw_tuto1b2_anim_layout";
			info.anim_list.Add("talk_sw_tuto1b2_anim_anim");
			info.pack_list.Add("talk_pack");
			this.AddBundleFileInfo(info);
		}
	}
}
