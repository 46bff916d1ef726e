/*
 * Defines the base for scenes held in a LocalSceneList, plus a touch delegate for banner
 * animations. Each scene's per-frame DoUpdate moves it from awake, through local-ready, to update,
 * and runs the Lua update on every call. Helpers build sibling scenes and GUI layout classes by
 * name through reflection, and call Lua functions by name. The touch-permission flag is mirrored
 * to the parent list's callback whenever one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LandeLor.Core;
using LandeLor.Game.Common;
using mytimer = LanbeTix.gs_timer;

namespace LandeLor.Game
{
	public class LocalSceneBase : GameSceneBase
	{
		private LocalSceneList m_parent;
		
		public LocalSceneList Parent {
			get{return m_parent;}
		}

		protected enum STATE{
			eState_Awake,
			eState_LocalReady,
			eState_Update,
		};

		protected STATE SceneState{get;set;}

		public bool IsAbleBack { get{ return m_bAbleBack;}set{m_bAbleBack = value;}}
		protected bool m_bAbleBack = true;
		
		#region チュートリアル
		protected int m_tutorial_id = 10;
		protected int m_tutorial_sub;
		protected bool m_tutorial_end;
		protected int m_tutorial_step;
		protected IEnumerator m_tuto_func;
		#endregion

		public LocalSceneBase(LocalSceneList parent)
		{
			m_parent = parent;
			SetPermitBtnTouch(false);
			SceneState = STATE.eState_Awake;
		}

		/// <summary>
		/// Repeats the constructor's setup so a reused instance restarts from the awake state with
		/// touch blocked.
		/// </summary>
		public void Init(LocalSceneList parent)
		{
			m_parent = parent;
			SetPermitBtnTouch(false);
			SceneState = STATE.eState_Awake;
		}
		/// <summary>
		/// The parent's callback, when present, is told first; the local flag is then stored, and
		/// PermitBtnTouch returns it.
		/// </summary>
		public void SetPermitBtnTouch(bool flag)
		{
			if (Parent != null && Parent.SetReturnPermitBtnTouch != null)
			{
				Parent.SetReturnPermitBtnTouch(flag);
			}
			this.permitBtnTouch = flag;
		}

		public virtual void DoAwake()
		{
		}

		public virtual bool DoLocalReagy()
		{
			return true;
		}

		override protected void DoStart()
		{
		}
		
		/// <summary>
		/// Advances at most one state per call. The first call runs DoAwake. Later calls poll
		/// DoLocalReagy until it returns true, so the update state is reached on the third call at
		/// the earliest.
		/// </summary>
		public virtual void DoUpdate()
		{
			switch(SceneState)
			{
				case STATE.eState_Awake:
					DoAwake();
					SceneState = STATE.eState_LocalReady;
					break;
				case STATE.eState_LocalReady:
					if(DoLocalReagy())
					{
						SceneState = STATE.eState_Update;
					}
					break;
				case STATE.eState_Update:
					break;
			}
			// Runs in every state, awake included, with this frame's delta time.
			UpdateLua(Time.deltaTime);
		}
		
		public virtual void OnGuiUpdate()
		{
		}
		
		public virtual void Sleep()
		{
		}

		public virtual void Resume()
		{
		}

		public virtual void Leave()
		{
		}
		
		public virtual void Release()
		{
		}
		/// <summary>
		/// Disposes whichever Lua states exist and clears the references, including the update
		/// function.
		/// </summary>
		public virtual void DoFinalize()
		{
			if (m_lua != null)
			{
				m_lua.Dispose();
			}
			if (m_common_lua != null)
			{
				m_common_lua.Dispose();
			}
			m_common_lua = null;
			m_luaUpdateFunc = null;
			m_lua = null;
			
			if (GameManager.Instance.IsCheapDevice())
			{
				// Collects, unloads unused assets and waits for finalizers, then collects again so
				// objects released by finalizers are reclaimed too.
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}
		}
		
		public virtual void PushBackKey()
		{
			// Back leaves only when backing is allowed, nothing is loading and touch is permitted.
			if (IsAbleBack == true && !GameManager.Instance.LoadingInfo && PermitBtnTouch())
			{
				Leave();
			}
		}

		public virtual bool PermitBtnTouch()
		{
			return permitBtnTouch;
		}
		protected virtual void CreateTutorialParam()
		{
		}


		public void CreateLocalScene(string name)
		{
			#pragma warning disable 618
			Assembly asm = Assembly.GetExecutingAssembly();
			// The name is joined to "LandeLor.Game." and the constructor receives the parent list, so
			// the class must take a LocalSceneList; an unknown name gives null, which is still
			// pushed.
			LocalSceneBase obj = (LocalSceneBase)asm.CreateInstance(string.Format("LandeLor.Game."+name), false,
			                                                    BindingFlags.CreateInstance,
			                                                    null, new object[]{this.Parent}, null, null);
			this.Parent.PushScene(obj);
			#pragma warning restore 618
		}
		
		public clQGuiBase CreateLayoutClass(string name)
		{
			#pragma warning disable 618
			Assembly asm = Assembly.GetExecutingAssembly();
			// Prefixes "LandeLor." and uses a parameterless constructor; an unknown name returns
			// null.
			clQGuiBase obj = (clQGuiBase)asm.CreateInstance(string.Format("LandeLor."+name), false,
			                                                BindingFlags.CreateInstance,
			                                                null, null, null, null);
			#pragma warning restore 618
			return obj;
		}

		#region Lua Call function
		public void CallLuaFunction(string func)
		{
			// The function is looked up on every call; a missing name is skipped silently.
			LuaInterface.LuaFunction lua_func = m_lua.GetFunction(func);
			if(lua_func != null)
			{
				lua_func.Call();
			}
		}
		
		public void CallLuaFunction(string func, int value)
		{
			LuaInterface.LuaFunction lua_func = m_lua.GetFunction(func);
			if(lua_func != null)
			{
				// The int is passed to Lua as a double.
				lua_func.Call((double)value);
			}
		}
		
		public void CallLuaFunction(string func, int value1, int value2)
		{
			LuaInterface.LuaFunction lua_func = m_lua.GetFunction(func);
			if(lua_func != null)
			{
				lua_func.Call(value1,value2);
			}
		}
		#endregion
	}


	public class BunnerTouchDelegate : InputDelegate
	{
		public BunnerTouchDelegate(MainSceneBase parent) : base(parent) {}

		/// <summary>
		/// Needs at least two parameters: a function name and a value parsed as long, which throws
		/// if the text is not numeric. Fewer parameters do nothing. The result is always false.
		/// </summary>
		public override bool AnimeEndFunc (params object[] param)
		{
			if(param.Length >= 2)
			{
				string str_func = param[0].ToString();
				long value = long.Parse( param[1].ToString() );
				// The cast assumes the parent scene is a MapScene.
				MapScene main_scene = (MapScene)ParentScene;
				main_scene.CallLuaFunction("BunnerCallback", str_func , value);

				GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
			}
			return false;
		}

	}
}
