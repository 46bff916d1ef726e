/*
 * Holds three Lua-driven scenes of the subjugation event. The entry scene works like the
 * endless-dungeon entry scene, except that a ranking flag selects which GUIs it builds. A flag of
 * 0 builds the top and rule GUIs, a positive flag builds the four ranking GUIs, and a negative
 * flag builds none. IsReady, InitializeGUI and Leave all branch on that same flag, and Leave
 * deletes the GUIs through Release. Paired Create/Release methods build and destroy arrays of list
 * and rule-part GUIs. The map-result scene only loads its script. The result scene builds its own
 * GUIs in DoAwake, holds exclusive touch priority, and tracks new touches frame by frame.
 */
using LanbeTix;
using LandeLor.Core;

namespace LandeLor.Game
{
	/// <summary>
	/// 討伐戦入口シーンです.
	/// </summary>
	public class SubjugationEntryScene : LocalSceneBase
	{	
		/// <summary>
		/// メニューキャプションGUI.
		/// </summary>
		private clQGuiMenuCaption m_qgui_menu_caption;
		
		/// <summary>
		/// 討伐戦トップGUI.
		/// </summary>
		private clQGuiEventTop m_qgui_event_top;

		/// <summary>
		/// 討伐戦トップランキングGUI.
		/// </summary>
		private clQGuiEventTopRank m_qgui_event_top_rank;

		/// <summary>
		/// 討伐戦ルールGUI.
		/// </summary>
		private clQGuiEventRule m_qgui_event_rule;

		/// <summary>
		/// 討伐戦ランキングルールGUI.
		/// </summary>
		private clQGuiEventRuleRank m_qgui_event_rule_rank;

		/// <summary>
		/// 討伐戦ランキングGUI.
		/// </summary>
		private clQGuiEventRank m_qgui_event_rank;

		/// <summary>
		/// 討伐戦過去ランキングGUI.
		/// </summary>
		private clQGuiEventPastRank m_qgui_event_past_rank;

		/// <summary>
		/// 背景オーバーレイGUI
		/// </summary>
		private clQGuiBackGroundOverlay m_qgui_overlay;

		/// <summary>
		/// 遷移時パラメータランキングフラグ.
		/// 1～6:ランキング表示 0:トップ表示 -1:非表示(別処理で制御).
		/// </summary>
		private int m_rankingFlag;

		/// <summary>
		/// ランキングフラグを設定します.
		/// 1～6:ランキング表示 0:トップ表示 -1:非表示(別処理で制御).
		/// </summary>
		/// <value>ランキングフラグ.</value>
		public int RankingFlag
		{
			// Setting the flag rebuilds nothing, and InitializeGUI overwrites it. Changing it
			// after InitializeGUI changes which GUIs IsReady waits for and whether Leave pops
			// touch priority.
			set { this.m_rankingFlag = value; }
			get { return this.m_rankingFlag; }
		}

		/// <summary>
		/// イベント情報.
		/// </summary>
		private Net.QuestShow.Response.QuestInfo m_questInfo;

		/// <summary>
		/// キャプション用ボタンデリゲート.
		/// </summary>
		private CaptionButtonDelegate cap_btn_delegate;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parent">親.</param>
		public SubjugationEntryScene(LocalSceneList parent)
			: base(parent)
		{
		}

		/// <summary>
		/// メニューキャプションGUIを取得します.
		/// </summary>
		/// <returns>メニューキャプションGUI.</returns>
		public clQGuiMenuCaption GetMenuCaptionGUI() 
		{
			return this.m_qgui_menu_caption;
		}
		
		/// <summary>
		/// 討伐戦トップGUIを取得します.
		/// </summary>
		/// <returns>討伐戦トップGUI.</returns>
		public clQGuiEventTop GetTopGUI() 
		{
			return this.m_qgui_event_top;
		}

		/// <summary>
		/// イベントトップランキングGUIを取得します.
		/// </summary>
		/// <returns>イベントトップランキングGUI.</returns>
		public clQGuiEventTopRank GetTopRankGUI() 
		{
			return this.m_qgui_event_top_rank;
		}

		/// <summary>
		/// 討伐戦ルールGUIを取得します.
		/// </summary>
		/// <returns>討伐戦ルールGUI.</returns>
		public clQGuiEventRule GetRuleGUI() 
		{
			return this.m_qgui_event_rule;
		}

		/// <summary>
		/// 討伐戦ランキングルールGUIを取得します.
		/// </summary>
		/// <returns>討伐戦ランキングルールGUI.</returns>
		public clQGuiEventRuleRank GetRuleRankGUI() 
		{
			return this.m_qgui_event_rule_rank;
		}

		/// <summary>
		/// 討伐戦ランキングGUIを取得します.
		/// </summary>
		/// <returns>討伐戦ランキングGUI.</returns>
		public clQGuiEventRank GetRankingGUI() 
		{
			return this.m_qgui_event_rank;
		}
		
		/// <summary>
		/// 討伐戦過去ランキングGUIを取得します.
		/// </summary>
		/// <returns>討伐戦過去ランキングGUI.</returns>
		public clQGuiEventPastRank GetPastRankingGUI() 
		{
			return this.m_qgui_event_past_rank;
		}

		/// <summary>
		/// 背景オーバーレイGUIを取得します.
		/// </summary>
		/// <returns>背景オーバーレイGUI.</returns>
		public clQGuiBackGroundOverlay GetBGGUI() 
		{
			return this.m_qgui_overlay;
		}

		/// <summary>
		/// Each list item is loaded right after it is constructed. A negative num makes the array
		/// allocation throw an OverflowException.
		/// </summary>
		public clQGuiEventRankListItem[] CreateRankItemGUI(int num)
		{
			clQGuiEventRankListItem[] it_array = new clQGuiEventRankListItem[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRankListItem();
				it_array[i].Load();
			}

			return it_array;
		}

		/// <summary>
		/// Deletes each non-null item and nulls its slot in the caller's array, so a second call on
		/// the same array does nothing. A null array is ignored.
		/// </summary>
		public void ReleaseRankItemGUI(clQGuiEventRankListItem[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Pair with ReleaseRuleTitleGUI. Each title is loaded right after it is constructed.
		/// </summary>
		public clQGuiEventRulePartsTitle[] CreateRuleTitleGUI(int num)
		{
			clQGuiEventRulePartsTitle[] it_array = new clQGuiEventRulePartsTitle[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsTitle();
				it_array[i].Load();
			}

			return it_array;
		}

		/// <summary>
		/// Nulls the slots in the caller's array after deleting, so a repeated release is harmless.
		/// </summary>
		public void ReleaseRuleTitleGUI(clQGuiEventRulePartsTitle[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();
						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Pair with ReleaseRuleBorderGUI. Each border is loaded right after it is constructed.
		/// </summary>
		public clQGuiEventRulePartsBorder[] CreateRuleBorderGUI(int num)
		{
			clQGuiEventRulePartsBorder[] it_array = new clQGuiEventRulePartsBorder[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsBorder();
				it_array[i].Load();
			}

			return it_array;
		}

		public void ReleaseRuleBorderGUI(clQGuiEventRulePartsBorder[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Pair with ReleaseRuleNarrowTextGUI. Each text part is loaded right after it is
		/// constructed.
		/// </summary>
		public clQGuiEventRulePartsNarrowText[] CreateRuleNarrowTextGUI(int num)
		{
			clQGuiEventRulePartsNarrowText[] it_array = new clQGuiEventRulePartsNarrowText[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsNarrowText();
				it_array[i].Load();
			}

			return it_array;
		}

		public void ReleaseRuleNarrowTextGUI(clQGuiEventRulePartsNarrowText[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Pair with ReleaseRuleWideTextGUI. Each text part is loaded right after it is
		/// constructed.
		/// </summary>
		public clQGuiEventRulePartsWideText[] CreateRuleWideTextGUI(int num)
		{
			clQGuiEventRulePartsWideText[] it_array = new clQGuiEventRulePartsWideText[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsWideText();
				it_array[i].Load();
			}

			return it_array;
		}

		public void ReleaseRuleWideTextGUI(clQGuiEventRulePartsWideText[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Pair with ReleaseRuleLongTextGUI. Each text part is loaded right after it is
		/// constructed.
		/// </summary>
		public clQGuiEventRulePartsLongText[] CreateRuleLongTextGUI(int num)
		{
			clQGuiEventRulePartsLongText[] it_array = new clQGuiEventRulePartsLongText[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsLongText();
				it_array[i].Load();
			}

			return it_array;
		}

		public void ReleaseRuleLongTextGUI(clQGuiEventRulePartsLongText[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Reward icons are constructed without Load, yet ReleaseRuleRewardIconGUI still calls
		/// Delete on each of them.
		/// </summary>
		public clQGuiEventRulePartsRewardIcon[] CreateRuleRewardIconGUI(int num)
		{
			clQGuiEventRulePartsRewardIcon[] it_array = new clQGuiEventRulePartsRewardIcon[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventRulePartsRewardIcon();
			}

			return it_array;
		}

		public void ReleaseRuleRewardIconGUI(clQGuiEventRulePartsRewardIcon[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// GUIの戻るボタンが押されているかどうかを判定します.
		/// </summary>
		/// <returns>戻るボタンが押されている.「true」.</returns>
		public bool IsPushBackButton()
		{
			// Reading clears the delegate's flag, so a single press answers true only once.
			return this.cap_btn_delegate.PushedBack();
		}

		/// <summary>
		/// Perform process of resuming from local script.
		/// Should edit following the purpose.
		/// </summary>
		public void ResumeFromLocalScene()
		{
			// The caption comes from a global singleton, so this scene's delegate is attached to
			// it again when the scene resumes.
			this.m_qgui_menu_caption.SetDelegate(this.cap_btn_delegate);
		}

		/// <summary>
		/// バックキー押下処理.
		/// </summary>
		public override void PushBackKey()
		{
			// Ignored while the base class disallows going back. Otherwise it marks the press
			// exactly as a caption tap does.
			if (this.IsAbleBack == true)
			{
				this.cap_btn_delegate.BackRequest();
			}
		}

		/// <summary>
		/// 遷移前のIsReady判定.
		/// </summary>
		/// <returns>「true」:遷移可能で.「false」:遷移不可能.</returns>
		public override bool IsReady()
		{
			// The GUIs waited for follow the flag. With flag 0, only the top and rule GUIs must be
			// ready. With flag 3, the four ranking GUIs must be ready. With flag -1, nothing is
			// checked, so touch is enabled as soon as the base class is ready.
			if (base.IsReady() == false)
			{
				return false;
			}

			if (this.m_rankingFlag >= 0)
			{
				if (this.m_rankingFlag == 0)
				{
					if (this.m_qgui_event_top == null || this.m_qgui_event_top.IsReady() == false)
					{
						return false;
					}

					if (this.m_qgui_event_rule == null || this.m_qgui_event_rule.IsReady() == false)
					{
						return false;
					}
				}
				else
				{
					if (this.m_qgui_event_top_rank == null || this.m_qgui_event_top_rank.IsReady() == false)
					{
						return false;
					}

					if (this.m_qgui_event_rule_rank == null || this.m_qgui_event_rule_rank.IsReady() == false)
					{
						return false;
					}

					if (this.m_qgui_event_rank == null || this.m_qgui_event_rank.IsReady() == false)
					{
						return false;
					}

					if (this.m_qgui_event_past_rank == null || this.m_qgui_event_past_rank.IsReady() == false)
					{
						return false;
					}
				}
			}
			// Every call that returns true also enables button touch.
			SetPermitBtnTouch(true);
			return true;
		}

		/// <summary>
		/// Lua依存オブジェクト初期化.
		/// </summary>
		public override void DoAwake()
		{
			//Lua初期化
			InitializeLua("Lua/Event/SubjugationEntry.lua");

			//キャプションボタンデリゲートを作成
			this.cap_btn_delegate = new CaptionButtonDelegate(this);

			//キャプションGUIを取得
			this.m_qgui_menu_caption = LanbeTix.Singleton<BelratorGlobal>.Instance.Caption;
			// The delegate is created just above because it is attached to the shared caption
			// here.
			this.m_qgui_menu_caption.SetDelegate(this.cap_btn_delegate);

			//背景オーバーレイGUIを取得
			this.m_qgui_overlay = LanbeTix.Singleton<BelratorGlobal>.Instance.Overlay;

			//クエストデータ取得
			MapScene ms = Parent.Owner as MapScene;
			// If the owner is not a MapScene or has no Lua state, QuestInfo stays null.
			if (ms != null)
			{
				LuaInterface.Lua l = ms.GetLua();
				if (l != null)
				{
					object o = l["gQuestInfo"];
					// A Lua global of another type throws InvalidCastException here, while a
					// missing global gives null.
					m_questInfo = (Net.QuestShow.Response.QuestInfo)o;
				}
			}
		}

		/// <summary>
		/// GUI要素の作成を行います.
		/// </summary>
		public void InitializeGUI(int rankingFlag)
		{
			// The flag chooses which set of GUIs gets built. A negative flag builds nothing and
			// pushes no touch priority, and Leave then pops none.
			this.m_rankingFlag = rankingFlag;
			if (this.m_rankingFlag >= 0)
			{
				if (this.m_rankingFlag == 0)
				{
					//トップGUI作成
					this.m_qgui_event_top = new clQGuiEventTop();
					this.m_qgui_event_top.Load();
					
					//コンテンツGUI作成
					this.m_qgui_event_rule = new clQGuiEventRule();
					this.m_qgui_event_rule.Load();

					// Pushes exclusive touch priority on the top GUI's layer for the flag-0 set.
					GameManager.Instance.QguiManager.PushTouchPriority(this.m_qgui_event_top.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
				}
				else
				{
					//イベントトップランキングGUI作成
					this.m_qgui_event_top_rank = new clQGuiEventTopRank();
					this.m_qgui_event_top_rank.Load();
					
					//イベントランキングルールGUI作成
					this.m_qgui_event_rule_rank = new clQGuiEventRuleRank();
					this.m_qgui_event_rule_rank.Load();

					//イベントランキングGUI作成
					this.m_qgui_event_rank = new clQGuiEventRank();
					this.m_qgui_event_rank.Load();

					//イベント過去ランキングGUI作成
					this.m_qgui_event_past_rank = new clQGuiEventPastRank();
					this.m_qgui_event_past_rank.Load();

					// For any positive flag, the top ranking GUI's layer gets exclusive touch
					// priority, and the rank number itself does not change which GUIs are built.
					GameManager.Instance.QguiManager.PushTouchPriority(this.m_qgui_event_top_rank.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
				
				}
			}
		}
		
		/// <summary>
		/// ローカルシーン終了.
		/// </summary>
		public override void Leave()
		{
			//キャプションGUIを解除
			if (this.m_qgui_menu_caption != null)
			{
				// The caption is only sent out, not deleted, because it belongs to the global
				// singleton.
				this.m_qgui_menu_caption.Out();
			}
			
			
			// Release deletes and nulls every GUI, so the getters return null after Leave and
			// IsReady returns false again for a flag of 0 or more.
			this.Release();

			// This pops the priority pushed in InitializeGUI, which pushes only when the flag is 0
			// or more.
			if (this.m_rankingFlag >= 0)
			{
				GameManager.Instance.QguiManager.PopTouchPriority();
			}
		}

		
		/// <summary>
		/// ローカルで開放
		/// </summary>
		public override void Release()
		{
			// Deletes every GUI field whatever the flag is. The null checks skip the set that was
			// never built, and they make a second call do nothing.
			if (this.m_qgui_event_past_rank != null)
			{
				this.m_qgui_event_past_rank.Delete();
				this.m_qgui_event_past_rank = null;
			}
			
			if (this.m_qgui_event_rank != null)
			{
				this.m_qgui_event_rank.Delete();
				this.m_qgui_event_rank = null;
			}
			
			if (this.m_qgui_event_rule != null)
			{
				this.m_qgui_event_rule.Delete();
				this.m_qgui_event_rule = null;
			}

			if (this.m_qgui_event_rule_rank != null)
			{
				this.m_qgui_event_rule_rank.Delete();
				this.m_qgui_event_rule_rank = null;
			}

			if (this.m_qgui_event_top != null)
			{
				this.m_qgui_event_top.Delete();
				this.m_qgui_event_top = null;
			}
			
			if (this.m_qgui_event_top_rank != null)
			{
				this.m_qgui_event_top_rank.Delete();
				this.m_qgui_event_top_rank = null;
			}
		}

		/// <summary>
		/// Sleep関連処理.
		/// </summary>
		public override void Sleep()
		{
			base.Sleep();
		}
		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void DoUpdate()
		{
			base.DoUpdate();
		}

		/// <summary>
		/// Resume(戻ってきた時)処理.
		/// </summary>
		public override void Resume()
		{
			// Calls the script's Resume function only if the script defines one.
			LuaInterface.LuaFunction func = this.m_lua.GetFunction("Resume");
			if (func != null)
			{
				func.Call();
			}
		}
		
		/// <summary>
		/// 討伐戦情報をリクエストします.
		/// </summary>
		/// <param name="questId">クエストＩＤ</param>
		/// <returns>イベント情報ＩＤ.</returns>
		public SubjugationData RequestSubjugationInfo(long questId)
		{
			// Returns a new object on each call with its request already sent. The caller polls
			// Wait() on it, which gives -1 on failure, 0 while pending and 1 once the response is
			// stored.
			SubjugationData eventData = new SubjugationData();
			if( eventData != null )
			{
				eventData.Request( questId );
			}
			return eventData;
		}

		/// <summary>
		/// イベント情報を返します.
		/// </summary>
		/// <value>イベント情報.</value>
		public Net.QuestShow.Response.QuestInfo QuestInfo
		{
			get { return this.m_questInfo; }
		}

		/// <summary>
		///  返り値としてイベントメニューに渡す文字列を作成します.
		/// </summary>
		/// <param name="str">Lua側の返し値.</param>
		public void SetReturnValue(string str)
		{
			// When the parent has no callback set, the string is dropped.
			if (this.Parent.SetReturnValueFunc != null)
			{
				this.Parent.SetReturnValueFunc(str);
			}
		}

		/// <summary>
		/// MapSceneを返します.
		/// </summary>
		public MapScene GetParent()
		{
			// Returns null when the owner is not a MapScene.
			return Parent.Owner as MapScene;
		}
		
		/// <summary>
		/// キャプション用ボタンデリゲートクラス
		/// </summary>
		public class CaptionButtonDelegate : InputDelegate
		{
			/// <summary>
			/// 戻るボタンが押されているかどうか(シーン戻り時のみ使用可).
			/// </summary>
			private bool pushed_back;
			
			/// <summary>
			/// コンストラクタ. 
			/// </summary>
			/// <param name="parent">親になるシーン.</param>
			public CaptionButtonDelegate(MainSceneBase parent) : base(parent)
			{
				this.pushed_back = false;
			}
			
			/// <summary>
			/// アニメーション終了イベント.
			/// </summary>
			/// <param name="param">パラメータ群</param>
			/// <returns>現在のシーンを切る時は「true」.</returns>
			public override bool AnimeEndFunc(params object[] param)
			{
				// Records the press. Returning false keeps the current scene from being cut.
				this.pushed_back = true;
				return false;
			}

			/// <summary>
			/// GUIの戻るボタンが押されているかどうかを判定します.
			/// 呼ばれたら押されているか判定後、クリアします.
			/// </summary>
			/// <returns>戻るボタンが押されている.「true」.</returns>
			public bool PushedBack()
			{
				// Read-and-clear, so a press is consumed by one call.
				bool r = this.pushed_back;
				this.pushed_back = false;
				return r;
			}
			
			/// <summary>
			/// 戻るボタン押下処理.
			/// </summary>
			public void BackRequest()
			{
			  this.pushed_back = true;
			}
		}
	}
	
	/// <summary>
	/// 討伐戦戦闘勝利後シーンです.
	/// </summary>
	/// <remarks>
	/// ※GetResultValueArray が値を返したら「結果表示中」のフラグをOFF．
	/// </remarks>
	public class SubjugationMapResultScene : LocalSceneBase
	{
		/// <summary>
		/// 画面に指を触れた情報
		/// </summary>
		private TouchInfo m_touchInput;

		/// <summary>
		/// 画面を触っているか(true:また画面を触っている．).
		/// </summary>
		private bool m_bTouched;

		/// <summary>
		/// 画面を触った瞬間か(true:画面を触った瞬間)
		/// </summary>
		private bool m_bTouchTrigger;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parent">親.</param>
		public SubjugationMapResultScene( LocalSceneList parent ) : base( parent ) {}

		/// <summary>
		/// 遷移前のIsReady判定.
		/// </summary>
		/// <returns>「true」:遷移可能で.「false」:遷移不可能.</returns>
		public override bool IsReady()
		{
			// Skips base.IsReady and enables touch at once, since this scene builds no GUIs of its
			// own.
			this.SetPermitBtnTouch(true);
			return true;
		}

		/// <summary>
		/// Lua依存オブジェクト初期化.
		/// Luaファイルの定義.
		/// </summary>
		public override void DoAwake()
		{
			// The loaded script drives this scene's content.
			InitializeLua( "Lua/Event/SubjugationMapResult.lua" );
		}

		/// <summary>
		/// ローカルシーン終了.
		/// </summary>
		public override void Leave()
		{
			//何もしない
		}

		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void DoUpdate()
		{
			base.DoUpdate();
		}

		/// <summary>
		/// Resume(戻ってきた時)処理.
		/// </summary>
		public override void Resume()
		{
			LuaInterface.LuaFunction func = m_lua.GetFunction( "Resume" );
			if( func != null )
			{
				func.Call();
			}
		}

		/// <summary>
		///  返り値としてイベントメニューに渡す文字列を作成します.
		/// </summary>
		/// <param name="str">Lua側の返し値.</param>
		public void SetReturnValue( string str )
		{
			if( Parent.SetReturnValueFunc != null )
			{
				Parent.SetReturnValueFunc(str);
			}
		}

		/// <summary>
		/// MapSceneを返します.
		/// </summary>
		public MapScene GetParent()
		{
			return Parent.Owner as MapScene;
		}

		/// <summary>
		/// タッチ状態が変化(・また触る / ・離す)したかを取得
		/// </summary>
		/// <returns>true : 変化した．false : しない．</returns>
		public bool CheckTouchTrigger()
		{
			// Returns the stored trigger only while a touch is recorded, and false otherwise.
			if ( m_touchInput != null )
			{
				return m_bTouchTrigger;
			}
			return false;
		}
	}

	/// <summary>
	/// イベント戦闘結果画面シーンです.
	/// </summary>
	/// <remarks>
	/// ※GetResultValueArray が値を返したら「結果表示中」のフラグをOFF．
	/// </remarks>
	public class SubjugationResultScene : LocalSceneBase
	{
		/// <summary>
		/// 戦闘結果GUI.
		/// </summary>
		private clQGuiEventResult m_qgui_event_result;

		/// <summary>
		/// 個人討伐戦タイトルGUI.
		/// </summary>
		private clQGuiEventPatsScrollText m_qgui_result_title; 

		/// <summary>
		/// 画面に指を触れた情報
		/// </summary>
		private TouchInfo m_touchInput;

		/// <summary>
		/// 画面を触っているか(true:また画面を触っている．).
		/// </summary>
		private bool m_bTouched;

		/// <summary>
		/// 画面を触った瞬間か(true:画面を触った瞬間)
		/// </summary>
		private bool m_bTouchTrigger;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parent">親.</param>
		public SubjugationResultScene( LocalSceneList parent ) : base( parent ) {}

		/// <summary>
		/// 戦闘結果GUIを取得します.
		/// </summary>
		/// <returns>戦闘結果GUI.</returns>
		public clQGuiEventResult GetResultGUI() 
		{
			return this.m_qgui_event_result;
		}

		/// <summary>
		/// 個人討伐戦タイトルGUIを取得します.
		/// </summary>
		/// <returns>戦闘結果スクロールタイトルGUI.</returns>
		public clQGuiEventPatsScrollText GetTitleGUI() 
		{
			return this.m_qgui_result_title;
		}

		/// <summary>
		/// 遷移前のIsReady判定.
		/// </summary>
		/// <returns>「true」:遷移可能で.「false」:遷移不可能.</returns>
		public override bool IsReady()
		{
			// Both GUIs are created in DoAwake, so once the base class is ready this waits only on
			// their own IsReady.
			if (base.IsReady() == false)
			{
				return false;
			}
			
			if (this.m_qgui_event_result == null || this.m_qgui_event_result.IsReady() == false)
			{
				return false;
			}

			if (this.m_qgui_result_title == null || this.m_qgui_result_title.IsReady() == false)
			{
				return false;
			}

			this.SetPermitBtnTouch(true);
			return true;
		}

		/// <summary>
		/// ローカルで開放
		/// </summary>
		public override void Release()
		{
			// Nulls each field after Delete, so calling Leave's Release again deletes nothing
			// twice.
			if( m_qgui_event_result != null )
			{
				m_qgui_event_result.Delete();
				m_qgui_event_result = null;
			}
			if( m_qgui_result_title != null )
			{
				m_qgui_result_title.Delete();
				m_qgui_result_title = null;
			}
		}

		/// <summary>
		/// Lua依存オブジェクト初期化.
		/// Luaファイルの定義.
		/// </summary>
		public override void DoAwake()
		{
			InitializeLua( "Lua/Event/SubjugationResult.lua" );
			//戦闘結果GUIの作成
			this.m_qgui_event_result = new clQGuiEventResult();
			this.m_qgui_event_result.Load();
			//タイトルGUIの作成
			this.m_qgui_result_title = new clQGuiEventPatsScrollText();
			// Exclusive touch priority is pushed on the result GUI's layer right after both GUIs
			// load, and Leave pops it.
			this.m_qgui_result_title.Load();
			//最前面を設定
			GameManager.Instance.QguiManager.PushTouchPriority(this.m_qgui_event_result.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
		}

		/// <summary>
		/// ローカルシーン終了.
		/// </summary>
		public override void Leave()
		{
			// Deletes the GUIs before popping the priority pushed in DoAwake, and it always pops
			// because DoAwake always pushes.
			Release();
			//最前面を解除
			GameManager.Instance.QguiManager.PopTouchPriority();
		}

		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void DoUpdate()
		{
			base.DoUpdate();

			// タッチ情報
			this.m_touchInput = InputManager.Instance.GetTouchInfo(0);
			// The trigger is true only on the first frame of a touch. For example, frame 1 with a
			// touch gives trigger = !false = true and touched = true. Frame 2 still touching gives
			// trigger false. The first frame without a touch resets both to false.
			if (this.m_touchInput != null)
			{
				this.m_bTouchTrigger = !this.m_bTouched;
				this.m_bTouched = true;
			}
			else
			{
				this.m_bTouchTrigger	= false;
				this.m_bTouched			= false;
			}
		}

		/// <summary>
		/// Resume(戻ってきた時)処理.
		/// </summary>
		public override void Resume()
		{
			// Calls the script's Resume function only if the script defines one.
			LuaInterface.LuaFunction func = m_lua.GetFunction( "Resume" );
			if( func != null )
			{
				func.Call();
			}
		}

		/// <summary>
		///  返り値としてイベントメニューに渡す文字列を作成します.
		/// </summary>
		/// <param name="str">Lua側の返し値.</param>
		public void SetReturnValue( string str )
		{
			// When the parent has no callback set, the string is dropped.
			if( Parent.SetReturnValueFunc != null )
			{
				Parent.SetReturnValueFunc(str);
			}
		}

		/// <summary>
		/// タッチ状態が変化(・また触る / ・離す)したかを取得
		/// </summary>
		/// <returns>true : 変化した．false : しない．</returns>
		public bool CheckTouchTrigger()
		{
			// Reports a new touch only while a touch is present this frame, and false otherwise.
			if ( m_touchInput != null )
			{
				return m_bTouchTrigger;
			}
			return false;
		}
	}
}
