/*
 * Shows the help topic list and opens a detail scene for the chosen topic. DoUpdate runs a
 * three-stage state machine. The Awake stage calls DoAwake once, then pumps AsyncDataLoad each
 * frame until the widgets are ready. The LocalReady stage waits for the GUI, asset bundle and Lua
 * script loaders before initializing Lua. The Update stage pumps AsyncHelpButtonLoad, which calls
 * the Lua function CreateHelpList and adds the buttons that CreateHelpButton collected. A tapped
 * button's index selects the file name that HelpDispScene opens, and the caption button leaves the
 * scene.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;

namespace LandeLor.Game
{
	internal class HelpScene : LocalSceneBase
	{
		public HelpScene( LandeLor.Game.LocalSceneList parent ): base( parent )
		{
			// Touch stays off until DoLocalReagy succeeds, so nothing can be tapped before the
			// list exists.
			this.SetPermitBtnTouch( false );
		}

		public override void DoAwake()
		{
			this.m_gui		= new clQGuiHelp();
			this.m_caption	= new clQGuiMenuCaption2( PostRenderManager.emGuiLayer.POPUP4 );

			this.m_gui.Load();
			this.m_caption.Load();

			// The platform part of the file name is fixed, so with language en the list file is
			// help_list_en_Android.xab.
			string name = "Android";
			// ヘルプテキストを読み込む
			string[] files = {
				"help_list_"  + Singleton<BelratorGlobal>.Instance.SettingLanguage + "_" + name + ".xab",
			};
			Singleton<BelratorGlobal>.Instance.LoadLuaScript ( files );
			// From here on m_async_func is non-null, so the Awake stage pumps this coroutine on
			// later frames instead of calling DoAwake again.
			this.m_async_func = this.AsyncDataLoad();
			this.m_caption.SetDelegate( new CaptionButtonDelegate( this ) );
			this.m_gui.SetDelegate( new MenuButtonDelegate( this ) );

			// Created here and released in Release; DoUpdate null-checks it because it updates it
			// every frame in every state.
			Singleton<HelpTextureManager>.Create();
		}

		public bool IsLocal
		{
			get;set;
		}

		/// <summary>
		/// Returns false, leaving the scene in LocalReady, until every loader reports done; it is
		/// polled each frame, so the Lua setup below runs once, on the first frame all checks pass.
		/// </summary>
		public override bool DoLocalReagy()
		{
			if( this.IsReady() == false )
			{
				return false;
			}
			if( this.m_gui.IsReady() == false )
			{
				return false;
			}
			if( Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() == true )
			{
				return false;
			}
			if( Singleton<BelratorGlobal>.Instance.IsReadyLuaScript() == false )
			{
				return false;
			}
			string name = "Android";
			string lang = "help_list_"  + Singleton<BelratorGlobal>.Instance.SettingLanguage + "_" + name;
			// With no '.' in the name, work[0] is the whole name and each underscore becomes a
			// folder, so help_list_en_Android gives help/list/en/Android/help_list_en_Android.lua.
			string[] work = lang.Split( '.' );
			string path = work[0].Replace( "_", "/" ) + "/";
			this.InitializeLua( path + lang + ".lua" );
			return true;
		}

		public override void DoUpdate()
		{
			switch( this.SceneState )
			{
			case LocalSceneBase.STATE.eState_Awake:
				if( this.m_async_func == null )
				{
					//シーン開始時処理
					this.DoAwake();
				}
				else if( this.m_async_func.MoveNext() == false )
				{
					// Assigned here but only pumped in the Update stage, so CreateHelpList is
					// called after DoLocalReagy has initialized Lua.
					this.m_async_func = this.AsyncHelpButtonLoad();
					this.SceneState = LocalSceneBase.STATE.eState_LocalReady;
				}
				break;
			case LocalSceneBase.STATE.eState_LocalReady:
				if( this.DoLocalReagy() )
				{
					this.SetPermitBtnTouch( true );
					this.SceneState = LocalSceneBase.STATE.eState_Update;
				}
				break;
			case LocalSceneBase.STATE.eState_Update:
				//常時駆動処理
				if( this.m_async_func != null )
				{
					// Dropping the finished coroutine stops further MoveNext calls; the state
					// stays Update.
					if ( this.m_async_func.MoveNext() == false ) { this.m_async_func = null; }
				}
				break;
			}
			// ヘルプ画像を更新
			if( Singleton<HelpTextureManager>.Instance != null ) { Singleton<HelpTextureManager>.Instance.Update(); }
		}

		public override void Sleep()
		{
			this.m_caption.Off();
			this.m_gui.Off();
		}

		public override void Resume()
		{
			this.m_caption.In();
			this.m_gui.In();
		}

		public override void Leave()
		{
			// Release restores the main menu and hides the widgets before the scene is popped;
			// DoFinalize deletes them later.
			this.Release();
			this.Parent.PopScene();
		}

		public override void Release()
		{
			Singleton<HelpTextureManager>.Release();

			if( Singleton<BelratorGlobal>.Instance.MainMenu != null )
			{
				Singleton<BelratorGlobal>.Instance.MainMenu.In();
			}

			if( this.m_caption != null )	{ this.m_caption.Off(); }
			if( this.m_gui != null)			{ this.m_gui.Off(); }
		}

		public override void DoFinalize()
		{
			if( this.m_gui != null )		{ this.m_gui.Delete(); }
			if( this.m_caption != null ){	this.m_caption.Delete(); }
		}

		private System.Collections.IEnumerator AsyncDataLoad()
		{
			GameManager.Instance.LoadingInfo = true;

			// Waits frame by frame for both widgets, since the caption text can't be set before
			// they load.
			while( !this.m_gui.IsReady() || !this.m_caption.IsReady() ) { yield return null; }
			this.m_caption.ChangeText ( "T_Help", "help_lbl_biglbl" );

			GameManager.Instance.LoadingInfo = false;

		}

		private System.Collections.IEnumerator AsyncHelpButtonLoad()
		{
			GameManager.Instance.LoadingInfo = true;
			// The main menu is hidden while the list is shown; Release brings it back.
			Singleton<BelratorGlobal>.Instance.MainMenu.Off();
			//画面表示
			this.m_gui.In();
			this.m_caption.In();

			this.CallLuaFunction ( "CreateHelpList" );

			bool is_ready = false;
			// Polls every button each frame; the loop yields at least once even when all are
			// ready, and with no buttons it ends after one frame.
			while( !is_ready )
			{
				is_ready = true;
				foreach ( clQGuiButton button in this.m_buttons )
				{
					is_ready &= button.IsReady();
				}
				yield return null;
			}

			// Buttons go into the list widget in creation order, so button i lines up with
			// m_help_name[i].
			for( int i = 0; i < this.m_buttons.Count; i++ )
			{
				this.m_gui.AddBtn( this.m_buttons[i] );
				this.m_buttons[i].In();
			}

			GameManager.Instance.LoadingInfo = false;

		}

		/// <summary>
		/// Appends to m_buttons and m_help_name together; keeping both lists the same length is
		/// what lets GotoHelpDispScene map a tapped index to its file.
		/// </summary>
		public void CreateHelpButton( string file, string text, string image )
		{
			clQGuiHelpListButton button = new clQGuiHelpListButton( text, image );
			button.Load();
			this.m_buttons.Add( button );
			this.m_help_name.Add( file );
		}

		public void GotoHelpDispScene( int index )
		{
			this.Parent.PushScene ( new HelpDispScene( Parent, this.m_help_name[index] ) );
		}

		private class MenuButtonDelegate : InputDelegate
		{
			public MenuButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				HelpScene parent = (HelpScene)this.ParentScene;
				// The first parameter is parsed from its string form as the button index.
				int value = int.Parse( param[0].ToString() );
				parent.GotoHelpDispScene( value );
				parent.IsLocal = true;
				return false;
			}
		}
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				LocalSceneBase parent = (LocalSceneBase)this.ParentScene;
				parent.Leave();
				return false;
			}
		}

		private clQGuiHelp					m_gui = null;
		private clQGuiMenuCaption2			m_caption = null;

		private System.Collections.Generic.List<clQGuiHelpListButton>	m_buttons = new System.Collections.Generic.List<clQGuiHelpListButton>();
		private	System.Collections.Generic.List<string>					m_help_name = new System.Collections.Generic.List<string>();
		private System.Collections.IEnumerator							m_async_func = null;
	}
}
