/*
 * Book-style set button for an ability slot, loading its animated layout plus the common pack.
 * SetEnable only toggles the Show flag of the btn_set2_btn image, which is looked up by extended
 * id on each call.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;

namespace LandeLor.Game {
	class clQGuiPartyEditStatusBookButton : clQGuiButton
	{
		public clQGuiPartyEditStatusBookButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_btn_set2_anim_layout";
				fi.anim_list.Add( "party2_sw_btn_set2_anim_anim" );
				fi.pack_list.Add( "party_pack" );
				this.AddBundleFileInfo( fi );
			}
			
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.AddBundleFileInfo( fi );
			}

		}

		// 選択用のボタンの可不可
		public void SetEnable( bool is_enable )
		{
			ImageView b_view = (ImageView)this.layout.Root.FindViewByExId( "btn_set2_btn" );
			b_view.Show = is_enable;
		}
	}
}
