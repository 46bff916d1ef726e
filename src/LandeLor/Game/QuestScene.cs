/*
 * Runs the quest battle scene as a MonoBehaviour-style scene object that holds the quest GUIs, the
 * camera and the SNS posting state, while the Lua script loaded in DoStart drives the battle flow.
 * The script reads and writes scene data through Lua globals such as gStep, gPartyMembers and
 * gEnemys, and this class exposes getters, factory methods and callbacks to it. Each frame
 * DoUpdateMain samples touch input, counts down the cut-in text timer and advances the
 * Facebook/Twitter posting state, then steps the Lua script, the local scene stack and the shared
 * GUI manager. The main battle GUIs are built by InitializeScene, the continue and result popups
 * by InitializeSceneResult, and the infinite-dungeon and ghost GUIs on request. ReleaseScene
 * deletes them all, and DoUpdateLeave pops local scenes and disposes the shared managers before
 * leaving the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LuaInterface;

namespace LandeLor.Game
{
	public class QuestScene : GameSceneBase
	{
		/// <summary>
		/// Character budget for a generated post; createSNSPostText shortens the quiz text so the
		/// filled template plus a URL of SNSTEXT_URLLENGTH_MAX characters fits in it.
		/// </summary>
		private const int SNSTEXT_POSTLENGTH_MAX = 140;
		/// <summary>
		/// The URL is always budgeted as this fixed length, whatever the length of the store URL
		/// string that is substituted.
		/// </summary>
		private const int SNSTEXT_URLLENGTH_MAX = 23;
		/// <summary>
		/// Placeholders in the message template that createSNSPostText replaces with the store URL,
		/// the quiz text and the invite code; their lengths (6, 7 and 7) are subtracted when
		/// measuring the fixed part of the template.
		/// </summary>
		private const string SNSTEXT_URLREPLACE_STR = "{%url}";
		private const string SNSTEXT_QUIZREPLACE_STR = "{%quiz}";
		private const string SNSTEXT_CODEREPLACE_STR = "{%code}";
		/// <summary>
		/// Appended to quiz text cut by getShortQuizText; its 3 characters are reserved in the
		/// budget before cutting.
		/// </summary>
		private const string SNSTEXT_TEXTFOOT_STR = "...";

		/// <summary>
		/// Stack of local sub-scenes; created in DoAwake, updated and drawn every frame, and
		/// emptied one scene per call in DoUpdateLeave.
		/// </summary>
		private LocalSceneList m_local_scene;

		// 職業コード
		private int m_rank;

		/// <summary>
		/// Seven multipliers read through GetPanelCallTable and written through SetPanelCallTable;
		/// valid indexes are 0 to 6.
		/// </summary>
		private float[] m_panelCallTable = new float[7];

		// 状態異常計算用LUA
		LuaInterface.Lua m_statusBuffLua;

		#region タッチ入力
		/// <summary>
		/// m_bTouched remembers whether a touch was present last frame so that m_bTouchTrigger can
		/// be true on the first frame of a touch alone.
		/// </summary>
		private bool m_bTouched;
		private bool m_bTouchTrigger;
		#endregion
		#region カメラ
		GameObject m_camera;
		QuestSceneCamera m_cameraScript = null;
		#endregion

		#region LL敵演出フラグ
		private bool m_bLLEnable;
		#endregion

		#region クエストGUI
		private clQGuiPartyDeck m_qgui_party_deck;
		private clQGuiBtlCtgBtnMng m_qgui_ctg_btn_mng;
		private clQGuiBtlQuizWind m_qgui_quiz_wind;
		private clQGuiBtlQuizBtnMng m_qgui_quiz_btn_mng;
		private clQGuiSel2QuizBtnMng m_qgui_quiz_2btn_mng;
		private clQuizAnswerUiManager m_qgui_quiz_ui_mng;

		private clQGuiBtlChain m_qgui_btl_chain;		// バトル連携

		private clQGuiBtlBg m_qgui_btl_bg;

		private clQGuiBtlInfo m_qgui_btl_info;

		private clQGuiBattleQuestionBase m_qgui_quiz_base;

		private clQGuiBattleEnStart m_qgui_quest_start;	// バトルスタートテキスト演出
		private clQGuiBattleEnClear m_qgui_quest_clear;	// バトルクリアテキスト演出

		private clQGuiBattleEnNum m_qgui_quest_battle_num;	// バトル回数表示

		private clQGuiBattleEnRound m_qgui_quest_round_num;	// ラウンド表示

		private clQGuiBattleEnFinalRound m_qgui_quest_round_final;	// 最終ラウンド表示

		private clQGuiBattleEnVictory m_qgui_quest_victory;
		private clQGuiBattleEnGameOver m_qgui_quest_gameover;

		private clQGuiPopWinContinue m_qgui_quest_continue_pop;	// 魔獣使いの霊薬
		private clQGuiContinuePop m_qgui_quest_continue;		// クエストコンティニュー

		private clQGuiResultPop00 m_qgui_quest_result_pop00;	// クエスト結果
		private clQGuiResultPop01 m_qgui_quest_result_pop01;	// クエスト結果

		private clQGuiPopWinSNSBase m_qgui_quest_result_sns;		// クエスト結果：SNS
		private clQGuiPopWinSNSQuizText m_qgui_quest_result_sns_text;	// クエスト結果：SNSテキスト

		private clQGuiCMBelt m_qgui_cm_belt;
		private clQGuiCMBeltEnemy m_qgui_cm_belt_enemy;
		private clQGuiCMName m_qgui_cm_name;

		// 無限難度
		private clQGuiInfiniteWaveClear m_qgui_infinite_wave_clear;
		private clQGuiInfiniteCharrengeFin m_qgui_infinite_charrenge_fin;
		private clQGuiInfiniteRewardResRoot m_qgui_infinite_reward;

		private clQGuiInfiniteEstimateResRootGood m_qgui_infinite_good;
		private clQGuiInfiniteEstimateResRootGreat m_qgui_infinite_great;
		private clQGuiInfiniteEstimateResRootExcellent m_qgui_infinite_excellent;

		private GhostInfoGUI m_ghostInfoGUI;	// ゴースト情報

		/// <summary>
		/// Seconds left before the cut-in name text is hidden; zero or less means it is not shown.
		/// </summary>
		private float m_cmNameTime;
		#endregion

		#region タッチインプット
		LanbeTix.TouchInfo m_touchInput = null;
		#endregion

		#region シーンリソース
		[SerializeField]
		private GameObject m_targetCursorPrefab;
		#endregion

		SNS.Twitter.clTwitterClient m_twitter;
		SNS.Facebook.clFacebookClient m_facebook;
		QuestResultRequest m_resultRequest;
		/// <summary>
		/// Last post text built by SetSNSQuizText; shared by the Twitter and Facebook posting
		/// paths.
		/// </summary>
		string m_snsQuizText;

		/// <summary>
		/// Facebook posting state advanced by UpdateSNSState each frame; WAIT means nothing is
		/// pending.
		/// </summary>
		private enSNSUpdatePhase m_sns_phase;

		/// <summary>
		/// Ordinal values index QuestDataManager.EnemyPositionTable in GetEnemyPositionPrefab, so
		/// the order of these members must match that table; NONE marks no slot and is never used
		/// as an index.
		/// </summary>
		private enum eEnemyPosition {
			S01,
			S02,
			S03,
			M01,
			M02,
			M03,
			L01,
			L02,
			L03,
			LL01,
			SML01,
			S201,
			M201,
			L201,
			S202,
			M202,
			L202,
			NONE,
		}
		
		/// <summary>
		/// WAIT is idle, FB_LOGGING_IN waits for a login started by PostFacebook, FB_POSTING waits
		/// for the feed post to finish.
		/// </summary>
		private enum enSNSUpdatePhase {
			WAIT,
			FB_LOGGING_IN,
			FB_POSTING,
		};

		// Reference (only create)
		private static QuestScene m_instance = null;    //!< 唯一のクエストシーンクラス
		
		/// <summary>
		/// Looks up the GameObject named "QuestScene" on first access and caches its component; if
		/// none exists it returns null and searches again on the next access.
		/// </summary>
		public static QuestScene Instance {
			get {
				if(m_instance == null) {
					
					GameObject obj = GameObject.Find("QuestScene");
					if(obj) {
						m_instance = obj.GetComponent<QuestScene>();
					}
				}
				return m_instance;
			}
		}
		/// <summary>
		/// Clears the cached instance so the next Instance access searches the scene again;
		/// DoUpdateLeave calls this as the scene ends.
		/// </summary>
		public static void Dispose() {
			m_instance = null;
		}
		// ローカルシーン管理リストにローカルシーンを入れる
		public void CreateLocalScene(string name) {
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// Creates the local scene by class name inside the LandeLor.Game namespace, passing
			// the scene list to its constructor. An unknown name gives null, which is then pushed.
			LocalSceneBase instance = (LocalSceneBase)myAssembly.CreateInstance(string.Format("LandeLor.Game." + name), false, System.Reflection.BindingFlags.CreateInstance, null, new object[] { m_local_scene }, null, null);
			m_local_scene.PushScene(instance);
		}
		public void CreateTalkSubScene( string luaname )
		{
			// Pushes a talk sub-scene that runs the given Lua file on top of the local scene
			// stack.
			LocalSceneBase instance = new TalkSubScene( m_local_scene, luaname );
			m_local_scene.PushScene( instance );			
		}
		public void CreateTalkSubSceneWithoutCamera( string luaname )
		{
			// Same as CreateTalkSubScene but passes false as the third constructor argument, the
			// variant named as not using the camera.
			LocalSceneBase instance = new TalkSubScene( m_local_scene, luaname, false );
			m_local_scene.PushScene( instance );			
		}

		// ステップ名
		public string StepName {
			// Reads the Lua global gStep; a missing global gives null because the cast of null to
			// string succeeds.
			get {
				object lv = m_lua["gStep"];
				return (string)lv;
			}
		}

		// ウェーブインデックス
		public int WaveIndex {
			// Lua numbers arrive as doubles, so Convert.ToInt32 rounds them (to even on .5, so 2.5
			// gives 2); a missing global is null and converts to 0. ChainNum reads gChainNum the
			// same way.
			get {
				object lv = m_lua["gWaveIndex"];
				var index = System.Convert.ToInt32(lv);
				return index;
			}
		}
		
		// チェイン数
		public int ChainNum {
			get {
				object lv = m_lua["gChainNum"];
				var num = System.Convert.ToInt32(lv);
				return num;
			}
		}

		public int Rank {
			get { return m_rank; }
			set { m_rank = value; }
		}

		// 状態異常計算用
		public LuaInterface.Lua StatusBuffLua { get { return m_statusBuffLua; } set {m_statusBuffLua = value;} }


		// カメラベースオブジェクト
		public GameObject CameraBaseObject { get { return m_camera; } }
		// メインカメラ
		public Camera MainCamera { get { return m_cameraScript.MainCamera; } }
		// トップカメラ
		public Camera TopCamera { get { return m_cameraScript.TopCamera; } }
		// カメラスクリプトオブジェクト
		public QuestSceneCamera CameraScript { get { return m_cameraScript; } }

		// LL敵演出フラグ
		public bool LLEnable { get { return m_bLLEnable; } set { m_bLLEnable = value; } }

		// タゲーカーソルプレハブ
		public GameObject TargetCursorPrefab { get { return m_targetCursorPrefab; } }

		#region 状態
		// ロード待ち状態である
		public int WaitLoading()
		{
			// 終了チェック
			if(QuestDataManager.Instance.State == QuestDataManager.eState.READY) {
				// Returns 1 once quest data is ready and drops the frame rate back from the 300
				// set in DoStart to DefaultFps, -1 when loading failed, and 0 while still waiting.
				Fps = DefaultFps;
				return 1;
			} else if(QuestDataManager.Instance.State == QuestDataManager.eState.FAILED) {
				return -1;
			}
			return 0;
		}
		#endregion

		private void InitializeScene() {

			// カメラ
			m_camera = GameObject.Find( "Main Camera" );
			// GetComponent runs without a null check on the found object, so a GameObject named
			// "Main Camera" must exist; a missing camera script is tolerated and Switch is
			// skipped.
			m_cameraScript = m_camera.GetComponent<QuestSceneCamera>();
			if(m_cameraScript!=null)
				m_cameraScript.Switch( true, false );


			#region クエストGUI初期化
			// Common GUI setup runs before the quest GUIs below are constructed and loaded;
			// IsReady later polls each of them until their loads finish.
			InitializeCommonGui();

			m_qgui_btl_bg				= new clQGuiBtlBg();
			m_qgui_btl_bg.Load();

			m_qgui_btl_info				= new clQGuiBtlInfo();
			m_qgui_btl_info.Load();

			m_qgui_btl_chain			= new clQGuiBtlChain();
			m_qgui_btl_chain.Load();

			m_qgui_ctg_btn_mng			= new clQGuiBtlCtgBtnMng();
			m_qgui_ctg_btn_mng.Load();

			m_qgui_quiz_btn_mng			= new clQGuiBtlQuizBtnMng();
			m_qgui_quiz_btn_mng.Load();
			m_qgui_quiz_2btn_mng 		= new clQGuiSel2QuizBtnMng();
			m_qgui_quiz_2btn_mng.Load();

			m_qgui_quiz_wind			= new clQGuiBtlQuizWind();
			m_qgui_quiz_wind.Load();

			m_qgui_quiz_base			= new clQGuiBattleQuestionBase();
			m_qgui_quiz_base.Load();

			m_qgui_party_deck			= new clQGuiPartyDeck();
			m_qgui_party_deck.Load();

			m_qgui_quest_start          = new clQGuiBattleEnStart();
			m_qgui_quest_start.Load();

			m_qgui_quest_clear          = new clQGuiBattleEnClear();
			m_qgui_quest_clear.Load();

			m_qgui_quest_victory        = new clQGuiBattleEnVictory();
			m_qgui_quest_victory.Load();

			m_qgui_quest_gameover       = new clQGuiBattleEnGameOver();
			m_qgui_quest_gameover.Load();

			m_qgui_quest_battle_num		= new clQGuiBattleEnNum();
			m_qgui_quest_battle_num.Load();

			m_qgui_quest_round_num		= new clQGuiBattleEnRound();
			m_qgui_quest_round_num.Load();

			m_qgui_quest_round_final	= new clQGuiBattleEnFinalRound();
			m_qgui_quest_round_final.Load();

			// Constructed without a Load call, unlike the other GUIs here; ReleaseScene still
			// calls Delete on it and IsReady polls it.
			m_qgui_quiz_ui_mng 			= new clQuizAnswerUiManager();

			m_qgui_cm_belt              = new clQGuiCMBelt( LanbeTix.Gfx.PostRenderManager.emGuiLayer.BACKGROUND );
			m_qgui_cm_belt.Load();

			m_qgui_cm_belt_enemy        = new clQGuiCMBeltEnemy();
			m_qgui_cm_belt_enemy.Load();

			m_qgui_cm_name              = new clQGuiCMName();
			m_qgui_cm_name.Load();

			m_qgui_quest_result_sns     = new clQGuiPopWinSNSBase( LanbeTix.Gfx.PostRenderManager.emGuiLayer.MAIN_MENU );
			m_qgui_quest_result_sns.Load();

			m_qgui_quest_result_sns_text= new clQGuiPopWinSNSQuizText();
			m_qgui_quest_result_sns_text.Load();

			// Ghost and infinite-dungeon GUIs start as null and are built only by
			// CreateGhostInfoGUI and CreateInifiniteDungeonGUI, which is why ReleaseScene
			// null-checks them.
			m_ghostInfoGUI              = null;
			
			m_qgui_infinite_wave_clear 		= null;
			m_qgui_infinite_charrenge_fin 	= null;
			m_qgui_infinite_reward			= null;
			
			// The Twitter client receives this scene; both clients are pumped every frame by
			// UpdateSNSState.
			m_twitter = new SNS.Twitter.clTwitterClient(this);
      	    m_facebook = new SNS.Facebook.clFacebookClient();
		    #endregion

        }

		/// <summary>
		/// Builds the continue and result popups on the POPUP1 layer as a separate load, polled by
		/// IsReadyResult; ReleaseScene calls Delete on these without null checks, so this must have
		/// run before it.
		/// </summary>
		public void InitializeSceneResult() {

			m_qgui_quest_continue       = new clQGuiContinuePop();
			m_qgui_quest_continue.Load();

			m_qgui_quest_continue_pop   = new clQGuiPopWinContinue( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1 );
			m_qgui_quest_continue_pop.Load();

			m_qgui_quest_result_pop00   = new clQGuiResultPop00( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1 );
			m_qgui_quest_result_pop00.Load();

			m_qgui_quest_result_pop01   = new clQGuiResultPop01( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1 );
			m_qgui_quest_result_pop01.Load();

		}


		// シーン開放
		public void ReleaseScene() {
			// Deletes every GUI built by InitializeScene and InitializeSceneResult, then the
			// optional ones that were created, and nulls each field so IsReady skips it
			// afterwards.
			m_camera = null;
			m_cameraScript = null;

			#region クエストGUI解放
			m_qgui_btl_bg               .Delete();
			m_qgui_btl_bg               = null;

			m_qgui_btl_info             .Delete();
			m_qgui_btl_info             = null;

			m_qgui_btl_chain			.Delete();
			m_qgui_btl_chain            = null;

			m_qgui_ctg_btn_mng          .Delete();
			m_qgui_ctg_btn_mng          = null;

			m_qgui_quiz_btn_mng         .Delete();
			m_qgui_quiz_btn_mng         = null;
			m_qgui_quiz_2btn_mng		.Delete();
			m_qgui_quiz_2btn_mng        = null;

			m_qgui_quiz_wind            .Delete();
			m_qgui_quiz_wind            = null;

			m_qgui_quiz_base            .Delete();
			m_qgui_quiz_base            = null;


			m_qgui_party_deck           .Delete();
			m_qgui_party_deck           = null;

			m_qgui_quest_start          .Delete();
			m_qgui_quest_start          = null;

			m_qgui_quest_clear          .Delete();
			m_qgui_quest_clear          = null;

			m_qgui_quest_victory        .Delete();
			m_qgui_quest_victory        = null;

			m_qgui_quest_gameover       .Delete();
			m_qgui_quest_gameover       = null;

			m_qgui_quest_battle_num		.Delete();
			m_qgui_quest_battle_num		= null;

			m_qgui_quest_round_num		.Delete();
			m_qgui_quest_round_num		= null;

			m_qgui_quest_round_final	.Delete();
			m_qgui_quest_round_final	= null;

			m_qgui_quiz_ui_mng 			.Delete();
			m_qgui_quiz_ui_mng 			= null;

			m_qgui_quest_continue       .Delete();
			m_qgui_quest_continue       = null;

			m_qgui_quest_continue_pop   .Delete();
			m_qgui_quest_continue_pop   = null;

			m_qgui_quest_result_pop00   .Delete();
			m_qgui_quest_result_pop00   = null;

			m_qgui_quest_result_pop01   .Delete();
			m_qgui_quest_result_pop01   = null;

			m_qgui_quest_result_sns     .Delete();
			m_qgui_quest_result_sns     = null;
			
			m_qgui_quest_result_sns_text.Delete();
			m_qgui_quest_result_sns_text= null;


			m_qgui_cm_belt              .Delete();
			m_qgui_cm_belt              = null;

			m_qgui_cm_belt_enemy        .Delete();
			m_qgui_cm_belt_enemy        = null;

			m_qgui_cm_name              .Delete();
			m_qgui_cm_name              = null;


			// Optional GUIs exist only after CreateGhostInfoGUI or CreateInifiniteDungeonGUI, so
			// they are deleted only when present.
			if (m_ghostInfoGUI != null) {
				m_ghostInfoGUI.Delete();
				m_ghostInfoGUI	= null;
			}

			if (m_qgui_infinite_wave_clear != null) {
				m_qgui_infinite_wave_clear.Delete();
				m_qgui_infinite_wave_clear = null;
			}

			if (m_qgui_infinite_charrenge_fin != null) {
				m_qgui_infinite_charrenge_fin.Delete();
				m_qgui_infinite_charrenge_fin = null;
			}

			if (m_qgui_infinite_reward != null) {
				m_qgui_infinite_reward.Delete();
				m_qgui_infinite_reward = null;
			}
			
			if (m_qgui_infinite_good != null) {
				m_qgui_infinite_good.Delete();
				m_qgui_infinite_good = null;
			}
			
			if (m_qgui_infinite_great != null) {
				m_qgui_infinite_great.Delete();
				m_qgui_infinite_great = null;
			}
			
			if (m_qgui_infinite_excellent != null) {
				m_qgui_infinite_excellent.Delete();
				m_qgui_infinite_excellent = null;
			}

			#endregion

			// リソースを解放する
			System.GC.Collect();
			// The collection before this runs after every GUI field has been nulled, so the
			// objects they held are unreachable when unused assets are unloaded.
			Resources.UnloadUnusedAssets();
			// Waiting for finalizers and collecting again reclaims objects whose finalizers ran
			// during the first pass.
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}

		/// <summary>
		/// With flag false this is a single managed collection; with true it adds the asset unload,
		/// finalizer wait and second collection used by ReleaseScene.
		/// </summary>
		public void GCCollect(bool flag)
		{
			System.GC.Collect();
			if (flag) {
				Resources.UnloadUnusedAssets();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}
		}

		public override bool PermitBtnTouch() {
			return permitBtnTouch;
		}
		#region ゲームメイン処理
		/// <summary>
		/// The local scene list must exist before DoStart and the first update, which both rely on
		/// it.
		/// </summary>
		protected override void DoAwake() {
			//ゲームシーンローカル
			m_local_scene = new LocalSceneList( this );
			m_local_scene.DoAwake(  );
		}

		// 開始処理
		protected override void DoStart()
		{
			// Turns off the base fade before base.DoStart runs.
			enableFade = false;
			base.DoStart();

			// FPS上げる
			Fps = 300;
			// The frame rate is raised to 300 while loading; WaitLoading restores DefaultFps once
			// quest data is ready.
			InitializeLua("Lua/Quest/Quest.lua");
		}

		// 描画前更新
		protected override void DoUpdateMain() {

			// Button touches are re-enabled every frame; code that runs later in the frame may
			// clear permitBtnTouch again.
			permitBtnTouch = true;

			// Only touch index 0 is sampled; a null result means no touch this frame.
			m_touchInput = LanbeTix.InputManager.Instance.GetTouchInfo(0);
			if (m_touchInput != null)
			{
				// The trigger is true only on the first frame a touch appears: with touch on three
				// frames in a row it reads true, false, false, and resets once the touch ends.
				m_bTouchTrigger = !m_bTouched;
				m_bTouched = true;
			}
			else
			{
				m_bTouchTrigger = false;
				m_bTouched = false;
			}

			// Timers and SNS state update before the Lua step, so the script sees the cut-in text
			// and post state for this frame.
			UpdateChargeMagicText();
			UpdateSNSState();

			// The Lua script advances before the local scene stack and the GUI manager, so they
			// draw on state it set this frame.
			UpdateLua( Time.deltaTime );
			m_local_scene.DoUpdate();

			GameManager.Instance.QguiManager.Updete();
		}

		// 終了
		protected override bool DoUpdateLeave()
		{
			// ローカルシーンの数が0以上
			if( m_local_scene.Count > 0 ) {
				//シーン終了
				m_local_scene.Current.Release();
				// Each call releases and pops only the top local scene and returns false; the
				// teardown below runs on the first call that finds the stack empty.
				m_local_scene.PopScene();
				return false;
			}

			// もらってきたテクスチャを解放する
			LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().ReleaseStand();

			// エフェクト解放
			EffectManager.Dispose();

			// クエストデータマネージャ解放
			QuestDataManager.Dispose();

			// カメラ解放
			QuestSceneCamera.Dispose();

			// Clears the cached Instance after the shared managers and camera have been disposed.
			Dispose();

			base.DoUpdateLeave();
			return true;
		}

		// アプリケーションポーズ時の処理
		private void OnApplicationPause( bool pauseStatus )
		{
			// Luaが使用可能ならコールバック関数を呼ぶ
			if( m_lua != null )
			{
				// Forwards the pause flag to an optional Lua OnPause; if the script is not loaded
				// or lacks the function, only the base handler runs.
				LuaInterface.LuaFunction callback = m_lua.GetFunction("OnPause");
				if (callback != null)
				{
					callback.Call(pauseStatus);
				}
			}

			base.OnApplicationPause( pauseStatus );
		}
        #endregion
		#region システム

		/// <summary>
		/// CMオフセット位置を取得する
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Vector3 GetCMOffsetPos(int id)
		{
			// Uses the last four digits of the id as the monster number, for example 20035 gives
			// 35; ids past the end of the offset table or with a null entry give Vector3.zero.
			var monsNo	= id % 10000;

			var pos 	= Vector3.zero;
			if(monsNo < LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length) {
				var offset = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monsNo];
				if(offset != null) {
					// Offsets are stored in thousandths, so a stored 1500 becomes 1.5.
					pos = new Vector3(offset.m_cm_x / 1000.0f, offset.m_cm_y / 1000.0f, offset.m_cm_z / 1000.0f);
				}
			}

			return pos;
		}

		public float GetCmOffsetTime(int id)
		{
			// Same table lookup as GetCMOffsetPos but returns the timing value in seconds, stored
			// in thousandths; missing entries give 0.
			var monsNo	= id % 10000;
			
			float t		= 0;
			if(monsNo < LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length) {
				var offset = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monsNo];
				if(offset != null) {
					t		= offset.m_cm_time / 1000.0f;
				}
			}
			
			return t;
		}
		#endregion

	    // --------------------------------------------------------------------
		#region GUI
		// 端末解像度をバックグラウンドとして拡張
		public static Rect ScaledRect(float x, float y,	float w, float h)
		{
			// Maps a rectangle laid out on a 1080x1920 portrait reference onto the screen, keeping
			// aspect ratio and centering the reference area.
			float screenWidth	= Screen.width;
			float screenHeight	= Screen.height;
			
			float offsetX		= 0.0f;
			float offsetY		= 0.0f;
			
			// Wider than 9:16, the reference width is fitted to screen height and centred
			// horizontally: a 1440x1920 screen gives width 1080, offsetX 180 and scale 1, so x=100
			// lands at 280.
			if( screenWidth / screenHeight >= 9.0f / 16.0f )
			{
				screenWidth		= (Screen.height * 1080.0f)/1920.0f;
				offsetX 		= (Screen.width - screenWidth) * 0.5f;
			}
			else
			{
				// Taller than 9:16, the height is fitted to screen width and centred vertically: a
				// 1080x2400 screen gives height 1920 and offsetY 240.
				screenHeight	= (Screen.width * 1920.0f)/1080.0f;
				offsetY 		= (Screen.height - screenHeight) * 0.5f;
			}

			
			// After the branch both scales are equal, so the reference area keeps its shape.
			float scaleW		= screenWidth / 1080.0f;
			float scaleH		= screenHeight / 1920.0f;

			Rect rt				= new Rect(
				(x * scaleW) + offsetX,
				(y * scaleH) + offsetY,
				w * scaleW,
				h * scaleH);
			
			return rt;
		}

		/// <summary>
		/// Converts a screen position into coordinates on a base layout of baseWidth by baseHeight,
		/// scaling only the axis where the screen is relatively larger, and returns it with y
		/// measured from the top of the base area.
		/// </summary>
		public static Vector2 BaseScalePos(
			float posX, float posY,
			float baseWidth, float baseHeight,
			float screenWidth, float screenHeight
			)
		{
			// 何らかのエラー
			if(screenWidth <= 0 || screenHeight <= 0 || baseWidth <= 0 || baseHeight <= 0) {
				// Zero or negative sizes would divide by zero, so they return Vector2.zero.
				return Vector2.zero;
			}

			// 画面中心からの座標
			Vector2 outPos = new Vector2(posX / screenWidth - 0.5f, posY / screenHeight - 0.5f);

			// 横幅か縦幅が足りているか
			var baseRatio = baseWidth / baseHeight;
			// Positions are first expressed as fractions from the screen centre, -0.5 to 0.5 on
			// each axis.
			var screenRatio = screenWidth / screenHeight;
			// Screen relatively wider: base 1080x1920 on a 1440x1920 screen gives width 1440 and
			// ratio 1.333, so the right screen edge (0.5) becomes 0.667 and maps to x=1260, past
			// the base width.
			if(baseRatio <= screenRatio) {
				var width = screenRatio * baseHeight;
				var ratio = width / baseWidth;

				// 位置を反映
				outPos.x *= ratio;
			}
			else {
				// Screen relatively taller: the screen height is expressed in base-width units and
				// the y offset is stretched by that height over baseHeight.
				var height = screenHeight * baseWidth / screenWidth;
				var ratio = height / baseHeight;

				// 位置を反映
				outPos.y *= ratio;
			}

			// ベース座標を左下からの座標に変換
			outPos.x = (outPos.x + 0.5f) * baseWidth;
			// Moves the centre-relative value to base units and flips y, so a point at the screen
			// centre maps to baseHeight / 2.
			outPos.y = baseHeight - ((outPos.y + 0.5f) * baseHeight);

			return outPos;
		}

		// OnGUI描画処理
		protected override void DoOnGUI() {
			// Local scenes draw before the shared GUI manager in the OnGUI pass.
			m_local_scene.DoOnGui();

			GameManager.Instance.QguiManager.OnGUI();
		}
		#endregion

		#region 外部からの入力
		/// <summary>
		/// 戦死入力
		/// </summary>
		/// <param name="partyMember">死亡したユーザーパーティメンバー</param>
		public void Dead(PartyMember partyMember) {
			// Forwards a death to the Lua handler; if the script defines no PartyMemberDead (or
			// EnemyDead in the overload below) the event is dropped.
			LuaFunction callback = m_lua.GetFunction("PartyMemberDead");
			if (callback != null) {
				callback.Call(partyMember);
			}
		}

		/// <summary>
		/// 戦死入力
		/// </summary>
		/// <param name="enemy">死亡した敵パーティメンバー</param>
		public void Dead(Enemy enemy) {
			LuaFunction callback = m_lua.GetFunction("EnemyDead");
			if (callback != null) {
				callback.Call(enemy);
			}
		}
		#endregion

		#region 外部へのサービス
		/// <summary>
		/// 指定した敵の人数と位置からマスタから対応する位置を取得する
		/// </summary>
		/// <param name="num"></param>
		/// <param name="no"></param>
		/// <param name="enemySize"></param>
		/// <returns></returns>
		private GameObject GetEnemyPositionPrefab(int num, int no, EnemyData.eEnemySize enemySize) {
			// The size picks the table column (S 0, M 1, L 2, LL 3, anything else 0) and the enemy
			// count picks the table; num 0 or above 3 gives null.
			QuestScene.eEnemyPosition enemyEnum = eEnemyPosition.NONE;
			int sizeIndex = 0;
			switch(enemySize) {
				case EnemyData.eEnemySize.S:
					sizeIndex = 0;
					break;
				case EnemyData.eEnemySize.M:
					sizeIndex = 1;
					break;
				case EnemyData.eEnemySize.L:
					sizeIndex = 2;
					break;
				case EnemyData.eEnemySize.LL:
					sizeIndex = 3;
					break;
				default:
					sizeIndex = 0;
					break;
			}
			// One enemy uses SML01 for S, M and L and LL01 for LL; in the two- and three-enemy
			// tables, LL maps to NONE, so no prefab is returned for it.
			eEnemyPosition[] numSMLOnePos = { eEnemyPosition.SML01, eEnemyPosition.SML01, eEnemyPosition.SML01, eEnemyPosition.LL01 };
			eEnemyPosition[,] numSMLPos = { { eEnemyPosition.S201, eEnemyPosition.M201, eEnemyPosition.L201, eEnemyPosition.NONE },
											{ eEnemyPosition.S202, eEnemyPosition.M202, eEnemyPosition.L202, eEnemyPosition.NONE } };
			eEnemyPosition[,] numLSPos = { { eEnemyPosition.S01, eEnemyPosition.M01, eEnemyPosition.L01, eEnemyPosition.NONE },
										   { eEnemyPosition.S02, eEnemyPosition.M02, eEnemyPosition.L02, eEnemyPosition.NONE },
										   { eEnemyPosition.S03, eEnemyPosition.M03, eEnemyPosition.L03, eEnemyPosition.NONE } };
			// With num 3, no 2 and size M the lookup gives M03, ordinal 5, so
			// EnemyPositionTable[5] is returned; no must be 0 or 1 for two enemies and 0 to 2 for
			// three.
			switch(num) {
				case 0: //0体
					enemyEnum = eEnemyPosition.NONE;
					break;
				case 1: //1体
					enemyEnum = numSMLOnePos[sizeIndex];
					break;
				case 2: // 2体
					enemyEnum = numSMLPos[no, sizeIndex];
					break;
				case 3: // 3体
					enemyEnum = numLSPos[no, sizeIndex];
					break;
				default:
					enemyEnum = eEnemyPosition.NONE;
					break;
			}
			// The enum ordinal is the index into the position table.
			if(enemyEnum != eEnemyPosition.NONE) return QuestDataManager.Instance.EnemyPositionTable[(int)enemyEnum];
			return null;
        }

		/// <summary>
		/// クエストデータマネージャ
		/// </summary>
		/// <returns></returns>
		public QuestDataManager GetQuestDataManager()
		{
			return QuestDataManager.Instance;
		}

		/// <summary>
		/// エフェクトマネージャ
		/// </summary>
		/// <returns></returns>
		public EffectManager GetEffectManager()
		{
			return EffectManager.Instance;
		}

		/// <summary>
		/// ユーザーモンスター生成
		/// </summary>
		/// <param name="no"></param>
		/// <param name="cardData"></param>
		/// <returns></returns>
		public PartyMember CreatePartyMember(int no, CardData cardData) {
			var member = PartyMember.Create(no, cardData);
			return member;
		}

		/// <summary>
		/// ユーザーモンスター情報を破棄
		/// </summary>
		/// <param name="member"></param>
		public void DestroyPartyMember(PartyMember member) {
			PartyMember.DestroyFromScene(member);
		}

		/// <summary>
		/// ユーザーモンスター情報を取得
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public PartyMember GetPartyMember(int index) {
			// gPartyMembers is a Lua table indexed from 1, so a 0-based index is shifted by one;
			// if the global is unset this returns null.
			object obj = m_lua["gPartyMembers"];
			if(obj != null) {
				LuaTable table = (LuaTable)obj;
				return (PartyMember)table[index + 1];
			}
			return null;
		}

		/// <summary>
		/// ユーザーモンスター個数を取得
		/// </summary>
		/// <returns></returns>
		public int GetNumPartyMembers() {
			object obj = m_lua["gPartyMembers"];
			if(obj != null) {
				LuaTable table = (LuaTable)obj;
				// Counts all values in the table, not just the consecutive array part.
				return table.Values.Count;
			}
			return 0;
		}

		/// <summary>
		/// 敵生成
		/// </summary>
		/// <param name="no"></param>
		/// <param name="data"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public Enemy CreateEnemy(int no, EnemyData data, Vector3 pos)
		{
			return Enemy.Create(no, data, pos, Quaternion.identity);
		}

		/// <summary>
		/// 敵削除
		/// </summary>
		/// <param name="enemy"></param>
		public void DestroyEnemy(Enemy enemy)
		{
			Enemy.DestroyFromScene(enemy);
		}

		/// <summary>
		/// 敵取得
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Enemy GetEnemy(int index)
		{
			// Same 1-based shift as GetPartyMember, on the Lua global gEnemys.
			object obj = m_lua["gEnemys"];
			if (obj != null)
			{
				LuaTable table = (LuaTable)obj;
				return (Enemy)table[index + 1];
			}
			return null;
		}

		/// <summary>
		/// 敵数取得
		/// </summary>
		/// <returns>敵数</returns>
		public int GetNumEnemys()
		{
			object obj = m_lua["gEnemys"];
			if (obj != null)
			{
				LuaTable table = (LuaTable)obj;
				return table.Values.Count;
			}
			return 0;
		}

		/// <summary>
		/// アイテム生成
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="rot"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		public ItemIconModel CreateItemIconModel(Vector3 pos, Quaternion rot, float scale = 1.0f) {
			var item = ItemIconModel.Create(pos, rot, scale);
			return item;
		}

		/// <summary>
		/// アイテムモデル
		/// </summary>
		/// <param name="itemType"></param>
		/// <param name="pos"></param>
		/// <param name="rot"></param>
		/// <returns></returns>
		public ItemIconModel CreateItemModel(int itemType, Vector3 pos, Quaternion rot, float scale = 1.0f)
		{
			// アイテムの種別から該当するエフェクトを割り当てる
			int no = 0;
			// Item types 1, 2 and 3 select prefabs 0, 1 and 2; any other type keeps no = 0 and so
			// uses the first prefab.
			switch (itemType)
			{
				case 1://進化の秘石
					no = 0;
					break;
				case 2://けんじゃのせき
					no = 1;
					break;
				case 3://ネツィタニクリスタル
					no = 2;
					break;
			}

			// The chosen prefab is passed to the ItemIconModel.Create overload that takes it.
			GameObject prefab = QuestDataManager.Instance.ItemModelPrefab[no];
			var item = ItemIconModel.Create(prefab, pos, rot, scale);


			return item;
		}

		public GameObject GetEffect(string name) {
			// Returns null when the name is not known to QuestDataManager, unlike CreateEffect,
			// which falls back to a default.
			GameObject effPrefab = null;

			// 名前からID検索
			QuestDataManager.eEffectID id = QuestDataManager.Instance.GetEffectIdByName(name);
			if(id != QuestDataManager.eEffectID.UNKNOWN) {
				// テーブルより検索
				effPrefab = QuestDataManager.Instance.EffectPrefabTable[(int)id];
			}

			return effPrefab;
		}

		/// <summary>
		/// エフェクト生成
		/// </summary>
		/// <param name="name"></param>
		/// <param name="pos"></param>
		/// <param name="scale"></param>
		/// <param name="autoDestroy"> 再生終了後自動消去</param>
		/// <returns></returns>
		public EffectModel CreateEffect(string name, Vector3 pos, float scale, bool autoDestroy) {
			// Unknown effect names fall back to the APPEAR effect, so a call with any name creates
			// an effect.
			QuestDataManager.eEffectID id = QuestDataManager.eEffectID.APPEAR;

			// 名前からID検索
			id = QuestDataManager.Instance.GetEffectIdByName(name);
			if(id == QuestDataManager.eEffectID.UNKNOWN) {
				id = QuestDataManager.eEffectID.APPEAR;
			}

			return CreateEffectByID(id, pos, scale, autoDestroy);
		}

		/// <summary>
		/// エフェクト生成
		/// </summary>
		/// <param name="effId"></param>
		/// <param name="pos"></param>
		/// <param name="scale"></param>
		/// <param name="autoDestroy"></param>
		/// <returns></returns>
		public EffectModel CreateEffectByID(QuestDataManager.eEffectID effId, Vector3 pos, float scale, bool autoDestroy) {
			EffectModel eff = EffectManager.Instance.CreateEffect(
				QuestDataManager.Instance.EffectPrefabTable[(int)effId],
				pos, Quaternion.identity,
				scale, autoDestroy);
			return eff;
		}

		/// <summary>
		/// エフェクト削除
		/// </summary>
		/// <param name="effect"></param>
		public void DestroyEffect(EffectModel effect) {
			// Null is accepted and ignored.
			if(effect != null) {
				// シーンから削除
				EffectManager.Instance.DestroyEffect(effect);
			}
		}

		/// <summary>
		/// デッキUIインスタンス取得
		/// </summary>
		/// <returns></returns>
		public clQGuiPartyDeck GetDeckUI() {
			return m_qgui_party_deck;
		}

		/// <summary>
		/// ゴーストユーザー情報作成
		/// </summary>
		/// <param name="ghostData"></param>
		/// <returns></returns>
		public void CreateGhostInfoGUI(QuestData.GhostData[] ghostData)
		{
			// Replaces any earlier ghost GUI reference with a new loaded one; ReleaseScene deletes
			// whichever is current.
			m_ghostInfoGUI = new GhostInfoGUI(ghostData);
			m_ghostInfoGUI.Load();
		}

		public GhostInfoGUI GetGhostInfoGUI()
		{
			return m_ghostInfoGUI;
		}

		public void CreateInifiniteDungeonGUI() {

			// Builds and starts loading all six infinite-dungeon GUIs; InfiniteDungeonIsReady and
			// IsReadyInfiniteDungeonResult dereference them, so this must run before either.
			m_qgui_infinite_wave_clear = new clQGuiInfiniteWaveClear();
			m_qgui_infinite_wave_clear.Load();

			m_qgui_infinite_charrenge_fin = new clQGuiInfiniteCharrengeFin();
			m_qgui_infinite_charrenge_fin.Load();

			m_qgui_infinite_reward = new clQGuiInfiniteRewardResRoot();
			m_qgui_infinite_reward.Load();

			m_qgui_infinite_good = new clQGuiInfiniteEstimateResRootGood();
			m_qgui_infinite_good.Load();

			m_qgui_infinite_great = new clQGuiInfiniteEstimateResRootGreat();
			m_qgui_infinite_great.Load();

			m_qgui_infinite_excellent = new clQGuiInfiniteEstimateResRootExcellent();
			m_qgui_infinite_excellent.Load();

		}

		/// <summary>
		/// ウェーブクリアGUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiInfiniteWaveClear GetInfiniteWaveClearGUI()
		{
			return m_qgui_infinite_wave_clear;
		}

		/// <summary>
		/// 挑戦終了GUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiInfiniteCharrengeFin GetInfiniteCharrengeFinGUI()
		{
			return m_qgui_infinite_charrenge_fin;
		}

		/// <summary>
		/// 無限回廊評価GUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiInfiniteEstimateResRoot GetInfiniteEstimateGUI(int type) {
			clQGuiInfiniteEstimateResRoot gui;
			// GREAT selects the great GUI, VERY_GOOD the excellent GUI, and every other rank the
			// good GUI.
			switch(type) {
				case (int)clInfiniteDungeonManager.enRank.GREAT:
					gui = m_qgui_infinite_great;
					break;

				case (int)clInfiniteDungeonManager.enRank.VERY_GOOD:
					gui = m_qgui_infinite_excellent;
					break;

				default:
					gui = m_qgui_infinite_good;
					break;
			}

			return gui;
		}

		/// <summary>
		/// リソース取得GUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiInfiniteRewardResRoot GetInfiniteRewardGUI()
		{
			return m_qgui_infinite_reward;
		}

		/// <summary>
		/// リソース獲得アイコン作成
		/// </summary>
		/// <param name="rewardId">報酬ID（カードIDとか</param>
		/// <param name="rewardType">報酬の種別</param>
		/// <returns></returns>
		public clQGuiInfiniteRewardIcon CreateInfiniteRewardIcon(int rewardId, int rewardType) {
			// Each call builds and starts loading a new icon that this scene does not keep; the
			// caller holds the only reference and must delete it.
			clQGuiInfiniteRewardIcon icon = new clQGuiInfiniteRewardIcon(rewardId, rewardType);
			icon.Load();

			return icon;
		}

		/// <summary>
		/// ジャンルUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlCtgBtnMng GetGenreUI()
		{
			return m_qgui_ctg_btn_mng;
		}

		public clQGuiBattleQuestionBase GetQuestionBaseUI()
		{
			return m_qgui_quiz_base;
		}

		/// <summary>
		/// クイズUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlQuizWind GetQuestionUI()
		{
			return m_qgui_quiz_wind;
		}


		/// <summary>
		/// アンサーUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlQuizBtnMng GetAnswerUI()
		{
			return m_qgui_quiz_btn_mng;
		}

		/// <summary>
		/// 2択クイズアンサーUI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiSel2QuizBtnMng GetAnswer2UI()
		{
			return m_qgui_quiz_2btn_mng;
		}

		/// <summary>
		/// バトル情報UI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlInfo GetBtlInfoUI()
		{
			return m_qgui_btl_info;
		}

		/// <summary>
		/// バトル連携数UI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlChain GetBtlChain()
		{
			return m_qgui_btl_chain;
		}

		/// <summary>
		/// バトル背景UI取得
		/// </summary>
		/// <returns></returns>
		public clQGuiBtlBg GetBtlBg()
		{
			return m_qgui_btl_bg;
		}

		/// <summary>
		/// クエスト開始演出UI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnStart GetStartUI()
		{
			return m_qgui_quest_start;
		}

		/// <summary>
		/// クエストクリア演出UI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnClear GetClearUI()
		{
			return m_qgui_quest_clear;
		}

		/// <summary>
		/// バトル回数ラベルUI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnNum GetBattleNumUI()
		{
			return m_qgui_quest_battle_num;
		}

		/// <summary>
		/// ラウンドラベルUI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnRound GetRoundNumUI()
		{
			return m_qgui_quest_round_num;
		}

		/// <summary>
		/// 最終ラウンドラベルUI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnFinalRound GetFinalRoundUI()
		{
			return m_qgui_quest_round_final;
		}

		/// <summary>
		/// クエスト勝利UI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnVictory GetVictoryUI()
		{
			return m_qgui_quest_victory;
		}

		/// <summary>
		/// クエストゲームオーバーUI
		/// </summary>
		/// <returns></returns>
		public clQGuiBattleEnGameOver GetGameOverUI()
		{
			return m_qgui_quest_gameover;
		}

		/// <summary>
		/// 回答結果UIマネージャ
		/// </summary>
		/// <returns></returns>
		public clQuizAnswerUiManager GetAnswerInfoUI() {
			return m_qgui_quiz_ui_mng;
		}

		/// <summary>
		/// カットインベルトフレームUI
		/// </summary>
		/// <returns></returns>
		public clQGuiCMBelt GetCMBeltUI(int type)
		{
			// Type 0 returns the party-side belt and any other value the enemy belt.
			return type == 0? m_qgui_cm_belt: m_qgui_cm_belt_enemy;
		}

		/// <summary>
		/// カットインテキスト
		/// </summary>
		/// <returns></returns>
		public void ChargeMagicText(string text, float time)
		{
			// テキスト描画
			if (m_qgui_cm_name != null && time > 0.0f) {
				// Calls with a null GUI or a time of zero or less are ignored.
				m_qgui_cm_name.SetText(text);
				// In() runs only when the text is not already shown, so repeated calls during
				// display just replace the text and restart the timer.
				if (m_cmNameTime <= 0.0f) {
					m_qgui_cm_name.In();
				}
				m_cmNameTime = time;
			}
		}

		/// <summary>
		/// カットインテキスト非表示
		/// </summary>
		/// <returns></returns>
		public void ChargeMagicTextOff(float time = 0.0f)
		{
			if (m_qgui_cm_name != null && m_cmNameTime > 0.0f) {
				// Ignored when the text is not shown; a negative delay is clamped to 0.
				if (time < 0.0f)
					time = 0.0f;
				// A zero delay hides the text at once; a positive one, for example 0.5, leaves it
				// shown until UpdateChargeMagicText counts it down and hides it.
				if (time == 0.0f) {
					m_qgui_cm_name.Out();
				}
				m_cmNameTime = time;
			}
		}

		/// <summary>
		/// カットインテキスト更新
		/// </summary>
		/// <returns></returns>
		private void UpdateChargeMagicText()
		{
			// 残り時間
			if (m_qgui_cm_name != null && m_cmNameTime > 0.0f) {
				// Counts the timer down once per frame and hides the text on the frame it reaches
				// zero or below.
				m_cmNameTime -= Time.deltaTime;
				if (m_cmNameTime <= 0.0f) {
					m_qgui_cm_name.Out();
				}
			}
		}

		/// <summary>
		/// コンティニュー選択GUI
		/// </summary>
		/// <returns></returns>
		public clQGuiPopWinContinue GetPopupWindowContinue()
		{
			return m_qgui_quest_continue_pop;
		}

		/// <summary>
		/// コンティニューGUI
		/// </summary>
		/// <returns></returns>
		public clQGuiContinuePop GetContinueGUI()
		{
			return m_qgui_quest_continue;
		}

		/// <summary>
		/// リザルトポップアップ1
		/// </summary>
		/// <returns></returns>
		public clQGuiResultPop00 GetResultPop00()
		{
			return m_qgui_quest_result_pop00;
		}

		/// <summary>
		///  リザルトポップアップ2
		/// </summary>
		/// <returns></returns>
		public clQGuiResultPop01 GetResultPop01()
		{
			return m_qgui_quest_result_pop01;
		}

        public clQGuiPopWinSNSBase GetResultSnsPop()
        {
            return m_qgui_quest_result_sns;
        }

		public override bool IsReady()
		{
			// Each GUI that exists must report ready; nulled or never-created GUIs are skipped, so
			// after ReleaseScene only the base check remains.
			if(!base.IsReady()) {
				return false;
			}

			// 作成したGUIの準備が終わってるかチェック
			if(m_qgui_btl_bg != null && !m_qgui_btl_bg.IsReady()) {
				return false;
			}

			if(m_qgui_btl_info != null && !m_qgui_btl_info.IsReady()) {
				return false;
			}

			if(m_qgui_btl_chain != null && !m_qgui_btl_chain.IsReady()) {
				return false;
			}

			if(m_qgui_ctg_btn_mng != null && !m_qgui_ctg_btn_mng.IsReady()) {
				return false;
			}

			if(m_qgui_quiz_btn_mng != null && !m_qgui_quiz_btn_mng.IsReady()) {
				return false;
			}

			if(m_qgui_quiz_2btn_mng != null && !m_qgui_quiz_2btn_mng.IsReady()) {
				return false;
			}

			if(m_qgui_quiz_wind != null && !m_qgui_quiz_wind.IsReady()) {
				return false;
			}

			if(m_qgui_quiz_base != null && !m_qgui_quiz_base.IsReady()) {
				return false;
			}

			if(m_qgui_party_deck != null && !m_qgui_party_deck.IsReady()) {
				return false;
			}
			
			if(m_qgui_quest_start         != null && !m_qgui_quest_start        .IsReady()) {
				return false;
			}

			if(m_qgui_quest_clear         != null && !m_qgui_quest_clear        .IsReady()) {
				return false;
			}

			if(m_qgui_quest_victory         != null && !m_qgui_quest_victory        .IsReady()) {
				return false;
			}
			
			if(m_qgui_quest_gameover         != null && !m_qgui_quest_gameover        .IsReady()) {
				return false;
			}
			if(m_qgui_quiz_ui_mng != null && !m_qgui_quiz_ui_mng.IsReady()) {

				return false;
			}

			if(m_qgui_quest_battle_num    != null && !m_qgui_quest_battle_num   .IsReady()) {

				return false;
			}

			if(m_qgui_quest_round_num    != null && !m_qgui_quest_round_num   .IsReady()) {

				return false;
			}

			if(m_qgui_cm_belt != null && !m_qgui_cm_belt.IsReady()) {
				return false;
			}

			if(m_qgui_cm_belt_enemy != null && !m_qgui_cm_belt_enemy.IsReady()) {
				return false;
			}

			if(m_qgui_cm_name != null && !m_qgui_cm_name.IsReady()) {
				return false;
			}

			if(m_qgui_quest_result_sns != null && !m_qgui_quest_result_sns.IsReady()) {
				return false;
			}


			if(m_qgui_quest_result_sns_text != null && !m_qgui_quest_result_sns_text.IsReady()) {
				return false;
			}

			return true;
		}

		// 今はリザルトロードと通常ロードを別にしている
		public bool IsReadyResult() {

			// Polls the popups built by InitializeSceneResult, which load separately from the main
			// battle GUIs.
			if(m_qgui_quest_continue      != null && !m_qgui_quest_continue     .IsReady()) {
				return false;
			}

			if(m_qgui_quest_continue_pop  != null && !m_qgui_quest_continue_pop .IsReady()) {
				return false;
			}

			if(m_qgui_quest_result_pop00  != null && !m_qgui_quest_result_pop00 .IsReady()) {
				return false;
			}

			if(m_qgui_quest_result_pop01  != null && !m_qgui_quest_result_pop01 .IsReady()) {
				return false;
			}

			return true;
		}
		
		// 無限難度用
		public bool InfiniteDungeonIsReady() {
			// Dereferences the GUIs without null checks, so CreateInifiniteDungeonGUI must already
			// have run.
			if(!m_qgui_infinite_wave_clear.IsReady()) {
				return false;
			}
			
			if(!m_qgui_infinite_charrenge_fin.IsReady()) {
				return false;
			}
			
			if(!m_qgui_infinite_reward.IsReady()) {
				return false;
			}

			
			return true;
		}
		
		
		// 今はリザルトロードと通常ロードを別にしている
		public bool IsReadyInfiniteDungeonResult() {

			// Same precondition as InfiniteDungeonIsReady, covering the three rating GUIs.
			if(!m_qgui_infinite_good.IsReady()) {
				return false;
			}
			if(!m_qgui_infinite_great.IsReady()) {
				return false;
			}
			if(!m_qgui_infinite_excellent.IsReady()) {
				return false;
			}
			
			return true;
		}
		
		
		public void InitializeSceneGui() {

			// Attaches the quiz text view to the SNS popup and sets its heading text; both GUIs
			// come from InitializeScene, so that must run first.
			m_qgui_quest_result_sns.AddTextView( m_qgui_quest_result_sns_text );
			string subject	= LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_lbl" );
			m_qgui_quest_result_sns.SetSubjectText( subject );

		}

		public bool IsTimeOutEnable { 
			get { return true; } 
		}
		/// <summary>
		/// Reads false whatever is assigned, since the setter discards the value; IsTimeOutEnable
		/// likewise reads true.
		/// </summary>
		public bool IsCorrectVisible { 
			get { return false; } 
			set { ; }
		}
		#endregion

		#region クエスト
		/// <summary>
		/// クエスト用の回答データを要求する
		/// </summary>
		/// <param name="isTwoChoiseQuiz">2つ選択クイズかどうか</param>
		/// <param name="numQuiz">問題数</param>
		public int QuizReady(bool isTwoChoiseQuiz, int numQuiz) {
			// Both quiz calls forward to QuestDataManager with the same two-choice flag and count.
			return QuestDataManager.Instance.QuizReady(isTwoChoiseQuiz, numQuiz);
		}

		public bool QuizRequest(bool isTwoChoiseQuiz, int numQuiz) {
			return QuestDataManager.Instance.QuizRequest(isTwoChoiseQuiz, numQuiz);
		}

		/// <summary>
		/// 回答データを取得する
		/// </summary>
		/// <param name="isTwoChoiseQuiz">2つ選択クイズかどうか</param>
		/// <returns>クエスト回答データ</returns>
		public QuestDataManager.QuizData GetQuizData(bool isTwoChoiseQuiz) {
			return QuestDataManager.Instance.GetQuizData(isTwoChoiseQuiz);
        }

		/// <summary>
		/// 現在のクイズデータテーブルを取得する
		/// </summary>
		/// <param name="genrePanelNo">文章パネルNO</param>
		/// <returns></returns>
        public QuestDataManager.QuizData GetCurrentQuizData(int genrePanelNo) {
			object lv = m_lua["gQuizData"];
			LuaTable uvTable = (LuaTable)lv;
			// gQuizData is a 1-based Lua table, so a 0-based genre panel number is shifted by one.
			return (QuestDataManager.QuizData)uvTable[genrePanelNo + 1];
        }

		/// <summary>
		/// 現在のクイズジャンルパネルNOを取得する
		/// </summary>
		/// <returns></returns>
        public int GetCurrentGenrePanelNo() {
			object lv = m_lua["gGenreNo"];
			// Like the other Lua readers, a missing global converts to 0 and a fractional Lua
			// number is rounded.
			var index = System.Convert.ToInt32(lv);
			return index;
        }

		/// <summary>
		/// 現在のクイズタイプを取得する
		/// </summary>
		/// <returns></returns>
        public int GetCurrentQuizType() {
			object lv = m_lua["gQuizType"];
			var quizType = System.Convert.ToInt32(lv);
			return quizType;
        }

		/// <summary>
		/// 現在の正解の回答No
		/// </summary>
		/// <returns></returns>
        public int GetCurrentQuizCorrectNo() {
			object lv = m_lua["gCorrectAnswer"];
			var correctNo = System.Convert.ToInt32(lv);
			return correctNo;
        }

		/// <summary>
		/// クエスト結果を送信する
		/// </summary>
		/// <returns>クエストリザルトリクエストクラス</returns>
		public QuestResultRequest SendQuestResult()
		{
			Debug.Log("===== SEND RESULT =====");

			// The request is started and also kept in m_resultRequest so ResultRequest can return
			// it later.
			var result = new QuestResultRequest();
			result.SendQuestResult();
			// 一応リザルト送信時のリザルトセーブ
			m_resultRequest = result;

			return result;
		}

		public QuestResultRequest ResultRequest {
			get {
				return m_resultRequest;
			}
		}
		
		/// <summary>
		/// クエストのコンティニューリクエストを飛ばす
		/// </summary>
		/// <returns></returns>
		public QuestContinueRequest RequestContinue() {
			QuestContinueRequest continueRequest = new QuestContinueRequest();
			continueRequest.Request();
			return continueRequest;
		}
		
		/// <summary>
		/// フォローリクエストをする
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public QuestFollowRequest RequestFollow(long userId) {
			QuestFollowRequest followRequest = new QuestFollowRequest();
			followRequest.Request(userId);

			return followRequest;
		}

		/// <summary>
		/// クエストのデータ取得リクエストを投げる
		/// </summary>
		/// <returns>クエストデータリク</returns>
		/// 今後イベントとかマルチとかでリクエストが変わる際はここを変えるようにする
        public QuestData RequestQuestData(long questId, long questType, long eventType , long partyNo, long helperCharaId, long helperUserId, long helperFollowType, int battleNumOffset, int clearTurnOffset, float clearTimeOffset) {
			QuestData data = new QuestData();
			
			if(data != null) {
				// After issuing the data request, the quest ids and the battle, turn and time
				// offsets are saved to the profile as provisional resume data.
				data.Request(questId, questType, eventType , partyNo, helperCharaId, helperUserId , helperFollowType );
				QuestResumeData.SaveProvisionalDataToProfile(questId, questType, eventType , battleNumOffset, clearTurnOffset, clearTimeOffset);
			}
			
			return data;
			
        }
		#endregion

		#region 入力
		/// <summary>
		/// タッチトリガー
		/// </summary>
		/// <returns></returns>
		public bool CheckTouchTrigger() {
			// True only on the first frame of a touch, as set in DoUpdateMain.
			return m_touchInput != null && m_bTouchTrigger;
		}

		#endregion

		#region 座標系
		/// <summary>
		/// ワールド座標をスクリーン座標へ変換
		/// </summary>
		/// <param name="worldPos"></param>
		/// <returns></returns>
		public Vector3 WorldPositionToScreenPosition(Vector3 worldPos) {
			// スクリーン座標で返す
			return MainCamera.WorldToScreenPoint(worldPos);
		}

		/// <summary>
		/// スクリーン座標からカメラRayへ変換
		/// </summary>
		/// <param name="screenPos"></param>
		/// <returns></returns>
		public Ray ScreenPositionToRay(Vector3 screenPos) {
			return MainCamera.ScreenPointToRay(screenPos);
		}

		/// <summary>
		/// レイキャストのヒットチェック
		/// </summary>
		/// <param name="obj">敵</param>
		/// <param name="ray">カメラからのレイ</param>
		/// <param name="len">カメラからのレイの長さ（-1で無限）</param>
		/// <returns>距離（-1で当たってない）</returns>
		public float HitCheck(Enemy obj, Ray ray, float len) {
			float ret = -1.0f;
			if(obj.collider) {
				// A negative length means an unlimited ray.
				if(len < 0.0f) {
					len = Mathf.Infinity;
				}

				RaycastHit hit;
				bool isHit = obj.collider.Raycast(ray, out hit, len);
				if(isHit) {
					// The distance along the ray to the hit; without a collider or a hit the
					// result stays -1.
					ret = hit.distance;
				}
			}

			return ret;
		}

		#endregion

		#region ゲームルール部
		/// <summary>
		/// 対象の敵を取得（ターゲット権はLUAスクリプトにある）
		/// </summary>
		/// <param name="owner">味方モンスター（誰のターゲットか）</param>
		/// <returns></returns>
		public Enemy GetTargetEnemy(PartyMember owner) {
			var callback = m_lua.GetFunction("GetTargetEnemy");
			if(callback != null) {
				// The Lua script chooses the target; its first return value is cast to Enemy, and
				// null is returned if the function is missing.
				return (Enemy)callback.Call(owner)[0];
			}
			return null;
		}

		#endregion

		#region スキル系レスポンス
		/// <summary>
		/// 攻撃力上方、ターン取得
		/// </summary>
		/// <param name="arg"></param>
		public void UpdateAbilityAll( string arg )
		{
			var callback = m_lua.GetFunction( "UpdateAbilityAll");
			if( callback != null ) {
				callback.Call( arg );
			}
            return;
		}

		/// <summary>
		/// 魔力上昇の乗算値を取得
		/// </summary>
        /// <returns>panelCallTable[no]</returns>
        public float GetPanelCallTable( int no )
        {
            // No range check here; valid indexes are 0 to 6.
            return m_panelCallTable[ no ];
        }

		public void SetPanelCallTable(int no, int ratio)
		{
			// The integer ratio is stored as a float, so 3 reads back as 3.0.
			m_panelCallTable[no] = ratio;
		}
		#endregion
		
		public bool IsSagelympics()
		{
			// True only when the global Sagelympics value equals 1.
			return LanbeTix.Singleton<BelratorGlobal>.Instance.Sagelympics == 1;
		}
		
        #region SNS
        public string GetSNSPostQuizText()
        {
            return m_snsQuizText;
        }

        public void SetSNSQuizText(string text)
        {
			// Nothing is stored while Code103 is set or before tutorial 4 has ended, so the
			// previous post text stays in place.
			if(LanbeTix.Singleton<BelratorGlobal>.Instance.Code103) return;
			if(!LanbeTix.Singleton<clSaveData>.Instance.IsEndTutorial(4)) return;

            text = createSNSPostText(text);
            // An empty built text also leaves the previous post text and view unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
             
            m_snsQuizText = text;
            m_qgui_quest_result_sns_text.SetText(text);
        }

		private string createSNSPostText(string text)
        {
			string inviteCode = LanbeTix.Singleton<clSaveData>.Instance.InviteCode;
			string url = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_storeurl_and" );
            string recommandText = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Map_Quest", "quest_result_facebook_txt");

            // Length of the post without quiz text: template length minus the three placeholder
            // lengths, plus the invite code and a 23-character URL. A 60-character template and an
            // 8-character code give 60 - 7 - 7 - 6 + 8 + 23 = 71.
            int maxLength = recommandText.Length - SNSTEXT_QUIZREPLACE_STR.Length - SNSTEXT_CODEREPLACE_STR.Length - SNSTEXT_URLREPLACE_STR.Length + inviteCode.Length + SNSTEXT_URLLENGTH_MAX;

            if (text.Length + maxLength > SNSTEXT_POSTLENGTH_MAX)
            {
                // With that fixed part of 71 and a quiz text of 80 characters, 151 exceeds 140, so
                // the quiz gets 140 - 71 - 3 = 66 characters, ending at exactly 140 with the
                // footer.
                int quizMaxLen = SNSTEXT_POSTLENGTH_MAX - maxLength - SNSTEXT_TEXTFOOT_STR.Length; 
                text = getShortQuizText(text, quizMaxLen);
            }

            // Replace substitutes every occurrence of each placeholder; one missing from the
            // template is simply not filled.
            recommandText = recommandText.Replace(SNSTEXT_QUIZREPLACE_STR, text);
            recommandText = recommandText.Replace(SNSTEXT_CODEREPLACE_STR, inviteCode);
            recommandText = recommandText.Replace(SNSTEXT_URLREPLACE_STR, url);

            return recommandText;
        }

        private string getShortQuizText(string text, int maxlen)
        {
            // Text already within the limit is returned without the footer.
            if (text.Length <= maxlen)
            {
                return text;
            }

            string result;
            // Keeps the first maxlen characters, then adds the footer.
            result = text.Remove(maxlen);
            result += SNSTEXT_TEXTFOOT_STR;

            return result;
        }

        public void PostFacebook()
        {
			// Posts at once when logged in; otherwise starts the login and lets UpdateSNSState
			// start the post after it completes.
			if(m_facebook.IsLogin()) {
				startFeedFacebook();
			}
			else {
				m_facebook.StartLogIn();
				m_sns_phase = enSNSUpdatePhase.FB_LOGGING_IN;
			}
        }

        public void PostTwitter()
        {
            // Opens the Twitter post with the current text, without using the SNS phase state.
            SNS.Twitter.clTwitterClient.OpenTwitterPost(m_snsQuizText);
        }

		private void startFeedFacebook() {
			string link = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_storeurl_and" );
			string pic  = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_imgurl" );
			string linkName  = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_linkname" );
			string cap  = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Map_Quest", "quest_result_facebook_caption" );

			// Caption, post text, link name, store link and picture come from messages; the last
			// three arguments are passed empty.
			m_facebook.StartFeed(cap, m_snsQuizText, linkName, link, pic, string.Empty, string.Empty, string.Empty);
			m_sns_phase = enSNSUpdatePhase.FB_POSTING;
		}


		private void UpdateSNSState() {

			// Both clients are updated every frame before the phase check, so the IsInProcess and
			// IsLogin results below are current.
			if(m_twitter != null) m_twitter.Update();
			if(m_facebook != null) m_facebook.Update();

			switch(m_sns_phase) {
				case enSNSUpdatePhase.WAIT:{
				} break;
				case enSNSUpdatePhase.FB_LOGGING_IN:{
					// Once login finishes, a successful login starts the feed post and a failed or
					// cancelled one returns to WAIT without posting.
					if(!m_facebook.IsInProcess()) {
						if(m_facebook.IsLogin()) {
							startFeedFacebook();
						}
						else {
							m_sns_phase = enSNSUpdatePhase.WAIT;
						}
					}
				} break;
				case enSNSUpdatePhase.FB_POSTING:{
					// The phase returns to WAIT once the client reports the post is no longer in
					// process, whatever its outcome.
					if(!m_facebook.IsInProcess()) {
						m_sns_phase = enSNSUpdatePhase.WAIT;
					}
				} break;
			}
			
		}
        
        #endregion
		
		
    }
}
