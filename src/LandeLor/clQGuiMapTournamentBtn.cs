/*
 * Makes the map's tournament button from the Layout_map bundle with its own animation, and
 * controls the "btn_tnm_info" mark on it: Initialize hides the mark, then SetExMark shows or hides
 * it.
 */
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面で使われる「トーナメント」表示ボタン.
	/// </summary>
	public class clQGuiMapTournamentBtn : clQGuiButton
    {
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMapTournamentBtn() : base( PostRenderManager.emGuiLayer.DEFAULT )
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
			file_list_data.layout = "map_sw_btn_tnm_anim_layout";
			file_list_data.anim_list.Add( "map_sw_btn_tnm_anim_anim" );
			file_list_data.pack_list.Add( "map_com_pack" );
			AddBundleFileInfo( file_list_data );
		}

		protected override void Initialize()
		{
			// Starts hidden, so only SetExMark(true) reveals the mark.
			layout.Root.FindViewByExId( "btn_tnm_info" ).enabled = false;
		}

		public void SetExMark( bool flag )
		{
			// Looked up on every call and used directly, so the element must exist in the layout.
			layout.Root.FindViewByExId( "btn_tnm_info" ).enabled = flag;
		}
	}
}
