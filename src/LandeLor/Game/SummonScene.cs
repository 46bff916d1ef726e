/*
 * Hosts the summon feature as a game scene that owns a LocalSceneList, onto which local scenes are
 * pushed by class name through CreateLocalScene. Each main-phase frame first finishes the optional
 * main-menu loading coroutine. It then updates the background, Lua's script and the top local
 * scene, and handles the back key. The enter, fade-in and leave phases each call a Lua function
 * with the frame time and end when it returns true. Removing a local scene calls
 * BackFromLocalScene, and local scenes hand touch permission back through SetPermitBtnTouchParam.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

using LanbeTix;
using LanbeTix.Script;

namespace LandeLor.Game
{
	// InitializeLuaの引数でLUAのパスを指定しているので間違えないように注意
	public class SummonScene : GameSceneBase
	{
		private	System.Collections.IEnumerator 	m_func_enum = null;
		private LocalSceneList 					m_local_scene;
		private clSummonInfo					Info;
		
		private clQGuiSummonMenu				m_gui		= null;
		private clQGuiMenuCaption				m_caption	= null;
		private clQGuiBackGround                m_bg        = null;
		private	System.Collections.IEnumerator 	m_async_func = null;
		/// <summary>
		/// Starts false and changes only through IsLoaded. The back key is ignored until it is
		/// true.
		/// </summary>
		private bool							m_loaded	= false;
		private enSceneStep						m_step		= enSceneStep.eStep_Init;
		

		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------
		public  bool IsLocal
        {
			   get;
               set;
        }
		public bool IsLoaded
        {
				get{ return m_loaded; }
				set{ this.m_loaded = value;}

        }
		
		public override bool PermitBtnTouch()
		{
			return permitBtnTouch;
		}
		
		private void SetPermitBtnTouchParam( bool flag )
		{
			permitBtnTouch = flag;
		}
		
		
		
	
		
		
		protected override void DoAwake()
		{
			Info = LanbeTix.Singleton<BelratorGlobal>.Instance.SummonInfo;
			
			m_local_scene = new LocalSceneList();
			
			m_gui = new clQGuiSummonMenu();
			m_gui.Load();
			m_gui.SetDelegate(new SummonButtonDelegate( this ));
			
			m_caption = Singleton<BelratorGlobal>.Instance.Caption;
			m_caption.SetDelegate( new CaptionDelegate( this ) );
			
			m_bg = Singleton<BelratorGlobal>.Instance.BackGround;
			
			// These callbacks tie the list back to this scene: removing a local scene restores the
			// menu, and local scenes return touch permission through SetPermitBtnTouchParam.
			m_local_scene.RemoveFunc = BackFromLocalScene;
			m_local_scene.SetReturnPermitBtnTouch = SetPermitBtnTouchParam;
			
			m_local_scene.DoAwake();
			
			m_loaded = false;
		}
		
		protected override void DoStart()
		{
			base.DoStart();
			
			InitializeLua( "Lua/Summon/Summon.lua" );
			
			// メインメニューを出す？それとも隠す？
			if ( LanbeTix.Singleton<BelratorGlobal>.Instance.CreateMainMenu() )
			{
				// When CreateMainMenu returns true, the main menu is set up by a coroutine that
				// DoUpdateMain steps one frame at a time.
				m_func_enum = LoadMainMenuInSubScene();
			}
		}
		
		public override bool IsReady()
		{
			// Ready only when both the base scene and the menu GUI are ready. Every true result
			// initializes the GUI again.
			bool isReady = base.IsReady();
			
			isReady &= m_gui.IsReady();
			
			if ( isReady )
			{
				m_gui.Initialize();
			}
			
			return isReady;
		}
		
		protected override bool DoUpdateEnter()
		{
			LuaFunction fn = m_lua.GetFunction( "UpdateEnter" );
			
			// The first value Lua returns is the end flag. The GUI manager update, the main-menu
			// touch check and the background In still run on every enter frame.
			bool bEnd = (bool)fn.Call( UnityEngine.Time.deltaTime )[0];
			
			GameManager.Instance.QguiManager.Updete();
			
			LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( true );
			
			m_bg.In();
			
			return bEnd;
		}
		
		protected override bool DoUpdateFadeIn()
		{
			LuaFunction fn = m_lua.GetFunction( "UpdateFadeIn" );
			
			bool bEnd = (bool)fn.Call( UnityEngine.Time.deltaTime )[0];
			
			GameManager.Instance.QguiManager.Updete();
			
			LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( true );
			
			return bEnd;
		}
		
		protected override void DoUpdateMain()
		{
			// While the main-menu coroutine runs, it is advanced once per frame and nothing else
			// in the main phase runs.
			if ( m_func_enum != null )
			{
				if ( !m_func_enum.MoveNext() )
				{
					m_func_enum = null;
				}
				return;
			}

			if ( m_local_scene.Count > 0 )
			{
				// The background is hidden only while the top local scene is a SummonEffectScene,
				// compared by class name. It is shown otherwise, including when no local scene is
				// open.
				string local = m_local_scene.Current.GetType().Name;
				if( local.Equals( "SummonEffectScene" ) )
				{
					m_bg.Off();
                }
				else
				{
					m_bg.In();
				}
			}
			else
			{
				m_bg.In();
			}
			
			UpdateLua( UnityEngine.Time.deltaTime );
			m_local_scene.DoUpdate();
			
			// The back key acts only when the network session is idle, m_loaded is true and
			// touches are permitted. It goes to the top local scene if one is open; otherwise the
			// scene leaves for MapScene with main-menu touch checks turned off.
			if ( LanbeTix.InputManager.Instance.EdgeBackButton &&
				 !LanbeTix.SingletonMonoBehaviour< LandeLor.Net.NetGameSession >.Instance.IsRun &&
				 m_loaded &&
				 permitBtnTouch )
			{
				if ( m_local_scene.Count > 0 )
				{
					m_local_scene.Current.PushBackKey();
				}
				else
				{
				
					LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( false );
					NextScene( "MapScene" );
				}
			}
		}

		protected override void DoOnGUI()
		{
			m_local_scene.DoOnGui();
		}
		
		protected override bool DoUpdateLeave()
		{
			LuaFunction fn = m_lua.GetFunction( "UpdateLeave" );
			
			// The base leave handling runs only on the frame Lua reports the end, but both popups
			// are closed on every leave frame.
			bool bEnd = (bool)fn.Call( UnityEngine.Time.deltaTime )[0];
			
			GameManager.Instance.QguiManager.Updete();
			
			if ( bEnd )
			{
				base.DoUpdateLeave();
			}
			
			if( GetPopupWindow1() != null )
			{
				GetPopupWindow1().Out();
			}

			if(GetPopupWindow2() != null )
			{
				GetPopupWindow2().Out();
			}

			return bEnd;
		}

		private IEnumerator LoadMainMenuInSubScene()
		{
			clQGuiMainMenu main = Singleton<BelratorGlobal>.Instance.MainMenu;
			
			while ( !main.IsReady() )
			{
				yield return null;
			}
			
			main.In();
			
			clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			
			
			int ExpPar = 50;
			int MgPar = 0;
			if ( player.MpMax > 0 )
			{
				// Integer percentage of current over maximum magic points, so 30 of 120 gives 25.
				// A non-positive maximum leaves it at 0.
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
		
		/// <summary>
		/// The new scene goes on top of the list, so DoUpdateMain starts updating it and sends the
		/// back key to it.
		/// </summary>
		public void CreateLocalScene( string name )
		{
			// The name is resolved inside the LandeLor.Game namespace and the type must have a
			// constructor taking a LocalSceneList; otherwise the cast or push fails.
			Assembly asm = Assembly.GetExecutingAssembly();
			object obj = asm.CreateInstance( string.Format( "LandeLor.Game." + name ),
												false,
												BindingFlags.CreateInstance,
												null,
												new object[]{ m_local_scene },
												null,
												null
									 );
			
			LocalSceneBase scene = (LocalSceneBase)obj;
			
			m_local_scene.PushScene( scene );
		}
		
		public LocalSceneList GetLocalSceneList()
		{
			return m_local_scene;
		}
		
		public clQGuiSummonMenuButton CreateSummonMenuButton( int type )
		{
			// Values 0, 1 and 2 give the S, M and L buttons, and any other value gives S.
			switch( type )
			{
				case 0: return new clQGuiSummonMenuButton_S();
				case 1: return new clQGuiSummonMenuButton_M();
				case 2: return new clQGuiSummonMenuButton_L();
				default: return new clQGuiSummonMenuButton_S();
			}
		}
		
		public void CallLuaFunction( string func )
		{
			// A function the script does not define is skipped without error.
			LuaFunction fn = m_lua.GetFunction( func );
			
			if ( fn != null )
			{
				fn.Call();
			}
		}
		
		public void CallLuaFunction( string func, int value )
		{
			LuaFunction fn = m_lua.GetFunction( func );
			
			if ( fn != null )
			{
				// The value is passed to Lua as a double.
				fn.Call( (double)value );
			}
		}

		public void CallLuaFunction( string func, int value1, int value2 )
		{
			LuaFunction fn = m_lua.GetFunction( func );
			
			if ( fn != null )
			{
				fn.Call( value1, value2 );
			}
		}
		
		
		public GachaProtocol CreateProtocol()
		{
			return new GachaProtocol();
		}

		private void BackFromLocalScene()
		{
			// Runs as the list's RemoveFunc: the menu GUI and caption come back in before Lua's
			// BackFromLocalScene, if the script defines it.
			m_gui.In();
			m_caption.In();
			LuaFunction fn = m_lua.GetFunction( "BackFromLocalScene" );
			if ( fn != null )
			{
				fn.Call();
			}
		}
		
		public int GetRemainDays(long endtime)
		{
			// Each converts a second count to whole units and returns a total rather than a
			// remainder, so 200000 gives 2 days, 55 hours or 3333 minutes.
			return (int)endtime/86400;
		}

		public int GetRemainHours(long endtime)
		{
			return (int)endtime/3600;
		}

		public int GetRemainMinute(long endtime)
		{
			return (int)endtime/60;
		}

		public int GetLocalSceneCnt()
		{
			return m_local_scene.Count;
		}
		
		public void ReleaseLocalScene()
		{
			// The top scene is released before it is popped, and an empty list is left alone.
			if ( m_local_scene.Count > 0 )
			{
				m_local_scene.Current.Release();
				m_local_scene.PopScene();
			}
		}
		
		public class SummonData
		{
			public string _name;
			public clSummonInfo.eGachaType _type;
		}
		
		// ここから
		// スクリプトからのイベントはここに追加して下さい
		public class SummonButtonDelegate : InputDelegate
		{
			public SummonButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) {}
			
			public override bool AnimeEndFunc( params object[] param )
			{
				SummonScene scene = (SummonScene) ParentScene;
				int index = int.Parse(param[0].ToString());
				scene.CallLuaFunction( "CallbackMenuButton" ,index);
				
				GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );

				// Set after the Lua callback and the sound.
				scene.IsLocal = true;
				return false;
			}
		}
		
		public class CaptionDelegate : InputDelegate
		{
			public CaptionDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) {}
			
			public override bool AnimeEndFunc( params object[] param )
			{
				SummonScene scene = (SummonScene) ParentScene;
				// Leaves for MapScene the same way the back key does when no local scene is open.
				LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck( false );
				scene.NextScene("MapScene");
				return false;
			}
		}

		public class GachaProtocol
		{
			/// <summary>
			/// Lua calls Send and polls IsRun, then reads entries by index from GachaInfoList,
			/// valid from 0 to GetListCount()-1.
			/// </summary>
			private LandeLor.Net.GachaList m_protocol = new LandeLor.Net.GachaList();	// プロトコル.
			
			
			// 通信を行う.
			public void Send()
			{
				m_protocol.Send();
			}
			
			// 通信処理中かを取得.
			public bool IsRun()
			{
				return m_protocol.IsRun();
			}
		
			public int GetListCount()
			{
				return m_protocol.response_.GachaInfoList.Count;
			}

			public string Comment( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].Comment;
			}
			public bool EndTimeDisp( int index )
			{
				// Only a stored value of 1 counts as true.
				return m_protocol.response_.GachaInfoList[ index ].EndTimeDisp == 1;
			}
			public long EndTime( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].EndTime;
			}
			public long Free( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].Free;
			}
			public long Balloon( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].Balloon;
			}

			public long TextureId( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].TextureId;
			}
			public long DispOrder( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].DispOrder;
			}
			public void SortDispOrder()
			{
				m_protocol.response_.SortDispOrder();
			}

			public long Id( int index )
			{
				return m_protocol.response_.GachaInfoList[ index ].Id;
			}
		}
		
		private enum enSceneStep
		{
			eStep_Init	= 0,
			eStep_Main,
			eStep_Leave,
			eStep_Finish,
		};
	}
}
