/*
 * Uses the same help root layout as clQGuiHelp but also loads the common pack, and forwards
 * content views instead of buttons, giving a scrolling page of help parts. Content passes through
 * clQGuiHelpInOut into the inner list's scroll view.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiHelpDisp : clQGuiBase
	{
		private clQGuiHelpInOut m_inout;

		public clQGuiHelpDisp()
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

			AssetBundleFileInfo bundle_file_info_common = new AssetBundleFileInfo();
			bundle_file_info_common.bundle = "Layout_common";
			bundle_file_info_common.pack_list.Add("common_00_pack");
			AddBundleFileInfo( bundle_file_info_common );

			m_inout = new clQGuiHelpInOut();
			AddChild( "sub", m_inout );
		}
		public override void In()
		{
			layout.Root.EnableTouchCheck( true );
			base.In();
		}
		/// <summary>
		/// Added views are not tracked as buttons, so they never raise delegate callbacks.
		/// </summary>
		public void AddDisp( clQGuiBase disp )
		{
			m_inout.AddDisp( disp );
		}
	}
}
