/*
 * Notice message popup on the POPUP4 layer. Awake registers the help and common layouts, In turns
 * on touch checking, and DoUpdate feeds touch 0 to the layout and steps through the show, idle,
 * exit and off phases. Message bodies are clQGuiMessageBoxMessageText parts appended to the
 * "txt_area" scroll view, and setters fill the title, new marker, category icon and date.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
namespace LandeLor
{
	public class clQGuiMessageBoxMessage : clQGuiBase
	{
		clQGuiMessageBoxMessageText m_text;

		// コンストラクタ
		public clQGuiMessageBoxMessage() : base( PostRenderManager.emGuiLayer.POPUP4 )
		{
		}

		// 初期化時
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_root_help_type_a_layout";
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );

			AssetBundleFileInfo bundle_file_info_common = new AssetBundleFileInfo();
			bundle_file_info_common.bundle = "Layout_common";
			bundle_file_info_common.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add( bundle_file_info_common );
		}

		// インで再生
		public override void In()
		{
			EnableTouchCheck( true, true );
			base.In();
		}

		// スクリーン更新
		protected override void DoUpdate()
		{
			TouchInfo touch_info = InputManager.Instance.GetTouchInfo( 0 );
			if( touch_info != null ){
				layout.Root.TouchUpdate( touch_info );
			}
			switch( m_phase ){
				case emPhase.ANIM_IN:
					if( !layout.Root.CheckAnimation() ){
						// アニメ終了後、ルート以下のアニメーション再生開始
 						layout.Root.StartAllAnimLoop();
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					// ポップアップなのでここでは何もしない
					break;
				case emPhase.ANIM_EN:
					// Off runs once the exit animation has finished; this class never assigns
					// ANIM_EN itself.
					if( !layout.Root.CheckAnimation() ){
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		// お知らせメッセージ挿入
		public void AddText(clQGuiMessageBoxMessageText text)
		{
			// Each call stacks another text part vertically, so several paragraphs can form one
			// message.
			AddInScrollViewY( "txt_area", text );
		}
    
		public void SetTitleText(String bank, String key)
		{
			SetText( "sw_helptitle_help_title", bank, key, true);
		}
		public void SetTitleText(String message)
		{
			SetText( "sw_helptitle_help_title", message, true, false);
		}
		public void SetDispNew( bool is_disp )
		{
			ImageView new_icon = (ImageView)layout.Root.FindViewByExId( "sw_helptitle_new" );
			if( new_icon is ImageView ){
				new_icon.IsRender = is_disp;
			}
		}

		private const int MESSAGETYPE_NUM = 5;
		public void SetMessageCategory(int category)
		{
			// Same 0 to 4 range and "help_mestype_" key as the list button, but with an int
			// category; category 2 gives "help_mestype_02".
			if( category < 0 || category >= MESSAGETYPE_NUM ){
				return;
			}
			ImageView img = (ImageView)layout.Root.FindViewByExId( "sw_mestype_ymd_mestype" );
			if( img is ImageView ){
				String key = "help_mestype_" + category.ToString("D02");
				img.SetTexture( uvMan.GetTexUVList("help_pack"), uvMan.GetUVData( key ) );
			}
		}
		public void SetMessageDate(String date)
		{
			// Writes the date string as given, with no formatting.
			SetText( "sw_mestype_ymd_ymdtxt", date, true, false);
		}
	}
}
