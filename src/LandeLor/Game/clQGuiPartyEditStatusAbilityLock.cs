/*
 * Shows a lock overlay carrying a level text. It is marked unused after Awake and becomes used on
 * the first SetEnable call, which then plays the in or out transition.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;

namespace LandeLor.Game {
	class clQGuiPartyEditStatusAbilityLock : clQGuiBase
	{
		public clQGuiPartyEditStatusAbilityLock () : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_lock_lv_layout";
				fi.pack_list.Add( "party_pack" );
				this.AddBundleFileInfo( fi );
			}
			nouse = true;
		}

		// 表示、非表示
		public void SetEnable( bool is_enable )
		{
			nouse = false;

			if( is_enable )
			{
				In();
			}
			else
			{
				Out();
			}
		}

		// テキストセット
		public void SetLevelText( string text )
		{
			SetText( "sw_lock_lv_lock_text", text, true, false );
		}
	}
}
