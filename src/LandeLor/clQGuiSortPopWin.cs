/*
 * Sort and refine selection popup with an OK button. Nine sort buttons and five refine buttons
 * live in two clQGuiButtonArea scroll areas. Awake creates and loads the buttons, and IsLoadEnd
 * reports when they are all ready. Initialize then labels the buttons, places them in their areas
 * and sets the starting indices. Each press updates m_sort_touch_index or m_refine_touch_index,
 * and RefleshButtonState leaves at most one button per group selected. The OK button hands both
 * indices to the InputDelegate: first through OffEdgeFunc on release, then through AnimeEndFunc
 * once the button's animation is done.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	/* ソートポップウィンドウ */
	public class clQGuiSortPopWin : clQGuiBase {
		// プレイヤーフィルターエリア
		clQGuiButtonArea SortArea;
		// プレイヤー絞込みエリア
		clQGuiButtonArea RefineArea;
		// OKボタン
		clQGuiButton m_btn_00 = null;
		// ソートボタン要素リスト
		List<clQGuiSortButton> SortButton;
		// 絞込みボタン要素リスト
		List<clQGuiSortButton> RefineButton;
		// ソートエリアで選択しているインデックス
		int m_sort_touch_index;
		// 絞込みエリアで選択しているインデックス
		int m_refine_touch_index;

		/* コンストラクタ */
		public  clQGuiSortPopWin( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP5 ) : base( layer )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_root_sort_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );

			this.m_btn_00 = new clQGuiButton();
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_btn_pop_c2_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_btn_pop_c2_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.m_btn_00.AddBundleFileInfo( flInfo );

			this.SortArea = new clQGuiButtonArea();
			this.RefineArea = new clQGuiButtonArea();

			this.SortButton = new List<clQGuiSortButton>();
			this.RefineButton = new List<clQGuiSortButton>();

			this.AddChild( "pop1", this.RefineArea );
			this.AddChild( "pop2", this.SortArea );
			this.AddChild( "btn", this.m_btn_00 );

			// フィルター要素を9つ作る
			for ( int i = 0; i < 9; i ++ )
			{
				clQGuiSortButton sort = new clQGuiSortButton();
				sort.UncheckScroll = true;
				this.SortButton.Add( sort );
				sort.Load();
			}

			// レアリティ絞込み要素を5つ作る
			for ( int i = 0; i < 5; i ++ )
			{
				clQGuiSortButton refine = new clQGuiSortButton();
				refine.UncheckScroll = true;
				this.RefineButton.Add( refine );
				refine.Load();
			}
		}

		protected override void DoUpdate()
		{
			TouchInfo touchInfo = InputManager.Instance.GetTouchInfo( 0 );

			// Touch is fed to the root layout every frame, whatever the phase.
			if ( touchInfo != null ) {
				this.layout.Root.TouchUpdate( touchInfo );
			}

			switch ( this.m_phase ) {
				case emPhase.ANIM_IN:
					if ( this.layout.Root.CheckAnimation() == false ) {
						this.layout.Root.StartAllAnimLoop( "lo_" );
						this.InitButtonTouched();
						this.EnableTouchCheck( true, true );
						this.m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					// The OK release, the sort loop and the refine loop are all checked in the
					// same frame. Each one that fires overwrites m_TouchButton, so the last one
					// checked wins. Within each loop, only the first released button is taken.
					if ( this.m_btn_00.GetOffEdge() ) {
						this.EnableTouchCheck( false, true );
						this.m_phase = emPhase.ANIM_TOUCH;
						this.m_TouchButton = this.m_btn_00;

						if ( this.m_delegate != null ) {
							// Receives the indices current at release time. A sort or refine touch
							// later in this same frame can still change them.
							m_delegate.OffEdgeFunc( this.m_sort_touch_index,this.m_refine_touch_index);
						}

					}

					// フィルター要素が押されたか
					for ( int i = 0; i < this.SortButton.Count; i ++ ) {
						// 押されている
						if ( this.SortButton[ i ].GetOffEdge() ) {
							this.EnableTouchCheck( false, true );
							this.m_phase = emPhase.ANIM_TOUCH;
							this.m_sort_touch_index = i;
							this.m_TouchButton = this.SortButton[ i ];
							GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_CHECK );
							this.RefleshButtonState();
							break;
						}
					}

					// 絞込み要素が押されているか
					for ( int i = 0; i < this.RefineButton.Count; i ++ ) {
						// 押されている
						if ( this.RefineButton[ i ].GetOffEdge() ) {
							this.EnableTouchCheck( false, true );
							this.m_phase = emPhase.ANIM_TOUCH;
							this.m_refine_touch_index = i;
							this.m_TouchButton = this.RefineButton[ i ];
							GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_CHECK );
							this.RefleshButtonState();
							break;
						}
					}
					break;
				case emPhase.ANIM_TOUCH:

					// Only the OK button waits for its own animation before the popup returns to
					// ON_00 and calls AnimeEndFunc. After a sort or refine touch, the popup goes
					// back to ON_00 on the next frame.
					if ( this.m_TouchButton != null ) {
						if ( this.m_TouchButton == this.m_btn_00 ) {
							if ( this.m_TouchButton.IsWaiting() ) {
								this.EnableTouchCheck( true, true );
								this.m_phase = emPhase.ON_00;
								if ( this.m_delegate != null ) {
									m_delegate.AnimeEndFunc( this.m_sort_touch_index,this.m_refine_touch_index );
								}

							}
						} else {
							this.EnableTouchCheck( true, true );
							this.m_phase = emPhase.ON_00;
						}
					}
					break;
				case emPhase.ANIM_EN:
					if ( this.layout.Root.CheckAnimation() == false ) {
						this.EnableTouchCheck( false, true );
						this.Off();
					}
					break;
			}
        }

		public override void In()
		{
			// The exclusive touch and the disabled back key set here are undone in Off, not in
			// Out.
			GameManager.Instance.QguiManager.SetTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
			LanbeTix.InputManager.Instance.BackKeyAble = false;
			base.In();
			this.m_btn_00.ChengeTexture( "btntxt", "pop_w_pack", "pop_btn_btxt_r_00" );
		}

		public override void Off()
		{
			GameManager.Instance.QguiManager.SetTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.NORMAL );
			LanbeTix.InputManager.Instance.BackKeyAble = true;
			base.Off();
		}

		/// <summary>
		/// The starting indices may be any int. A value outside the button range leaves that group
		/// with no button selected.
		/// </summary>
		public void Initialize( int sort_touch_button, int refine_touch_button )
		{
			string[] SortText = new string[] {
				"com_popw_sort7",
				"com_popw_sort8",
				"com_popw_sort9",
				"com_popw_sort10",
				"com_popw_sort11",
				"com_popw_sort12",
				"com_popw_sort13",
				"com_popw_sort14",
				"com_popw_sort15",
			};

			string[] RefineText = new string[] {
				"com_popw_sort1",
				"com_popw_sort2",
				"com_popw_sort3",
				"com_popw_sort4",
				"com_popw_sort5",
			};

			for ( int i = 0; i < this.SortButton.Count; i ++ ) {
				this.SortButton[ i ].ChangeText( MessageManager.Instance.GetMessage( "T_Party", SortText[ i ] ) );
				this.SortArea.AddSortButton( this.SortButton[ i ] );
			}

			for ( int i = 0; i < this.RefineButton.Count; i ++ ) {
				this.RefineButton[ i ].ChangeText( MessageManager.Instance.GetMessage( "T_Party", RefineText[ i ] ) );
				this.RefineArea.AddSortButton( this.RefineButton[ i ] );
			}
			
			this.m_sort_touch_index = sort_touch_button;
			this.m_refine_touch_index = refine_touch_button;

			// The areas are set up after the buttons have been added. The state refresh runs last,
			// so it sees the indices just stored.
			this.SortArea.Initialize();
			this.RefineArea.Initialize();
			this.RefleshButtonState();
		}

		public void SetDelegate( InputDelegate clDelegate )
		{
			this.m_delegate = clDelegate;
		}

		public bool IsLoadEnd()
		{
			// Starts true and combines every button's IsReady with &=, so every button is checked.
			// The result is true only when all fourteen buttons are ready.
			bool isLoadEnd = true;
			foreach ( var item in this.SortButton ) {
				isLoadEnd &= item.IsReady();
			}
			foreach ( var item in this.RefineButton ) {
				isLoadEnd &= item.IsReady();
			}

			return isLoadEnd;
		}

		/// <summary>
		/// Runs when the in animation ends. The remembered buttons jump straight to the on state
		/// without animating, and the other buttons are left as they are.
		/// </summary>
		private void InitButtonTouched()
		{
			for ( int i = 0; i < this.SortButton.Count; i ++ ) {
				if ( i == this.m_sort_touch_index ) {
					this.SortButton[ i ].ForceSet();
				}
			}

			for ( int i = 0; i < this.RefineButton.Count; i ++ ) {
				if ( i == this.m_refine_touch_index ) {
					this.RefineButton[ i ].ForceSet();
				}
			}
		}

		/// <summary>
		/// Calls Set on the selected index and UnSet on every other index. For example, moving the
		/// sort selection from 2 to 4 makes button 2, whose IsTouch is true, animate back to off.
		/// Buttons that are already off call ForceUnSet and stay in ON_00.
		/// </summary>
		private void RefleshButtonState()
		{
			// フィルターエリアインデックスが押されているか
			for ( int i = 0; i < this.SortButton.Count; i ++ ) {
				// 押されている
				if ( i == this.m_sort_touch_index ) {
					this.SortButton[ i ].Set();
				}
				else {
					this.SortButton[ i ].UnSet();
				}
			}

			// 絞込みエリアインデックスが押されているか
			for ( int i = 0; i < this.RefineButton.Count; i ++ ) {
				// 押されている
				if ( i == this.m_refine_touch_index ) {
					this.RefineButton[ i ].Set();
				}
				else {
					this.RefineButton[ i ].UnSet();
				}
			}
		}

		InputDelegate m_delegate;
		clQGuiButton m_TouchButton;

	}

	
}
