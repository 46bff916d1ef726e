/*
 * Two party screen buttons whose only extra work is loading a layout and changing what they show.
 * The auto button swaps its caption image or its background image using a texture bank and key.
 * The sort button sets its caption as text taken from a message bank and key. The auto button
 * loads only the party pack, while the sort button adds the common pack as well.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    //-------------------------------------------------------------------------
    // オートボタン
    //-------------------------------------------------------------------------
    public class clQGuiPartyAutoButton : LandeLor.clQGuiButton
    {
		public	clQGuiPartyAutoButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

		protected override void Awake()
		{
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_party2";
				info.layout		= "party2_sw_edit_btn_01_anim_layout";
				info.anim_list.Add( "party2_sw_edit_btn_01_anim_anim" );
				info.pack_list.Add( "party_pack" );

				base.bundle_file_info_list.Add( info );
			}
		}

		public void ChangeText ( string bank, string key )
		{
			// The view changes only when the lookup returns an ImageView; a null result or any
			// other view type fails the is test and is left alone.
			ViewBase view_base = layout.Root.FindViewByExId( "sw_edit_btn_01_txt" );
			
			if( view_base is ImageView )
			{
				ImageView view = (ImageView)view_base;
				view.SetTexture( uvMan.GetTexUVList( bank ), uvMan.GetUVData( key ) );
			}
		}

		public void ChangeTexture ( string bank, string key )
		{
			ViewBase view_base = layout.Root.FindViewByExId( "sw_edit_btn_01_btn" );
			
			if( view_base is ImageView )
			{
				ImageView view = (ImageView)view_base;
				view.SetTexture( uvMan.GetTexUVList( bank ), uvMan.GetUVData( key ) );
			}
		}
	}

    //-------------------------------------------------------------------------
    // パーティの並び替えボタン
    //-------------------------------------------------------------------------
    public class clQGuiPartySortButton : LandeLor.clQGuiButton
    {
		public	clQGuiPartySortButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

		protected override void Awake()
		{
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_party2";
				info.layout		= "party2_sw_btn_sort_anim_layout";
				info.anim_list.Add( "party2_sw_btn_sort_anim_anim" );
				info.pack_list.Add( "party_pack" );

				base.bundle_file_info_list.Add( info );
			}
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_common";
				info.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info );
			}
		}

		public void	ChangeText ( string bank, string key )
		{
			// Here bank and key name a message rather than a texture, so the sort caption is text
			// set through SetText, not an image.
			string message = MessageManager.Instance.GetMessage( bank, key );
			SetText( "sw_btn_sort_bt_txt", message );
		}
	}

}	//	namespace LandeLor
