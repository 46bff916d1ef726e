/*
 * Record screen with a scrolling list and two toggle buttons. Awake registers the layouts and
 * creates the left button as m_allButton, unlit, and the right button as m_unAchieveButton, lit.
 * In ON_00, DoUpdate forwards touches. When an unlit button reports an off edge, it records which
 * one in m_pressedAll, disables touch and moves to ANIM_TOUCH. There it waits for that button's
 * IsWaiting, then re-enables touch and, when a delegate is set, calls AnimeEndFunc and sets the
 * button's ForcedBtn.
 */
namespace LandeLor
{
	//----------------------------------------------------------------------
	public class clQGuiTorophy : clQGuiBase
	{
		// フィールドメンバ
		InputDelegate					m_delegate;				// ボタンのデリゲート

		InputDelegate					m_allBtnDelegate;		//全ての称号ボタンデリゲート
		InputDelegate					m_unAchieveBtnDelegate;	//取得していない称号ボタンデリゲート

		clQGuiTorophyRightButton		m_unAchieveButton;		//全ての称号として使用するボタン
		clQGuiTorophyLeftButton			m_allButton;			//取得していない称号ボタン
		bool							m_pressedAll;			// true when the left button was the one released

		public
		clQGuiTorophy()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			// 初期化
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_record";
				info.layout = "record_root_rec_layout";
				info.pack_list.Add("rec_pack");
				bundle_file_info_list.Add(info);
			}
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_common";
				info.pack_list.Add("common_00_pack");
				bundle_file_info_list.Add(info);
			}

			//称号のボタン作成
			m_allButton = new clQGuiTorophyLeftButton();
			m_unAchieveButton = new clQGuiTorophyRightButton();
			AddChild("btn1", m_allButton);
			AddChild("btn2", m_unAchieveButton);

			// The right button starts lit, so at first only the left button reacts to a press.
			m_allButton.IsLight = false;
			m_unAchieveButton.IsLight = true;
		}

		protected override void DoUpdate()
		{
			switch( m_phase ){
			case emPhase.ANIM_IN:
			{
				if( !layout.Root.CheckAnimation() ){
					EnableTouchCheck( true, true );
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
				break;
			}
			case emPhase.ON_00:
			{
				LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo( LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE );
				// Touch is passed to the layout only on frames where a touch exists.
				if( touch != null ){
					layout.Root.TouchUpdate( touch );
				}

				// Only an unlit button's off edge counts. If OffEdgeFunc returns false, the break
				// leaves the switch with the phase already at ANIM_TOUCH, and the right-button
				// check is skipped for this frame.
				if( m_allButton.GetOffEdge() && m_allButton.IsLight == false)
				{
					m_pressedAll = true;
					EnableTouchCheck( false, true );
					m_phase = emPhase.ANIM_TOUCH;

					// 直接タッチされてから動画終了が呼ばれていないなら、中断
					if (m_allBtnDelegate != null)
					{
						if (m_allBtnDelegate.OffEdgeFunc() == false)
						{
							break;
						}
					}
				}

				// If both buttons release in the same frame and the first callback returns true,
				// this branch runs as well and m_pressedAll ends false, so ANIM_TOUCH waits for
				// the right button.
				if (m_unAchieveButton.GetOffEdge() && m_unAchieveButton.IsLight == false)
				{
					m_pressedAll = false;
					EnableTouchCheck( false, true );
					m_phase = emPhase.ANIM_TOUCH;

					// 直接タッチされてから動画終了が呼ばれていないなら、中断
					if (m_unAchieveBtnDelegate != null)
					{
						if (m_unAchieveBtnDelegate.OffEdgeFunc() == false)
						{
							break;
						}
					}
				}
				break;
			}
			case emPhase.ANIM_TOUCH:
			{

				// Only the button that was released in ON_00 is checked for returning to waiting.
				if(m_pressedAll && m_allButton.IsWaiting() == true)
				{
					// Setting ForcedBtn after the callback makes the button run another cycle by
					// itself. With no delegate, only touch and the phase are restored.
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;

					if (m_allBtnDelegate != null)
					{
						//デリゲート呼び出し
						m_allBtnDelegate.AnimeEndFunc();
						m_allButton.ForcedBtn = true;
					}
				}

				if(!m_pressedAll && m_unAchieveButton.IsWaiting() == true)
				{
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;

					if (m_unAchieveBtnDelegate != null)
					{
						//デリゲート呼び出し
						m_unAchieveBtnDelegate.AnimeEndFunc();
						m_unAchieveButton.ForcedBtn = true;
					}
				}
				break;
			}
			}
		}

		protected override void Initialize()
		{
			SetOutScreenUpdateById( "mask1", true );
			SetOutScreenUpdateById( "mask2", true );

			base.Initialize();
		}

		public void
		ChangeUnachieveButton( bool state )
		{
		}

		public void
		ChangeAllButton( bool state )
		{
		}

		/*
		 * リストの追加
		 */
		public void
		AddPanel( clQGuiTorophyList panel )
		{
			// Panels go into the vertical scroll view "rec_list"; RemovePanel removes them from
			// the same view.
			AddInScrollViewY( "rec_list", panel );
		}

		/*
		 * リストの削除
		 */
		public void
		RemovePanel( clQGuiTorophyList panel )
		{
			RemoveFromScrollView( "rec_list", panel, false );
		}

		/*
		 * デリゲート設定
		 */
		public void
		SetDelegate( InputDelegate back)
		{
			m_delegate = back;
		}

		/*
		 * 左右ボタンデリゲート設定
		 */
		public void
		SetSelectBtnDelegate(InputDelegate all, InputDelegate unAchieve)
		{
			m_allBtnDelegate = all;
			m_unAchieveBtnDelegate = unAchieve;
		}
		
		/*
		 * リスト  移動中フラグ
		 */
		public bool
		IsMoveScroll()
		{
			// Requires "rec_list" to be a ScrollView; otherwise the cast throws an exception.
			LanbeTix.Gfx.ScrollView scroll = (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById( "rec_list" );
			return scroll.Movement;
		}
	};

}
