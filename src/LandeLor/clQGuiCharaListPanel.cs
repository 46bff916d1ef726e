/*
 * Implements one character panel in the list: it wraps a character icon button, picks its layout
 * from the list type, and turns icon presses into hold and tap events. On each update DoUpdate
 * clears the hold flag, adds frame time while the icon is held, and sets IsHold only after
 * HOLD_TIME seconds and only if the delegate's HoldFunc agrees. A release instead disables touch
 * until the icon's animation finishes, reporting PanelID through OffEdgeFunc and then
 * AnimeEndFunc. The Set methods pass display state straight to the icon, and the owning list reads
 * IsHold and IsTouch to drive its own phases.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiCharaListPanel : clQGuiBase
	{
		/// <summary>
		/// Value passed to the delegate's hold, release and animation-end callbacks; the caller
		/// assigns it.
		/// </summary>
		public int PanelID { get; set; }

		//----キャラ情報
		public const int DropButton = 0;
		public const int IconButton = 1;

		/// <summary>
		/// Threshold in seconds, compared against the sum of UnityEngine.Time.deltaTime while the
		/// icon stays held.
		/// </summary>
		private const float HOLD_TIME = 1f;// ホールド状態に移行する時間

		// 子クラス
		protected clQGuiCharaIconButton m_Icon;

		private clQGuiButton m_TouchButton;

		private InputDelegate m_delegate;

		/// <summary>
		/// True only for an update in which the hold threshold was passed and HoldFunc returned
		/// true; every update starts by clearing it.
		/// </summary>
		private bool m_hold_state;
		private float m_hold_elapsed;

		private clQGuiCharaList.ListType m_Type;

		//===================================================================================================
		/*!
         *  @brief		コンストラクタ
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public clQGuiCharaListPanel( clQGuiCharacter Icon = null, clQGuiCharaList.ListType type = clQGuiCharaList.ListType.eParam, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT )
			: base( layer )
		{
			m_Type = type;
			m_Icon = new clQGuiCharaIconButton( Icon );

			// Only eParam, eDeck and eAbility get a layout name; for eHelper the info carries just
			// the bundle and pack.
			AssetBundleFileInfo PanelParam = new AssetBundleFileInfo();
			PanelParam.bundle = "Layout_party2";
			PanelParam.pack_list.Add( "party_pack" );

			switch( m_Type )
			{
				case clQGuiCharaList.ListType.eParam:
				case clQGuiCharaList.ListType.eDeck:
					PanelParam.bundle = "Layout_party2";
					PanelParam.layout = "party2_sw_kyo_status_layout";
					break;
				case clQGuiCharaList.ListType.eAbility:
					PanelParam.bundle = "Layout_party2";
					PanelParam.layout = "party2_sw_ch_list_abi_layout";
					break;
			}
			bundle_file_info_list.Add( PanelParam );

			AddChild( "ch", m_Icon );
		}

		public bool IsHold { get { return m_hold_state; } }
		public clQGuiCharacter Icon { get { return m_Icon.Icon; } }

		public float GetHeight()
		{
			return layout.Root.Height;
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
			AssetBundleFileInfo common_param = new AssetBundleFileInfo();
			common_param.bundle = "Layout_common";
			common_param.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common_param );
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
			m_hold_state = false;

			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					if( !layout.Root.CheckAnimation() )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:

					// The timer is not reset when a hold fires, so after one second HoldFunc is
					// asked again on every update while the icon stays down; at 60 updates a
					// second, the threshold is passed on about the 61st update.
					if( m_Icon.IsHold() )
					{
						m_hold_elapsed += UnityEngine.Time.deltaTime;
						if( m_hold_elapsed > HOLD_TIME && m_delegate != null && m_delegate.HoldFunc( PanelID ) )
						{
							m_hold_state = true;
						}
					}
					else
					{
						m_hold_elapsed = 0.0f;
					}

					// The release is handled even after a hold, and touch stays off until the icon
					// reports IsWaiting in ANIM_TOUCH.
					if( m_Icon.GetOffEdge() )
					{
						EnableTouchCheck( false );
						m_phase = emPhase.ANIM_TOUCH;

						m_TouchButton = m_Icon;

						if( m_delegate != null )
						{
							m_delegate.OffEdgeFunc( PanelID );
						}
					}
					break;
				case emPhase.ANIM_TOUCH:

					if( m_TouchButton.IsWaiting() )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;

						if( m_TouchButton == m_Icon && m_delegate != null )
						{
							m_delegate.AnimeEndFunc( PanelID );
						}
					}
					break;
			}
		}

		public void SetTexture( int id )
		{
			m_Icon.SetTexture( id );
		}

		public void SetType( BelratorGlobal.emElement type )
		{
			m_Icon.SetType( type );
		}

		public void SetLoading( bool loading )
		{
		}

		public void SetFavorite( bool favorite )
		{
			m_Icon.SetFavorite( favorite );
		}

		public void SetRarity( int rarity )
		{
			m_Icon.SetRarity( rarity );
		}

		public void SetCheckBox( bool check )
		{
			m_Icon.SetCheckBox( check );
		}

		//============================================================
		/*
		*@brief  選択可能状態の設定
		*@param  isSelect	選択可能か
		*@retval なし
		*/
		//============================================================
		public void SetSelectable( bool isSelect )
		{
			m_Icon.SetSelectable( isSelect );
		}

		public void SetInParty( bool isParty )
		{
			m_Icon.SetInParty( isParty );
		}

		public void SetCostOver( bool isCostOver )
		{
			m_Icon.SetCostOver( isCostOver );
		}

		public void SetGrayOut( bool isOut )
		{
			m_Icon.SetGrayOut( isOut );
		}

		public void SetAbilityUse( bool isUse )
		{
			m_Icon.SetAbilityUse( isUse );
		}

		public void HideIconData()
		{
			m_Icon.HideIconData();
		}

		public void SetDropButton()
		{
			m_Icon.SetDropButton();
		}

		public void HideParamIcon()
		{
			m_Icon.HideParamIcon();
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

		public void SetAbilityText( string text )
		{
			// Ability text exists only in the eAbility layout, so for every other type this call
			// does nothing.
			if( m_Type == clQGuiCharaList.ListType.eAbility )
				SetText( "sw_ch_list_abi_abi", text );
		}

		public void SetEnableAbilityText( bool enable )
		{
			if( m_Type == clQGuiCharaList.ListType.eAbility )
			{
				TextView text = (TextView)layout.Root.FindViewByExId( "sw_ch_list_abi_abi" );
				text.Show = enable;
			}
		}
	}
}
