/*
 * Root help screen that wraps one clQGuiHelpInOut child at the "sub" anchor and forwards buttons
 * and the input delegate down to it, so the inner list does the actual touch handling.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiHelp : clQGuiBase
	{
		private clQGuiHelpInOut m_inout;

		public clQGuiHelp()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_root_help_type_b_layout";
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );

			// m_inout exists only after Awake, so AddBtn and SetDelegate must not be called before
			// it.
			m_inout = new clQGuiHelpInOut();
			AddChild( "sub", m_inout );
		}
		public override void In()
		{
			layout.Root.EnableTouchCheck( true );
			base.In();
		}
		public void AddBtn( clQGuiButton btn )
		{
			m_inout.AddBtn( btn );
		}
		public void SetDelegate( InputDelegate back )
		{
			m_inout.SetDelegate( back );
		}
	}
}
