using UnityEngine;
using LandeLor.Game;

namespace LandeLor.Core
{
	/// <summary>
	/// The behaviour a scene's root object carries. It makes sure the GameManager and the touch
	/// InputManager exist, then runs the scene as a step machine, one step per frame:
	/// enter (DoUpdateEnter until true) -> fade in (DoUpdateFadeIn until true and the fade ended)
	/// -> main (DoUpdateMain every frame) -> fade out -> leave (DoUpdateLeave until true) -> the
	/// level named by NextScene is loaded. DoAwake runs in Awake, DoStart in Start, DoOnGUI in
	/// OnGUI.
	/// The Lua state of the scene lives here too: InitializeLua("Lua/Map/Map.lua") runs the script
	/// BelratorGlobal preloaded under that key (bundle Lua_Map.xab, entry Map.lua.*), with the
	/// scene set as the global `scene` and the sound commands as `sound`; UpdateLua calls its
	/// `Update(dt)` every frame. The shared script "Lua/Common.lua" (bundle Lua_common.xab) gets
	/// its own state, reached through GetCommonFunction.
	/// </summary>
	public class MainSceneBase : MonoBehaviour, IScene
	{
		/// <summary>Frame rate the scenes return to after a load (they raise it to 300 while loading).</summary>
		public const int DEFAULT_FPS = 30;

		/// <summary>Key of the shared script in BelratorGlobal's table.</summary>
		public const string COMMON_LUA = "Lua/Common.lua";

		private enum SCENE_STEP
		{
			ENTER,
			ENTER_FADE_IN,
			MAIN,
			LEAVE_FADE_OUT,
			LEAVE,
			END,
		}

		/// <summary>Prefab the GameManager is made from; when none is set, Resources "GameManager"
		/// is tried, then a bare GameManager.</summary>
		[SerializeField]
		protected GameObject m_game_manager_prefab = null;

		/// <summary>False skips the fade in and out around the scene.</summary>
		public bool enableFade = true;

		/// <summary>The scene's script state, made by InitializeLua.</summary>
		public LuaInterface.Lua m_lua;
		/// <summary>The shared script state (Lua/Common.lua).</summary>
		public LuaInterface.Lua m_common_lua;
		/// <summary>The script's Update function, called by UpdateLua.</summary>
		public LuaInterface.LuaFunction m_luaUpdateFunc;

		private SCENE_STEP m_step = SCENE_STEP.ENTER;
		private string m_next_scene = null;

		public int DefaultFps
		{
			get { return DEFAULT_FPS; }
		}

		public int Fps
		{
			get { return Application.targetFrameRate; }
			set { Application.targetFrameRate = value; }
		}

		/// <summary>
		/// False for a behaviour that is not a scene root (a sub-screen added as a component): its
		/// owner drives it, so the step machine stays off.
		/// </summary>
		protected virtual bool IsRootScene
		{
			get { return true; }
		}

		#region Unity messages
		void Awake()
		{
			if (!IsRootScene)
			{
				return;
			}
			CreateGameManager();
			if (LanbeTix.InputManager.Instance == null)
			{
				// The touch input manager keeps itself across loads (its Awake).
				new GameObject("InputManager").AddComponent<LanbeTix.InputManager>();
			}
			m_step = SCENE_STEP.ENTER;
			m_next_scene = null;
			SetupScene();
			DoAwake();
		}

		void Start()
		{
			if (!IsRootScene)
			{
				return;
			}
			DoStart();
		}

		void Update()
		{
			if (!IsRootScene)
			{
				return;
			}
			switch (m_step)
			{
				case SCENE_STEP.ENTER:				UpdateEnter();			break;
				case SCENE_STEP.ENTER_FADE_IN:		UpdateEnterFadeIn();	break;
				case SCENE_STEP.MAIN:				UpdateMain();			break;
				case SCENE_STEP.LEAVE_FADE_OUT:		UpdateLeaveFadeOut();	break;
				case SCENE_STEP.LEAVE:				UpdateLeave();			break;
			}
		}

		void OnGUI()
		{
			if (!IsRootScene || m_step == SCENE_STEP.END)
			{
				return;
			}
			DoOnGUI();
		}

		protected virtual void OnApplicationPause(bool pauseStatus)
		{
		}

		void OnDestroy()
		{
			DisposeLua();
		}
		#endregion

		#region IScene
		public void UpdateEnter()
		{
			if (m_next_scene != null)
			{
				BeginLeave();
				return;
			}
			if (DoUpdateEnter())
			{
				m_step = SCENE_STEP.ENTER_FADE_IN;
				if (enableFade && GameManager.Instance != null)
				{
					GameManager.FadeIn();
				}
			}
		}

		public void UpdateEnterFadeIn()
		{
			if (m_next_scene != null)
			{
				BeginLeave();
				return;
			}
			bool fading = enableFade && GameManager.Instance != null && GameManager.IsFading();
			if (DoUpdateFadeIn() && !fading)
			{
				m_step = SCENE_STEP.MAIN;
			}
		}

		public void UpdateMain()
		{
			DoUpdateMain();
			if (m_next_scene != null)
			{
				BeginLeave();
			}
		}

		public void UpdateLeaveFadeOut()
		{
			if (enableFade && GameManager.Instance != null && GameManager.IsFading())
			{
				return;
			}
			m_step = SCENE_STEP.LEAVE;
		}

		public void UpdateLeave()
		{
			if (!DoUpdateLeave())
			{
				return;
			}
			m_step = SCENE_STEP.END;
			DisposeLua();
			Application.LoadLevel(m_next_scene);
		}
		#endregion

		/// <summary>
		/// Asks for the level of that name. The scene leaves at the end of this frame's step (the
		/// fade out, then DoUpdateLeave until it returns true) and the level is loaded after. Only
		/// the first request counts; later ones are ignored while leaving.
		/// </summary>
		public void NextScene(string name)
		{
			if (m_next_scene != null || string.IsNullOrEmpty(name))
			{
				return;
			}
			m_next_scene = name;
		}

		/// <summary>
		/// Like NextScene, but replaces a level asked for before and loads it at once, without the
		/// fade out and DoUpdateLeave: the error scene, whose caller has deleted the GUIs already.
		/// </summary>
		protected void ForceNextScene(string name)
		{
			m_next_scene = name;
			m_step = SCENE_STEP.END;
			Application.LoadLevel(m_next_scene);
		}

		private void BeginLeave()
		{
			m_step = SCENE_STEP.LEAVE_FADE_OUT;
			if (enableFade && GameManager.Instance != null)
			{
				GameManager.FadeOut();
			}
		}

		/// <summary>
		/// The first scene makes the GameManager; later scenes find it kept across loads.
		/// </summary>
		private void CreateGameManager()
		{
			if (GameManager.Instance != null)
			{
				return;
			}
			GameObject prefab = m_game_manager_prefab;
			if (prefab == null)
			{
				prefab = Resources.Load("GameManager") as GameObject;
			}
			if (prefab != null)
			{
				GameManager.Create(prefab);
				return;
			}
			// No prefab: a bare one is made under an inactive holder, so its GameManager wakes only
			// in the copy that Create makes.
			GameObject holder = new GameObject("GameManagerPrefabHolder");
			holder.SetActive(false);
			prefab = new GameObject("GameManagerPrefab");
			prefab.transform.parent = holder.transform;
			prefab.AddComponent<GameManager>();
			GameManager.Create(prefab);
			Destroy(holder);
		}

		#region scene hooks
		/// <summary>Runs in Awake, before DoAwake, for the layers between this class and the scene.</summary>
		protected virtual void SetupScene()
		{
		}

		protected virtual void DoAwake()
		{
		}

		protected virtual void DoStart()
		{
		}

		protected virtual bool DoUpdateEnter()
		{
			return true;
		}

		protected virtual bool DoUpdateFadeIn()
		{
			return true;
		}

		protected virtual void DoUpdateMain()
		{
		}

		protected virtual bool DoUpdateLeave()
		{
			return true;
		}

		protected virtual void DoOnGUI()
		{
		}
		#endregion

		#region Lua
		/// <summary>
		/// Makes the scene's script state and runs the script kept under that key (see the class
		/// comment). An unknown key leaves an empty state, so every GetFunction gives null.
		/// </summary>
		public void InitializeLua(string path)
		{
			if (m_lua != null)
			{
				m_lua.Dispose();
			}
			m_lua = CreateLua(path);
			m_luaUpdateFunc = m_lua.GetFunction("Update");

			if (m_common_lua == null && IsRootScene)
			{
				m_common_lua = CreateLua(COMMON_LUA);
			}
		}

		private LuaInterface.Lua CreateLua(string path)
		{
			LuaInterface.Lua lua = new LuaInterface.Lua();
			lua["scene"] = this;
			lua["sound"] = new TalkLuaBinder();

			BelratorGlobal global = LanbeTix.Singleton<BelratorGlobal>.Instance;
			TextAsset script = (global != null) ? global.GetLuaScript(path) : null;
			if (script == null)
			{
				Debug.LogError("Lua script not found: " + path);
				return lua;
			}
			lua.DoString(script.text, path);
			return lua;
		}

		/// <summary>Calls the script's Update(dt), if it has one.</summary>
		public void UpdateLua(float dt)
		{
			if (m_luaUpdateFunc != null)
			{
				m_luaUpdateFunc.Call(dt);
			}
		}

		public LuaInterface.Lua GetLua()
		{
			return m_lua;
		}

		/// <summary>A function of the shared script, or null.</summary>
		public LuaInterface.LuaFunction GetCommonFunction(string name)
		{
			if (m_common_lua == null && IsRootScene)
			{
				return null;
			}
			return m_common_lua.GetFunction(name);
		}

		private void DisposeLua()
		{
			m_luaUpdateFunc = null;
			if (m_lua != null)
			{
				m_lua.Dispose();
				m_lua = null;
			}
			if (m_common_lua != null)
			{
				m_common_lua.Dispose();
				m_common_lua = null;
			}
		}
		#endregion
	}
}
