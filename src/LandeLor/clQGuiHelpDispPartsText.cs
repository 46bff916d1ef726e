/*
 * Help part holding one resizable text block. The constructor keeps a message id, Initialize sets
 * up the text and shadow views to size with their content, and DoResourceInitialized fills the
 * text from the "T_Help" bank when an id was supplied.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiHelpDispPartsText : clQGuiHelpDispPartsBase
	{
		private String m_textid;
		private TextView m_Text;

		public clQGuiHelpDispPartsText(String text)
		{
			m_textid = text;
		}
		public clQGuiHelpDispPartsText()
		{
			m_textid = null;
		}
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_b_sub_parts02_layout";
			bundle_file_info.pack_list.Add("help_pack");
			AddBundleFileInfo( bundle_file_info );
		}
		protected override void Initialize()
		{
			m_Text = (TextView)layout.Root.FindViewById("txt");
			// The text view sizes itself to its content with a margin of 20; the shadow also
			// resizes but is emptied, so only the main view shows text.
			m_Text.IsVariableViewSize = true;
			m_Text.VariableViewSizeMargine = 20;
			TextView shadow = (TextView)layout.Root.FindViewById("txt_shadow");
			shadow.IsVariableViewSize = true;
			shadow.Text = "";

			SetOutScreenUpdate(true);
			SetIsOverSizeDraw( true );
		}
		protected override void DoUpdate()
		{
			base.DoUpdate();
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
		public void testSetAlign( ViewBase.EAlignV align )
		{
			// Looks the views up again rather than using m_Text, and applies one vertical
			// alignment to both text and shadow.
			TextView text = (TextView)layout.Root.FindViewById("txt");
			TextView shadow = (TextView)layout.Root.FindViewById("txt_shadow");
			text.TextAlignV = align;
			shadow.TextAlignV = align;
		}

		// デリゲート for リソース初期化完了
		public override void DoResourceInitialized()
		{
			if(m_textid != null)
			{
				SetTextByID(m_textid);
			}
		}
	}
}
