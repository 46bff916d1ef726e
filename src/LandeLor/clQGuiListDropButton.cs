/*
 * Creates a button whose Awake registers only the party2 drop-button layout and its animation with
 * the party pack; all other behavior comes from clQGuiButton.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiListDropButton : clQGuiButton
	{
		//===================================================================================================
		/*!
         *  @brief		コンストラクタ
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public clQGuiListDropButton()
			: base()
		{
		}

		//===================================================================================================
		/*!
         *  @brief		初期化
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		protected override void Awake()
		{
			// Awake here does not call base.Awake and adds no common pack entry, so party_pack is
			// the only pack this button registers.
			AssetBundleFileInfo button_param = new AssetBundleFileInfo();
			button_param.bundle = "Layout_party2";
			button_param.layout = "party2_sw_btn_drop_layout";
			button_param.anim_list.Add( "party2_sw_btn_drop_anim" );
			button_param.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( button_param );
		}
	}
}
