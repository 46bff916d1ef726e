/*
 * Single-image help part in the wider layout: the constructor keeps an image id, Initialize caches
 * the "pic" view, and DoResourceInitialized turns the id into UV data via HelpTextureManager and
 * applies it.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQGuiHelpDispPartsImageWide : clQGuiHelpDispPartsBase
	{
		private String m_image_id;
		private ImageView m_Image;
		public clQGuiHelpDispPartsImageWide()
		{
		}
		public clQGuiHelpDispPartsImageWide(String image_id)
		{
			m_image_id = image_id;
		}
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_b_sub_parts01_3_layout";
			bundle_file_info.pack_list.Add("help_pack");
			AddBundleFileInfo( bundle_file_info );
		}
		protected override void Initialize()
		{
			// m_Image is assigned only here, so SetTexture and SetTextureById depend on Initialize
			// having run.
			m_Image = (ImageView)layout.Root.FindViewById("pic");
		}
		public void SetTexture(TexUVList list, TexUVData data)
		{
			m_Image.SetTexture( list, data );
		}
		public void SetTextureById( String id )
		{
			stTexUVInfo texInfo = HelpTextureManager.Instance.GetUVInfo( id );
			m_Image.SetTexture( texInfo.UVList, texInfo.UVData );
		}
		// デリゲート for リソース初期化完了
		public override void DoResourceInitialized()
		{
			SetTextureById(m_image_id);
		}
	
	}
}
