/*
 * Keeps one persistent game-wide object that builds shared services and drives per-frame work.
 * Create is called with the manager prefab and finds or instantiates that object; the new object's
 * Awake stores the instance and runs Initialize, which builds the fade, font, debug memory, GUI
 * manager and sound. Create then sets up save data, global state and session singletons. Each
 * Update advances the loading-indicator state machine, counts down the keep-awake timer, ticks the
 * download managers and forces en-US culture. Social sign-in and achievement reporting finish
 * asynchronously, and callers poll the shared fields that their callbacks set.
 */
using UnityEngine;
using LandeLor;
using System.Threading;
using System.Globalization;
using NativePlugin;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Net;
using UnityEngine.SocialPlatforms;
namespace LandeLor.Game
{
	/// <summary>
	/// ゲーム管理(シングル)
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		#region public member variables

		//GameManagerのプレハブ
		[SerializeField]
		LanbeTix.Gfx.Fade fadePrefab = null;
		[SerializeField]
		LanbeTix.FontManager fontManagerPrefab = null;
		[SerializeField]
		LanbeTix.DebugMemory DebugMemoryPrefab = null;
		#endregion

		#region public static member variables

		//インスタンス
		static GameManager mInstance = null;

		//Android用LicensekKey
		[SerializeField]
		private string AndroidLicenseKey = string.Empty;

		#endregion

		#region public static functions

		/// <summary>
		/// インスタンスを得る
		/// </summary>
		public static GameManager Instance
		{
			// Null until a GameManager's Awake has run. The static fade helpers dereference it, so
			// they need that to have happened first.
			get { return mInstance; ; }
		}
		#endregion

		#region public properties

		/// <summary>
		/// Set only when CreateFade instantiates a new Fade. It stays null if the prefab is unset
		/// or an object named Fade already exists, and then the fade helpers do nothing.
		/// </summary>
		public LanbeTix.Gfx.Fade fade { get; private set; }
		/// <summary>
		/// Null when no prefab is set or when a child named Font already exists under this object.
		/// </summary>
		public LanbeTix.FontManager font { get; private set; }
		/// <summary>
		/// Assigned only in debug builds, and only when no child named debugMemory exists.
		/// </summary>
		public LanbeTix.DebugMemory debugMemory { get; private set; }
		/// <summary>
		/// ゲーム管理情報を取得する.
		/// </summary>
		/// <value>The qgui manager.</value>
		public clQGuiManager QguiManager
		{
			get { return mQguiManager; }
		}

		/// <summary>
		/// Initialize replaces the serialized value with AppEnvAlt.AndroidLicenseKey during Awake,
		/// so the inspector value is not what this returns.
		/// </summary>
		public string androidLicenseKey
		{

			get { return this.AndroidLicenseKey; }
		}

		/// <summary>
		/// Selects the simple indicator variant. Setting true arms a 120-second timeout, after
		/// which LoadingInfoUpdate hides the indicator by itself. The getter reads the same flag as
		/// LoadingInfo.
		/// </summary>
		public bool LoadingInfoSimple
		{
			get { return mIsLoading; }
			set
			{
				mIsLoadingSimple = true;
				mIsLoading = value;
				mLoadingTimer = mIsLoading ? 120.0f : 0.0f;
			}
		}
		/// <summary>
		/// Selects the full indicator variant. Setting false zeroes the timer, so the hide branch
		/// runs on the next Update.
		/// </summary>
		public bool LoadingInfo
		{
			get { return mIsLoading; }
			set
			{
				mIsLoadingSimple = false;
				mIsLoading = value;
				mLoadingTimer = mIsLoading ? 120.0f : 0.0f;
			}
		}
		public bool LoadingIsAnim()
		{
			// The full loading GUI only exists after step 0 of LoadingInfoUpdate, which runs on
			// the first Update.
			return mQguiLoading.IsAnim();
		}


		/// <summary>
		/// Three-step machine run once per frame. Step 0 creates the overlay and both indicators
		/// and starts loading them. Step 1 waits until all three are ready, centres the indicators
		/// and clears any loading request made in the meantime, so such requests are dropped. Step
		/// 2 calls In or Out only when mIsLoading differs from mIsLoadingLast, so each change
		/// triggers one call, not one per frame.
		/// </summary>
		void LoadingInfoUpdate()
		{
			switch (mQguiLoadingStep)
			{
				case 0:
					m_qgui_overlay = new clQGuiBackGroundOverlay(LanbeTix.Gfx.PostRenderManager.emGuiLayer.TOUCH);
					m_qgui_overlay.ManagerCanDestroy = false;
					m_qgui_overlay.UseInAppResource = true;
					m_qgui_overlay.Load();
					mQguiLoading = new clQGuiLoad(LanbeTix.Gfx.PostRenderManager.emGuiLayer.TOUCH);
					mQguiLoading.ManagerCanDestroy = false;
					mQguiLoading.UseInAppResource = true;
					mQguiLoading.Load();
					mQguiLoadingSimple = new clQGuiSimpleLoad( LanbeTix.Gfx.PostRenderManager.emGuiLayer.TOUCH);
					mQguiLoadingSimple.ManagerCanDestroy = false;
					mQguiLoadingSimple.UseInAppResource = true;
					mQguiLoadingSimple.Load();
					mQguiLoadingStep++;
					break;
				case 1:
					if (mQguiLoading.IsReady() && mQguiLoadingSimple.IsReady() && m_qgui_overlay.IsReady())
					{
						var screenSize = SystemManager.BaseScreenSize;
						// Offsets each indicator by half the base screen size; for example, a
						// 1136×640 base gives (568, 320).
						mQguiLoading.SetOffsetPos(screenSize.x * 0.5f, screenSize.y * 0.5f);
						mQguiLoadingSimple.SetOffsetPos(screenSize.x * 0.5f, screenSize.y * 0.5f);

						mIsLoading = false;
						mIsLoadingLast = false;
						mLoadingTimer = 0.0f;
						mQguiLoadingStep++;
					}
					break;
				case 2:
					// Timeout path: when the 120-second timer runs out, the request is cancelled.
					// mIsLoadingLast is forced to true so the hide branch below runs Out in this
					// same frame.
					if (mLoadingTimer > 0)
                    {
						mLoadingTimer -= Time.deltaTime;
						if (mLoadingTimer <= 0)
						{
							mIsLoading = false;
							mIsLoadingLast = true;
							mIsLoadingSimple = false;
							mLoadingTimer = 0.0f;
						}
					}
					if (mIsLoading)
					{//ロード表示が
						if (!mIsLoadingLast)
						{//直前にはなにも出してない
							if (!mIsLoadingSimple)
							{
								this.mQguiLoading.In();
								// Records which variant was shown, so the hide branch closes that
								// one even if mIsLoadingSimple changes before the hide.
								mLoadingSimple = false;
							}
							else
							{
								this.mQguiLoadingSimple.In();
								mLoadingSimple = true;
							}
							m_qgui_overlay.In();
							mIsLoadingLast = true;
						}
					}
					else
					{//ロード表示を消す
						if (mIsLoadingLast)
						{ //直前は表示していた
							if (!mLoadingSimple)
							{
								this.mQguiLoading.Out();
								mLoadingSimple = false;
							}
                            else
							{
								this.mQguiLoadingSimple.Out();
								mLoadingSimple = false;
							}
							m_qgui_overlay.Out();
							mIsLoadingLast = false;
						}
					}

					break;
			}
		}
		/// <summary>
		/// Does nothing once an instance exists or when no prefab is given. It reuses a scene
		/// object named GameManager if there is one; otherwise it instantiates the prefab, whose
		/// Awake sets mInstance and runs Initialize before the setup below. That setup keeps a
		/// fixed order: key chain, save data import, global power-on data, then the MonoBehaviour
		/// singletons.
		/// </summary>
		public static void Create(GameObject prefab)
		{

			if (null != mInstance)
			{
				return;
			}

			if (null == prefab)
			{
				return;
			}


			mMyObject = GameObject.Find("GameManager");
			if (null == mMyObject)
			{
                mMyObject = GameObject.Instantiate(prefab) as GameObject;
				mMyObject.name = "GameManager";

			}

            DeployGateSDK.Install();
            Singleton<clKeyChain>.Create();
            Singleton<clKeyChain>.Instance.Init();

			Singleton<clSaveData>.Create();
			Singleton<clSaveData>.Instance.Import();


			Singleton<BelratorGlobal>.Create();
			Singleton<BelratorGlobal>.Instance.LoadPowerOnData();

			SingletonMonoBehaviour<AssetBundleProgress>.Instance.Touch();

			SingletonMonoBehaviour<NetGameSession>.Instance.Initialize();

            SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.Touch();

            Singleton<TextReplace>.Create();

			// Index 1 in the project's quality list. Passing true applies expensive changes
			// immediately.
			QualitySettings.SetQualityLevel(1, true);
        }

		/// <summary>
		/// 解放する.
		/// </summary>
		public static void Release()
		{
			// Acts only once an instance exists. It destroys the object found or created by Create
			// and clears that static reference.
			if (null == mInstance)
			{
				return;
			}

			Destroy(mMyObject);

			mMyObject = null;
		}

		void Awake()
		{
			// Keeps this object across scene loads, so one manager serves every scene.
			DontDestroyOnLoad(this);
			mInstance = this;
			Initialize();
		}

		void Start()
		{
		}

		void LateUpdate()
		{
			// Runs the GUI manager's second update after every Update of this frame.
			if (mQguiManager != null)
			{
				mQguiManager.Updete2();
			}

            
        }

		void Update()
		{
			LoadingInfoUpdate();

			SleapSetting();

			if (Singleton<BelratorGlobal>.Instance != null)
			{
				Singleton<BelratorGlobal>.Instance.PlayerInfo.Update();
			}

			  if(Singleton<DlTextureManager>.Instance != null)
			{
				Singleton<DlTextureManager>.Instance.Update();
			}

			if (Singleton<DlMessageManager>.Instance != null)
			{
				Singleton<DlMessageManager>.Instance.Update();
			}

			if (Singleton<DlTalkManager>.Instance != null)
			{
				Singleton<DlTalkManager>.Instance.Update();
			}

            // Resets the thread culture every frame whenever it is not en-US. This keeps number
            // and date formatting and parsing the same on any device locale.
            if (CultureInfo.CurrentCulture.Name != "en-US")
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            }
        }
		void OnGUI()
		{
			if (mQguiManager != null)
			{
				mQguiManager.OnGUI2();
			}
		}
		#endregion

		#region private functions

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			this.AndroidLicenseKey = AppEnvAlt.AndroidLicenseKey;

			// Starts with the system sleep setting; SleepTimeoutOff can later keep the screen
			// awake.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			//メッセージ管理生成
			Singleton<LanbeTix.MessageManager>.Create();

			CreateFade();
			CreateFont();
			CreateDebugMemory();
			CreateQguiManager();
			CreateSoundManager();

			// Restarts the loading state machine so the first Update creates the loading GUIs.
			mQguiLoadingStep = 0;
		}

		/// <summary>
		/// フェード生成
		/// </summary>
		private void CreateFade()
		{
			if (null == fadePrefab)
			{
				return;
			}

			// Searches the whole scene by name, unlike font and debug memory, which only search
			// under this object.
			GameObject obj = GameObject.Find("Fade");

			//生成されてなかったら
			if (null == obj)
			{
                fade = GameObject.Instantiate(fadePrefab) as LanbeTix.Gfx.Fade;
				// Called on a component, this keeps the component's root GameObject across scene
				// loads.
				GameObject.DontDestroyOnLoad(fade);
				fade.name = "Fade";
				//システムグループへ追加
				SystemManager.Instance.AddToSystemGroup(fade.gameObject);
			}
		}

		/// <summary>
		/// テキスト生成
		/// </summary>
		private void CreateFont()
		{
			if (null == fontManagerPrefab)
			{
				return;
			}

			GameObject obj = LanbeTix.Utility.SearchGameObjectRecursively("Font", this.gameObject.transform);

			//生成されてなかったら
			if (null == obj)
			{
				font = GameObject.Instantiate(fontManagerPrefab) as LanbeTix.FontManager;
				DontDestroyOnLoad(font);
				font.name = "Font";
				font.transform.parent = this.gameObject.transform;
			}
		}

		/// <summary>
		/// デバッグメモリー
		/// </summary>
		private void CreateDebugMemory()
		{
			//指定がなければはきだす
			if (null == DebugMemoryPrefab)
			{
				return;
			}

			// Built only in debug builds, and only when no child named debugMemory exists.
			GameObject obj = LanbeTix.Utility.SearchGameObjectRecursively("debugMemory", this.gameObject.transform);

			//生成されてなかったら
			if (null == obj && Debug.isDebugBuild)
			{
				debugMemory = GameObject.Instantiate(DebugMemoryPrefab) as LanbeTix.DebugMemory;

				if (debugMemory != null)
				{
					DontDestroyOnLoad(debugMemory);
					debugMemory.name = "debugMemory";
					debugMemory.transform.parent = this.gameObject.transform;
				}
			}
		}

		void CreateQguiManager()
		{
            if (mQguiManager == null)
            {
				mQguiManager = new clQGuiManager();
			}
			// Create runs on every Initialize, even when the GUI manager already existed.
			mQguiManager.Create();
		}
		void CreateSoundManager()
		{
			// Each call adds another SoundManager component, and the property returns the latest
			// one.
			m_soundManager = this.gameObject.AddComponent<SoundManager>();
		}

		SoundManager m_soundManager;

		public SoundManager SoundManager
		{
			get { return m_soundManager; }
		}
		#endregion

		#region private members
		/// <summary>
		/// Seconds left before the loading indicator hides itself. 0 means no timeout is running.
		/// </summary>
		private float mLoadingTimer = 0.0f;
		bool mNeverSleep;
		/// <summary>
		/// Seconds until screen sleep returns to the system setting. A negative value keeps the
		/// screen awake with no countdown.
		/// </summary>
		float mNeverSleepSettingTimer;

		/// <summary>
		/// フェードイン
		/// </summary>
		static public void FadeIn()
		{
			if (null == Instance.fade)
			{
				return;
			}

			// Fades toward fully transparent black with duration 0.4, uncovering the scene.
			Instance.fade.Begin(new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.4f);
		}

		/// <summary>
		///  フェードアウト
		/// </summary>
		static public void FadeOut()
		{
			if (null == Instance.fade)
			{
				return;
			}

			// Fades toward opaque black with duration 0.4, covering the scene.
			Instance.fade.Begin(new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.4f);
		}

		public static bool IsFading()
		{
			if (null == Instance.fade)
			{
				return false;
			}
			// Reports whether a fade started by FadeIn or FadeOut is still running.
			return Instance.fade.isExecuting;
		}

		/// <summary>
		/// フェードリセット
		/// </summary>
		static public void FadeReset()
		{
			if (null == Instance.fade)
			{
				return;
			}

			// Snaps straight to transparent with no animation.
			Instance.fade.Reset(new Color(0, 0, 0, 0));
		}

		/// <summary>
		/// スリープタイム戻す
		/// </summary>
		public void SleepTimeoutOn()
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		/// <summary>
		/// スリープタイム無し
		/// </summary>
		public void SleepTimeoutOff(bool timer = true)
		{
			// true keeps the screen awake for 120 seconds, after which SleapSetting restores the
			// system setting. false stores -1 so no countdown runs, and the screen stays awake
			// until SleepTimeoutOn.
			if (timer)
			{
				mNeverSleepSettingTimer = 120f;
			}
			else
			{
				mNeverSleepSettingTimer = -1f;
			}

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		/// <summary>
		/// スリープタイム設定
		/// </summary>
		void SleapSetting()
		{
			// Counts down only positive values, so the -1 set by SleepTimeoutOff(false) is never
			// restored here.
			if (mNeverSleepSettingTimer > 0)
			{
				mNeverSleepSettingTimer -= Time.deltaTime;
				if (mNeverSleepSettingTimer <= 0)
				{
					mNeverSleep = false;
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
				}
			}
		}
		/// <summary>
		/// シーン遷移時に破棄しないマーク
		/// </summary>
		static UnityEngine.GameObject mMyObject;
		private clQGuiManager mQguiManager;
		private clQGuiSimpleLoad mQguiLoadingSimple;
		private clQGuiLoad mQguiLoading;
		private clQGuiBackGroundOverlay m_qgui_overlay;
		private int mQguiLoadingStep;
		bool mIsLoadingSimple;
		bool mIsLoading;
		bool mIsLoadingLast;
		bool mLoadingSimple;

        //ゲームセンター まわり

        /// <summary>
        /// プレイヤー
        /// </summary>
		private UnityEngine.SocialPlatforms.ISocialPlatform mDefaultSocialPlatform = UnityEngine.Social.Active;

		public void InitGameCenter()
		{
			if (Singleton<BelratorGlobal>.Instance.m_smartbeat_valid)
			{
				SmartBeat.SmartBeat.leaveBreadcrumb("InitGameCenter");
			}
			// Activate makes the Play Games platform Social.Active, so the Social calls below go
			// through it.
			GooglePlayGames.PlayGamesPlatform.Activate();
			// Authentication is asynchronous; its result arrives later in Authenticated.
			Social.localUser.Authenticate(Authenticated);
		}

		/// <summary>
		/// 認証結果
		/// </summary>
		/// <param name="success"></param>
		void Authenticated(bool success)
		{
			if (Singleton<BelratorGlobal>.Instance.m_smartbeat_valid)
			{
				SmartBeat.SmartBeat.leaveBreadcrumb("InitGameCenter Result:" + success.ToString());
			}

			// The login option is saved and exported right away, so the result persists across
			// launches.
			this.m_game_center_active = success;
			if (success)
			{
				Singleton<clSaveData>.Instance.SetOptGameCenterLogin(true);
			}
            else
            {
				Singleton<clSaveData>.Instance.SetOptGameCenterLogin(false);
			}
			Singleton<clSaveData>.Instance.Export();
		}
		public bool IsGameCenterActive()
		{
			return this.m_game_center_active;
		}
		/// <summary>
		/// 送信待ち中？
		/// </summary>
		/// <returns></returns>
		public bool WaitGameCenterResponse()
		{
			// Uses m_send_state codes: 0 idle, 1 sending, 2 success, 3 failure. Callers poll this
			// until it is false, then read GameCenterResponseSuccess.
			return (this.m_send_state == 1);
		}
		/// <summary>
		/// 送信成功
		/// </summary>
		/// <returns></returns>
		public bool GameCenterResponseSuccess()
		{
			return (this.m_send_state == 2);
		}
		public void SendAcheivementId(string id)
		{
			if (m_game_center_active)
			{
				m_send_state = 1;
				// Reports 100 percent progress, which completes the achievement. The state stays 1
				// until ReportedProgress sets 2 or 3.
				Social.ReportProgress(id, 100, this.ReportedProgress);
			}
			else
			{
				// When not signed in, no request is made and the state goes straight to failure.
				this.m_send_state = 3;
			}
		}

		void ReportedProgress(bool success)
		{
			if (success)
			{
				m_send_state = 2;
			}
			else
			{
				m_send_state = 3;
			}
			// A failed report also marks the platform inactive. Later SendAcheivementId calls then
			// fail at once until InitGameCenter signs in again.
			if (m_send_state == 3)
			{
				this.m_game_center_active = false;
			}
		}
		/// <summary>
		/// サインアウト
		/// </summary>
		public void SignOut()
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
			Singleton<clSaveData>.Instance.SetOptGameCenterLogin(false);
			Singleton<clSaveData>.Instance.Export();
		}

		/// <summary>
		/// 実績を表示する
		/// </summary>
		public void ShowAchievement()
		{
			Social.ShowAchievementsUI();
		}

		/// <summary>
		/// ゲームセンターアクティブ？
		/// </summary>
		bool m_game_center_active = false;
		/// <summary>
		/// ステータス 0:停止 1:送信中 2:成功 3:失敗
		/// </summary>
		int m_send_state;
		/// <summary>
		/// ウェブビュー取得
		/// </summary>
		public void CreateWebView(WebView.CallBack msg)
		{
			// The web view reads the device size from these statics, so they are set before the
			// component is added.
			WebViewObject.DeviceW = (int)SystemManager.ScreenSize.x;
			WebViewObject.DeviceH = (int)SystemManager.ScreenSize.y;
			GameObject obj = new GameObject("WebView");
			m_WebView = obj.AddComponent<WebView>();
			m_WebView.Init(msg);
		}
		/// <summary>
		/// ウインドウオープン
		/// </summary>
		/// <param name="url"></param>
		public void OpenWebView(string url)
		{
			if (m_WebView != null)
			{
				// Touch input is cut off while the web view is open. CloseWebView and
				// DestroyWebView restore it.
				InputManager.Instance.TouchCutOff = true;
				m_WebView.LoadURL(url);
				m_WebView.SetVisibility(true);
			}
		}
		/// <summary>
		/// ブラウザを閉じる
		/// </summary>
		public void CloseWebView()
		{
			if (m_WebView != null)
			{
				InputManager.Instance.TouchCutOff = false;
				m_WebView.SetVisibility(false);
			}
		}
		public void DestroyWebView()
		{
			if (m_WebView != null)
			{
				Debug.Log("Destroy Web View");
				InputManager.Instance.TouchCutOff = false;
				m_WebView.Close(); //別の画面に遷移したら登録解除して消す
				m_WebView = null;
			}
		}
		/// <summary>
		/// ウインドウサイズを変える
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="right"></param>
		/// <param name="bottom"></param>
		public void SetMargin(int left, int top, int right, int bottom)
		{
			m_WebView.SetMargins(left, top, right, bottom);
		}
		/// <summary>
		/// ウインドウ開いてる？
		/// </summary>
		/// <returns></returns>
		public bool IsVisiblityWebView()
		{
			return m_WebView.IsVisibility();
		}
		/// <summary>
		/// インを押した時WebViewを開く
		/// </summary>
		protected WebView m_WebView;

		public bool IsCheapDevice()
		{
			// Always returns false.
			return false;
		}

		#endregion
	}
}
