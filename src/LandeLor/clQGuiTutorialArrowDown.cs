/*
 * Downward arrow marker on the default GUI layer. Its Awake only registers the talk bundle's
 * tuto2a layout, animation and text pack through AddBundleFileInfo, and everything else comes from
 * clQGuiBase.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiTutorialArrowDown : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTutorialArrowDown()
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
			file.layout	= "talk_sw_tuto2a_anim_layout";
			file.anim_list.Add( "talk_sw_tuto2a_anim_anim" );	//アニメ
			file.pack_list.Add( "talk_pack" );					// パック情報（テキスト情報）

			AddBundleFileInfo( file );
		}
	}
}
