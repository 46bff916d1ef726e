/*
 * Description view of the party edit panel, holding up to five ability text lines. Texts arrive as
 * ready strings, as one indexed string, or as bank and label pairs. The pairs are looked up
 * through the message manager and then passed to the array overload.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game.Common;

namespace LandeLor {
	// パーティー編成のステータス表示クラス 説明文
	public class clQGuiPartyEditStatusTypeB : clQGuiBase
	{
		const int ABILITY_NUM = 5;

		public clQGuiPartyEditStatusTypeB() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_edit_type_b_layout";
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

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		// テキストをセットする
		public void SetText( string[] message_list )
		{
			// Messages beyond five are dropped. Seven messages fill abl_1 to abl_5, and two fill
			// only abl_1 and abl_2.
			int num = message_list.Length < ABILITY_NUM ? message_list.Length : ABILITY_NUM;
			for( int i = 0; i < num; ++i )
			{
				string id = "abl_" + ( 1 + i ).ToString();
				TextView view = ( TextView )this.layout.Root.FindViewById( id );
				view.Text = message_list[ i ];
			}
		}

		// 特定の部分のテキストをセットする
		public void SetText( int index, string message )
		{
			// The index is 0-based but the view name is 1-based, so index 0 targets
			// sw_edit_type_b_abl_1. This overload looks the view up by extended id with a longer
			// prefix than the array overload.
			string id = "sw_edit_type_b_abl_" + ( index + 1 );
			TextView view = ( TextView )this.layout.Root.FindViewByExId( id );
			view.Text = message;
		}

		// バンク名とラベル名からセット
		public void SetText( string[] bank_list, string[] label_list )
		{
			int num;
			
			// The count is the shorter list's length, capped at five. Three banks and four labels
			// give three lookups.
			if( bank_list.Length < label_list.Length )
			{
				num = bank_list.Length < ABILITY_NUM ? bank_list.Length : ABILITY_NUM;
			}
			else
			{
				num = label_list.Length < ABILITY_NUM ? label_list.Length : ABILITY_NUM;
			}
			
			string[] message_list = new string[ num ];
			
			for( int i = 0; i < num; ++i )
			{
				message_list[ i ] = MessageManager.Instance.GetMessage( bank_list[ i ], label_list[ i ] );
			}
			
			SetText( message_list );
		}
	}
}
