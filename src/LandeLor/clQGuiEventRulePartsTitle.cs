/*
 * Rule-screen title part that loads the rulerewa_00 layout and shows one of two title images in
 * its txt image view. A string overload maps text codes onto the integer overload, which picks the
 * image through Define.TEXTTYPE.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRulePartsTitle : clQGuiEventRulePartsBase {
		private ImageView m_Text= null;
		
		protected override void Awake()
        {
			//
			// ■アセットバンドル情報を設定
			//
			AssetBundleFileInfo layout_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_rulerewa_00_layout";
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);
		}

		protected override void Initialize()
        {
			m_Text = (LanbeTix.Gfx.ImageView)layout.Root.FindViewById( "txt" );
		}

		/// <summary>
		/// "1" selects type 1; every other string, including null, falls back to 0.
		/// </summary>
		public void SetText( string texttype )
        {
			switch ( texttype )
            {
				case "0":
					SetText( 0 );
					break;
				case "1":
					SetText( 1 );
					break;
				default:
					SetText( 0 );
					break;
			}
		}

		/// <summary>
		/// Matches against Define.TEXTTYPE.NORMAL and SPECIAL and looks up txt again instead of
		/// using m_Text. A value matching neither leaves the current image.
		/// </summary>
		public void SetText( int texttype )
        {
			LanbeTix.Gfx.TexUVList tex_uv_list = uvMan.GetTexUVList("event_pack");
			switch ( texttype )
            {
				case (int)Define.TEXTTYPE.NORMAL:
					((LanbeTix.Gfx.ImageView)layout.Root.FindViewById("txt")).SetTexture(tex_uv_list, uvMan.GetUVData("ev_titletxt_00"));
					break;
				case (int)Define.TEXTTYPE.SPECIAL:
					((LanbeTix.Gfx.ImageView)layout.Root.FindViewById("txt")).SetTexture(tex_uv_list, uvMan.GetUVData("ev_titletxt_01"));
					break;
			}
		}
	}
}
