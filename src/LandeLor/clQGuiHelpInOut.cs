/*
 * Middle and inner layers of the help popup. clQGuiHelpInOut loads the pop animation layout and
 * places a clQGuiHelpList at its "pop_pos" anchor, forwarding buttons, content views and the
 * delegate to it. clQGuiHelpList puts everything into the "listspace" scroll view, keeps only
 * buttons in m_btns, and runs a per-frame phase machine: wait for the in-animation, poll the
 * buttons, wait for the pressed button's animation, then report its index through the delegate.
 * The order of AddBtn calls fixes the indices the delegate receives.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	class clQGuiHelpInOut : clQGuiBase
	{
		clQGuiHelpList m_list;

		public clQGuiHelpInOut()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_help_pop_anim_layout";
			bundle_file_info.anim_list.Add("help_sw_help_pop_anim_anim");
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );

			AssetBundleFileInfo bundle_file_info_common = new AssetBundleFileInfo();
			bundle_file_info_common.bundle = "Layout_common";
			bundle_file_info_common.pack_list.Add("common_00_pack");
			AddBundleFileInfo( bundle_file_info_common );

			m_list = new clQGuiHelpList();
			AddChild( "pop_pos", m_list );
		}

		public void AddBtn( clQGuiButton btn )
		{
			m_list.AddBtn( btn );
		}
		public void AddDisp( clQGuiBase disp )
		{
			m_list.AddDisp( disp );
		}
		public void SetDelegate( InputDelegate back )
		{
			m_list.SetDelegate( back );
		}
	}
	/// <summary>
	/// Scrolling list whose buttons are polled every frame; m_TouchButton remembers the button
	/// whose animation is awaited between ON_00 and ANIM_TOUCH.
	/// </summary>
	class clQGuiHelpList : clQGuiBase
	{
		private InputDelegate m_delegate;
		List<clQGuiButton> m_btns;
		clQGuiButton m_TouchButton;
		public clQGuiHelpList()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{
			
		}

		protected override void Awake()
		{
			AssetBundleFileInfo bundle_file_info = new AssetBundleFileInfo();
			bundle_file_info.bundle = "Layout_help";
			bundle_file_info.layout = "help_sw_pop_layout";
			bundle_file_info.pack_list.Add("help_pack");
			bundle_file_info_list.Add( bundle_file_info );

			AssetBundleFileInfo bundle_file_info_common = new AssetBundleFileInfo();
			bundle_file_info_common.bundle = "Layout_common";
			bundle_file_info_common.pack_list.Add("common_00_pack");
			AddBundleFileInfo( bundle_file_info_common );

			// Created here, so AddBtn must be called after Awake.
			m_btns = new List<clQGuiButton>();
		}
		protected override void Initialize()
		{
			ScrollView list = (ScrollView)layout.Root.FindViewById( "listspace" );
			// scl66794目盛り付きのスクロールバーを使用
			list.ScrollBarH.BarImageName = "scr_bar_elm_00";
			list.ScrollBarV.BarImageName = "scr_bar_elm_00";
			list.ScrollBarH.ImageName = "scr_bar_00";
			list.ScrollBarV.ImageName = "scr_bar_00";
			list.SettingTexture( uvMan );
		}
		protected override void DoUpdate()
		{
			// Touch 0 is fed to the layout every frame before the phase switch, so views receive
			// input in every phase.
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
							m_TouchButton = m_btns[i];
							EnableTouchCheck( false );
							m_phase = emPhase.ANIM_TOUCH;
							if( m_TouchButton != null ){
								GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
							}
							if( m_delegate != null ){
								m_delegate.OffEdgeFunc( i );								
							}
							break;
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					// ボタンのアニメーションが終わるまで待つ
					if( m_TouchButton.IsWaiting() ){
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
						// The index is searched again rather than kept from ON_00; with no
						// duplicate buttons it equals the i given to OffEdgeFunc, e.g. the third
						// added button yields 2 both times.
						int index = m_btns.FindIndex( delegate(clQGuiButton obj) { return obj == m_TouchButton; } );
						if( m_delegate != null ){
							m_delegate.AnimeEndFunc( index );								
						}
					}
					break;
				case emPhase.ANIM_EN:
					// Off is called only after the exit animation has finished.
					if( !layout.Root.CheckAnimation() ){
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}
		public override void In()
		{
			layout.Root.EnableTouchCheck( true );
			base.In();
		}
		public void AddBtn( clQGuiButton btn )
		{
			// Both the scroll view and m_btns take the button, so a delegate index counts buttons
			// only, not views added through AddDisp.
			AddInScrollViewY( "listspace", btn );
			m_btns.Add( btn );
		}
		public void AddDisp( clQGuiBase disp )
		{
			AddInScrollViewY( "listspace", disp );
		}
		public void SetDelegate( InputDelegate back )
		{
			m_delegate = back;
		}
	}
}
