/*
 * Help content part with an icon and a text block, in the narrower layout. Both ids come from the
 * constructor: the text is looked up in the "T_Help" message bank during Initialize, right after
 * the views are found, while the icon texture is applied later in DoResourceInitialized through
 * HelpTextureManager. The parameterless constructor leaves both ids null, which skips the text
 * lookup.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQGuiHelpDispPartsImageTextNarrow : clQGuiHelpDispPartsBase
	{
		private String m_text_id;
		private String m_image_id;
		private ImageView m_Image;
		private TextView m_Text;
		private TextView m_TextShadow;
		public clQGuiHelpDispPartsImageTextNarrow()
		{
		}
		public clQGuiHelpDispPartsImageTextNarrow(String image_id, String text_id)
		{
			m_image_id = image_id;
			m_text_id = text_id;
		}
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_b_sub_parts03a_layout";
			bundle_file_info.pack_list.Add("help_pack");
			AddBundleFileInfo( bundle_file_info );
		}
		protected override void Initialize()
		{
			m_Image = (ImageView)layout.Root.FindViewById("pic_icon");
			m_Text = (TextView)layout.Root.FindViewById("txt");
			m_TextShadow = (TextView)layout.Root.FindViewById("txt_shadow");
			// With no text id the text view keeps its current text until SetText or SetTextByID is
			// called.
			if( m_text_id != null ){
				SetTextByID( m_text_id );
			}
		}
		public void SetTexture(TexUVList list, TexUVData data)
		{
			m_Image.SetTexture( list, data );
		}
		public void SetText(String text)
		{
			m_Text.Text = text;
		}
		public void SetTextByID( String id )
		{
			String text = MessageManager.Instance.GetMessage( "T_Help", id );
			SetText( text );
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
