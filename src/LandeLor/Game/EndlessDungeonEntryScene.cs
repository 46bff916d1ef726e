/*
 * Runs the entry screen for the endless dungeon, with the screen flow handed to the Lua script
 * loaded in DoAwake. DoAwake also creates the caption button delegate, attaches it to the caption
 * taken from the global BelratorGlobal singleton, and reads the quest info from the owning
 * MapScene's Lua state. InitializeGUI then builds the four ranking GUIs and gives the top GUI's
 * layer exclusive touch priority. IsReady reports true only once each of those GUIs reports ready.
 * Leave sends them and the caption out and pops that priority. A back press, from the back key or
 * from the caption, sets a flag that IsPushBackButton reads and clears.
 */
using LanbeTix;
using LandeLor.Core;

namespace LandeLor.Game
{
	/// <summary>
	/// エンドレスダンジョン入口シーンです.
	/// </summary>
	public class EndlessDungeonEntryScene : LocalSceneBase
	{	
		/// <summary>
		/// メニューキャプションGUI.
		/// </summary>
		private clQGuiMenuCaption m_qgui_menu_caption;
		
		/// <summary>
		/// エンドレスダンジョントップGUI.
		/// </summary>
		private clQGuiInfiniteTop m_qgui_event_top_rank;

		/// <summary>
		/// エンドレスダンジョンルールGUI.
		/// </summary>
		private clQGuiEventRule m_qgui_event_rule;

		/// <summary>
		/// エンドレスダンジョンランキングルールGUI.
		/// </summary>
		private clQGuiEventRuleRank m_qgui_event_rule_rank;

		/// <summary>
		/// エンドレスダンジョンランキングGUI.
		/// </summary>
		private clQGuiEventRank m_qgui_event_rank;

		/// <summary>
		/// エンドレスダンジョン過去ランキングGUI.
		/// </summary>
		private clQGuiEventPastRank m_qgui_event_past_rank;

		/// <summary>
		/// 背景オーバーレイGUI
		/// </summary>
		private clQGuiBackGroundOverlay m_qgui_overlay;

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
		public EndlessDungeonEntryScene(LocalSceneList parent)
			: base(parent)
		{
		}

		/// <summary>
		/// メニューキャプションGUIを取得します.
		/// </summary>
		/// <returns>メニューキャプションGUI.</returns>
		public clQGuiMenuCaption GetMenuCaptionGUI() 
		{
			return m_qgui_menu_caption;
		}
		
		/// <summary>
		/// エンドレスダンジョントップGUIを取得します.
		/// </summary>
		/// <returns>エンドレスダンジョントップGUI.</returns>
		public clQGuiInfiniteTop GetTopRankGUI() 
		{
			return m_qgui_event_top_rank;
		}

		/// <summary>
		/// エンドレスダンジョンランキングルールGUIを取得します.
		/// </summary>
		/// <returns>エンドレスダンジョンランキングルールGUI.</returns>
		public clQGuiEventRuleRank GetRuleRankGUI() 
		{
			return m_qgui_event_rule_rank;
		}

		/// <summary>
		/// エンドレスダンジョンランキングGUIを取得します.
		/// </summary>
		/// <returns>エンドレスダンジョンランキングGUI.</returns>
		public clQGuiEventRank GetRankingGUI() 
		{
			return m_qgui_event_rank;
		}
		
		/// <summary>
		/// エンドレスダンジョン過去ランキングGUIを取得します.
		/// </summary>
		/// <returns>エンドレスダンジョン過去ランキングGUI.</returns>
		public clQGuiEventPastRank GetPastRankingGUI() 
		{
			return m_qgui_event_past_rank;
		}

		/// <summary>
		/// 背景オーバーレイGUIを取得します.
		/// </summary>
		/// <returns>背景オーバーレイGUI.</returns>
		public clQGuiBackGroundOverlay GetBGGUI() 
		{
			return m_qgui_overlay;
		}

		/// <summary>
		/// Builds num list items but, unlike the rule-part factories below, does not call Load on
		/// them. A num of 0 gives an empty array, and a negative num makes the array allocation
		/// throw an OverflowException.
		/// </summary>
		public clQGuiEventRankListItem[] CreateRankItemGUI(int num)
		{
			clQGuiEventRankListItem[] a = new clQGuiEventRankListItem[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRankListItem();
			}
			return a;
		}

		/// <summary>
		/// Each title is loaded right after it is constructed, so num = 3 returns three loaded
		/// titles.
		/// </summary>
		public clQGuiEventRulePartsTitle[] CreateRuleTitleGUI(int num)
		{
			clQGuiEventRulePartsTitle[] a = new clQGuiEventRulePartsTitle[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsTitle();
				a[i].Load();
			}
			return a;
		}

		public clQGuiEventRulePartsBorder[] CreateRuleBorderGUI(int num)
		{
			clQGuiEventRulePartsBorder[] a = new clQGuiEventRulePartsBorder[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsBorder();
				a[i].Load();
			}
			return a;
		}

		public clQGuiEventRulePartsNarrowText[] CreateRuleNarrowTextGUI(int num)
		{
			clQGuiEventRulePartsNarrowText[] a = new clQGuiEventRulePartsNarrowText[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsNarrowText();
				a[i].Load();
			}
			return a;
		}

		public clQGuiEventRulePartsWideText[] CreateRuleWideTextGUI(int num)
		{
			clQGuiEventRulePartsWideText[] a = new clQGuiEventRulePartsWideText[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsWideText();
				a[i].Load();
			}
			return a;
		}

		public clQGuiEventRulePartsLongText[] CreateRuleLongTextGUI(int num)
		{
			clQGuiEventRulePartsLongText[] a = new clQGuiEventRulePartsLongText[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsLongText();
				a[i].Load();
			}
			return a;
		}

		/// <summary>
		/// Reward icons are only constructed here, never loaded.
		/// </summary>
		public clQGuiEventRulePartsRewardIcon[] CreateRuleRewardIconGUI(int num)
		{
			clQGuiEventRulePartsRewardIcon[] a = new clQGuiEventRulePartsRewardIcon[num];
			for (int i = 0; i < num; ++i) {
				a[i] = new clQGuiEventRulePartsRewardIcon();
			}
			return a;
		}

		/// <summary>
		/// GUIの戻るボタンが押されているかどうかを判定します.
		/// </summary>
		/// <returns>戻るボタンが押されている.「true」.</returns>
		public bool IsPushBackButton()
		{
			// Reading also clears the flag, so one press is reported to the first caller only.
			return cap_btn_delegate.PushedBack();
		}

		/// <summary>
		/// Perform process of resuming from local script.
		/// Should edit following the purpose.
		/// </summary>
		public void ResumeFromLocalScene()
		{
			// The caption is a shared global object, so it is pointed back at this scene's
			// delegate when the scene resumes.
			m_qgui_menu_caption.SetDelegate(cap_btn_delegate);
		}

		/// <summary>
		/// バックキー押下処理.
		/// </summary>
		public override void PushBackKey()
		{
			// Sets the same flag that the caption's animation-end callback sets, but only while
			// the base class allows going back.
			if (this.IsAbleBack == true)
			{
				cap_btn_delegate.BackRequest();
			}
		}

		/// <summary>
		/// 遷移前のIsReady判定.
		/// </summary>
		/// <returns>「true」:遷移可能で.「false」:遷移不可能.</returns>
		public override bool IsReady()
		{
			// The GUI fields stay null until InitializeGUI runs, so this returns false until then
			// and until every one of the four GUIs reports ready.
			if (base.IsReady() == false)
			{
				return false;
			}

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
			// Button touch is enabled as a side effect on each call that returns true.
			SetPermitBtnTouch(true);
			return true;
		}

		/// <summary>
		/// Lua依存オブジェクト初期化.
		/// </summary>
		public override void DoAwake()
		{
			//Lua初期化
			InitializeLua("Lua/Event/EndlessDungeonEntry.lua");
			//キャプションボタンデリゲートを作成
			cap_btn_delegate = new CaptionButtonDelegate(this);
			//キャプションGUIを取得
			m_qgui_menu_caption = LanbeTix.Singleton<BelratorGlobal>.Instance.Caption;
			// The delegate must exist before this point, because it is attached to the shared
			// caption here.
			m_qgui_menu_caption.SetDelegate(cap_btn_delegate);
			//背景オーバーレイGUIを取得
			m_qgui_overlay = LanbeTix.Singleton<BelratorGlobal>.Instance.Overlay;
			//クエストデータ取得
			MapScene ms = Parent.Owner as MapScene;
			// If the owner is not a MapScene or has no Lua state, m_questInfo stays null and
			// QuestInfo returns null.
			if (ms != null)
			{
				LuaInterface.Lua lua = ms.GetLua();
				if (lua != null)
				{
					object o = lua["gQuestInfo"];
					// A direct cast, so a Lua global of another type throws InvalidCastException,
					// while a missing global stays null.
					m_questInfo = (Net.QuestShow.Response.QuestInfo)o;
				}
			}
		}

		/// <summary>
		/// GUI要素の作成を行います.
		/// </summary>
		public void InitializeGUI()
		{
			//イベントランキングGUI作成
			this.m_qgui_event_top_rank = new clQGuiInfiniteTop();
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

			// Leave pops this entry once, so InitializeGUI must run exactly once per visit to keep
			// pushes and pops paired.
			GameManager.Instance.QguiManager.PushTouchPriority(this.m_qgui_event_top_rank.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);

		}
		
		/// <summary>
		/// ローカルシーン終了.
		/// </summary>
		public override void Leave()
		{
			// The GUIs are sent out in reverse order of creation, then the caption, and last the
			// touch priority is popped.
			if (this.m_qgui_event_past_rank != null)
			{
				this.m_qgui_event_past_rank.Out();
			}
			
			
			//イベントランキングGUIを解除
			if (this.m_qgui_event_rank != null)
			{
				this.m_qgui_event_rank.Out();
			}


			if (this.m_qgui_event_rule_rank != null)
			{
				this.m_qgui_event_rule_rank.Out();
			}
			
			if (this.m_qgui_event_top_rank != null)
			{
				this.m_qgui_event_top_rank.Out();
			}

			if (this.m_qgui_menu_caption != null)
			{
				this.m_qgui_menu_caption.Out();
			}

			GameManager.Instance.QguiManager.PopTouchPriority();
		}

		
		/// <summary>
		/// ローカルで開放
		/// </summary>
		public override void Release()
		{
			// Sends out the same GUIs as Leave but does not pop touch priority, and it keeps the
			// fields set.
			if (this.m_qgui_event_past_rank != null)
			{
				this.m_qgui_event_past_rank.Out();
			}
			
			if (this.m_qgui_event_rank != null)
			{
				this.m_qgui_event_rank.Out();
			}
			
			if (this.m_qgui_event_rule_rank != null)
			{
				this.m_qgui_event_rule_rank.Out();
			}
			
			if (this.m_qgui_event_top_rank != null)
			{
				this.m_qgui_event_top_rank.Out();
			}

			if (this.m_qgui_menu_caption != null)
			{
				this.m_qgui_menu_caption.Out();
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
			LuaInterface.LuaFunction func = m_lua.GetFunction("Resume");
			if (func != null)
			{
				func.Call();
			}
		}
		
		/// <summary>
		/// エンドレスダンジョン情報をリクエストします.
		/// </summary>
        /// <param name="questId">クエストＩＤ</param>
		/// <returns>イベント情報ＩＤ.</returns>
		public EndlessDungeonData RequestEndlessDungeonInfo(long questId)
		{
			// Creates a fresh data object on each call and starts its request with the given quest
			// id before returning it.
			EndlessDungeonData eventData = new EndlessDungeonData();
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
				// Read-and-clear, so a press set by BackRequest or AnimeEndFunc is consumed by one
				// call.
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
}
