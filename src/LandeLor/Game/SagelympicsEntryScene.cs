/*
 * Drives the Sagelympics entry screen. A Lua script loaded in DoAwake runs the flow, and this
 * class gives it the GUI panels, factories for rank and rule list items, and a back-press flag.
 * The caption bar and brightness overlay are shared objects taken from the BelratorGlobal
 * singleton. The three ranking panels are built only by InitializeGUI, and only when the ranking
 * flag is positive. IsReady keeps touch input off until those panels have loaded, and Leave,
 * Release and Sleep each send every existing panel out.
 */
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;
using LandeLor;
using LandeLor.Game.Menu;

namespace LandeLor.Game
{
	public class SagelympicsEntryScene : LocalSceneBase
	{
		/// <summary>
		/// Collects back presses from the caption button and from the back key into one flag that
		/// the scene reads.
		/// </summary>
		public class CaptionButtonDelegate : InputDelegate
		{
			private bool	pushed_back;

			public CaptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent )
			{
				pushed_back = false;
			}

			// デフォの戻るボタンを押したら
			public override bool AnimeEndFunc( params object[] param )
			{
				// 「戻る」を最優先
				pushed_back = true;

				return false;
			}

			/// <summary>
			/// Reads and clears the flag, so each press is reported to one caller only: two presses
			/// before a read still give a single true, and the next read gives false.
			/// </summary>
			public bool PushedBack()
			{
				bool ret = pushed_back;
		
				pushed_back = false;

				return ret;
			}

			/// <summary>
			/// Sets the same flag as a caption tap, so a back key press cannot be told apart from
			/// one when read through IsPushBackButton.
			/// </summary>
			public void BackRequest() { pushed_back = true; }
		}

		private clQGuiMenuCaption	m_qgui_menu_caption;
		private	clQGuiSagelympicsTop	m_qgui_event_top_rank;
		private	clQGuiSagelympicsRule	m_qgui_event_rule_rank;
		private	clQGuiEventRank			m_qgui_event_rank;
		private clQGuiBackGroundOverlay	m_qgui_overlay;
		private clQGuiMapRootEx			m_qgui_map_root;
		/// <summary>
		/// Starts at 1, so before InitializeGUI runs, IsReady still demands the ranking panels and
		/// returns false while they are null. Setting it through RankingFlag alone creates no
		/// panels.
		/// </summary>
		private int						m_rankingFlag	= 1;
		private CaptionButtonDelegate	cap_btn_delegate;

		public SagelympicsEntryScene( LocalSceneList parent ) : base( parent )
		{
		}
		// MapScene.CreateSagelympicsEntrySubScene adds the scene as a component, then calls Init.
		public SagelympicsEntryScene() : base( null )
		{
		}
		public int RankingFlag
		{
			get{ return m_rankingFlag; }
			set{ m_rankingFlag = value; }
		}
		public clQGuiMapRootEx MapRootUI
		{
			get{ return m_qgui_map_root; }
		}

		public clQGuiMenuCaption	GetMenuCaptionGUI()		{ return m_qgui_menu_caption; }
		public clQGuiSagelympicsTop	GetTopRankGUI()			{ return m_qgui_event_top_rank; }
		public clQGuiSagelympicsRule	GetRuleRankGUI()		{ return m_qgui_event_rule_rank; }
		public clQGuiEventRank	GetRankingGUI()			{ return m_qgui_event_rank; }
		public clQGuiBackGroundOverlay		GetBGGUI()			{ return m_qgui_overlay; }

		/// <summary>
		/// Builds num rank list items and calls Load on each; num 0 gives an empty array, and a
		/// negative num throws OverflowException when the array is allocated.
		/// </summary>
		public clQGuiEventRankListItem[] CreateRankItemGUI( int num )
		{
			clQGuiEventRankListItem[] ret = new clQGuiEventRankListItem[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRankListItem();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsTitle[] CreateRuleTitleGUI( int num )
		{
			clQGuiEventRulePartsTitle[] ret = new clQGuiEventRulePartsTitle[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsTitle();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsBorder[] CreateRuleBorderGUI( int num )
		{
			clQGuiEventRulePartsBorder[] ret = new clQGuiEventRulePartsBorder[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsBorder();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsNarrowText[] CreateRuleNarrowTextGUI( int num )
		{
			clQGuiEventRulePartsNarrowText[] ret = new clQGuiEventRulePartsNarrowText[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsNarrowText();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsWideText[] CreateRuleWideTextGUI( int num )
		{
			clQGuiEventRulePartsWideText[] ret = new clQGuiEventRulePartsWideText[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsWideText();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsLongText[] CreateRuleLongTextGUI( int num )
		{
			clQGuiEventRulePartsLongText[] ret = new clQGuiEventRulePartsLongText[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsLongText();
				ret[i].Load();
			}
			return ret;
		}

		public clQGuiEventRulePartsRewardIcon[] CreateRuleRewardIconGUI( int num )
		{
			clQGuiEventRulePartsRewardIcon[] ret = new clQGuiEventRulePartsRewardIcon[num];
			for( int i=0; i<num; i++ )
			{
				ret[i] = new clQGuiEventRulePartsRewardIcon();
			}
			return ret;
		}

		/// <summary>
		/// Consumes the pending back press through the delegate's read-and-clear, so polling this
		/// each frame yields true once per press. DoAwake must have created the delegate first.
		/// </summary>
		public bool IsPushBackButton()
		{
			return cap_btn_delegate.PushedBack();
		}

		// LocalSceneから帰ってきた時
		public void ResumeFromLocalScene()
		{
			// The caption is shared through BelratorGlobal, so this points its delegate at this
			// scene's flag again on return; without it, caption back taps would go to whichever
			// delegate was set last.
			m_qgui_menu_caption.SetDelegate( cap_btn_delegate );
		}

		public override void PushBackKey()
		{
			// Back key presses are ignored while IsAbleBack is false; the caption button path does
			// not check it.
			if( IsAbleBack == true )
			{
				cap_btn_delegate.BackRequest();
			}
		}
		public override bool IsReady()
		{
			// With a positive flag, all three ranking panels must exist and report ready; with 0
			// or a negative flag only the base check applies. For example, flag 2 before
			// InitializeGUI returns false because the top panel is null.
			if( base.IsReady() == false ) { return false; }
			if( m_rankingFlag >= 0 )
			{
				if( m_rankingFlag != 0 )
				{
					if( m_qgui_event_top_rank == null || m_qgui_event_top_rank.IsReady() == false ) { return false; }
					if( m_qgui_event_rule_rank == null || m_qgui_event_rule_rank.IsReady() == false ) { return false; }
					if( m_qgui_event_rank == null || m_qgui_event_rank.IsReady() == false ) { return false; }
				}
			}
			// Touch input is enabled once every required panel is ready, and again on each later
			// call that passes.
			SetPermitBtnTouch( true );
			return true;
		}

		public override void DoAwake()
		{
			// The Lua script must be loaded before Resume or any Lua-driven step can use m_lua.
			this.InitializeLua( "Lua/Tournament/SagelympicsEntry.lua" );
			cap_btn_delegate = new CaptionButtonDelegate( this );

			// Caption and overlay are taken from the global rather than created here, so this
			// scene neither loads nor deletes them.
			m_qgui_menu_caption = LanbeTix.Singleton<BelratorGlobal>.Instance.Caption;

			m_qgui_menu_caption.SetDelegate( cap_btn_delegate );
			m_qgui_overlay		= LanbeTix.Singleton<BelratorGlobal>.Instance.Overlay;
		}

		/// <summary>
		/// Runs the base Init with the scene list, then keeps the map root that MapRootUI returns.
		/// </summary>
		public void Init( LocalSceneList parent, clQGuiMapRootEx root_ui )
		{
			Init( parent );
			m_qgui_map_root	= root_ui;
		}

		public void InitializeGUI( int	rankingFlag )
		{
			m_rankingFlag		= rankingFlag;
			// Only a positive flag builds and loads the three panels; 0 or a negative flag leaves
			// them null, which IsReady and Leave both allow for.
			if( m_rankingFlag >= 0 )
			{
				if( m_rankingFlag != 0 )
				{
					m_qgui_event_top_rank	= new clQGuiSagelympicsTop();
					m_qgui_event_top_rank.Load();
					m_qgui_event_rule_rank	= new clQGuiSagelympicsRule();
					m_qgui_event_rule_rank.Load();
					m_qgui_event_rank		= new clQGuiEventRank();
					m_qgui_event_rank.Load();
					// Gives the top panel's layer exclusive touch priority; Leave pops this entry
					// when the top panel exists.
					GameManager.Instance.QguiManager.PushTouchPriority( m_qgui_event_top_rank.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
				}
			}
		}

		public override void Leave()
		{
			if( m_qgui_event_rank != null )
			{
				m_qgui_event_rank.Out();
			}
			if( m_qgui_event_rule_rank != null )
			{
				m_qgui_event_rule_rank.Out();
			}
			if( m_qgui_event_top_rank != null )
			{
				m_qgui_event_top_rank.Out();
			}
			if( m_qgui_menu_caption != null )
			{
				m_qgui_menu_caption.Out();
			}
			// Pops only when InitializeGUI pushed, which is when the top panel was created.
			if( m_qgui_event_top_rank != null )
			{
				GameManager.Instance.QguiManager.PopTouchPriority();
			}
		}

		/// <summary>
		/// Sends the panels and the shared caption out but keeps their references and does not pop
		/// the touch priority.
		/// </summary>
		public override void Release()
		{
			if( m_qgui_event_rank != null )
			{
				m_qgui_event_rank.Out();
			}
			if( m_qgui_event_rule_rank != null )
			{
				m_qgui_event_rule_rank.Out();
			}
			if( m_qgui_event_top_rank != null )
			{
				m_qgui_event_top_rank.Out();
			}
			if( m_qgui_menu_caption != null )
			{
				m_qgui_menu_caption.Out();
			}
		}

		public override void Sleep()
		{
			if( m_qgui_event_rank != null )
			{
				m_qgui_event_rank.Out();
			}
			if( m_qgui_event_rule_rank != null )
			{
				m_qgui_event_rule_rank.Out();
			}
			if( m_qgui_event_top_rank != null )
			{
				m_qgui_event_top_rank.Out();
			}
			if( m_qgui_menu_caption != null )
			{
				m_qgui_menu_caption.Out();
			}
			// Panels are sent out before the base class puts the scene to sleep.
			base.Sleep();
		}

		public override void DoUpdate()
		{
			base.DoUpdate();
		}

		public override void Resume()
		{
			// The script's Resume function is optional; if the script defines none, resuming does
			// nothing here.
			LuaFunction func = m_lua.GetFunction( "Resume" );
			if( func != null ) { func.Call (); }
		}

		// 制覇ルート情報
		public SagelympicsData RequestSagelympicsInfo()
		{
			// Returns a new SagelympicsData without sending any request.
			SagelympicsData sage = new SagelympicsData();
			return sage;
		}

		// 戻り値設定
		public void SetReturnValue( string str )
		{
			// If the parent list has no return callback set, the value is dropped.
			if( Parent.SetReturnValueFunc != null )
			{
				Parent.SetReturnValueFunc( str );
			}
		}

		public MapScene GetParent()
		{
			// Yields null when the parent's owner is not a MapScene.
			return Parent.Owner as LandeLor.Game.MapScene;
		}
	}
}
