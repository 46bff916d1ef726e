/*
 * Shows the achievement list. DoAwake builds the caption, the main GUI and a preload panel and
 * sends the AchievementTop request. DoUpdate steps AsyncLoadData while the scene is awake, then
 * enables touch and enters the update state. From then on it steps two coroutine slots each frame:
 * m_async_func for popups and m_async_load_panel for rebuilding the list. Button delegates start a
 * coroutine in one of these slots and switch the GUI's touch check off, and the coroutine switches
 * it back on when it ends. Panels are created once from the response; after that they are only
 * detached and re-added, either all of them or only the unachieved ones.
 */
using System.Collections;
using System.Collections.Generic;
using LandeLor.Core;

namespace LandeLor.Game
{
	/// <summary>
	/// 実績シーン
	/// </summary>
	public class TorophySceneEx : LocalSceneBase
	{
		private clQGuiMenuCaption m_caption;
		private clQGuiTorophyEx m_gui;
		private clQGuiTorophyListEx m_preload;
		/// <summary>
		/// Panels are kept in response order, so an index given to the popup coroutines selects one
		/// achievement entry.
		/// </summary>
		private List<clQGuiTorophyListEx> m_panel;
		private LandeLor.Net.AchievementTop m_proto;
		private IEnumerator m_async_func;
		private IEnumerator m_async_load_panel;

		public TorophySceneEx(LocalSceneList parent) : base(parent)
		{
			// Buttons stay untouchable until DoUpdate sees the loading coroutine finish.
			SetPermitBtnTouch(false);
		}
		
		public override void DoAwake()
		{
			m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			m_caption.Load();
			m_caption.SetDelegate(new CaptionButtonDelegate(this));

			m_gui = new clQGuiTorophyEx();
			m_gui.Load();
			// The caption delegate also fills the main GUI's first delegate slot, so that input
			// leaves the scene as well.
			m_gui.SetDelegate(new CaptionButtonDelegate(this), new UnAchieveButtonDelegate(this), new AllButtonDelegate(this));

			m_preload = new clQGuiTorophyListEx(0, 0, 0, 0, 0, 0, string.Empty);
			m_preload.Load();

			m_panel = new List<clQGuiTorophyListEx>();
			m_proto = new LandeLor.Net.AchievementTop();
			m_proto.Send();
			m_async_func = AsyncLoadData();
		}

		public override void DoUpdate()
		{
			switch (SceneState)
			{
				case STATE.eState_Awake:
					if (m_async_func == null)
					{
						DoAwake();
					}
					else if (!m_async_func.MoveNext())
					{
						SetPermitBtnTouch(true);
						SceneState = STATE.eState_Update;
					}
					break;
				case STATE.eState_Update:
					// 呼ばれ続けたくないので、終了した時にnullをセット
					if (m_async_func != null && !m_async_func.MoveNext())
					{
						m_async_func = null;
					}
					// The list slot is cleared the same way. A delegate can replace either slot
					// while its coroutine is still running, and the old iterator is then no longer
					// stepped.
					if (m_async_load_panel != null && !m_async_load_panel.MoveNext())
					{
						m_async_load_panel = null;
					}
					break;
			}
		}

		public override void Sleep()
		{
			m_caption.Off();
			m_gui.Off();
		}

		public override void Resume()
		{
			m_caption.In();
			m_gui.In();
		}

		public override void Release()
		{
			if(m_caption != null) {
				m_caption.Off();
			}
			if(m_gui != null) {
				m_gui.Off();
			}
		}

		public override void Leave()
		{
			Release();
			Parent.PopScene();
		}

		public override void DoFinalize()
		{
			if(m_caption != null) {
				m_caption.Delete();
			}
			// Each panel is detached from the GUI before it is deleted, and the GUI itself is
			// deleted only after that.
			if(m_panel != null) {
				foreach(clQGuiTorophyListEx panel in m_panel)
				{
					m_gui.RemovePanel(panel);
					panel.Delete();
				}
			}
			if(m_gui != null) {
				m_gui.Delete();
			}
			if(m_preload != null) {
				m_preload.Delete();
			}
		}

		#region Async
		//--------------------------------– 
		// 
		// @brief 非同期データロード
		// 
		//---------------------------------
		public IEnumerator AsyncLoadData()
		{
			Fps = 300;
			GameManager.Instance.LoadingInfo = true;

			// Waits in turn for the server response, the preload panel and both GUIs before it
			// sets the caption text and shows the GUIs.
			while(m_proto.IsRun())
			{
				yield return null;
			}

			while(m_preload.IsReady() == false)
			{
				yield return null;
			}

			while(m_caption.IsReady() == false || m_gui.IsReady() == false)
			{
				yield return null;
			}
			
			m_caption.ChangeText("T_my_menu", "main_midasi2_24");
			m_caption.In();
			m_gui.In();

			// A separate coroutine builds the list. DoUpdate steps it only in the update state, so
			// it starts after this coroutine has finished, and it raises the loading flag again.
			m_async_load_panel = AsyncLoadAllPanel();
			
			GameManager.Instance.LoadingInfo = false;
			Fps = DefaultFps;
		}

		//--------------------------------– 
		// 
		// @brief 実績報告一覧パネル非同期ロード
		// 
		//---------------------------------
		private IEnumerator AsyncLoadAllPanel()
		{
			GameManager.Instance.LoadingInfo = true;
			
			// The first run creates the panels, which then start loading; later runs only detach
			// the existing panels so they can be re-added.
			if(m_panel.Count == 0) {
				CreateAchievePanel();
			}
			else {
				foreach(clQGuiTorophyListEx panel in m_panel)
				{
					m_gui.RemovePanel(panel);
				}
			}

			// 読み込み待ち
			while(IsPanelReady() == false)
			{
				yield return null;
			}

			foreach(clQGuiTorophyListEx panel in m_panel)
			{
				panel.In();
				m_gui.AddPanel(panel);
			}

			m_gui.EnableTouchCheck(true, true);

			GameManager.Instance.LoadingInfo = false;
		}

		//--------------------------------– 
		// 
		// @brief 実績未報告一覧パネル非同期ロード
		// 
		//---------------------------------
		private IEnumerator AsyncLoadUnachievePanel()
		{
			GameManager.Instance.LoadingInfo = true;
			
			if(m_panel.Count == 0) {
				CreateAchievePanel();
			}
			else {
				foreach(clQGuiTorophyListEx panel in m_panel)
				{
					m_gui.RemovePanel(panel);
				}
			}

			// 読み込み待ち
			while(IsPanelReady() == false)
			{
				yield return null;
			}
			
			foreach(clQGuiTorophyListEx panel in m_panel)
			{
				// Only panels whose Achieve value is 0 are re-added in this view.
				if(panel.Achieve == 0) {
					panel.In();
					m_gui.AddPanel(panel);
				}
			}

			m_gui.EnableTouchCheck(true, true);

			GameManager.Instance.LoadingInfo = false;
		}

		//--------------------------------– 
		// 
		// @brief パネル詳細ポップアップ
		// 
		//---------------------------------
		private IEnumerator AsyncDetailPopDelegate(int index)
		{
			string infoStr = string.Empty;
			// The panel label is matched in both Japanese and English to choose which count from
			// the response to show, and any other label leaves the count empty. With label
			// "Followers", FollowerNum 12 and Proviso 50, the text is "Followers\n12/50".
			if(m_panel[index].Name == "キャラクター数" || m_panel[index].Name == "Allies Obtained") {
				infoStr = m_proto.response_.HaveMonstNum.ToString();
			}
			else if(m_panel[index].Name == "フォロー数" || m_panel[index].Name == "Sages Followed") {
				infoStr = m_proto.response_.FollowNum.ToString();
			}
			else if(m_panel[index].Name == "フォロワー数" || m_panel[index].Name == "Followers") {
				infoStr = m_proto.response_.FollowerNum.ToString();
			}
			string str = m_panel[index].Name +"\n"+ infoStr +"/"+ m_panel[index].Proviso.ToString();
			
			int input_button = -1;
			GetPopupWindow1().SetText(str);
			GetPopupWindow1().In();
			// A negative result from GetTouchButton counts as no choice yet; any index of zero or
			// more closes the popup and turns touch checking back on.
			while(input_button < 0) {
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();

			m_gui.EnableTouchCheck(true, true);
		}

		//--------------------------------– 
		// 
		// @brief 詳細ポップアップ
		// 
		//---------------------------------
		private IEnumerator AsyncIconPopDelegate(int index)
		{
			string infoStr = string.Empty;
			// Item type 1 is treated as a monster and named through its master data message ID.
			// Any other type uses the Item_name key "item_<type>_<id>"; for example, type 3 and id
			// 7 give "item_3_7".
			if(m_panel[index].ItemType == 1) {
				ExcelDataStructure.stMonsterList monstData;
				monstData = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData((int)m_panel[index].ItemId);
				string name_id = GetStringFromBytes(monstData.m_name_msg_id);
				infoStr = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Monster_name", name_id);					
			}
			else {
				infoStr = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_" + m_panel[index].ItemType.ToString() +"_"+ m_panel[index].ItemId.ToString());
			}
			// The count is padded to two digits, so 5 shows as "×05".
			string str = infoStr +"\n×"+ m_panel[index].ItemNum.ToString("D02");

			int input_button = -1;
			GetPopupWindow1().SetText(str);
			GetPopupWindow1().In();
			while(input_button < 0) {
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();

			m_gui.EnableTouchCheck(true, true);
		}
		#endregion

		#region CreateFunc
		//--------------------------------– 
		// 
		// @brief 実績報告パネル作成
		// 
		//---------------------------------
		private void CreateAchievePanel()
		{
			List<LandeLor.Net.AchievementTop.Response.AchievementInfo> info = m_proto.response_.AchievementInfoList;
			int info_num = m_proto.response_.AchievementInfoList.Count;
			for(int ii = 0; ii < info_num; ii++) {
				// The loop index is the panel's first constructor argument, and the detail and
				// icon delegates treat param[0] as a position in m_panel.
				clQGuiTorophyListEx item = new clQGuiTorophyListEx(ii, info[ii].Achieve, info[ii].ItemType, info[ii].ItemId, info[ii].ItemNum, info[ii].Proviso_1, info[ii].Name);
				item.Load();
				item.SetDelegate(new DetailDelegate(this), new IconDelegate(this));
				m_panel.Add(item);
			}
		}
		#endregion

		#region CheckFunc
		private bool IsPanelReady()
		{
			// Returns false as soon as one panel is not ready, and true for an empty list.
			foreach(clQGuiTorophyListEx item in m_panel) {
				if(item.IsReady() == false) return false;
			}
			return true;
		}
		#endregion

		#region Delegate
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				LocalSceneBase self = (LocalSceneBase)ParentScene;
				self.Leave();
				return false;
			}
		}

		private class TorophyButtonDelegate : InputDelegate
		{
			public TorophyButtonDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				LocalSceneBase self = (LocalSceneBase)ParentScene;
				return false;
			}
		}

		private class AllButtonDelegate : InputDelegate
		{
			public AllButtonDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				TorophySceneEx self = (TorophySceneEx)ParentScene;
				// Replaces the list coroutine with a full rebuild and switches touch checking off;
				// AsyncLoadAllPanel switches it back on once the panels are re-added.
				self.m_async_load_panel = self.AsyncLoadAllPanel();
				self.m_gui.ForceUnachieveBtn();
				self.m_gui.EnableTouchCheck(false, true);
				return false;
			}
		}

		private class UnAchieveButtonDelegate : InputDelegate
		{
			public UnAchieveButtonDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				TorophySceneEx self = (TorophySceneEx)ParentScene;
				// Follows the same pattern as the all button, but its rebuild re-adds only the
				// unachieved panels.
				self.m_async_load_panel = self.AsyncLoadUnachievePanel();
				self.m_gui.ForceAllBtn();
				self.m_gui.EnableTouchCheck(false, true);
				return false;
			}
		}

		private class DetailDelegate : InputDelegate
		{
			public DetailDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				TorophySceneEx self = (TorophySceneEx)ParentScene;
				// A popup takes over m_async_func, which DoUpdate steps every frame in the update
				// state, and touch checking stays off until the popup closes.
				self.m_async_func = self.AsyncDetailPopDelegate((int)param[0]);
				self.m_gui.EnableTouchCheck(false, true);
				return false;
			}
		}

		private class IconDelegate : InputDelegate
		{
			public IconDelegate(MainSceneBase parent) : base(parent){ }
			
			public override bool AnimeEndFunc(params object[] param)
			{
				TorophySceneEx self = (TorophySceneEx)ParentScene;
				self.m_async_func = self.AsyncIconPopDelegate((int)param[0]);
				self.m_gui.EnableTouchCheck(false, true);
				return false;
			}
		}
		#endregion
	}
}
