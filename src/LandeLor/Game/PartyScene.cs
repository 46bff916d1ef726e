/*
 * Runs the party menu screen. After the menu and caption load, it may fill in the main menu and
 * play a tutorial talk, then waits for a menu button release. The chosen content is built as a
 * local scene and pushed on a LocalSceneList, which this scene updates and draws. The menu fades
 * out before the push and comes back in once the list is empty again. The back key and the caption
 * animation lead to MapScene, and leaving first makes each local scene leave.
 */
using System;
using System.Collections;
using System.Reflection;

using LandeLor.Core;
using LanbeTix;
using LandeLor.Net;

namespace LandeLor.Game
{
	public class PartyScene : GameSceneBase
	{
		//------------------------------------------------------------
		private IEnumerator m_proc_func = null ;
		/// <summary>
		/// Tutorial coroutine set in DoStart; while it runs, only the local scenes and the tutorial
		/// advance.
		/// </summary>
		private IEnumerator m_tuto_func = null ;

		/// <summary>
		/// Steps cycle Init, Main, FadeOut, Leave, Finish. Finish runs only after the pushed local
		/// scene has left the list, because the switch runs only while the list is empty.
		/// </summary>
		private enum enSceneStep
		{
			eStep_Init,
			eStep_Main,
			eStep_FadeOut,
			eStep_Leave,
			eStep_Finish,
		};
		private enSceneStep m_step = enSceneStep.eStep_Init;

		/// <summary>
		/// Chosen in the Main step and used by the Leave step to build the local scene.
		/// </summary>
		private enPartyMenuContent m_next = enPartyMenuContent.eContent_Edit;
		private LocalSceneList m_local_scene = null;

		//------------------------------------------------------------
		// menu
		private clQGuiPartyMenu m_PartyMenuGui = null;
		private clQGuiMenuCaption m_caption = null ;

		private clQGuiBackGround m_bg = null ;

		public PartyScene()
		{
		}

		/// <summary>
		/// Plays the enter sound on every call, then builds the scene for the chosen content with
		/// the shared list as parent; any other value gives null.
		/// </summary>
		public LocalSceneBase CreateScene(enPartyMenuContent next)
		{
			GameManager.Instance.SoundManager.PlaySE(
			    SoundManager.eSoundID.SE_ENTER,false);

			switch(next)
			{
				case enPartyMenuContent.eContent_Edit: return new PartyEditScene(m_local_scene);
				case enPartyMenuContent.eContent_Train:	return new PowerUpScene(m_local_scene);
				case enPartyMenuContent.eContent_Evolve: return new EvolutionScene(m_local_scene);
				case enPartyMenuContent.eContent_Sell: return new CharaSaleScene(m_local_scene);
                case enPartyMenuContent.eContent_Book: return new CharaBookScene(m_local_scene);
                case enPartyMenuContent.eContent_Item: return new ItemListScene(m_local_scene);
			}
			return null;
		}

		// 初期化
		protected override void DoAwake()
		{
			InitializeLua( "Lua/Party/Party.lua" );
			m_local_scene = new LocalSceneList();
			// Lets local scenes set this scene's touch permission through SetPermitBtnTouchParam.
			m_local_scene.SetReturnPermitBtnTouch = SetPermitBtnTouchParam;
			m_local_scene.DoAwake();
		}

		public override bool PermitBtnTouch()
		{
			return permitBtnTouch;
		}

		private void SetPermitBtnTouchParam(bool flag)
		{
			permitBtnTouch = flag;
		}

		// GUI作成
		protected override void DoStart()
		{
			base.DoStart();

		    if(LanbeTix.Singleton<BelratorGlobal>.Instance.CreateMainMenu())
		        m_proc_func = LoadMainMenuInSubScene();

			m_PartyMenuGui = new clQGuiPartyMenu();
			m_PartyMenuGui.Load();

			m_caption = new clQGuiMenuCaption( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 );
			m_caption.SetDelegate(new CaptionDelegate(this));
			m_caption.Load();

			m_bg = LanbeTix.Singleton<BelratorGlobal>.Instance.BackGround ;

			CreateTutorialParam() ;
			GetGameManager().LoadingInfo = true;
		}

		//GUI初期化完了？
		public override bool IsReady()
		{
			bool is_ok = base.IsReady();
			is_ok &= m_PartyMenuGui.IsReady();
			is_ok &= m_caption.IsReady();

			// Polling readiness also brings the background in on each call.
			m_bg.In();

			return is_ok;
		}

		// IN開始
		protected override bool DoUpdateEnter()
		{
			// Returns false until the base scene, menu and caption are all ready.
			if(IsReady())
			{
				m_caption.ChangeText(GetMessage("T_Party", "party_org_biglbl"));
				m_PartyMenuGui.In();
				m_caption.In();

				// メインメニューのタッチチェックを有効化
				LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				GetGameManager().LoadingInfo = false;

				return base.DoUpdateEnter();
			}

			return false;
		}

		// 更新
		protected override void DoUpdateMain()
		{
			// Checks run in order: main menu fill-in, then tutorial, then the menu step machine.
			// Each earlier one returns before the rest run.
			if(m_proc_func != null) {
				if(!m_proc_func.MoveNext())
					m_proc_func = null ;

				return ;
			}

			if(m_tuto_func != null)
			{
				// ローカルシーンコンテナ更新
				m_local_scene.DoUpdate();

				// チュートリアル更新
				if(!m_tuto_func.MoveNext())
					m_tuto_func = null ;

				return ;
			}

			// ローカルシーンコンテナに入っているものが無い(最初は編集で開かれている)
			if(m_local_scene.Count == 0)
			{
				permitBtnTouch = true;

				switch(m_step)
				{
				case enSceneStep.eStep_Init:
					m_step = enSceneStep.eStep_Main; break;
				case enSceneStep.eStep_Main:
				  // メインメニューボタンチェック
					for(int i = 0; i < (int)enPartyMenuContent.eContent_Num; i ++)
					{
						enPartyMenuContent content = (enPartyMenuContent)i;
						
						if(m_PartyMenuGui.GetButton(content).GetOffEdge())
						{
							m_next = content;
							m_step = enSceneStep.eStep_FadeOut;
						}
					}
					break;
				case enSceneStep.eStep_FadeOut:
					m_PartyMenuGui.Out();
					m_caption.Out();
					m_step = enSceneStep.eStep_Leave;
					break;
				case enSceneStep.eStep_Leave:
					if(!m_PartyMenuGui.IsAnim())	// ボタンのアニメーションが終わるのを待つ
					{
						// ローカルシーン
						m_local_scene.PushScene(CreateScene(m_next));
						m_step = enSceneStep.eStep_Finish;
					}
					break;
				case enSceneStep.eStep_Finish:
					m_PartyMenuGui.In();
					m_caption.In();
					m_step = enSceneStep.eStep_Init;
					break;
				}
			}

			// The background is hidden while a power-up or evolution effect scene is current,
			// matched by type name, and shown otherwise.
			if ( m_local_scene.Count > 0 ) {
				string name = m_local_scene.Current.GetType().Name;
				if(name.Equals ("PowerUpEffectScene") ||
					 name.Equals ("EvolutionEffectScene") )
				{
					m_bg.Off();
				}
				else
				{
					m_bg.In() ;
				}
			}
			else
			{
				m_bg.In();
			}

			UpdateLua(UnityEngine.Time.deltaTime);
			// ローカルシーンコンテナ更新
			m_local_scene.DoUpdate();


			if (InputManager.Instance.EdgeBackButton)
			{
				// Back is honoured only when no network session runs and touches are permitted. A
				// current local scene handles it itself; otherwise the scene goes to MapScene.
				if(NetGameSession.Instance.IsRun == false && permitBtnTouch)
				{
					// ローカルで使っていれば、その戻る処理を実行する
					if(m_local_scene.Count > 0)
					{
						m_local_scene.Current.PushBackKey();
					}
					else	// ローカルで使っていない=>編集画面で使っている..
					{
						// メインメニューのタッチチェックを無効化
						LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);

						NextScene( "MapScene" ); 
					}
				}
			}
		}

		protected override bool DoUpdateLeave()
		{
			// ローカルで作ったものがのこってたら全て終了させる
			if(m_local_scene.Count > 0)
			{
				// Each call asks the current local scene to leave and returns false, so teardown
				// waits until the list is empty.
				m_local_scene.Current.Leave();
				return false;
			}

			permitBtnTouch = false;

			m_bg.Off() ;
			m_PartyMenuGui.Delete();
			m_caption.Delete();

			if(GetPopupWindow1() != null) GetPopupWindow1().Out();
			if(GetPopupWindow2() != null) GetPopupWindow2().Out();

			base.DoUpdateLeave();

			return true;
		}

		/// <summary>
		/// Set on the caption in DoStart; when the caption animation ends it disables the main menu
		/// touch check and moves to MapScene.
		/// </summary>
		public class CaptionDelegate : InputDelegate
		{
			public CaptionDelegate(MainSceneBase parent) : base(parent) { }
			public override bool AnimeEndFunc(params object[] param)
		    {
		        var parent = (PartyScene)ParentScene;

				// メインメニューのタッチチェックを無効化
				LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);

				parent.NextScene("MapScene");
		        return false;
		    }
		}

		//GUI描画
		protected override void DoOnGUI()
		{
			// ローカルシーンにある
			m_local_scene.DoOnGui();
			GameManager.Instance.QguiManager.OnGUI();
		}

		//しばらくメインメニュー表示では?
		private IEnumerator LoadMainMenuInSubScene()
		{
		    clQGuiMainMenu main = LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu;
		    clPlayerInfo player = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo;
		    while (!main.IsReady())
		    {
		        yield return null;
		    }

		    int ExpPar = 50;             //プレイヤーの取得経験値
		    // Integer percent of current MP, e.g. 30 of 120 gives 25.
		    int MgPar = player.MpNow * 100 / player.MpMax;  //現在MPの最大MPに対する割合
		    main.In();
		    main.SetExpGauge(ExpPar, 60);
		    main.SetMagicGauge(MgPar, 60);
		    main.ChangeLevel(player.Level);
		    main.ChangeGemNum(player.Jems);
		    main.ChangeCoinNum(player.Coin);
		    main.ChangeRecoverTime(10, 35);
		    main.ChangeMagicPoint(100, 400);
		}

		// チュートリアル上の会話を呼ぶ関数
		private IEnumerator AsyncTutorial(int id, int sub, bool last)
		{
			// A tutorial already finished yields once and ends without any talk.
			if(GetSaveDataInstance().IsEndTutorial(id) == true) {
				yield return true ;
				yield break ;
			}

			// The talk runs as a local scene, and the coroutine waits until it stops running.
			CreateTalkSubScene(id, sub, m_local_scene);
			while( IsRunLocalScene( m_local_scene ) ){
				yield return null;
			}
 
			// Touches stay cut off while the finished tutorial is saved.
			InputManager.Instance.TouchCutOff = true ;

			// 最後まで来たら、チュートリアル実行中に送られた残りを送信
			if (last)
			{
				TutorialFnish(id);
				while( IsRunTutorialSaveProto() ){
					yield return null;
				}
			}

			InputManager.Instance.TouchCutOff = false ;

			// とりあえず編集画面を開いとく
			if(id == 9)
			{
				m_PartyMenuGui.GetButton(enPartyMenuContent.eContent_Edit).Trigger();
			}
		}

		public void CreateLocalScene(string name)
		{
			// The type is looked up in this assembly with ignoreCase false, so the name must match
			// exactly; the format call has no placeholders and returns the joined name unchanged.
			Assembly asm = Assembly.GetExecutingAssembly();
			// The type name must sit in the LandeLor.Game namespace and have a constructor that
			// takes a LocalSceneList.
			LocalSceneBase item = (LocalSceneBase)asm.CreateInstance(string.Format("LandeLor.Game." + name, new object[0]),
				false, BindingFlags.CreateInstance, null, new object[] {m_local_scene}, null, null);
			m_local_scene.PushScene(item);
		}

		// チュートリアル分岐
		private void CreateTutorialParam()
		{
			// Both branches pass last as true, so the finished tutorial is saved.
			if (GetSaveDataInstance ().IsEndTutorial (10)) {
				m_tuto_func = AsyncTutorial (15, 0, true);	//パーティ編集チュートリアルは"パワーupチュートリアル"に変更2014/07
			} else {
				m_tuto_func = AsyncTutorial (9, 0, true);
			}
		}
	}
}
