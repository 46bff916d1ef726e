/*
 * Shows the cost over message in the party selection popup. Initialize writes the text from the
 * message table, and SetDisp shows or hides the panel with In or Off, always opposite to the
 * decide button.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiPartySelectMessage : clQGuiBase
	{
		public clQGuiPartySelectMessage() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}

		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_sw_sel_p_msg_layout";//	AABのファイル名
			
			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
		}
		
		protected override void Initialize()
		{
			((TextView)layout.FindViewById("txt")).Text = MessageManager.Instance.GetMessage("T_Map_Quest","quest_cost_over");
		}
		
		public void SetDisp( bool is_disp ){
			if( is_disp ){
				In();
			}else{
				Off();
			}
		}
	}
}
