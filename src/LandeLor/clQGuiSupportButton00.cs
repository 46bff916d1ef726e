/*
 * A support-screen button. Awake queues its layout, press animation and the support pack, and
 * ChangeName replaces the label image with a texture region chosen by the caller.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiSupportButton00 : clQGuiButton
	{
		public clQGuiSupportButton00() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_sw_btn_00_anim_layout";
			info.anim_list.Add ("support_sw_btn_00_anim_anim");
			info.pack_list.Add ("support_pack");	
			bundle_file_info_list.Add (info);
		}

		// 名前テクスチャの変更
		public void ChangeName(TexUVList list,TexUVData data)
		{
			ImageView nameTex = (ImageView)layout.Root.FindViewByExId("swtex_btn_00_btntxt");
			// Nothing changes when the id lookup returns null.
			if(nameTex is ImageView)
			{
				nameTex.SetTexture(list,data);
			}
		}
	}
}
