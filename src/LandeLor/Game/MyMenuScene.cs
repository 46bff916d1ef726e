/*
 * Drives the my-menu screen. On awake it builds a stack of local scenes, loads the menu GUI,
 * points the shared caption at this scene, creates a web view whose JavaScript messages reach
 * CallbackWebView, and sends a quest-map request whose response later supplies the message count
 * and information page number. On start it loads a Lua script, and when CreateMainMenu returns
 * true it steps a coroutine that fills the main-menu gauges before normal frames run. Each main
 * frame shows the menu and runs Lua when no local scene is stacked, or hides the menu once a
 * button has opened one, then updates local scenes and handles the back key. Button and caption
 * delegates act through Lua or jump to the map scene, and CreateLocalScene builds local scenes by
 * class name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
public class MyMenuScene : GameSceneBase
{
	// 内部シーン
	private LocalSceneList m_local_scene = null;

	// サブ
	private IEnumerator m_func_enum = null;

	// GUI
	// MyMenuのGUI
	private clQGuiMyMenu m_gui = null;

	// 背景
	private clQGuiBackGround m_bg = null;

	// 共通キャプション
	private clQGuiMenuCaption m_qgui_caption = null;

	// プロトコル
	private LandeLor.Net.QuestMap m_proto = null;


	public MyMenuScene() : base()
	{
	}

	/**
	* 内部シーンフラグ
	*/
	public bool IsLocal{ get; set; }

	public override bool PermitBtnTouch()
	{
		// この基底はFalseを返すので、既存影響防止のためベースの存在を残す。
		return permitBtnTouch;
	}

	/// <summary>
	/// Stores the flag that PermitBtnTouch returns and copies it to the global main-menu touch
	/// check. DoAwake hands this method to the local scene list so stacked scenes can block or
	/// allow menu touches.
	/// </summary>
	private void SetPermitBtnTouchParam(bool flag)
	{
		permitBtnTouch = flag;
		// メインメニュかメッセージタブ(カンバン情報表示)でのボタン押下可能を設定する
		Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(flag);
	}

	protected override void DoAwake()
	{
		GameManager.Instance.LoadingInfo = true;
		m_local_scene = new LocalSceneList();
		m_local_scene.SetReturnPermitBtnTouch = this.SetPermitBtnTouchParam;
		m_local_scene.DoAwake();

		this.IsLocal = false;

		m_gui = new clQGuiMyMenu();
		m_gui.SetDelegate(new MenuButtonDelegate(this));
		m_gui.Load();

		//キャプションにデリゲート登録
		this.m_qgui_caption = Singleton<BelratorGlobal>.Instance.Caption;
		this.m_qgui_caption.SetDelegate(new CaptionDelegate(this));

		// The same callback is passed every time the web view is recreated in this class, so
		// JavaScript messages always land in CallbackWebView.
		GameManager.Instance.CreateWebView( new WebView.CallBack(this.CallbackWebView) );

		m_proto = new LandeLor.Net.QuestMap();
		// The request starts here. IsInformationMymenuRun reports whether it is still running, and
		// GetMessageNum and SetInformationPageNumber read its response.
		m_proto.Send();
	}

	protected override void DoStart()
	{
		base.DoStart();

		this.InitializeLua( "Lua/MyMenu/MyMenu.lua" );

		if( Singleton<BelratorGlobal>.Instance.CreateMainMenu() ) {
			// This coroutine is stepped once per frame by DoUpdateMain until it ends.
			m_func_enum = LoadMainMenuInSubScene();
		}


		m_bg = Singleton<BelratorGlobal>.Instance.BackGround;
	}

	public override bool IsReady()
	{
		bool is_ready = base.IsReady();
		is_ready &= this.m_gui.IsReady();

		// Each call clears the loading indicator that DoAwake set, even a call that finds the
		// scene not yet ready.
		GameManager.Instance.LoadingInfo = false;

		return is_ready;
	}

	protected override bool DoUpdateEnter()
	{
		LuaInterface.LuaFunction lua_func = this.m_lua.GetFunction("UpdateEnter");
		// The first value returned by the Lua UpdateEnter function, which receives the frame
		// delta, is cast to bool and used as the enter-finished flag.
		bool is_end = (bool)lua_func.Call( UnityEngine.Time.deltaTime )[0];
		return is_end;
	}

	protected override void DoUpdateMain()
	{
		// While the main-menu coroutine runs, only it and the GUI manager advance. Local scenes,
		// Lua and the back key wait until it finishes.
		if( m_func_enum != null ) {
			if( m_func_enum.MoveNext() == false ) {
				m_func_enum = null;
			}

			GameManager.Instance.QguiManager.Updete();
			return;
		}


		// With no local scene stacked, every frame calls In on the menu and caption and resets the
		// caption's text and delegate, so the shared caption shows this scene's text and routes
		// taps here again.
		if( m_local_scene.Count == 0 ) {

			// ボタン押下可能状態にする
			this.permitBtnTouch = true;

			m_gui.In();

			this.m_qgui_caption.ChangeText( "T_my_menu", "main_icon_name5" );
			m_qgui_caption.SetDelegate( new CaptionDelegate(this) );
			m_qgui_caption.In();

			UpdateLua( UnityEngine.Time.deltaTime );
		}
		else {
			// MenuButtonDelegate sets IsLocal after the Lua button callback runs. Once a local
			// scene exists, the menu and caption are hidden once and the flag is cleared.
			if( this.IsLocal == true ) {
				this.m_gui.Out();
				this.m_qgui_caption.Out();
				this.IsLocal = false;
			}
		}

		m_local_scene.DoUpdate();

		// The back key is ignored while a network session runs. Otherwise it goes first to the top
		// local scene, then closes a visible web view, and only then leaves for the map.
		if( LanbeTix.InputManager.Instance.EdgeBackButton && LanbeTix.SingletonMonoBehaviour<LandeLor.Net.NetGameSession>.Instance.IsRun == false ) {
			if( m_local_scene.Count > 0 ) {
				// 内部シーンを戻す
				m_local_scene.Current.PushBackKey();
			}
			else {
				// 戻るボタンをWEBOFF
				// モーダルのwebview表示時
				if( GameManager.Instance.IsVisiblityWebView() == true ) {
					// モーダルwebview閉じる
					GameManager.Instance.DestroyWebView();
					// The web view is closed by destroying and recreating it with the same
					// callback, so a view with this callback still exists afterward.
					GameManager.Instance.CreateWebView( new WebView.CallBack(this.CallbackWebView) );
				}
				else {
					// mapに戻る
					Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
					this.NextScene( "MapScene" );
				}

			}
		}
	}

	protected override bool DoUpdateLeave()
	{
		LuaInterface.LuaFunction lua_func = this.m_lua.GetFunction("UpdateLeave");
		bool is_end = (bool)lua_func.Call( UnityEngine.Time.deltaTime )[0];

		// The web view is destroyed on every leave frame, while the base leave step runs only once
		// Lua reports the leave finished.
		GameManager.Instance.DestroyWebView();

		if( is_end == true ) {
			// スーパーの終了処理呼ぶ
			base.DoUpdateLeave();
		}


		// Both popup windows are sent Out on each leave frame if they exist.
		if( this.GetPopupWindow1() != null ) {
			this.GetPopupWindow1().Out();
		}
		if( this.GetPopupWindow2() != null ) {
			this.GetPopupWindow2().Out();
		}

		return is_end;
	}

	protected override void DoOnGUI()
	{
		m_local_scene.DoOnGui();
	}

	public LuaInterface.LuaFunction GetLuaFunction( string funcname )
	{
		return ( this.m_lua.GetFunction( funcname ) );
	}

	public LocalSceneList GetLocalSceneList()
	{
		return m_local_scene;
	}

	/// <summary>
	/// The name must be a class in LandeLor.Game that derives from LocalSceneBase and has a
	/// constructor taking the LocalSceneList; otherwise the cast or the lookup fails.
	/// </summary>
	public void CreateLocalScene( string name )
	{
		// Assembly内部シーンクラスインスタンス生成
		System.Reflection.Assembly ms_assembly = System.Reflection.Assembly.GetExecutingAssembly();
		// The name gets the namespace prefix and is matched case-sensitively. The local scene list
		// is the single constructor argument. After the push, this menu and caption are hidden.
		LocalSceneBase scene =
			(LocalSceneBase)ms_assembly.CreateInstance(
				string.Format( "LandeLor.Game." + name, new object[0] ),
				false,														// 大文字小文字を区別する
				System.Reflection.BindingFlags.CreateInstance,
				null,														// Binderを指定
				new object[] { this.m_local_scene },						// コンストラクタに受け渡すデータ（ローカルシーンリスト）
				null,														// カルチャ情報。デフォルトを使う場合はnull
				null
			);
		m_local_scene.PushScene( scene );

		this.m_gui.Out();
		this.m_qgui_caption.Out();
	}

	//***********************************************************
	// JAVASCRIPTからのコールバック
	//***********************************************************

	/**
	 * @brief   コールバック
	 * @param   msg  String メッセージ
	 */
	private void CallbackWebView( string msg )
	{
		UnityEngine.Debug.Log( "callback : " + msg );

		// A message containing EXIT anywhere closes the web view. Other messages are read as
		// key,id. With fewer than two comma fields the message is ignored, and a non-numeric
		// second field makes Int64.Parse throw before any scene is chosen.
		if( msg.IndexOf("EXIT") >= 0 ) {
			UnityEngine.Debug.Log( "EXIT" );

			GameManager.Instance.DestroyWebView();
			GameManager.Instance.CreateWebView( new WebView.CallBack(this.CallbackWebView) );
		}
		else {
			string[] data = msg.Split( ',' );
			if( data.Length < 2 ) {
				return ;
			}


			if( data[0].IndexOf("EXIT") >= 0 ) {
				GameManager.Instance.DestroyWebView();
				GameManager.Instance.CreateWebView( new WebView.CallBack(this.CallbackWebView) );
			}
			else {
				string index = data[0];
				Int64 id = Int64.Parse( data[1] );

				// Keys are matched by substring in the order SHOP, SERIAL, EVENT, GACHA, and the
				// first match wins. For example, "GACHA,15" sets banner type 2 and id 15 and goes
				// to SummonScene. A key matching none of them only resets the web view.
				if( index.IndexOf("SHOP") >= 0 ) {
					this.NextScene( "ShopScene" );
				}
				else if( index.IndexOf("SERIAL") >= 0 ) {
					// シリアルコード入力画面へ遷移する
					Singleton<BelratorGlobal>.Instance.BunnerData._type = 1;	// シリアルコード入力画面を設定
					// SERIAL reloads this same scene with banner type 1 and does not store the id.
					this.NextScene( "MyMenuScene" );
				}
				else if( index.IndexOf("EVENT") >= 0 ) {
					// イベント画面へ遷移する
					Singleton<BelratorGlobal>.Instance.BunnerData._type = 3;	// イベント画面を設定
					Singleton<BelratorGlobal>.Instance.BunnerData._id = id;
					this.NextScene( "MapScene" );
				}
				else if( index.IndexOf("GACHA") >= 0 ) {
					// 召喚画面へ遷移する
					Singleton<BelratorGlobal>.Instance.BunnerData._type = 2;	// 召喚画面を設定
					Singleton<BelratorGlobal>.Instance.BunnerData._id = id;
					this.NextScene( "SummonScene" );
				}
				// modalWebView Close
				GameManager.Instance.DestroyWebView();
				GameManager.Instance.CreateWebView( new WebView.CallBack(this.CallbackWebView) );
			}
		}
	}

	// サブリソース
	private IEnumerator LoadMainMenuInSubScene()
	{
		clQGuiMainMenu main = Singleton<BelratorGlobal>.Instance.MainMenu;
		// Waits one frame per yield until the global main menu reports ready.
		while( main.IsReady() == false ) {
			yield return null;
		}

		main.In();

		clPlayerInfo player =  Singleton<BelratorGlobal>.Instance.PlayerInfo;
		int ExpPar = 50;
		int MgPar = 0;
		if( player.MpMax > 0 ) {
			// Integer percentage. For example, MpNow 30 and MpMax 120 give 3000 / 120 = 25. An
			// MpMax of 0 leaves 0 and avoids a division by zero.
			MgPar = player.MpNow * 100 / player.MpMax;
		}

		main.In();
		main.SetExpGauge( ExpPar, 60 );

		main.SetMagicGauge( MgPar, 60 );
		main.ChangeLevel( player.Level );

		main.ChangeGemNum( player.Jems );
		main.ChangeCoinNum( player.Coin );
		main.ChangeRecoverTime( 10, 35 );
		main.ChangeMagicPoint( 100, 400 );
	}

	/*
	 * @brief 「みんなのフォーラム」の投稿に必要な情報をセットする
	 *
	 * @return void
	 */
	public void SetUserForum()
	{
		clFriendInfo friendinfo = Singleton<BelratorGlobal>.Instance.FriendInfo;
		clPlayerInfo playerinfo = Singleton<BelratorGlobal>.Instance.PlayerInfo;

		friendinfo.FollowId = 0;
		friendinfo.UserId = playerinfo.m_user_id;
		friendinfo.UserName = "name";
		friendinfo.EachFollowFlag = 0;
		friendinfo.UserLevel = playerinfo.Level;
		friendinfo.LeaderMonstId = 0;
		friendinfo.SelfIntroduction = String.Empty;
	}

	/*
	 * @brief ステータス画面に遷移する準備をする
	 *
	 * @return void
	 */
	public void SetStatus()
	{
		// 必要な情報を保存
		Singleton<BelratorGlobal>.Instance.InStatusSceneInfo.UserId =
			Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id;
	}

	/// **********************************************************
	///  Bannerからのリンク
	/// **********************************************************
	public void OpenBrowse()
	{
		GameManager.Instance.OpenWebView( GetGlobal().InformationUrl );

	}

	public void OpenZaltevikForum( string url )
	{
		UnityEngine.Application.OpenURL( url );
	}

	public bool IsInformationMymenuRun()
	{
		return m_proto.IsRun();
	}

	public int GetMessageNum()
	{
		// Casts the response's MessageNum to int and caches it in the global before returning it.
		Singleton<BelratorGlobal>.Instance.m_new_official_mes_num = (int)m_proto.response_.MessageNum;
		return (int)Singleton<BelratorGlobal>.Instance.m_new_official_mes_num;
	}

	public void SetInformationPageNumber()
	{
		Singleton<BelratorGlobal>.Instance.m_login_info_page_no = m_proto.response_.InformationPageNumber;
	}

	public int GetLocalSceneCnt()
	{
		return( m_local_scene.Count );
	}

	public void ReleaseLocalScene()
	{
		// Releases the top local scene before popping it. With an empty stack nothing happens.
		if( m_local_scene.Count > 0 ) {
			m_local_scene.Current.Release();
			m_local_scene.PopScene();
		}
	}


	private class MenuButtonDelegate : InputDelegate
	{
		public MenuButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ){}

		/// <summary>
		/// A button press blocks main-menu touches, and AnimeEndFunc re-enables them when the
		/// button animation ends.
		/// </summary>
		public override bool OffEdgeFunc( params object[] param )
		{
			// ボタン押下不可
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
			return false;
		}

		public override bool AnimeEndFunc( params object[] param )
		{
			// コールバック
			int button = Int32.Parse( param[0].ToString() );
			MyMenuScene scene = ((MyMenuScene)ParentScene);
			// LuaのボタンコールバックのIndexはC#より1大きい
			LuaInterface.LuaFunction cb = scene.GetLuaFunction( "MenuButtonCallBack" );
			if( cb != null ) {
				cb.Call( button+1 );
				scene.IsLocal = true;
			}
			// ボタン押下可能にする
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
			return false;
		}
	}

	public class CaptionDelegate : InputDelegate
	{
		public CaptionDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ){}


		/// <summary>
		/// When the caption animation ends, touches are blocked and the scene changes to the map.
		/// </summary>
		public override bool AnimeEndFunc( params object[] param )
		{
			MyMenuScene scene = ((MyMenuScene)ParentScene);
			// ボタン押下不可
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
			// mapに戻る
			scene.NextScene( "MapScene" );
			return false;
		}
	}

	// ***********************************************************
	//   オブジェクトのステートマシン
	// ***********************************************************
	private enum E_STEP
	{
		eStepInit = 0,
		eStepMain,
		eStepOut
	}
}

}	// namespace LandeLor.Game
