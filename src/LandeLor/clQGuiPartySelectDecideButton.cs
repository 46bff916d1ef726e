/*
 * Builds the decide button of the party selection popup, whose text image depends on the mode.
 * Awake also adds the tournament bundle so SetBtnTextNo can take the tour text from its pack.
 * SetDisp shows or hides the button by running In or Off.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiPartySelectDecideButton : clQGuiButton
	{
		public clQGuiPartySelectDecideButton() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}

		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_sw_sel_p_btn_anim_layout";//	AABのファイル名
			layout_file_info.anim_list.Add( "party2_sw_sel_p_btn_anim_anim" );
			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );

			AssetBundleFileInfo Other= new AssetBundleFileInfo();
			Other.bundle = "Layout_tour";
			Other.pack_list.Add( "tournament_pack" );
			AddBundleFileInfo( Other );
		}
		
		protected override void Initialize()
		{
		}

		public void SetBtnTextNo( int no ){
			TexUVList uv_list = uvMan.GetTexUVList( "party_pack" );
			TexUVList uv_list2 = uvMan.GetTexUVList( "tournament_pack" );
			// 0 and 1 take their text from the party pack; any other number, such as the tour
			// value 2, uses the tournament pack.
			if( no == 0 ){	//	C「リーダーを決定する」
				((ImageView)layout.FindViewById("txt")).SetTexture( uv_list, uvMan.GetUVData("party_btn_c_txt1") );
			}else if( no == 1 ){
				((ImageView)layout.FindViewById("txt")).SetTexture( uv_list, uvMan.GetUVData("party_btn_c_txt2") );
			}else{
				((ImageView)layout.FindViewById("txt")).SetTexture( uv_list2, uvMan.GetUVData("tour_btn_a_txt_00") );
			}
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
