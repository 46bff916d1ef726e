/*
 * Runs the power-up screen, where one base card and up to ten material cards are picked from a
 * horizontally scrolling list of character panels. clQGuiPowerUp owns the layout, three command
 * buttons and a PowerUpOperator. The operator adds the base button and ten material icon buttons
 * to the screen and is stepped from every phase of the screen's DoUpdate. The operator turns
 * presses into touch, hold, release and liberation callbacks, which the screen passes to an
 * OperationFuncs object while the list is not scrolling. The selected cards are stored in the
 * operator, which redraws the icon buttons whenever the selection changes.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Script;
using LandeLor.Game;
using LandeLor.Game.Menu;
using System.Collections.Generic;

namespace LandeLor
{
	/// <summary>
	/// Press tracking moves eInit, eWait, ePush, then eHold or eMove, then eRelease and back to
	/// eWait, at most one step per DoUpdate call. The pressed button, its type code and its index
	/// are kept across frames so every callback reports the same target.
	/// </summary>
	public class PowerUpOperator
	{
		/// <summary>
		/// Seconds a button must stay pressed in ePush before HoldFunc fires; at 1/60 s per frame
		/// that is 60 updates.
		/// </summary>
		private const float HOLD_TIME = 1.0f;
		/// <summary>
		/// Sets both the number of material buttons and the cap that SetMaterialChara enforces.
		/// </summary>
		private const int MATERIAL_NUM = 10;
		/// <summary>
		/// Type codes carried in PackParamater._type; CharaIconHold treats BASE_BUTTON on its own
		/// and every other code as a character icon button.
		/// </summary>
		public const int BASE_BUTTON = 0;
		public const int MATERIAL_BUTTON = 1;
		public const int CHARALIST_BUTTON = 2;

		public class PackParamater
		{
			public clQGuiButton _button;
			public int _type;
			/// <summary>
			/// Position in the panel or material list; always 0 for the base button.
			/// </summary>
			public int _index;

			public PackParamater( clQGuiButton button,int type,int index )
			{
				_button = button;
				_type = type;
				_index = index;
			}
		}
		private List<clQGuiCharaStatPanel> m_panels;
		private List<clQGuiCharaIconButton> m_materials;
		private clQGuiBaseIconButton m_base;

		/// <summary>
		/// Selected material cards in slot order. Entry i is drawn on material button i, and
		/// SetMaterialChara keeps the count within MATERIAL_NUM.
		/// </summary>
		private List<LandeLor.Game.CardData> m_materialInfo;
		private LandeLor.Game.CardData m_baseInfo;

		private enum eStep
		{
			eInit,
			eWait,
			ePush,
			eHold,
			eMove,
			eRelease,
		}
		private eStep m_step;
		/// <summary>
		/// Grows only in ePush. It is left unchanged in eHold and eMove, so IsHolding keeps its
		/// answer until the timer is reset.
		/// </summary>
		private float m_holding_elapsed;
		private clQGuiButton m_TouchButton;
		private int m_buttonType;
		private int m_TouchIndex;

		protected clQGuiPowerUp Parent;

		public PowerUpOperator(clQGuiPowerUp parent)
		{
			this.Parent = parent;
			this.m_panels = new List<clQGuiCharaStatPanel>();
			this.m_materials = new List<clQGuiCharaIconButton>();
			this.m_base = new clQGuiBaseIconButton();
			// Buttons are attached as "sozai_00" to "sozai_09"; D02 pads the index to two digits,
			// so 3 becomes "03".
			for( int i=0; i<MATERIAL_NUM; ++i ) {
				this.m_materials.Add( new clQGuiCharaIconButton(null,LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) );
				this.Parent.AddChild( "sozai_"+i.ToString("D02"), this.m_materials[i] );
			}

			this.m_materialInfo = new List<LandeLor.Game.CardData>();
			this.Parent.AddChild( "ch_base", this.m_base );
		}
		public System.Action<PackParamater> TouchFunc
		{
			get;set;
		}
		public System.Action<PackParamater> HoldFunc
		{
			get;set;
		}
		public System.Action<PackParamater> ReleaseFunc
		{
			get;set;
		}
		public System.Action<PackParamater> LiberationFunc
		{
			get;set;
		}
		public void DoUpdate()
		{
			switch( this.m_step ) {
				case eStep.eInit:
					// The first update draws the buttons from the current selection, then waits
					// for presses.
					this.UpdatePanelButtons();
					this.m_step = eStep.eWait;
					break;
				case eStep.eWait:
					//ボタンが押されたら時間計測開始
					for(int i=0; i<m_panels.Count; ++i ) {
						if( m_panels[ i ].GetOnEdge() ) {
							this.m_TouchButton = this.m_panels[i];
							this.m_buttonType = CHARALIST_BUTTON;
							this.m_TouchIndex = i;
							if( this.TouchFunc != null ) {
								this.TouchFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
							}
							this.m_step = eStep.ePush;
							this.m_holding_elapsed = 0.0f;
							break;
						}
					}
					// Panels, materials and the base are all checked in the same frame. Each loop
					// stops at its first pressed button, and a press found in a later group
					// replaces the one recorded earlier.
					for(int i=0; i<this.m_materials.Count; ++i ) {
						if( this.m_materials[i].GetOnEdge() ) {
							this.m_TouchButton = this.m_materials[i];
							this.m_buttonType = MATERIAL_BUTTON;
							this.m_TouchIndex = i;
							if( this.TouchFunc != null ) {
								this.TouchFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
							}
							this.m_step = eStep.ePush;
							this.m_holding_elapsed = 0.0f;
							break;
						}
					}
					if( this.m_base.GetOnEdge() ) {
						this.m_TouchButton = this.m_base;
						this.m_buttonType = BASE_BUTTON;
						this.m_TouchIndex = 0;
						if( this.TouchFunc != null ) {
							this.TouchFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
						}
						this.m_step = eStep.ePush;
						this.m_holding_elapsed = 0.0f;
					}
					break;
				case eStep.ePush:
					//指定時間ボタンを押し続けた場合はスクロールせずにカード表示を実行できる
					this.m_holding_elapsed += Time.deltaTime;
					// HoldFunc fires once, on the frame the timer reaches HOLD_TIME. For example,
					// 0.98 s plus a 0.03 s frame gives 1.01, and the step becomes eHold.
					if( this.m_holding_elapsed >= HOLD_TIME ) {
						if( this.HoldFunc != null ) {
							this.HoldFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
						}
						this.m_step = eStep.eHold;
					}
					//指が策に移動したらスクロール
					if( this.m_TouchButton.IsRelease() ) {
						this.m_step = eStep.eMove;
					}
					//指がボタンから外れた
					if( this.m_TouchButton.GetOffEdge() ) {
						this.m_step = eStep.eRelease;
						if( this.ReleaseFunc != null ) {
							this.ReleaseFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
						}
					}
					//指が離された
					if( this.m_TouchButton.IsWaiting() ) {
						this.m_step = eStep.eRelease;
					}
					break;
				case eStep.eHold:
					//指が策に移動したらスクロール
					if( this.m_TouchButton.IsRelease() ) {
						this.m_step = eStep.eMove;
					}
					//指がボタンから外れた
					if( this.m_TouchButton.GetOffEdge() ) {
						this.m_step = eStep.eRelease;
						if( this.ReleaseFunc != null ) {
							this.ReleaseFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
						}
					}
					//指が離された
					if( this.m_TouchButton.IsWaiting() ) {
						this.m_step = eStep.eRelease;
					}
					break;
				case eStep.eMove:
					if( this.m_TouchButton.IsHold() ) {
						// Coming back onto the button resumes eHold without a second HoldFunc if
						// the hold time was already reached. Otherwise the timer restarts, so a
						// 0.6 s press that slid off and back needs a full second more.
						if( this.IsHolding() ) {
							this.m_step = eStep.eHold;
						} else {
							//通常状態
							this.m_step = eStep.ePush;
							this.m_holding_elapsed = 0.0f;
						}
					}
					// Letting go while off the button ends in LiberationFunc rather than
					// ReleaseFunc.
					if( this.m_TouchButton.IsWaiting() ) {
						this.m_step = eStep.eRelease;
						if( this.LiberationFunc != null ) {
							this.LiberationFunc( new PackParamater(this.m_TouchButton,this.m_buttonType,this.m_TouchIndex) );
						}
					}
					break;
				case eStep.eRelease:
					this.m_holding_elapsed = 0.0f;
					this.m_step = eStep.eWait;
					break;
			}
		}

		public void AddPanel( clQGuiCharaStatPanel panel )
		{
			// Panels go into the horizontal "sozai_ch" scroll view and are tracked for press
			// checks and later removal.
			this.Parent.AddInScrollViewX("sozai_ch",panel);
			this.m_panels.Add( panel );
		}

		public bool IsHolding()
		{
			return (this.m_holding_elapsed >= HOLD_TIME);
		}
		
		public void ClearHolding()
		{
			this.m_holding_elapsed = 0.0f;
		}

		/// <summary>
		/// Returns false when the card is already a material or already the base, so one card never
		/// fills both areas. Passing null while no base is set also returns false, because null
		/// matches the empty base.
		/// </summary>
		public bool SetBaseChara( LandeLor.Game.CardData info )
		{
			if( !IsSetMaterialArea(info) && !IsSetBaseArea(info) ) {
				m_baseInfo = info;
				UpdatePanelButtons();
				return true;
			}
			return false;
		}
		public void RemoveBaseChara()
		{
			m_baseInfo = null;
			UpdatePanelButtons();
		}

		public bool SetMaterialChara( LandeLor.Game.CardData info )
		{
			//存在しない場合は追加
			if( m_materialInfo.Count < MATERIAL_NUM && !IsSetMaterialArea(info) && !IsSetBaseArea(info) ) {
				m_materialInfo.Add( info );
				UpdatePanelButtons();
				return true;
			}
			return false;
		}

		public bool IsMaterialChara( LandeLor.Game.CardData info )
		{
			LandeLor.Game.CardData ret = m_materialInfo.Find( (LandeLor.Game.CardData obj) => { return obj == info; } );
			return (ret != null);
		}

		public bool IsBaseChara( LandeLor.Game.CardData info )
		{
			return m_baseInfo == info;
		}

		public void RemoveMaterialChara( LandeLor.Game.CardData info )
		{
			//存在する場合は削除
			m_materialInfo.Remove(info);
			UpdatePanelButtons();
		}
		/// <summary>
		/// The index must lie in 0..Count-1. Later cards shift down one slot; for example, removing
		/// index 1 of three moves the third card onto button 1 when the buttons are redrawn.
		/// </summary>
		public void RemoveMaterialChara( int index )
		{
			m_materialInfo.RemoveAt(index);
			UpdatePanelButtons();
		}

		public void RemoveMaterialChara( clQGuiButton button )
		{
			int id;
			//アイコンボタンの要素を取得する
			id = m_materials.FindIndex( (clQGuiCharaIconButton obj) => { return obj == button; } );
			RemoveMaterialChara( id );
		}

		public void Resume()
		{
			this.UpdatePanelButtons();
		}

		public bool IsSetBaseArea( LandeLor.Game.CardData info )
		{
			return m_baseInfo == info;
		}

		public bool IsSetMaterialArea( LandeLor.Game.CardData info )
		{
			LandeLor.Game.CardData ret = m_materialInfo.Find( (LandeLor.Game.CardData obj) => { return obj == info; } );
			return ( ret != null ) ;
		}

		public void UpdatePanelData( List<LandeLor.Game.PossessionData> list )
		{
			for( int i=0; i<list.Count; ++i ) {
			}
		}
		public void RemovePanelData()
		{
			// Each panel leaves the scroll view before the list is emptied, so it no longer
			// receives press checks.
			foreach(var panel in this.m_panels) {
				Parent.RemoveFromScrollView( "sozai_ch", panel, true );
			}
			this.m_panels.Clear();
		}
		/// <summary>
		/// The selection is cleared but the buttons are not redrawn here. They show the old cards
		/// until Resume, or a set or remove call, runs UpdatePanelButtons.
		/// </summary>
		public void Clear()
		{
			this.RemovePanelData();
			this.m_materialInfo.Clear();
			m_baseInfo = null;
		}
		private void UpdatePanelButtons()
		{
			if( m_baseInfo == null ) {
				this.m_base.SetBaseText( string.Empty, string.Empty );
				this.m_base.Off();
			} else {
				this.m_base.In();
				this.m_base.HideParamIcon();
				this.m_base.SetType( this.m_baseInfo.Attribute );
				// The level text is "Lv." plus the number, so level 12 shows "Lv.12". The favorite
				// mark is set only when Favorite equals 1.
				this.m_base.SetBaseText( "Base", "Lv."+this.m_baseInfo.Lv.ToString() );
				this.m_base.SetFavorite( this.m_baseInfo.Favorite==1 );
				this.m_base.SetCheckBox( false );
				this.m_base.SetTexture( this.m_baseInfo.ID );
			}
			//一旦すべてオフにする
			foreach( var button in m_materials ) {
				button.Off();
			}
			//カードを表示
			for( int i=0; i<m_materialInfo.Count; ++i ) {
				this.m_materials[i].In();
				this.m_materials[i].HideParamIcon();
				this.m_materials[i].SetType( this.m_materialInfo[i].Attribute );
				this.m_materials[i].SetFavorite( this.m_materialInfo[i].Favorite==1 );
				this.m_materials[i].SetCheckBox( false );
				this.m_materials[i].SetTexture( this.m_materialInfo[i].ID );
			}
		}
		public void Initialize()
		{
			// Runs over every material button, used or not, and is called from
			// clQGuiPowerUp.Initialize.
			for( int i=0; i<m_materials.Count; ++i ) {
				m_materials[i].Icon.UnuseLock(false);
				m_materials[i].Icon.UnuseLockLv(false);
			}
		}
	}
	public class clQGuiPowerUp : clQGuiBase
	{
		private const int AutoButton = 0;
		private const int PowerUpButton = 1;
		private const int SortButton = 2;

		private clQGuiPartyAutoButton			m_autoButton;
		private clQGuiPartyEditButton			m_powerUpButton;
		private clQGuiPartySortButton			m_sortButton;

		private InputDelegate m_delegate;
		private clQGuiButton m_TouchButton;

		private PowerUpOperator m_operator;

		public PowerUpOperator Operator
		{
			get{ return this.m_operator; }
		}

		private ImageView	icon_image;
		/// <summary>
		/// Last touch position of the dragged icon, read by the area hit tests; it keeps its value
		/// while no touch is present.
		/// </summary>
		private UnityEngine.Vector2 m_movePos = new UnityEngine.Vector2();
		private OperationFuncs funcs_;

		public clQGuiPowerUp() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo fileInfo;
			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_party2";
			fileInfo.layout = "party2_root_sw_kyouka_layout";
			fileInfo.pack_list.Add( "party_pack" );
			this.bundle_file_info_list.Add( fileInfo );
			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			this.AddBundleFileInfo( fileInfo );

			this.m_autoButton			= new clQGuiPartyAutoButton();
			this.m_powerUpButton		= new clQGuiPartyEditButton();
			this.m_sortButton			= new clQGuiPartySortButton();
			AddChild( "edit_btn_01",	m_autoButton);
			AddChild( "edit_btn_02",	m_powerUpButton		);
			AddChild( "aw_btn_sort",	m_sortButton		);

			// The operator is built here because its constructor adds its buttons as children of
			// this screen. The four callbacks route press events back into this class.
			this.m_operator = new PowerUpOperator(this);
			this.m_operator.TouchFunc = this.OnTouchFunc;
			this.m_operator.HoldFunc = this.OnHoldingFunc;
			this.m_operator.ReleaseFunc = this.OnReleaseFunc;
			this.m_operator.LiberationFunc = this.OnLiberationFunc;

			// This default is used until SetOperationFuncs replaces it.
			funcs_ = new OperationFuncs();
		}

		override protected void DoUpdate()
		{
			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					//-----------------
					m_operator.DoUpdate();
					if(!layout.Root.CheckAnimation())
					{
						EnableTouchCheck(true,true);
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					//-----------------
					LanbeTix.TouchInfo ti = LanbeTix.InputManager.Instance.GetTouchInfo(0);
					m_operator.DoUpdate();

					if(ti!=null) {
						layout.Root.TouchUpdate(ti);
					}
					// A command button acts on its off-edge: touch is disabled, the phase becomes
					// ANIM_TOUCH and the delegate is told. If OnEdgeFunc returns false, break
					// leaves the switch and the remaining buttons are not checked this frame, but
					// the icon drag below still runs.
					if (m_autoButton.GetOffEdge())
					{
						m_TouchButton = m_autoButton;
						EnableTouchCheck(false,true);
						m_phase = emPhase.ANIM_TOUCH;

						if(m_delegate!=null)
						{
							m_delegate.OffEdgeFunc(AutoButton);
							if(m_delegate.OnEdgeFunc(AutoButton)==false) break;
						}
					}
					if (m_powerUpButton.GetOffEdge())
					{
						if( m_delegate!=null ) m_delegate.OffEdgeFunc(PowerUpButton);
						// A locked power-up button skips the animation: the phase stays ON_00 and
						// AnimeEndFunc is called at once.
						if (m_powerUpButton.IsLock)
						{
							if(m_delegate!=null && m_delegate.AnimeEndFunc(PowerUpButton)==false) break;
						}
						else
						{
							m_TouchButton = m_powerUpButton;
							EnableTouchCheck(false,true);
							m_phase = emPhase.ANIM_TOUCH;
							if(m_delegate!=null && m_delegate.OnEdgeFunc(PowerUpButton)==false) break;
						}
					}
					if (m_sortButton.GetOffEdge())
					{
						m_TouchButton = m_sortButton;
						EnableTouchCheck(false,true);
						m_phase = emPhase.ANIM_TOUCH;

						if(m_delegate!=null)
						{
							m_delegate.OffEdgeFunc(SortButton);
							if(m_delegate.OnEdgeFunc(SortButton)==false) break;
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					//-----------------
					m_operator.DoUpdate();
					// Touch comes back only once the pressed button has finished animating; then
					// AnimeEndFunc for that button is called.
					if(m_TouchButton.IsWaiting())
					{
						EnableTouchCheck(true,true);
						m_phase = emPhase.ON_00;

						if(m_TouchButton==m_autoButton && m_delegate!=null && m_delegate.AnimeEndFunc(AutoButton)==false) break;
						if(m_TouchButton==m_powerUpButton && m_delegate!=null && m_delegate.AnimeEndFunc(PowerUpButton)==false) break;
						if(m_TouchButton==m_sortButton && m_delegate!=null && m_delegate.AnimeEndFunc(SortButton)==false) break;
					}
					break;
			}
			// While a clone is held, it follows the touch's render position, and that position is
			// stored for IsInBaseArea and IsInMaterialArea.
			if( this.icon_image != null ) {
				LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo(0);

				if( touch != null ) {
					UnityEngine.Vector3 pos = touch.renderPosition;
					float x;
					x = pos.x;
					this.icon_image.MoveX = x;
					m_movePos.x = x;
					x = touch.renderPosition.y;
					this.icon_image.MoveY = x;
					m_movePos.y = x;
				}
			}
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

		public void AddPanel( clQGuiCharaStatPanel panel )
		{
			this.m_operator.AddPanel( panel );
		}
		public void SetBase( LandeLor.Game.CardData info )
		{
			this.m_operator.SetBaseChara( info );
		}
		public void RemoveBase()
		{
			this.m_operator.RemoveBaseChara();
		}
		public bool SetMaterial( LandeLor.Game.CardData info )
		{
			return this.m_operator.SetMaterialChara( info );
		}
		public void RemoveMaterial( LandeLor.Game.CardData info )
		{
			this.m_operator.RemoveMaterialChara( info );
		}
		public void SetExp( int exp )
		{
			this.SetText( "sw_kyo_exp_kyo_exp", exp.ToString(), true, false );
		}
		public void SetCoin( int coin )
		{
			this.SetText( "sw_kyo_coin_kyo_coin", coin.ToString(), true, false );
		}
		public void SetCharacterNum( string num )
		{
			this.SetText( "sw_kyo_num_num", num, true, false );
		}
		public bool IsInBaseArea()
		{
			ViewBase view = layout.Root.FindViewByExId( "root_sw_kyouka_kyouka_base" );
			return view.LayoutHitCheck( m_movePos.x, m_movePos.y );
		}
		public bool IsInMaterialArea()
		{
			ViewBase view = layout.Root.FindViewByExId( "root_sw_kyouka_kyouka_sozai" );
			return view.LayoutHitCheck( m_movePos.x, m_movePos.y );
		}
		public bool IsSetBaseArea( LandeLor.Game.CardData info )
		{
			return this.m_operator.IsSetBaseArea( info );
		}
		public bool IsSetMaterialArea( LandeLor.Game.CardData info )
		{
			return this.m_operator.IsSetMaterialArea( info );
		}
		public void Resume()
		{
			this.m_operator.Resume();
		}
		public void CharaIconHold( clQGuiButton button, int type )
		{
			// The type must match the button's class: BASE_BUTTON is cast to clQGuiBaseIconButton
			// and any other code to clQGuiCharaIconButton, and a mismatch throws. Pair each call
			// with CharaIconRemove.
			if( type == PowerUpOperator.BASE_BUTTON ) {
				clQGuiBaseIconButton baseButton = (clQGuiBaseIconButton)button;
				this.icon_image = baseButton.GetIconClone();
			} else {
				clQGuiCharaIconButton chara = (clQGuiCharaIconButton)button;
				this.icon_image = chara.GetIconClone();
			}
			this.icon_image.IsMask = false;
			this.icon_image.DrawLayer = 7;
			layout.Root.AddView(this.icon_image);
		}
		public void CharaIconRemove()
		{
			// Clearing the reference also stops DoUpdate from moving the clone; the method does
			// nothing when no icon is held.
			if( this.icon_image != null ) {
				layout.Root.RemoveView(this.icon_image);
				this.icon_image = null;
			}
		}
		public void Initialize()
		{
			this.m_powerUpButton.ChangeText(clQGuiPartyEditButton.eTexType.eType_Powup);
			this.m_sortButton.ChangeText( "T_Party", "party_ch_sort" );
			//スクロール領域を設定
			LanbeTix.Gfx.ScrollView scroll = (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById("sozai_ch");
			scroll.WrapContent = ScrollView.WRAP_ANIME_MODE.FORWARD;
			//操作関数の初期化
			this.m_operator.Initialize();
		}
		public void UpdatePanelData( List<LandeLor.Game.PossessionData> info )
		{
			this.m_operator.UpdatePanelData( info );
		}
		public void ClearPanelData()
		{
			this.m_operator.RemovePanelData();
		}
		public void ClearOperationData()
		{
			this.m_operator.Clear();
		}
		protected void OnTouchFunc( PowerUpOperator.PackParamater param )
		{
			// Touch and hold are passed on only while "sozai_ch" is not scrolling, so a press that
			// turns into a scroll does not act on a card.
			if( funcs_ != null && !this.IsScroll() ) {
				this.funcs_.TouchFunc( param._button, param._type, param._index, this.m_operator );
			}
		}
		protected void OnHoldingFunc( PowerUpOperator.PackParamater param )
		{
			if( funcs_ != null && !this.IsScroll() ) {
				this.funcs_.HoldingFunc( param._button, param._type, param._index, this.m_operator );
			}
		}
		protected void OnReleaseFunc( PowerUpOperator.PackParamater param )
		{
			if( funcs_ != null ) {
				// A release during scrolling is not passed on; the hold timer is reset instead, so
				// IsHolding reports false.
				if( !IsScroll() ) {
					this.funcs_.ReleaseFunc( param._button, param._type, param._index, this.m_operator );
				} else {
					this.m_operator.ClearHolding();
				}
			}
		}
		protected void OnLiberationFunc( PowerUpOperator.PackParamater param )
		{
			if( funcs_ != null && !this.IsScroll() ) {
				this.funcs_.LiberationFunc( param._button, param._type, param._index, this.m_operator );
			}
		}
		public void SetOperationFuncs( OperationFuncs funcs )
		{
			funcs_ = funcs;
		}
		public bool IsScrollLimit()
		{
			LanbeTix.Gfx.ScrollView scroll = layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView;
			return scroll.LimitLower;
		}
		public void SetLock(bool locked)
		{
			m_powerUpButton.SetLock(locked);
		}
		public bool IsScroll()
		{
			LanbeTix.Gfx.ScrollView scroll = layout.Root.FindViewById("sozai_ch") as LanbeTix.Gfx.ScrollView;
			// The as cast gives null, and this read throws, if "sozai_ch" is not a ScrollView.
			return scroll.Movement;
		}
	}
}
