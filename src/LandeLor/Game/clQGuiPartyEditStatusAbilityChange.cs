/*
 * Wraps the change-marker layout and its animation set. The owning ability slot can start loops
 * and one-shot transitions by name, and can poll whether an animation is still running. Awake adds
 * the party layout with its animation, plus the common pack, to the bundle list.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
			
namespace LandeLor.Game {
	class clQGuiPartyEditStatusAbilityChange : clQGuiBase
	{
		public clQGuiPartyEditStatusAbilityChange() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_btn_change_layout";
				fi.anim_list.Add( "party2_sw_btn_change_anim" );
				fi.pack_list.Add( "party_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.bundle_file_info_list.Add( fi );
			}
		}

		/// <summary>
		/// Forwards to the layout root. The slot's DoUpdate waits for this to return false before
		/// moving to the next phase.
		/// </summary>
		public bool CheckAnimation()
		{
			return layout.Root.CheckAnimation();
		}

		public void StartAllAnimLoop( string id )
		{
			layout.Root.StartAllAnimLoop( id );
		}

		public void StartAllAnimGoStop( string id )
		{
			layout.Root.StartAllAnimGoStop( id );
		}
	}
	
}
