/*
 * Shows the character book: it fetches the player's ownership bit list from the server, builds one
 * list panel per shown monster in book-number order, and greys out the monsters the player does
 * not own. DoAwake creates the GUIs and the AsyncInitFunc coroutine. DoUpdate steps that coroutine
 * once per frame while the scene is awake, then enables touch and moves to the update state. Owned
 * entries open a detail scene through the InfomationCard global, and the caption button leaves the
 * scene and returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using LandeLor.Game.Menu.Quest;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	/// <summary>
	/// キャラブック
	/// </summary>
	public class CharaBookScene	: LocalSceneBase
	{
		private clQGuiCharaBook m_gui; // メインメニューGUI
		private clQGuiMenuCaption m_caption; // 共通キャプションGUI
		private CardData m_info;
		private IEnumerator m_async_func;

		/// <summary>
		/// m_panels and m_bookDatas are filled in step, so the same index refers to one monster's
		/// panel and to its card and ownership data.
		/// </summary>
		private List<clQGuiCharaListPanel> m_panels;
		private List<BookData> m_bookDatas;
		public List<BookData> BookDatas {get{return m_bookDatas;}}

		public CharaBookScene(LocalSceneList parent) : base(parent)
		{
			
		}

		public override void DoAwake()
		{
			m_gui = new clQGuiCharaBook();
			m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			m_panels = new List<clQGuiCharaListPanel>();
			m_bookDatas = new List<BookData>();
			
			m_caption.Load();
			m_gui.Load();

			Singleton<BelratorGlobal>.Instance.BeginCharaIconData();
			m_async_func = AsyncInitFunc();
		}

		public override void DoUpdate()
		{
			switch(SceneState)
			{
				case STATE.eState_Awake:
					// A null coroutine means DoAwake has not run yet, so it runs once here and the
					// following frames step the coroutine it creates.
					if(m_async_func == null) {
						DoAwake();
					}
					else if(!m_async_func.MoveNext()){
						SetPermitBtnTouch(true);
						SceneState = STATE.eState_Update;
					}
					break;
				case STATE.eState_Update:
					if(m_async_func != null && !m_async_func.MoveNext()) {
						m_async_func = null;
					}
					break;
			}
		}

		public override void Sleep()
		{
			m_gui.Off();
			m_caption.Off();

			Singleton<BelratorGlobal>.Instance.MainMenu.In();
		}

		public override void Resume()
		{
			m_gui.In();
			m_caption.In();
		}

		public override void Leave()
		{
			// Both popup windows are closed before the scene hides its GUIs, pops itself off the
			// parent scene list and brings the main menu back in.
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
			
			Release();
			Parent.PopScene();
			
			Singleton<BelratorGlobal>.Instance.MainMenu.In();
		}
		
		public override void Release()
		{
			// Release only hides the GUIs and DoFinalize deletes them; both check for null so they
			// still work when DoAwake never ran.
			if(m_gui != null) {
				m_gui.Off();
			}
			if(m_caption != null) {
				m_caption.Off();
			}
			Singleton<BelratorGlobal>.Instance.SetCharaIconDataPoolWait(true);
		}

		public override void DoFinalize()
		{
			if(m_gui != null) {
				m_gui.Delete();
			}
			if(m_caption != null) {
				m_caption.Delete();
			}
		}

		#region Async
		private IEnumerator AsyncInitFunc()
		{
			int panel_index = 0;
			// The frame rate is raised to 300 for the whole load and set back to DefaultFps at the
			// end of the coroutine.
			Fps = 300;
			LandeLor.Net.MonsterBook protocol = new LandeLor.Net.MonsterBook();
			List<ExcelDataStructure.stMonsterList> DataList = new List<ExcelDataStructure.stMonsterList>();

			GameManager.Instance.LoadingInfo = true;
			protocol.Send();
			// Yields one frame at a time until the MonsterBook request stops running; its response
			// supplies the owned count and the bit list read below.
			while(protocol.IsRun())
			{
				yield return null;
			}

			while(!m_gui.IsReady() || !m_caption.IsReady()) {
				yield return null; // 準備完了までウエイト
			}
			
			m_gui.Initialize();
			m_caption.ChangeText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_menu_book"));

			List<long> Bits = protocol.response_.BitList;
			
			int monsterNum = Singleton<BelratorGlobal>.Instance.GetExcelMonsterDataNum();
			m_gui.SetCharacterNum((int)protocol.response_.GetMonsterNum);
			m_gui.In();
			m_caption.In();
			
			//************************************************
			// ExcelMonsterData取得
			//************************************************
			for(int i = 0; i < monsterNum - 1; i++) {
				// Master data is read from index 1 upward, so with monsterNum 5 the entries at
				// indices 1 to 4 are collected and index 0 is skipped.
				ExcelDataStructure.stMonsterList data = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(i + 1);
				DataList.Add(data);
			}
			
			//************************************************
			// ExcelMonsterData sort by list no
			//************************************************
			DataList.Sort(CompareByBookNo);
			
			// bitCheck and arrayIdx form a cursor into the ownership bit list. Every sorted entry,
			// shown or hidden, moves it on by one bit, and it moves to the next long after 32
			// bits, so the entry at sorted position 32 reads bit 0 of Bits[1].
			int bitCheck = 0;
			int arrayIdx = 0;
			int counter = 0;

			for(int i = 0; i < DataList.Count; i++) {
				ExcelDataStructure.stMonsterList monster = DataList[i];
				// A hidden entry gets no panel but still uses up a bit, which keeps the bits
				// aligned with the sorted master list.
				if (monster.m_is_show_flg == 0) {
					bitCheck++;
					if(bitCheck >= 32) {
						bitCheck = 0;
						arrayIdx++;
					}
					continue; //除外
				}
				
				CardData info = new CardData();
				BookData data = new BookData();
				clQGuiCharaListPanel panel;
				// counter counts only the panels created so far and picks the preloaded icon for
				// each one; on a cheap device the panel gets no icon.
				if (GameManager.Instance.IsCheapDevice()) {
					panel = new clQGuiCharaListPanel(null, clQGuiCharaList.ListType.eParam, PostRenderManager.emGuiLayer.DEFAULT);
				} else {
					panel = new clQGuiCharaListPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], clQGuiCharaList.ListType.eParam, PostRenderManager.emGuiLayer.DEFAULT);
				}

				info.SetDefaultData((int)DataList[i].m_id, 1);
				info.Lv = info.MaxLv;

				data.Data = info;

				panel.Load();
				
				// Tests the cursor's bit in the current long, and a set bit marks the monster as
				// owned; for example, bitCheck 3 gives mask 8.
				long isBit = (Bits[arrayIdx] & (1 << bitCheck));
				if(isBit != 0) {
					data.IsHave = true;
				}
				else {
					data.IsHave = false;
				}
				bitCheck++;
				if(bitCheck >= 32) {
					bitCheck = 0;
					arrayIdx++;
				}
				panel.SetDelegate(new BookButtonDelegate(this));
				panel.PanelID = panel_index;
				panel_index++;
				m_panels.Add(panel);
				m_bookDatas.Add(data);
				++counter;
			}
			
			if(m_panels.Count > 0) {
				while(!m_panels[m_panels.Count - 1].IsReady()) {
					yield return null;
				}
				for(int id = 0; id < m_panels.Count; id++) {
					clQGuiCharaListPanel panel = m_panels[id];
					m_gui.AddPanel(panel);
					panel.SetRarity(m_bookDatas[id].Data.Rarity);
					panel.SetFavorite(false);
					panel.SetCheckBox(false);
					panel.SetTexture(m_bookDatas[id].Data.ID);
					panel.Icon.EnableChild(false);

					if (m_bookDatas[id].IsHave) {
						panel.SetGrayOut(false);
					}
					else {
						panel.SetGrayOut(true);
					}
					panel.Icon.UnuseLock(true);
					panel.In();
				}
			}
			
			GameManager.Instance.LoadingInfo = false;
			Fps = DefaultFps;
		}
		#endregion

		#region Func
		//--------------------------------– 
		// 
		// @brief ブックNo順に並び変える
		// 
		//---------------------------------
		private int CompareByBookNo(ExcelDataStructure.stMonsterList a, ExcelDataStructure.stMonsterList b)
		{
			if(a != null && b != null) {
				// Sorts by ascending m_book_sort_no: sort numbers 5 and 3 give 2, which places a
				// after b. A null on either side counts as equal.
				return a.m_book_sort_no - b.m_book_sort_no;
			}
			return 0;
		}
		#endregion

		#region Delegate
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(MainSceneBase parent) : base(parent){ }

			/// <summary>
			/// When the caption button's animation ends, the scene leaves, which pops it and brings
			/// the main menu back in.
			/// </summary>
			public override bool	AnimeEndFunc(params object[] param)
			{
				LocalSceneBase self = (LocalSceneBase)ParentScene;
				self.Leave();
				return false;
			}
		}

		private class BookButtonDelegate : InputDelegate
		{
			public BookButtonDelegate(MainSceneBase parent) : base(parent){ }

			/// <summary>
			/// Holding a panel and the end of its button animation behave the same way. param[0] is
			/// parsed as an index into BookDatas, and only an owned entry plays the enter sound,
			/// publishes its card through InfomationCard and pushes a detail scene; an unowned
			/// entry does nothing.
			/// </summary>
			public override bool HoldFunc(params object[] param)
			{
				CharaBookScene self = (CharaBookScene)ParentScene;
				int char_id = int.Parse( param[0].ToString() );

				if(self.BookDatas[char_id].IsHave)
				{
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
					Singleton<BelratorGlobal>.Instance.InfomationCard = self.BookDatas[char_id].Data;
					
					CharaDetailScene push_scene = new CharaDetailScene(self.Parent, false, false);
					push_scene.IsSkillPopup = false;
					self.Parent.PushScene(push_scene);
				}
				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				CharaBookScene self = (CharaBookScene)ParentScene;
				int char_id = int.Parse( param[0].ToString() );

				if(self.BookDatas[char_id].IsHave)
				{
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
					Singleton<BelratorGlobal>.Instance.InfomationCard = self.BookDatas[char_id].Data;
					
					CharaDetailScene push_scene = new CharaDetailScene(self.Parent, false, false);
					push_scene.IsSkillPopup = false;
					self.Parent.PushScene(push_scene);
				}
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Pairs a monster's card, raised to its maximum level, with whether the server bit list
		/// marks it as owned.
		/// </summary>
		public class BookData
		{
			public bool IsHave;
			public CardData Data;
		}
	}
}
