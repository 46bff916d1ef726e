/*
 * Shows the tag image on a party member slot. SetTag picks the leader or help image from the party
 * pack, and any other value hides the image. Initialize must have found the "tag" view before
 * SetTag is called.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiPartySelectCharaTag : clQGuiBase
	{
		private ImageView	m_image;
		
		public clQGuiPartySelectCharaTag() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}

		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_swtex_sel_p_tag_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
			
			AssetBundleFileInfo Other = new AssetBundleFileInfo();
			Other.bundle = "Layout_common";
			Other.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( Other );
		}
		
		protected override void Initialize()
		{
			m_image = (ImageView)layout.FindViewById("tag");
		}

		public void SetTag( int type ){
			TexUVList tex_uv_list = null;
			TexUVData tex_uv_data = null;
			// Type 0 is the leader tag and 1 the help tag. The texture changes only when both
			// lookups succeed; otherwise the previous image stays, with the view enabled.
			switch( type ){
				case 0:	//	リーダー
					m_image.enabled = true;
					tex_uv_data = uvMan.GetTextureData("party_sel_tag_leader", out tex_uv_list);
					if( tex_uv_list != null && tex_uv_data != null ){
						m_image.SetTexture( tex_uv_list ,tex_uv_data );
					}
					break;
				case 1:
					m_image.enabled = true;
					tex_uv_data = uvMan.GetTextureData("party_sel_tag_help", out tex_uv_list);
					if( tex_uv_list != null && tex_uv_data != null ){
						m_image.SetTexture( tex_uv_list ,tex_uv_data );
					}
					break;
				default:
					m_image.enabled = false;
					break;
			}
		}
	}
}
