/*
 * Down finger marker for tutorial steps: a clQGuiTutorialButton whose Awake registers the tuto1a
 * layout and animation from the talk bundle. The flag defaults to false, which keeps IsAnim
 * delegating to clQGuiButton.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorialFingerDown : clQGuiTutorialButton
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTutorialFingerDown(bool is_use_button = false)
			: base(is_use_button)
		{
		}

		/// <summary>
		/// 生成時処理
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo file = new AssetBundleFileInfo();
			file.bundle	= "Layout_talk";
			file.layout	= "talk_sw_tuto1a_anim_layout";
			file.anim_list.Add( "talk_sw_tuto1a_anim_anim" );	//アニメ
			file.pack_list.Add( "talk_pack" );					// パック情報（テキスト情報）

			AddBundleFileInfo( file );
		}
	}
}
