/*
 * Shows the party-edit character list: a scroll view of character panels, a sort button, and a
 * second button that appears only for the helper list type. Awake registers the layout bundles and
 * child buttons, and Initialize hides the navigation strip. In starts the entry animations, then
 * DoUpdate runs a phase machine: it forwards touches to the layout, watches each panel for hold or
 * tap, and reports the sort button through the delegate. The owner adds panels with AddPanel,
 * fills them with UpdatePanelData, and polls GetHoldBtnIndex, GetPushBtnIndex and
 * GetPushNoSelectBtn, each of which returns -1 when nothing is selected.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	/// <summary>
	/// パーティ編成のキャラクター一覧
	/// </summary>
	public class clQGuiCharaList : clQGuiBase
	{
		/// <summary>
		/// Chooses scroll direction and panel look: eParam and eHelper scroll horizontally and
		/// every other type vertically, only eHelper shows the no-select button, and only eAbility
		/// panels display ability text.
		/// </summary>
		public enum ListType
		{
			eParam,
			eAbility,
			eHelper,
			eDeck,
		}

		private ListType m_type;

		//----ボタン
		private const int SortButton = 0;
		private const int DropButton = 1;

		/// <summary>
		/// Shown by In only when the type is eHelper; releasing it sets m_push_no_select_btn to 0
		/// for one update.
		/// </summary>
		private clQGuiButton m_no_select_btn;

		private clQGuiPartySortButton m_sort;

		/// <summary>
		/// Panels in the order they were added to the scroll view; the hold and push indices and
		/// UpdatePanelData's running index all refer to positions in this list.
		/// </summary>
		private List<clQGuiCharaListPanel> m_list;

		// コールバック
		private InputDelegate m_delegate;

		/// <summary>
		/// Button whose release animation ANIM_TOUCH waits on; in this class only m_sort is ever
		/// stored here.
		/// </summary>
		private clQGuiButton m_TouchButton;
		/// <summary>
		/// Index into m_list of the panel being held, or -1; it stays set for as long as that panel
		/// is still touched.
		/// </summary>
		private int m_hold_btn_idx = -1;
		private int m_push_btn_idx = -1;
		/// <summary>
		/// 0 while a no-select release is pending and -1 otherwise; ANIM_03 clears it on the next
		/// update.
		/// </summary>
		private int m_push_no_select_btn = -1;

		//===================================================================================================
		/*!
         *  @brief		コンストラクタ
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public clQGuiCharaList( ListType type = ListType.eParam, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT )
			: base( layer )
		{
			m_type = type;
		}

		//============================================================
		/*
		*@brief  初期化
		*@param  なし
		*@retval なし
		*/
		//============================================================
		protected override void Awake()
		{
			// Registers two bundles for the list itself, the list layout with the party pack and
			// the common pack; the no-select button then gets its own animated layout plus the
			// common pack before both buttons are attached under "btn_sort" and "btn".
			AssetBundleFileInfo root_param = new AssetBundleFileInfo();
			root_param.bundle = "Layout_party2";
			root_param.layout = "party2_root_ch_list_layout";
			root_param.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( root_param );
			AssetBundleFileInfo common_param = new AssetBundleFileInfo();
			common_param.bundle = "Layout_common";
			common_param.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common_param );

			m_sort = new clQGuiPartySortButton();
			m_list = new List<clQGuiCharaListPanel>();

			m_no_select_btn = new clQGuiButton();
			AssetBundleFileInfo button_param = new AssetBundleFileInfo();
			button_param.bundle = "Layout_party2";
			button_param.layout = "party2_sw_ch_list_btn_anim_layout";
			button_param.anim_list.Add( "party2_sw_ch_list_btn_anim_anim" );
			button_param.pack_list.Add( "party_pack" );
			m_no_select_btn.AddBundleFileInfo( button_param );
			AssetBundleFileInfo common_param2 = new AssetBundleFileInfo();
			common_param2.bundle = "Layout_common";
			common_param2.pack_list.Add( "common_00_pack" );
			m_no_select_btn.AddBundleFileInfo( common_param2 );

			AddChild( "btn_sort", m_sort );
			AddChild( "btn", m_no_select_btn );
		}

		//============================================================
		/*
		*@brief  レイアウト初期設定
		*@param  なし
		*@retval なし
		*/
		//============================================================
		protected override void Initialize()
		{
			m_sort.ChangeText( "T_Party", "party_ch_sort" );

			// Keeps the no-select button hidden until In decides from the list type whether to
			// show it.
			m_no_select_btn.Off();

			ScrollView list = (ScrollView)layout.Root.FindViewById( "list" );
			list.WrapContent = ScrollView.WRAP_ANIME_MODE.FORWARD;

			ImageView base_pic = (ImageView)layout.Root.FindViewByExId( "root_ch_list_navi" );
			TextView text = (TextView)layout.Root.FindViewByExId( "root_ch_list_navi_txt" );
			// The navigation strip starts hidden; UseNavigateBase is the only method here that
			// turns it back on.
			base_pic.enabled = false;
			text.enabled = false;
		}

		//===================================================================================================
		/*!
         *  @brief		インアニメーション処理
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public virtual void In()
		{
			// In only acts from OFF_00, so calling it while the list is already showing or
			// animating does nothing.
			if( m_phase != emPhase.OFF_00 )
				return;

			layout.Root.enabled = true;   // レイアウトのアップデートを開始する
			// Plays every animation whose name starts with "in_", and ANIM_IN in DoUpdate waits
			// until CheckAnimation reports none running.
			layout.Root.StartAllAnimGoStop( "in_" );

			m_sort.In();
			for( int i = 0; i < m_list.Count; i++ )
			{
				m_list[i].In();
			}
			if( m_type == ListType.eHelper )
				m_no_select_btn.In();
			else
				m_no_select_btn.Off();

			layout.Root.SetActiveGameObject( true );
			LayoutDraw = true;

			m_phase = emPhase.ANIM_IN;
		}

		//============================================================
		/*
		*@brief  更新処理
		*@param  なし
		*@retval なし
		*/
		//============================================================
		protected override void DoUpdate()
		{
			//レイアウト側のアップデート
			TouchInfo touchinfo = InputManager.Instance.GetTouchInfo( 0 );
			// Touch 0 is passed to the layout on every update whatever the phase, so scrolling
			// keeps working during the phase-specific waits below.
			if( touchinfo != null )
			{
				layout.Root.TouchUpdate( touchinfo );
			}

			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					if( !layout.Root.CheckAnimation() )
					{
						// Re-applies the FORWARD wrap mode once the entry animation ends, but only
						// for the horizontal list types.
						if( m_type == ListType.eParam || m_type == ListType.eHelper )
						{
							ScrollView list = (ScrollView)layout.Root.FindViewById( "list" );
							list.WrapContent = ScrollView.WRAP_ANIME_MODE.FORWARD;
						}

						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					// The first panel that is holding or tapped wins and the loop stops, and hold
					// is checked before tap on each panel; the no-select and sort checks below
					// still run in the same update, and if either fires, its phase is the one that
					// stands.
					for( int i = 0; i < m_list.Count; i++ )
					{
						if( m_list[i].IsHold )
						{
							m_hold_btn_idx = i;
							m_phase = emPhase.ANIM_04;
							break;
						}
						else if( m_list[i].IsTouch() )
						{
							m_push_btn_idx = i;
							m_phase = emPhase.ANIM_05;
							break;
						}
					}
					// Moves to ANIM_03, which resets the value on the next update, so the owner
					// sees 0 from GetPushNoSelectBtn for exactly one update cycle.
					if( m_no_select_btn.GetOffEdge() )
					{
						m_push_no_select_btn = 0;
						m_phase = emPhase.ANIM_03;
					}

					// Touch is disabled so no other button reacts while the sort animation plays;
					// the delegate gets OffEdgeFunc(SortButton) now and AnimeEndFunc(SortButton)
					// once the button reports IsWaiting.
					if( m_sort.GetOffEdge() )
					{
						EnableTouchCheck( false );
						m_phase = emPhase.ANIM_TOUCH;

						m_TouchButton = m_sort;

						if( m_delegate != null )
						{
							m_delegate.OffEdgeFunc( SortButton );
						}
					}
					break;
				case emPhase.ANIM_TOUCH:

					if( m_TouchButton.IsWaiting() )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;

						if( m_TouchButton == m_sort && m_delegate != null )
						{
							m_delegate.AnimeEndFunc( SortButton );
						}
					}
					break;
				case emPhase.ANIM_03:
					m_push_no_select_btn = -1;
					m_phase = emPhase.ON_00;
					break;
				case emPhase.ANIM_04:
					// Stays in the hold phase until the held panel no longer reports a touch, then
					// clears the index and returns to normal input.
					if( !m_list[m_hold_btn_idx].IsTouch() )
					{
						m_hold_btn_idx = -1;
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ANIM_05:
					// Leaves as soon as the tapped panel's IsHold is false; the panel recomputes
					// that flag every update, so a plain tap usually clears the index on the next
					// update unless the tap becomes a hold.
					if( !m_list[m_push_btn_idx].IsHold )
					{
						m_push_btn_idx = -1;
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ANIM_EN:
					// Once the exit animations have finished, Off hides the list.
					if( !layout.Root.CheckAnimation() )
					{
						Off();
					}
					break;
				case emPhase.OFF_00:
					// While off, all three selection indices are forced back to -1 on every update
					// and layout updates are stopped.
					m_hold_btn_idx = -1;
					m_push_btn_idx = -1;
					m_push_no_select_btn = -1;

					layout.Root.enabled = false;   // レイアウトのアップデートを停止
					break;
			}
		}

		//============================================================
		/*
		*@brief　現在の所持数を表示
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void SetListNum( string msg )
		{
			SetText( "root_ch_list_num", msg );
		}

		//============================================================
		/*
		*@brief　コストを表示
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void SetCostNum( string msg )
		{
			SetText( "sw_cost_cost", msg );
		}

		//============================================================
		/*
		*@brief　ナビゲート用のテキスト
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void SetNavigateText( string msg )
		{
			SetText( "root_ch_list_navi_txt", msg );
		}

		//============================================================
		/*
		*@brief  リストに持たせるパネルの追加
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void AddPanel( clQGuiCharaListPanel panel )
		{
			// The panel must be added with the same list type that the list uses, because the
			// scroll axis chosen here and the panel's own layout both depend on it.
			if( m_type == ListType.eParam || m_type == ListType.eHelper )
				AddInScrollViewX( "list", panel );
			else
				AddInScrollViewY( "list", panel );

			m_list.Add( panel );
		}

		public void ClearPanel()
		{
			// Removes each panel from the scroll view before emptying m_list, so the two stay in
			// step.
			foreach( var p in m_list )
				RemoveFromScrollView( "list", p, true );

			m_list.Clear();
		}

		//============================================================
		/*
		*@brief  通常のコールバック設定
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void SetDelegate( InputDelegate clDelegate )
		{
			m_delegate = clDelegate;
		}

		//============================================================
		/*
		*@brief  所持データを表示
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void UpdatePanelData( List<PossessionData> data )
		{
			// index advances only for entries whose ID is not -1, so the panels must have been
			// added in the same order with those entries skipped; for example, IDs [5, -1, 8] fill
			// panels 0 and 1, and m_list needs at least as many panels as valid entries.
			int index = 0;
			for( int i = 0; i < data.Count; i++ )
			{
				if( data[i]._info.ID == -1 )
					continue;

				{
					if( m_type == ListType.eParam || m_type == ListType.eHelper )
					{
					}
					else
					{
						// For the vertical list types, the ability name comes from the "Ab_name"
						// messages using the key "ab_id_" plus the ID (for example "ab_id_7"); a
						// negative AbilityID clears the text.
						if( data[i]._info.AbilityID >= 0 )
						{
							string ability = Singleton<MessageManager>.Instance.GetMessage( "Ab_name", "ab_id_" + data[i]._info.AbilityID );
							m_list[index].SetAbilityText( ability );
						}
						else
						{
							m_list[index].SetAbilityText( string.Empty );
						}
					}
					// The favorite mark is shown only when Favorite equals 1, and the check box
					// mirrors the entry's _use flag.
					m_list[index].SetFavorite( data[i]._info.Favorite == 1 );
					m_list[index].SetCheckBox( data[i]._use );

					index++;
				}
			}
		}

		public int GetHoldBtnIndex()
		{
			return m_hold_btn_idx;
		}

		public int GetPushBtnIndex()
		{
			return m_push_btn_idx;
		}

		public int GetPushNoSelectBtn()
		{
			return m_push_no_select_btn;
		}

		/// <summary>
		/// スクロールが下まで行ってるか
		/// </summary>
		public bool IsScrollLimit()
		{
			// Reports the scroll view's LimitLower flag.
			ScrollView list = (ScrollView)layout.Root.FindViewById( "list" );
			return list.LimitLower;
		}

		public int GetListNum()
		{
			return m_list.Count;
		}

		public float GetScrollPos()
		{
			// Converts ScrollPosY into a count of panel heights using the first panel; for
			// example, a position of 300 with 100-high panels gives 3.0, and the result is 0 when
			// the list is empty, the view is missing, or the height is not positive.
			if( m_list.Count == 0 )
				return 0;

			ScrollView list = (ScrollView)layout.Root.FindViewById( "list" );
			if( list != null )
			{
				float scrollY = list.ScrollPosY;
				float height = m_list[0].GetHeight();

				return height > 0 ? scrollY / height : 0;
			}
			return 0;
		}

		//============================================================
		/*
		*@brief  コスト制限を使わない時に呼ぶ
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void NoUseCostBase()
		{
			AbsoluteLayout backLayout = (AbsoluteLayout)layout.Root.FindViewByExId( "root_ch_list_cost" );
			// The is test is false when the lookup returns null, so a layout without the cost area
			// is skipped.
			if( backLayout is AbsoluteLayout )
			{
				backLayout.enabled = false;
			}
		}

		//============================================================
		/*
		*@brief  アビリティ装備一覧で底辺ナビ必要時呼ぶ
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void UseNavigateBase()
		{
			// Re-enables the navigation image and text that Initialize disabled; SetNavigateText
			// fills that text.
			ImageView base_pic = (ImageView)layout.Root.FindViewByExId( "root_ch_list_navi" );
			TextView text = (TextView)layout.Root.FindViewByExId( "root_ch_list_navi_txt" );
			base_pic.enabled = true;
			text.enabled = true;
		}
	}
}
