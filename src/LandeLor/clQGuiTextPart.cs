/*
 * Shows a single text view from the title layout, set either to a raw string or to a message
 * looked up by bank and label.
 */
using LanbeTix;
using LandeLor.Game.Menu;

namespace LandeLor
{
	internal class clQGuiTextPart : clQGuiBase
	{
		private LanbeTix.Gfx.TextView m_text;

		public clQGuiTextPart()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{

		}

		protected override void Awake()
		{
			{
				var bundle = new AssetBundleFileInfo();

				bundle.bundle = "Layout_title";
				bundle.layout = "title_sw_tit_20pix_txt_layout";
				bundle.pack_list.Add("title_pack");
				bundle_file_info_list.Add(bundle);
			}
		}

		protected override void Initialize()
		{
			m_text = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("txt_00");
			// Both settings are made once here. Both SetText overloads need Initialize to have
			// run, because m_text is assigned here.
			m_text.IsVariableViewSize=true;
			SetOutScreenUpdate(true);
		}

		public void SetText( string text ){
			m_text.Text = text;
		}
		public void SetText( string bank, string label )
		{
			m_text.Text = MessageManager.Instance.GetMessage( bank, label );
		}

	}
}
