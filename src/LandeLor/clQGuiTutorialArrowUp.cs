/*
 * Upward arrow marker on the default GUI layer, used by several tutorial steps. Awake registers
 * its tuto2b layout, animation and text pack from the talk bundle, and it relies on clQGuiBase for
 * everything else.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorialArrowUp : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTutorialArrowUp()
			: base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// 生成時処理
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo file = new AssetBundleFileInfo();
			file.bundle	= "Layout_talk";
			file.layout	= "talk_sw_tuto2b_anim_layout";
			file.anim_list.Add( "talk_sw_tuto2b_anim_anim" );	//アニメ
			file.pack_list.Add( "talk_pack" );					// パック情報（テキスト情報）

			AddBundleFileInfo( file );
		}
	}
}
