/*
 * Makes the map's event-release notice button from the Layout_map bundle and lets callers hide,
 * show or retexture its "btn" image. Each of the three methods looks the image up by id and casts
 * it to ImageView, so the layout must be loaded and "btn" must be an ImageView.
 */
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面で使われる「イベント」解放表示ボタン.
	/// </summary>
	public class clQGuiMapEventInfoBtn : clQGuiButton
    {
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMapEventInfoBtn() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			//=== öCæêáÖòA ò`å`ÉtÉ@ÉCÉã ===//
			//--- 1 åÖ ---
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map";
			file_list_data.layout = "map_sw_btn_kokuti_anim_layout";
			file_list_data.anim_list.Add( "map_sw_btn_kokuti_anim_anim" );
			file_list_data.pack_list.Add( "map_com_pack" );
			// Queues the layout, animation and map_com pack as one bundle entry.
			bundle_file_info_list.Add( file_list_data );
		}

		public void HideImage()
		{
			ImageView root = (ImageView)layout.Root.FindViewById("btn");
			root.Show = false;
		}

		public void ShowImage()
		{
			ImageView root = (ImageView)layout.Root.FindViewById("btn");
			root.Show = true;
		}

		public void SetTexture( TexUVList list, TexUVData data )
		{
			ImageView root = (ImageView)layout.Root.FindViewById( "btn" );
			// Replaces the image with the given UV entry from the given list.
			root.SetTexture( list, data );
		}
	}
}
