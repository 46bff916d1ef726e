/*
 * Drives a debug start scene. Entering it starts the data cache setup iterator, and each main
 * update advances it one step. When setup finishes, the icon texture manager is initialized and
 * the button grid appears. Buttons either switch scenes directly or, for the quest and map scenes,
 * prepare local data under net emulation and wait until the Lua scripts report ready. The global
 * DebugScene only derives from LandeLor.Game.DebugScene.
 */
using UnityEngine;
using LandeLor;
using LandeLor.Core;
using LanbeTix;

public class DebugScene : LandeLor.Game.DebugScene
{
    public DebugScene()
    {
    }
}

namespace LandeLor.Game
{
	using System.Collections;
	public class DebugScene : MainSceneBase
	{
		private bool mIsNext;

		// サンプルモードで起動しますか
		private bool mTestMode;

		#pragma warning disable 169
		/// <summary>
		/// 次のシーン名.
		/// </summary>
		private string mNextScene = string.Empty;

		private IEnumerator m_internal_func;
		private bool mDCCReady;

		[SerializeField]
		private DebugSceneSelector m_Selector;

		private bool mLoadWait;

		protected override void DoAwake()
		{
			this.mTestMode = false;
			this.mIsNext = false;
			this.mDCCReady = false;

		}

		protected override void DoUpdateMain()
		{
			if (this.m_internal_func != null)
			{
				if (!this.m_internal_func.MoveNext())
				{
					this.m_internal_func = null;
					// データ認証を全部通過したのでインスタンスアイコン用指示書を作成開始
            		Singleton<IconTextureManager>.Instance.Initialize();

					this.mDCCReady = true;

				}
			}
		}

		protected override bool DoUpdateEnter()
		{
			// データ認証は開始しますがシーンは生成しません
			this.m_internal_func = LanbeTix.SingletonMonoBehaviour<DataCacheControler>.Instance.SetupInternal( AppEnvAlt.DataVer.ToString("D04") );
            return true;
		}
		protected override void DoOnGUI()
		{
			if (this.mDCCReady == false) { return; }

			// Once a choice is made no buttons are drawn again. For the deferred scenes, the
			// switch happens on the first GUI call after IsReadyLuaScript is true, and clearing
			// mLoadWait stops it from repeating.
			if (this.mIsNext)
			{
				if (this.mLoadWait && Singleton<BelratorGlobal>.Instance.IsReadyLuaScript())
				{
					this.NextScene(this.mNextScene);
					this.mLoadWait = false;
				}
				return;
			}

			if (this.mTestMode)
			{
				this.OnGUI_SampleMode();
				return;
			}

			this.OnGUI_Root();
		}

		private void OnGUI_Root()
		{
			if( TestButton( 0, 0, "Title" ) )
			{
				this.NextScene( "TitleScene" );
				this.mIsNext = true;
				return;
			}
			if( TestButton( 1, 0, "HUD" ) )
			{
				this.NextScene( "TestHUD" );
				this.mIsNext = true;
				return;
			}
			if( TestButton( 0, 1, "QuestScene" ) )
			{
				// xe:belrator ローカル実行時にStaticなデータを事前に生成する.
                Singleton<DlMessageManager>.Instance.LoadMessageData ();
                // With NetEmulation on, static layout, models and post-login data are built
                // locally before QuestScene can run. The scene name is stored and switched to
                // later in DoOnGUI.
                BelratorGlobal pg = Singleton<BelratorGlobal>.Instance;
                pg.NetEmulation = true;
				// xe:belrator データ
				pg.CreateStaticLayout();
				pg.CreateStaticModel();
				pg.LoadDataAfterLogin();
				this.mNextScene = "QuestScene";
				this.mLoadWait = true;

				this.mIsNext = true;
				return;
			}
			if( TestButton( 1, 1, "MapScene" ) )
			{
				// xe:belrator ローカル実行時にStaticなデータを事前に生成する.
                Singleton<DlMessageManager>.Instance.LoadMessageData ();
				BelratorGlobal pg = Singleton<BelratorGlobal>.Instance;
				pg.NetEmulation = true;
				// xe:belrator データ
				pg.CreateStaticLayout();
				pg.CreateStaticModel();
				pg.LoadDataAfterLogin();
				// The same preparation as QuestScene, plus InitCharaPanelList.
				pg.InitCharaPanelList();
				this.mNextScene = "MapScene";
				this.mLoadWait = true;

				this.mIsNext = true;
				return;
			}
			if( TestButton( 1, 3, "NET" ) )
			{
				this.NextScene( "TestNET" );
				this.mIsNext = true;
				return;
			}
			if( TestButton( 0, 4, "TALK" ) )
			{
				this.NextScene( "TestTalk" );
				this.mIsNext = true;
				return;
			}
			if( TestButton( 0, 5, "Test\nPurchase" ) )
			{
				this.NextScene( "TestPurchase" );
				this.mIsNext = true;
				return;
			}
			if (TestButton(1, 5, "ETC"))
			{
				this.NextScene( "TestEtc" );
				this.mIsNext = true;
				return;
			}
		}

		private void OnGUI_SampleMode()
		{
			// Exit returns to the root buttons, Next switches straight to the selected scene, and
			// Exec draws again on the next call.
			switch(this.m_Selector.OnGUI())
            {
                case DebugSceneSelector.State.Exit:
                    {
                        //最初の画面に戻る
                        this.mTestMode = false;
                    }
                    break;
                case DebugSceneSelector.State.Next:
                    {
                        //次のシーンに行く
						this.NextScene(this.m_Selector.selectedSceneName );
                    }
                    break;
            }
		}
        /// <summary>
        /// Maps a grid cell to pixels: column x at 50 + 210·x, row y at 50 + 140·y, each button 200
        /// by 130, so cell (1, 5) sits at (260, 750).
        /// </summary>
        private bool TestButton(int x, int y, string name)
        {
            float xx = 50 + (210) * x;
            float yy = 50 + (130 + 10) * y;
            if (ScaleGUI.Button( new Rect(xx, yy, 200, 130), name )) { return true; }
            return false;
        }
    }

} // namespace LandeLor.Game
