/*
 * Drives the tournament entry screen from a Lua script. DoAwake creates a top panel and a
 * win-count panel on popup layers 3 and 4 and gives the top layer exclusive touch priority. Back
 * presses from the shared caption or the back key collect in a read-and-clear flag that is polled
 * through IsPushBackButton. The scene can push a party-select sub scene onto its parent list, and
 * callers poll the TournamentData requests started here. Leave pops the touch priority, deletes
 * both panels and destroys the sub scene's object.
 */
using System;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;
using LandeLor;

namespace LandeLor.Game
{
	public class TournamentEntryScene  : LocalSceneBase
	{
		/// <summary>
		/// Holds the same read-and-clear back flag as the Sagelympics entry scene: a caption back
		/// tap or BackRequest sets it, and PushedBack returns it once and clears it.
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

			public bool PushedBack()
			{
				bool ret = pushed_back;
				
				pushed_back = false;

				return ret;
			}

			public void BackRequest() { pushed_back = true; }
		}

		private clQGuiMenuCaption	m_qgui_menu_caption;
		private clQGuiTournamentTop	m_qgui_tournament_top;
		private clQGuiTournamentWinNum m_qgui_tournament_winnum;
		private clQGuiBackGroundOverlay		m_qgui_overlay;
		private clQGuiMapRootEx		m_qgui_map_root;
		private CaptionButtonDelegate	cap_btn_delegate;
		/// <summary>
		/// Caller-supplied value from Init, exposed unchanged through From.
		/// </summary>
		private int						m_from = 0;
		private UnityEngine.GameObject	m_tour_party_select_obj = null;

		public TournamentEntryScene() : base( null )
		{
		}

		public clQGuiMenuCaption		GetMenuCaptionGUI()		{ return m_qgui_menu_caption; }
		public clQGuiTournamentTop	GetTopGUI()					{ return m_qgui_tournament_top; }
		public clQGuiTournamentWinNum	GetWinNumGUI()			{ return m_qgui_tournament_winnum; }
		public clQGuiBackGroundOverlay		GetBGGUI()			{ return m_qgui_overlay; }

		/// <summary>
		/// Reads the Lua global gStep; a null value gives null, and a non-string value makes the
		/// cast throw.
		/// </summary>
		public string	StepName
		{
			get
			{
				object obj = m_lua["gStep"];
				return (string)obj;
			}
		}

		public clQGuiMapRootEx MapRootUI { get { return m_qgui_map_root; } }
		public int From { get { return m_from; } }

		/// <summary>
		/// Touch stays disabled from here until IsReady sees both panels loaded.
		/// </summary>
		public void Init( LocalSceneList parent, clQGuiMapRootEx root_ui, int from )
		{
			Init( parent );
			m_qgui_map_root	= root_ui;
			m_from			= from;
			SetPermitBtnTouch( false );
		}

		public override bool IsReady()
		{
			if( base.IsReady() == false ) { return false; }
			if( m_qgui_tournament_top == null || m_qgui_tournament_top.IsReady() == false ) { return false; }
			if( m_qgui_tournament_winnum == null || m_qgui_tournament_winnum.IsReady() == false ) { return false; }
			SetPermitBtnTouch( true );
			return true;
		}

		/// <summary>
		/// Deletes and nulls both panels, so a second call does nothing and IsReady returns false
		/// afterwards; the shared caption and overlay are left alone.
		/// </summary>
		public override void Release()
		{
			if( m_qgui_tournament_top != null )
			{
				m_qgui_tournament_top.Delete();
				m_qgui_tournament_top	= null;
			}
			if( m_qgui_tournament_winnum != null )
			{
				m_qgui_tournament_winnum.Delete();
				m_qgui_tournament_winnum	= null;
			}
		}

		public bool IsPushBackButton()
		{
			return cap_btn_delegate.PushedBack();
		}

		// LocalSceneから帰ってきた時
		public void ResumeFromLocalScene()
		{
			m_qgui_menu_caption.SetDelegate( cap_btn_delegate );
		}

		public override void PushBackKey()
		{
			if( IsAbleBack == true )
			{
				cap_btn_delegate.BackRequest();
			}
		}

		public override void DoAwake()
		{
			this.InitializeLua( "Lua/Tournament/TournamentEntry.lua" );
			cap_btn_delegate = new CaptionButtonDelegate( this );

			m_qgui_menu_caption = LanbeTix.Singleton<BelratorGlobal>.Instance.Caption;

			m_qgui_menu_caption.SetDelegate( cap_btn_delegate );
			m_qgui_overlay		= LanbeTix.Singleton<BelratorGlobal>.Instance.Overlay;
			m_qgui_tournament_top	= new clQGuiTournamentTop( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3 );
			m_qgui_tournament_top.Load();
			m_qgui_tournament_winnum	= new clQGuiTournamentWinNum( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 );
			m_qgui_tournament_winnum.Load();
			// Exclusive touch for the top panel's layer; Leave pops it, so each DoAwake is paired
			// with one Leave.
			GameManager.Instance.QguiManager.PushTouchPriority( m_qgui_tournament_top.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
		}

		public override void Leave() 
		{
			// Pops the entry pushed in DoAwake, then deletes the panels and the party-select
			// object.
			GameManager.Instance.QguiManager.PopTouchPriority();
			Release();
			if( m_tour_party_select_obj != null )
			{
				UnityEngine.Object.Destroy( m_tour_party_select_obj );
				m_tour_party_select_obj = null;
			}
		}

		public void CreateTourPartySelectSubScene()
		{
			if( m_tour_party_select_obj == null )
			{
				// The game object is reused across calls, but each call adds another
				// TourPartySelectScene component to it before pushing that component onto the
				// parent list.
				m_tour_party_select_obj = new UnityEngine.GameObject( "TourPartySelectScene" );
			}
			TourPartySelectScene subScene = m_tour_party_select_obj.AddComponent<LandeLor.Game.TourPartySelectScene>();
			subScene.Init( Parent, m_qgui_map_root );
			Parent.PushScene( subScene );
		}

		public void DestroyTourPartySelectSubScene()
		{
			// Destroying the object also removes every sub scene component added to it; Leave does
			// the same.
			if( m_tour_party_select_obj != null )
			{
				UnityEngine.Object.Destroy( m_tour_party_select_obj );
				m_tour_party_select_obj = null;
			}
		}


		// Sceneに戻ってくるときに提供されます。
		public override void Resume()
		{
			LuaFunction func = m_lua.GetFunction( "Resume" );
			if( func != null ) { func.Call (); }
		}

		public TournamentData	RequestTournamentInfo()
		{
			// The request has already been sent when this returns; poll Wait on the result until
			// it is nonzero.
			TournamentData tour = new TournamentData();
			if( tour != null )
			{
				tour.Request();
			}
			return tour;
		}

		// 戻り値設定
		public void SetReturnValue( string str )
		{
			if( Parent.SetReturnValueFunc != null )
			{
				Parent.SetReturnValueFunc( str );
			}
		}


		public MapScene GetParent()
		{
			MapScene ret = Parent.Owner as LandeLor.Game.MapScene;
			return ret;
		}
	}
}
