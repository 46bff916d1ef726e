/*
 * A bar built on clQGuiBar. Awake queues the bar layout, its animation and the status texture
 * pack, and ChangeTexture replaces the bar image with a named region of that pack.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;

namespace LandeLor
{
	public class clQGuiPerformanceBar : clQGuiBar
	{
		public clQGuiPerformanceBar()
		{
		}

		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_status";
			info.layout = "status_sw_frm_bar_layout";
			info.anim_list.Add ("status_sw_frm_bar_anim");
			info.pack_list.Add ("status_pack");
			bundle_file_info_list.Add (info);
		}

		// パケットページから来たテクスチャに変更する
		public void ChangeTexture(string key)
		{
			ImageView barTex = (ImageView)layout.Root.FindViewByExId("bar_bar");
			if(barTex is ImageView)
			{
				// テクスチャ情報書き換え
				TexUVList list = uvMan.GetTexUVList("status_pack");
				// The key picks UV data inside the status_pack atlas, so it must name an entry of
				// that pack.
				barTex.SetTexture(list,list.GetUVData(key));
			}
		}
	}
}
