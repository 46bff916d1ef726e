/*
 * Notice list popup together with the button types it holds. clQGuiMessageBoxList lays buttons out
 * in the "list_area" scroll view and runs a per-frame phase machine like the help list: wait for
 * the in-animation, react to the first button reporting GetOffEdge, wait for its animation, and
 * report indices to an InputDelegate. clQGuiMessageButtonBase adds a height query that turns the
 * scroll offset into a button count, and clQGuiMessageBoxListButton fills the title, dates, a new
 * marker and a category icon.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiMessageBoxList : clQGuiBase
	{

		/// <summary>
		/// Buttons in insertion order; the index passed to the delegate is a position in this list.
		/// </summary>
		List<clQGuiMessageButtonBase> m_btns;
		clQGuiMessageButtonBase m_touchBtn;

		private InputDelegate m_delegate;
    
		// コンストラクタ
		public clQGuiMessageBoxList() : base( PostRenderManager.emGuiLayer.POPUP1 )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_root_help_type_a_list_layout";
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );

			AssetBundleFileInfo bundle_file_info_common = new AssetBundleFileInfo();
			bundle_file_info_common.bundle = "Layout_common";
			bundle_file_info_common.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add( bundle_file_info_common );

			m_btns = new List<clQGuiMessageButtonBase>();
		}

		// 初期化
		protected override void Initialize()
		{
			SetOutScreenUpdateById( "mask1", true );
			SetOutScreenUpdateById( "mask2", true );
			base.Initialize();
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
					// ボタンにタッチが行われているかチェックする
					for( int i = 0; i < m_btns.Count; ++i ){
						if( m_btns[i].GetOffEdge() ){
							m_touchBtn = m_btns[i];
							EnableTouchCheck( false );
							m_phase = emPhase.ANIM_TOUCH;

							if( m_touchBtn != null ){
								GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
							}

							// HIT 内容を返す
							if( m_delegate != null ){
								m_delegate.OffEdgeFunc( i );								
							}
							break;
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					// ボタンのアニメーションが終わるまで待つ
					if( m_touchBtn.IsWaiting() ){
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
						// Only clQGuiMessageBoxListButton instances get AnimeEndFunc; other
						// clQGuiMessageButtonBase buttons report just OffEdgeFunc.
						if( m_touchBtn is clQGuiMessageBoxListButton ){
							int index = m_btns.FindIndex( delegate(clQGuiMessageButtonBase obj) { return obj == m_touchBtn; } );
							if( m_delegate != null ){
								m_delegate.AnimeEndFunc( index );								
							}
						}
					}
					break;
				case emPhase.ANIM_EN:
					// Unlike the other phases, ANIM_EN does not wait on CheckAnimation: every
					// button and the list are turned off in the same frame.
					foreach( clQGuiButton item in m_btns ){
						item.Off();
					}
					Off();
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}
    
		// お知らせボタン挿入
		public void AddBtn( clQGuiMessageButtonBase btn )
		{
			// Added to m_btns before the scroll view; m_btns is created in Awake, so this must
			// come after it.
			m_btns.Add( btn );
			AddInScrollViewY( "list_area", btn );
		}

		// input delegate セッター
		public void SetDelegate( InputDelegate clDelegate )
		{
			m_delegate = clDelegate;
		}

		// ｽｸﾛｰﾙされた分のボタン数をひょうじ
		public float GetScrollPos()
		{
			// Converts the vertical scroll offset into a count of buttons, taking the first
			// button's height as every row's height: an offset of 300 with 100-high buttons gives
			// 3.0. An empty list, a missing scroll view or a non-positive height returns 0, which
			// also avoids dividing by zero.
			if( m_btns.Count == 0 ){
				return 0.0f;
			}
			ScrollView scroll = (ScrollView)layout.Root.FindViewById( "list_area" );
			if( scroll != null ){
				float scrollY = scroll.ScrollPosY;
				float height = m_btns[0].GetHeight();
				return (height > 0.0f) ? (scrollY / height) : 0.0f;
			}
			return 0.0f;
		}
	}

	public class clQGuiMessageButtonBase : clQGuiButton
	{
		public clQGuiMessageButtonBase()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		/// <summary>
		/// Reads the height of the layout root; GetScrollPos uses the first button's value as the
		/// row height.
		/// </summary>
		public float GetHeight()
		{
			return layout.Root.Height;
		}
	}

	public class clQGuiMessageBoxListButton : clQGuiMessageButtonBase
	{
		public clQGuiMessageBoxListButton()
		{}

		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_top_anim_layout";
			bundle_file_info.anim_list.Add("help_sw_top_anim_anim");
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );
		}

		public override void In()
		{
			layout.Root.SetOutScreenUpdate(true);	// 背景画像がでかいので
			base.In();
		}

		public void SetTitleText(String bank, String key)
		{
			SetText( "sw_top_txt", bank, key, true);
		}
		public void SetTitleText(String message)
		{
			SetText( "sw_top_txt", message, true, false);
		}
		public void SetMessageType(long type)
		{
			// Type 1 shows both the time base image and the time text; any other value hides both.
			ImageView new_icon = (ImageView)layout.Root.FindViewByExId( "sw_top_time_base" );
			TextView old_text = (TextView)layout.Root.FindViewByExId( "sw_top_time_txt" );
			if( new_icon is ImageView ){
				new_icon.enabled = (type == 1);
			}
			if( old_text is TextView ){
				old_text.enabled = (type == 1);
			}
		}
		public void SetPastDate(String date)
		{
			SetText( "sw_top_time_txt", date, true, false);
		}
		// 右上日付
		public void SetDate(String date)
		{
			SetText( "sw_mestype_ymd_ymdtxt", date, true, false);
		}
		public void SetDispNew( bool is_disp )
		{
			// Toggles IsRender, whereas SetMessageType switches enabled.
			ImageView new_icon = (ImageView)layout.Root.FindViewByExId( "sw_top_new" );
			if( new_icon is ImageView ){
				new_icon.IsRender = is_disp;
			}
		}

		private const int MESSAGETYPE_NUM = 5;
		// 左上アイコン画像
		public void SetMessageCategory(long category)
		{
			// Categories 0 to 4 are accepted and others return without touching the icon; category
			// 3 gives the key "help_mestype_03".
			if( category < 0 || category >= MESSAGETYPE_NUM ){
				return;
			}
			ImageView img = (ImageView)layout.Root.FindViewByExId( "sw_mestype_ymd_mestype" );
			if( img is ImageView ){
				String key = "help_mestype_" + category.ToString("D02");
				img.SetTexture( uvMan.GetTexUVList("help_pack"), uvMan.GetUVData( key ) );
			}
		}
	}
}
