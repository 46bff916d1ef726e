/*
 * Shows the player's characters in a scrolling list so that one can be picked for a deck slot or,
 * in ability mode, for a support slot of a deck card, and writes the pick into the edited deck
 * before leaving. DoAwake builds the GUI and queues AsyncDataLoad, and DoUpdate advances that
 * coroutine one step per frame. Once loaded, DoUpdate also runs popup and tutorial coroutines and
 * queues AsyncDataLoad_More when the list reaches its scroll limit and the server total is larger
 * than the count consumed so far. Sorting either re-sorts the cached list locally or refetches
 * from the server. Panel i always displays ViewChara[i]. An optional remove entry with ID -1 sits
 * at index 0. On non-cheap devices, list entries and icons are reused from global pools indexed by
 * panel position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;

namespace LandeLor.Game
{
	/// <summary>
	/// A scene pushed onto a LocalSceneList. Leave closes the popups, hides the GUI and pops this
	/// scene from its parent. Before DoAwake runs, callers set EditDeck, CardIndex and the cost
	/// properties, and also EditCard when Type is eAbility.
	/// </summary>
	public class PartyEditCharaSelectScene : LocalSceneBase
	{
		/* UI objects */
		private clQGuiMenuCaption			m_caption;				// Over Layer
		/// <summary>
		/// The character list view. Its IsScrollLimit check in DoUpdate triggers paging.
		/// </summary>
		private clQGuiCharaList				m_gui;					// Top Layer
		/// <summary>
		/// The dim background behind the sort popup. It is always shown and hidden together with
		/// m_sort.
		/// </summary>
		private clQGuiBackGroundOverlay		m_qgui_overlay_sort;	// Top Layer
		private clQGuiSortPopWin			m_sort;					// Over Layer

		/* View params */
		private Deck						m_deck;
		private Card						m_SetCard;
		/// <summary>
		/// Every entry fetched from the server in received order, including the remove entry.
		/// AsyncSortData refines and sorts from this list.
		/// </summary>
		private List<PossessionData>		m_charas;
		/// <summary>
		/// Entries in display order. Its indices match m_panels and each panel's PanelID, which
		/// delegates receive as param[0].
		/// </summary>
		private List<PossessionData>		m_view_charas;

		private List<clQGuiCharaListPanel>	m_panels;
		private List<clQGuiCharaIconButton>	m_buttons;

		/// <summary>
		/// Server MonsterSum for the current filter. DoUpdate pages only while this exceeds
		/// m_monster_count.
		/// </summary>
		private int							m_monster_max;
		/// <summary>
		/// Counts every server record consumed, including ones skipped as excluded, so it stays
		/// equal to the server position used as BasePos for the next page. Example: 30 records
		/// arrive and 2 are skipped, so the count becomes 30 while 28 character panels are built.
		/// </summary>
		private int							m_monster_count;
		/// <summary>
		/// Total from the first load only; it is not updated when AsyncSortData_Net refetches.
		/// </summary>
		private int							m_all_monsters;
		/// <summary>
		/// Recomputed in every idle update as m_all_monsters == m_monster_count. DoSort reads it to
		/// choose between a local sort and a server sort.
		/// </summary>
		private bool						m_is_all_get;
		private bool						m_is_except;
		/* Sort Param */
		private List<long>					m_select_type;
		/// <summary>
		/// Saved to and restored from save data, so the chosen order persists between visits.
		/// </summary>
		private long						m_sort_type;

		/* Enumurator */
		private IEnumerator			m_async_func;
		/// <summary>
		/// The dialog coroutine. While it is non-null, new dialog requests are ignored.
		/// </summary>
		private IEnumerator			m_popup_func;

		/// <summary>
		/// Shared global list of reusable entries. On non-cheap devices, pool index equals panel
		/// index, and entries are overwritten in place rather than allocated.
		/// </summary>
		private List<PossessionData>		DataPool;

		/// <summary>
		/// Each value's position must match the message at the same position in PopupErrorDialog's
		/// array, because that array is indexed by (int)type.
		/// </summary>
		public enum eErrorType
		{
			eType_Lack_Level,
			eType_Deffierence_Attr,
			eType_CostOver_Ability,
			eType_CostOver_Party,
			eType_NotOpen,
			eType_DefaultAbility,
			eType_UseParty,
		}

		/// <summary>
		/// Type defaults to deck mode. Type must be set here because DoAwake reads it to build the
		/// list GUI.
		/// </summary>
		public PartyEditCharaSelectScene(LocalSceneList parent, clQGuiCharaList.ListType type = clQGuiCharaList.ListType.eDeck) :base(parent)
		{
			Type = type;
			DataPool = BelratorGlobal.Instance.PossessionList;
		}

		/* Param */
		public List<PossessionData> Charas
		{
			get { return m_charas; }
		}
		public List<PossessionData> ViewChara
		{
			get { return m_view_charas; }
		}
		public clQGuiCharaList.ListType Type
		{
			get;
			set;
		} 
		public IEnumerator AsyncFunc
		{
			get { return m_async_func; }
			set { m_async_func = value; }
		}
		public float Hold_Erapsed
		{
			get;
			set;
		}
		public int DeckIndex
		{
			get;
			set;
		}
		public int CardIndex
		{
			get;
			set;
		}
		public Deck EditDeck 
		{
			get { return m_deck; }
			set { m_deck = value; }
		}
		public Card EditCard 
		{
			get { return m_SetCard; }
			set { m_SetCard = value; }
		}
		/// <summary>
		/// Cost of the card being replaced in deck mode. It is subtracted in cost checks. Example:
		/// NowSetCost 40, candidate cost 12, EditCost 8 and MaxCost 45 give 40+12-8=44, which is
		/// allowed.
		/// </summary>
		public int EditCost
		{
			get;
			set;
		}
		public int AbilityIndex
		{
			get;
			set;
		}
		/// <summary>
		/// Cost of the support being replaced in ability mode, used like EditCost but compared
		/// against a candidate's AbilityCost.
		/// </summary>
		public int AbilityCost
		{
			get;
			set;
		}
		/// <summary>
		/// When true, a remove entry with ID -1 is placed first in every rebuilt list.
		/// </summary>
		public bool IsRemove
		{
			get;
			set;
		}
		public int NowSetCost
		{
			get;
			set;
		}
		public int MaxCost
		{
			get;
			set;
		}
		public clQGuiSortPopWin SortPopup { get { return m_sort; } }

		/// <summary>
		/// Creates and loads the GUI, sets the filter and sort, and queues the first load. DoUpdate
		/// calls it again while in the awake state whenever m_async_func is null.
		/// </summary>
		public override void DoAwake()
		{
			/* UI Objects */
			m_caption = new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
			m_gui = new clQGuiCharaList(Type, PostRenderManager.emGuiLayer.DEFAULT);
			m_sort = new clQGuiSortPopWin(PostRenderManager.emGuiLayer.POPUP5);
			m_qgui_overlay_sort = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP3);

			/* Delegates */
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			m_gui.SetDelegate(new ListButtonDelegate(this));
			m_sort.SetDelegate(new SortButtonDelegate(this));

			InitializeCommonGui();

			/* Variables */
			m_charas = new List<PossessionData>();
			m_view_charas = new List<PossessionData>();
			m_panels = new List<clQGuiCharaListPanel>();

			/* Load */
			m_caption.Load();
			m_gui.Load();
			m_sort.Load();
			m_qgui_overlay_sort.Load();

			/* Delegate setup */
			m_gui.SetDelegate(new ListButtonDelegate(this));

			m_select_type = new List<long>();
			// Ability mode limits the filter to the attribute of EditCard, so EditCard must
			// already be set here. Other modes use the same four values that DoSort uses for
			// eRefine_All.
			if(Type == clQGuiCharaList.ListType.eAbility)
			{
				m_select_type.Add((byte)EditCard.Data.Attribute);
			}
			else
			{
				m_select_type.Add(1L);
				m_select_type.Add(2L);
				m_select_type.Add(3L);
				m_select_type.Add(8L);
			}
			m_sort_type = LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.EditSortType;

			m_async_func = AsyncDataLoad();
			BelratorGlobal.Instance.BeginCharaIconData();
			// The tutorial is only set up for deck mode.
			if(Type == clQGuiCharaList.ListType.eDeck)
			{
				CreateTutorialParam();
			}
		}
		/// <summary>
		/// In the awake state, the first load is stepped until it finishes, then touch is enabled
		/// and the scene moves to the update state.
		/// </summary>
		public override void DoUpdate()
		{
			switch(SceneState)
			{
				case LocalSceneBase.STATE.eState_Awake:													// Wake中
					if(m_async_func != null)
					{
						if(!m_async_func.MoveNext())
						{
							SetPermitBtnTouch(true);
							SceneState = LocalSceneBase.STATE.eState_Update;
						}
					}
					else
						DoAwake();
					break;
				case LocalSceneBase.STATE.eState_Update:												// Update中
					// The popup coroutine advances every frame, alongside whichever of the other
					// two is active.
					if(m_popup_func != null)
					{
						if(!m_popup_func.MoveNext())
						{
							m_popup_func = null;
						}
					}

					// Loading takes priority. The tutorial advances only when no load is running,
					// and the paging check runs only when both are idle.
					if(m_async_func != null)
					{
						if(!m_async_func.MoveNext())
						{
							m_async_func = null;
						}
					}
					else if(m_tuto_func != null)
					{
						if(!m_tuto_func.MoveNext())
						{
							m_tuto_func = null;
						}
					}
					else
					{
						m_is_all_get = (m_all_monsters == m_monster_count);
						// Example: MonsterSum 100 with 50 records consumed and the list scrolled
						// to its end queues a fetch with base position 50.
						if(m_gui.IsScrollLimit() && (m_monster_max > m_monster_count))
						{
							m_async_func = AsyncDataLoad_More(m_monster_count);
						}
					}
					break;
			}
		}
		/// <summary>
		/// Called when another scene, such as the detail view, is pushed on top; only the caption
		/// and list are hidden.
		/// </summary>
		public override void Sleep()
		{
			m_caption.Off();
			m_gui.Off();
		}
		/// <summary>
		/// Refreshes favorite, check box, texture and selectability from current data, since a
		/// pushed scene may have changed them.
		/// </summary>
		public override void Resume()
		{
			m_caption.In();
			m_gui.In();

			UpdatePanelParam();
		}
		public override void Leave()
		{
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
			Release();
			Parent.PopScene();
		}
		/// <summary>
		/// Only hides the GUI. DoFinalize deletes the objects.
		/// </summary>
		public override void Release()
		{
			if(m_caption != null) { m_caption.Off(); }
			if(m_gui != null) { m_gui.Off(); }
			BelratorGlobal.Instance.SetCharaIconDataPoolWait(true);
		}
		public override void DoFinalize()
		{
			if(m_gui != null) { m_gui.Delete(); }
			if(m_caption != null) { m_caption.Delete(); }
			if(m_sort != null) { m_sort.Delete(); }
			if(m_qgui_overlay_sort != null) { m_qgui_overlay_sort.Delete(); }
		}
		/// <summary>
		/// The sort type is written to save data and exported immediately, before any data is
		/// reloaded.
		/// </summary>
		public void DoSort(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
		{
			m_select_type.Clear();
			m_sort_type = (int)sort;
			LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.EditSortType = (byte)m_sort_type;
			LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.Export();

			if(refine == clRefineMonster.RefineType.eRefine_All)
			{
				m_select_type.Add(1L);
				m_select_type.Add(2L);
				m_select_type.Add(3L);
				m_select_type.Add(8L);
			}
			else
			{
				m_select_type.Add((long)refine);
			}

			// 追加データ未取得
			// サーバから取得しなおす
			if(!m_is_all_get)
			{
				m_async_func = AsyncSortData_Net(sort, refine);
			}
			else
			{
				m_async_func = AsyncSortData(sort, refine);
			}
		}
		public void SortPopupOpen()
		{
			m_sort.In();
			m_qgui_overlay_sort.In();
		}
		public void SortPopupClose()
		{
			m_sort.Off();
			m_qgui_overlay_sort.Off();
		}
		/// <summary>
		/// Sends the first list request, waits for the response and for every GUI part to be ready,
		/// then builds one panel per entry and shows the list. Fps is raised while loading and
		/// restored at the end.
		/// </summary>
		private IEnumerator AsyncDataLoad()
		{
			/* 初期シーンLoading */
			GameManager.Instance.LoadingInfo = true;
			this.Fps = 300;

			/* メモデータの取得 */
			Net.PartyMonsterList protocol = new LandeLor.Net.PartyMonsterList();
			protocol.request_.Select = m_select_type;
			protocol.request_.Sort = m_sort_type;
			m_monster_count = 0;
			protocol.Send();

			// On non-cheap devices, pool entries are reset before reuse so IDs and flags from
			// earlier lists do not show through. Cheap devices allocate fresh entries instead.
			if(!GameManager.Instance.IsCheapDevice())
			{
				foreach (PossessionData data in DataPool)
				{
					data._info.ID = 0;
					data._inParty = false;
					data._use = false;
				}
			}

			while(protocol.IsRun()) { yield return null; }

			/* Gui Ready */
			while(!m_gui.IsReady() || !m_caption.IsReady() || !this.IsReady() || !m_sort.IsReady())
			{
				yield return null;
			}
			while(!m_sort.IsLoadEnd())
			{
				yield return null;
			}

			/* Caption */
			m_caption.ChangeText(LanbeTix.Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_menu_edit"));

			/* Sort Default */
			if(m_select_type.Count == 1)
			{
				m_sort.Initialize((int)m_sort_type, (int)m_select_type[0]);
			}
			else
			{
				m_sort.Initialize((int)m_sort_type, 0);
			}

			/* パネル作成1パネル目は”解除”ボタン*/
			int panel_index = 0;
			// The remove entry takes pool slot 0 and icon 0. ID -1 is how later code recognises
			// it.
			if(IsRemove == true)
			{
				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					pos = DataPool[panel_index];
				}
				pos._info.ID = (-1);
				Charas.Add(pos);
				ViewChara.Add(pos);

				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel.Icon.ClearDispStyle();
				panel_index++;
				m_panels.Add(panel);
			}

			/* デッキ中以外のマイモンスターリスト */
			m_all_monsters = m_monster_max = (int)protocol.response_.MonsterSum;
			m_gui.SetListNum(GetMessage("T_Party", "party_org_chara_num", new int[]{m_monster_max, GetGlobal().PlayerInfo.HolderMax}));
			List<Net.PartyMonsterList.Response.MonsterData> list = protocol.response_.MonsterDataList;
			foreach(Net.PartyMonsterList.Response.MonsterData data in list)
			{
				/* 能力時編集時は素材は除外 */
				if(EditCard != null)
				{
					if(data.UniqueId == EditCard.Data.UniqueID)
					{
						m_monster_count++;
						continue;
					}
					// チーム編集中のデッキ＋サポートは除外
					if((EditDeck.IsInParty(data.UniqueId)) || (EditDeck.IsInSupport(data.UniqueId)))
					{
						m_monster_count++;
						continue;
					}
				}

				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					// Pool and icon index follow panel_index, so with a remove entry the
					// characters start at slot 1.
					pos = DataPool[panel_index];
				}
				CardData info = pos._info;
				// SetDefaultData is called first with the monster id; the per-instance values from
				// the server are then written over it.
				info.SetDefaultData((int)data.MonsterId, 1);
				info.ID = (int)data.MonsterId;
				info.UniqueID = (int)data.UniqueId;
				info.Lv = (int)data.Level;
				info.HP = (int)data.Hp;
				info.STR = (int)data.Atk;
				info.Favorite = (int)data.Favorite;
				Charas.Add(pos);
				ViewChara.Add(pos);
				
				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
										 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel_index++;
				panel.Icon.ClearDispStyle();
				m_panels.Add(panel);
				m_monster_count++;
			}

			/* カードデータセット タスクで生成しているので、ここで入れないと表示はしないよ*/
			if(m_panels.Count > 0)
			{
				while(!m_panels[m_panels.Count - 1].IsReady())
				{
					yield return null;
				}
				for(int index = 0 ; index < m_panels.Count ; ++index)
				{
					CardData info = ViewChara[index]._info;
					clQGuiCharaListPanel panel = m_panels[index];
					// The remove entry gets the drop-button styling with no icon data, parameters
					// or ability text.
					if(info.ID == -1)
					{
						panel.HideIconData();
						panel.SetDropButton();
						panel.HideParamIcon();
						panel.Icon.UnuseLock();
						panel.SetEnableAbilityText(false);
					}
					else
					{
						string msg = (info.AbilityID > 0) ? GetMessage("Ab_name", "ab_id_" + info.AbilityID.ToString()) : (string.Empty);
						panel.SetAbilityText(msg);
						panel.SetRarity(info.Rarity);
						panel.SetFavorite(info.Favorite == 1);
						panel.SetCheckBox(ViewChara[index]._use);
						panel.SetTexture(info.ID);
						panel.Icon.UnuseLock();
						SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
						// Deck mode checks in order: party member is marked in-party, support
						// member is marked ability-use, otherwise the cost check runs. Only the
						// first matching mark is applied.
						if(Type == clQGuiCharaList.ListType.eDeck)
						{
							//サポーターに含まれる
							if((EditDeck.IsInParty(info.UniqueID)))
							{
								panel.SetInParty(true);
							}
							else if(EditDeck.IsInSupport(info.UniqueID))
							{
								panel.SetAbilityUse(true);
							}
							//コストオーバー
							else if(NowSetCost + info.Cost - EditCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
						else
						{
							//サポーターに含まれる
							if(EditDeck.IsInParty(info.UniqueID))
							{
								panel.SetInParty(false);
							}
							//レべル不足
							else if(info.Lv < info.MaxLv)
							{
								panel.SetSelectable(false);
							}
							//コストオーバー
							else if(NowSetCost + info.AbilityCost - AbilityCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
					}
					m_gui.AddPanel(panel);
					panel.In();
				}
			}

			// コスト表示
			m_gui.SetCostNum(GetMessage("T_Party", "party_org_partycost", new int[]{NowSetCost, MaxCost}));
			
			/* 表示開始 */
			m_gui.In();
			m_caption.In();

			// Restores the normal frame rate and clears the loading indicator once the list is
			// shown.
			this.Fps = this.DefaultFps;
			GameManager.Instance.LoadingInfo = false;
		}
		/// <summary>
		/// Fetches the page after base position id, which is m_monster_count at the time it is
		/// queued, and appends it. Exclusion rules match AsyncDataLoad.
		/// </summary>
		private IEnumerator AsyncDataLoad_More(long id)
		{
			Net.PartyMonsterMore protocol = new LandeLor.Net.PartyMonsterMore();
			protocol.request_.GetDir = 0; // ベース順序以下を取得
			protocol.request_.BasePos = id;
			protocol.request_.Select = m_select_type;
			protocol.request_.Sort = m_sort_type;
			protocol.Send();
			while(protocol.IsRun()) { yield return null; }

			/* パネル作成 */
			int panel_index = ViewChara.Count;
			List<Net.PartyMonsterMore.Response.MonsterData> list = protocol.response_.MonsterDataList;
			int begin_index = panel_index;
			foreach(Net.PartyMonsterMore.Response.MonsterData data in list)
			{
				/* 能力時編集時は素材は除外 */
				if(EditCard != null)
				{
					if(data.UniqueId == EditCard.Data.UniqueID)
					{
						m_monster_count++;
						continue;
					}
					// チーム編集中のデッキ＋サポートは除外
					if((EditDeck.IsInParty(data.UniqueId)) || (EditDeck.IsInSupport(data.UniqueId)))
					{
						m_monster_count++;
						continue;
					}
				}

				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					pos = DataPool[panel_index];
				}
				CardData info = pos._info;
				info.SetDefaultData((int)data.MonsterId, 1);
				info.ID = (int)data.MonsterId;
				info.UniqueID = (int)data.UniqueId;
				info.Lv = (int)data.Level;
				info.HP = (int)data.Hp;
				info.STR = (int)data.Atk;
				info.Favorite = (int)data.Favorite;
				Charas.Add(pos);
				ViewChara.Add(pos);

				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel_index++;
				panel.Icon.ClearDispStyle();
				m_panels.Add(panel);
				m_monster_count++;
			}

			/* カードデータセット タスクで生成しているので、ここで入れないと表示はしないよ */
			if(m_panels.Count > 0)
			{
				while(!m_panels[m_panels.Count - 1].IsReady())
				{
					yield return null;
				}
				// Only the newly appended panels, from begin_index on, are filled and added to the
				// list view.
				for(int index = begin_index ; index < m_panels.Count ; ++index)
				{
					CardData info = ViewChara[index]._info;
					clQGuiCharaListPanel panel = m_panels[index];
					if(info.ID == -1)
					{
						panel.HideIconData();
						panel.SetDropButton();
						panel.HideParamIcon();
						panel.Icon.UnuseLock();
						panel.SetEnableAbilityText(false);
					}
					else
					{
						string msg = (info.AbilityID > 0) ? GetMessage("Ab_name", "ab_id_" + info.AbilityID.ToString()) : (string.Empty);
						panel.SetAbilityText(msg);
						panel.SetRarity(info.Rarity);
						panel.SetFavorite(info.Favorite == 1);
						panel.SetCheckBox(ViewChara[index]._use);
						panel.SetTexture(info.ID);
						panel.Icon.UnuseLock();
						SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
						if(Type == clQGuiCharaList.ListType.eDeck)
						{
							//サポーターに含まれる
							if((EditDeck.IsInParty(info.UniqueID)))
							{
								panel.SetInParty(true);
							}
							else if(EditDeck.IsInSupport(info.UniqueID))
							{
								panel.SetAbilityUse(true);
							}
							//コストオーバー
							else if(NowSetCost + info.Cost - EditCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
						else
						{
							//サポーターに含まれる
							if(EditDeck.IsInParty(info.UniqueID))
							{
								panel.SetInParty(false);
							}
							//レべル不足
							else if(info.Lv < info.MaxLv)
							{
								panel.SetSelectable(false);
							}
							//コストオーバー
							else if(NowSetCost + info.AbilityCost - AbilityCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
					}
					m_gui.AddPanel(panel);
					panel.In();
				}
			}
		}
		/// <summary>
		/// Rebuilds the view from the cached Charas without a server call. The refine runs first
		/// and then the sort. Charas itself is kept.
		/// </summary>
		private IEnumerator AsyncSortData(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
		{
			/* 古いデータ削除 */
			m_panels.Clear();
			m_gui.ClearPanel();
			ViewChara.Clear();

			/* 絞り込み */
			List<PossessionData> sort_data = clRefineMonster.Refine(Charas, refine);

			/* パネル作成1パネル目は解除ボタン*/
			int panel_index = 0;
			/* ソート */
			clSortMonster.Sort(sort_data, sort);
			 
			/* パネル作成1パネル目は”解除”ボタン*/
			if(IsRemove == true)
			{
				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					pos = DataPool[panel_index];
				}
				pos._info.ID = -1;
				ViewChara.Add(pos);

				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel.Icon.ClearDispStyle();
				panel_index++;
				m_panels.Add(panel);
			}

			/* パネル作成 */
			foreach(PossessionData data in sort_data)
			{
				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}				panel.Load();
				ViewChara.Add(data);
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel.Icon.ClearDispStyle();
				panel_index++;
				m_panels.Add(panel);
			}

			/* カードデータセット タスクで生成しているので、ここで入れないと表示はしないよ*/
			if(m_panels.Count > 0)
			{
				while(!m_panels[m_panels.Count - 1].IsReady())
				{
					yield return null;
				}
				for(int index = 0 ; index < m_panels.Count ; ++index)
				{
					CardData info = ViewChara[index]._info;
					clQGuiCharaListPanel panel = m_panels[index];
					if(info.ID == -1)
					{
						panel.HideIconData();
						panel.SetDropButton();
						panel.HideParamIcon();
						panel.Icon.UnuseLock();
						panel.SetEnableAbilityText(false);
					}
					else
					{
						string msg = (info.AbilityID > 0) ? GetMessage("Ab_name", "ab_id_" + info.AbilityID.ToString()) : (string.Empty);
						panel.SetAbilityText(msg);
						panel.SetRarity(info.Rarity);
						panel.SetFavorite(info.Favorite == 1);
						panel.SetCheckBox(ViewChara[index]._use);
						panel.SetTexture(info.ID);
						panel.Icon.UnuseLock();
						SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
						if(Type == clQGuiCharaList.ListType.eDeck)
						{
							//サポーターに含まれる
							if((EditDeck.IsInParty(info.UniqueID)))
							{
								panel.SetInParty(true);
							}
							else if(EditDeck.IsInSupport(info.UniqueID))
							{
								panel.SetAbilityUse(true);
							}
							//コストオーバー
							else if(NowSetCost + info.Cost - EditCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
						else
						{
							//サポーターに含まれる
							if(EditDeck.IsInParty(info.UniqueID))
							{
								panel.SetInParty(false);
							}
							//レべル不足
							else if(info.Lv < info.MaxLv)
							{
								panel.SetSelectable(false);
							}
							//コストオーバー
							else if(NowSetCost + info.AbilityCost - AbilityCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
					}
					m_gui.AddPanel(panel);
					panel.In();
				}
			}
		}
		/// <summary>
		/// Full refetch with the current filter and sort. Charas, view, panels and the consumed
		/// count are all reset first.
		/// </summary>
		private IEnumerator AsyncSortData_Net(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
		{
			/* 古いデータ削除 */
			Charas.Clear();
			ViewChara.Clear();
			m_panels.Clear();
			m_gui.ClearPanel();
			m_monster_count = 0;

			/* メモデータの取得 */
			Net.PartyMonsterList protocol = new LandeLor.Net.PartyMonsterList();
			protocol.request_.Select = m_select_type;
			
			protocol.request_.Sort = m_sort_type;
			GameManager.Instance.LoadingInfo = true;

			protocol.Send();
			while(protocol.IsRun()) { yield return null; }
			GameManager.Instance.LoadingInfo = false;

			/* パネル作成1パネル目は”解除”ボタン*/
			int panel_index = 0;
			// Only m_monster_max takes the new sum, so m_is_all_get keeps comparing against the
			// total from the first load.
			m_monster_max = (int)protocol.response_.MonsterSum;
			if(IsRemove == true)
			{
				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					pos = DataPool[panel_index];
				}
				pos._info.ID = (-1);
				Charas.Add(pos);
				ViewChara.Add(pos);

				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel.Icon.ClearDispStyle();
				panel_index++;
				m_panels.Add(panel);
			}

			/* パネル作成 */
			List<Net.PartyMonsterList.Response.MonsterData> list = protocol.response_.MonsterDataList;
			// Unlike the first load and paging, every record here becomes a panel; none are
			// skipped for EditCard or deck membership.
			foreach(Net.PartyMonsterList.Response.MonsterData data in list)
			{
				PossessionData pos;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					pos = new PossessionData();
					pos._info = new CardData();
				}
				else
				{
					pos = DataPool[panel_index];
				}
				CardData info = pos._info;
				info.SetDefaultData((int)data.MonsterId, 1);
				info.ID = (int)data.MonsterId;
				info.UniqueID = (int)data.UniqueId;
				info.Lv = (int)data.Level;
				info.HP = (int)data.Hp;
				info.STR = (int)data.Atk;
				info.Favorite = (int)data.Favorite;
				Charas.Add(pos);
				ViewChara.Add(pos);

				clQGuiCharaListPanel panel;
				if(GameManager.Instance.IsCheapDevice()) // 低スペック端末
				{
					panel = new clQGuiCharaListPanel(null, Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaListPanel(BelratorGlobal.Instance.CharaIconList[panel_index],
											 Type, PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				panel.SetDelegate(new PanelButtonDelegate(this));
				panel.PanelID = panel_index;
				panel_index++;
				panel.Icon.ClearDispStyle();
				m_panels.Add(panel);
				m_monster_count++;
			}

			/* カードデータセット タスクで生成しているので、ここで入れないと表示はしないよ*/
			if(m_panels.Count > 0)
			{
				while(!m_panels[m_panels.Count - 1].IsReady())
				{
					yield return null;
				}
				for(int index = 0 ; index < m_panels.Count ; ++index)
				{
					CardData info = ViewChara[index]._info;
					clQGuiCharaListPanel panel = m_panels[index];
					if(info.ID == -1)
					{
						panel.HideIconData();
						panel.SetDropButton();
						panel.HideParamIcon();
						panel.Icon.UnuseLock();
						panel.SetEnableAbilityText(false);
					}
					else
					{
						string msg = (info.AbilityID > 0) ? GetMessage("Ab_name", "ab_id_" + info.AbilityID.ToString()) : (string.Empty);
						panel.SetAbilityText(msg);
						panel.SetRarity(info.Rarity);
						panel.SetFavorite(info.Favorite == 1);
						panel.SetCheckBox(ViewChara[index]._use);
						panel.SetTexture(info.ID);
						panel.Icon.UnuseLock();
						SetViewParamType(panel.Icon, (clSortMonster.SortType)m_sort_type, info);
						if(Type == clQGuiCharaList.ListType.eDeck)
						{
							//サポーターに含まれる
							if((EditDeck.IsInParty(info.UniqueID)))
							{
								panel.SetInParty(true);
							}
							else if(EditDeck.IsInSupport(info.UniqueID))
							{
								panel.SetAbilityUse(true);
							}
							//コストオーバー
							else if(NowSetCost + info.Cost - EditCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
						else
						{
							//サポーターに含まれる
							if(EditDeck.IsInParty(info.UniqueID))
							{
								panel.SetInParty(false);
							}
							//レべル不足
							else if(info.Lv < info.MaxLv)
							{
								panel.SetSelectable(false);
							}
							//コストオーバー
							else if(NowSetCost + info.AbilityCost - AbilityCost > MaxCost)
							{
								panel.SetCostOver(true);
							}
						}
					}
					m_gui.AddPanel(panel);
					panel.In();
				}
			}
		}
		/// <summary>
		/// A request is dropped if a dialog is already running.
		/// </summary>
		public void AwakeErrorDialog(eErrorType type)
		{
			// 他の処理を行っていない時限定
			if(m_popup_func == null)
			{
				m_popup_func = PopupErrorDialog(type);
			}
		}


		/* チュートリアル */
		protected override void CreateTutorialParam()
		{
			int num = m_tutorial_step;
			switch(num)
			{
				case 0: m_tuto_func = AsyncTutorial(26, 0, true); break;				// 26 チーム編成_キャラ選択画面
			}
		}
		/// <summary>
		/// If the tutorial id is unfinished, runs the talk subscene and waits for it. When last is
		/// true, it then marks the id finished and waits for the save request. An already-finished
		/// tutorial yields once and ends.
		/// </summary>
		private IEnumerator AsyncTutorial(int id, int sub, bool last)
		{
			if(!GetSaveDataInstance().IsEndTutorial(id))
			{
				CreateTalkSubScene(id, sub, Parent);
				while(IsRunLocalScene(Parent))
				{
					yield return null;
				}
				
				if(last)
				{
					TutorialFnish(id);
					while(IsRunTutorialSaveProto())
					{
						yield return null;
					}
				}
			}
			else
			{
				yield return true;
			}
		}


		private IEnumerator PopupErrorDialog(eErrorType type)
		{
			string[] Message = new string[] {
				GetMessage("T_Party", "party_org_cmn_lv"), 
				GetMessage("T_Party", "party_org_cmn_att"), 
				GetMessage("T_Party", "party_org_cmn_cost"), 
				GetMessage("T_Party", "party_org_btn_ctn1"), 
				GetMessage("T_Party", "party_org_cmn_slot"), 
				GetMessage("T_Party", "party_org_cmn_ability"),
				GetMessage("T_Party", "chrpow_cmn_powjudg8_msg"),
			};
			int touch_button = -1;
			GetPopupWindow1().SetText(Message[(int)type]);
			GetPopupWindow1().In();
			// Polls the touched button every frame. Any non-negative index closes the dialog.
			while(touch_button < 0)
			{
				touch_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}
		/// <summary>
		/// Queues the confirmation for moving a support that is already used in another slot. It is
		/// ignored while another dialog runs.
		/// </summary>
		public void AwakeConfirmDialog(int touch, int same, int slot)
		{
			// 他の処理を行っていない時限定
			if(m_popup_func == null && m_popup_func == null)
			{
				m_popup_func = PopupConfirmDialog(touch, same, slot);
			}
		}
		private IEnumerator PopupConfirmDialog(int touch_idx, int same_idx, int slot)
		{
			string Message = GetMessage("T_Party", "party_org_cmn_set");
			int touch_button = -1;
			GetPopupWindow2().SetText(Message);
			GetPopupWindow2().In();
			while(touch_button < 0)
			{
				touch_button = GetPopupWindow2().GetTouchButton();
				yield return null;
			}
			GetPopupWindow2().Out();

			// Button 0 confirms: the touched card is copied, cleared from its other slot, placed
			// into this slot, and the scene leaves. Any other button only closes the dialog.
			if(touch_button == 0)
			{
				CardData touch_data = ViewChara[touch_idx]._info;
				Card card = new Card();
				card.Data = new CardData();
				card.Data.Copy(touch_data);

				EditDeck.Cards[same_idx].SupportCard[slot] = null;
				EditDeck.Cards[CardIndex].SupportCard[AbilityIndex] = card;
				Leave();
			}
		}

		/// <summary>
		/// Shows the one stat matching the sort key on the icon. Sort types not listed add nothing.
		/// </summary>
		private void SetViewParamType(clQGuiCharacter button, clSortMonster.SortType sort, CardData info)
		{
			switch(sort)
			{
				case clSortMonster.SortType.eSort_New:
				case clSortMonster.SortType.eSort_Rarity_H:
				case clSortMonster.SortType.eSort_Rarity_L:
					button.SetRarity(info.Rarity);
					break;
				case clSortMonster.SortType.eSort_Lv_H:
				case clSortMonster.SortType.eSort_Lv_L:
					button.SetLv(info.Lv);
					break;
				case clSortMonster.SortType.eSort_Cost_H:
				case clSortMonster.SortType.eSort_Cost_L:
					button.SetCost(info.Cost);
					break;
				case clSortMonster.SortType.eSort_Hp:
					button.SetHp(info.HP);
					break;
				case clSortMonster.SortType.eSort_Atk:
					button.SetAtk(info.STR);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Stops at the shorter of the panel and view lists and skips the remove entry.
		/// </summary>
		private void UpdatePanelParam()
		{
			for(int i = 0 ; i < m_panels.Count ; i++)
			{
				if(i >= ViewChara.Count)
				{
					break;
				}
				CardData info = ViewChara[i]._info;
				clQGuiCharaListPanel panel = m_panels[i];
				if(info.ID == -1)
				{
					continue;
				}
				panel.SetFavorite(info.Favorite == 1);
				panel.SetCheckBox(ViewChara[i]._use);
				panel.SetTexture(info.ID);
				if(Type == clQGuiCharaList.ListType.eDeck)
				{
					//サポーターに含まれる
					if((EditDeck.IsInParty(info.UniqueID)) || (EditDeck.IsInSupport(info.UniqueID)))
					{
						panel.SetSelectable(false);
					}
					//コストオーバー
					else if(NowSetCost + info.Cost - EditCost > MaxCost)
					{
						panel.SetCostOver(true);
					}
				}
				else
				{
					//サポーターに含まれる
					if((EditDeck.IsInParty(info.UniqueID)) || (info.Lv < info.MaxLv))
					{
						panel.SetSelectable(false);
					}
					//コストオーバー
					else if(NowSetCost + info.AbilityCost - AbilityCost > MaxCost)
					{
						panel.SetCostOver(true);
					}
				}
			}
		}


		/* 入力 */
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(MainSceneBase parent):base(parent){}
			public override bool AnimeEndFunc (params object[] param)
			{
				LocalSceneBase parent = (LocalSceneBase)ParentScene;
				parent.Leave();
				return false;
			}
		}

		/// <summary>
		/// OffEdge disables the main menu's touch check and AnimeEnd re-enables it. Button index 0
		/// opens the sort popup; index 1 does nothing.
		/// </summary>
		private class ListButtonDelegate : InputDelegate
		{
			public ListButtonDelegate(MainSceneBase parent):base(parent){}
			public override bool OffEdgeFunc (params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
				return false;
			}
			public override bool AnimeEndFunc(params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				if(param.Length >= 1)
				{
					PartyEditCharaSelectScene scene = (PartyEditCharaSelectScene)ParentScene;
					int index = int.Parse(param[0].ToString());
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
					switch(index)
					{
						case 0:
							scene.SortPopupOpen();
							break;
						case 1:
							break;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// A hold lasting at least HOLD_TIME seconds opens the detail scene. It then sets is_ending
		/// to false so the tap action that follows the release is skipped once.
		/// </summary>
		private class PanelButtonDelegate : InputDelegate
		{
			private const int HOLD_TIME = 1;
			private float hold_elapsed;
			private bool is_ending = true;
			public PanelButtonDelegate(MainSceneBase parent):base(parent){}
			public override bool HoldFunc(params object[] param)
			{
				// The timer accumulates across HoldFunc calls and is reset only after the detail
				// scene opens.
				hold_elapsed += Time.deltaTime;
				if(hold_elapsed >= HOLD_TIME)
				{
					int index = int.Parse(param[0].ToString());
					PartyEditCharaSelectScene scene = (PartyEditCharaSelectScene)ParentScene;
					CardData info = scene.ViewChara[index]._info;
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
					// If the held entry is the main card of the slot being edited, its AddAbility
					// entries are filled from that slot's two supports so the detail view shows
					// them.
					if(scene.EditDeck.Cards[scene.CardIndex].MainCard != null &&
						info.UniqueID == scene.EditDeck.Cards[scene.CardIndex].MainCard.Data.UniqueID)
					{
						if(scene.EditDeck.Cards[scene.CardIndex].SupportCard[0] != null)
						{
							int chara_id = scene.EditDeck.Cards[scene.CardIndex].SupportCard[0].Data.ID;
							info.AddAbility[0].AbilityID = (int)BelratorGlobal.Instance.GetExcelMonsterData(chara_id).m_slot2_ability_id;
							info.AddAbility[0].MonsterID = chara_id;
						}
						if(scene.EditDeck.Cards[scene.CardIndex].SupportCard[1] != null)
						{
							int chara_id = scene.EditDeck.Cards[scene.CardIndex].SupportCard[1].Data.ID;
							info.AddAbility[1].AbilityID = (int)BelratorGlobal.Instance.GetExcelMonsterData(chara_id).m_slot3_ability_id;
							info.AddAbility[1].MonsterID = chara_id;
						}
					}
					BelratorGlobal.Instance.InfomationCard = info;
					CharaDetailScene child = new CharaDetailScene(scene.Parent, true, true);
					child.SetShowAbilityPanel(true,(scene.DeckIndex + 1));
					scene.Parent.PushScene(child);
					hold_elapsed = 0;
					is_ending = false;
				}
				return false;
			}
			public override bool AnimeEndFunc(params object[] param)
			{
				if(is_ending)
				{
					int index = int.Parse(param[0].ToString());

					PartyEditCharaSelectScene scene = (PartyEditCharaSelectScene)ParentScene;
					CardData info = scene.ViewChara[index]._info;
					//解除
					if(info.ID == -1)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
						if(scene.Type == clQGuiCharaList.ListType.eDeck)
						{
							BelratorGlobal.Instance.InfomationCard = null;
							for(int arrangeIndex = scene.CardIndex ; arrangeIndex < (scene.EditDeck.Cards.Length-1) ; ++arrangeIndex)
							{
								scene.EditDeck.Cards[arrangeIndex].MainCard = scene.EditDeck.Cards[arrangeIndex+1].MainCard;
								scene.EditDeck.Cards[arrangeIndex].SupportCard[0] = scene.EditDeck.Cards[arrangeIndex+1].SupportCard[0];
								scene.EditDeck.Cards[arrangeIndex].SupportCard[1] = scene.EditDeck.Cards[arrangeIndex+1].SupportCard[1];
							}
							scene.EditDeck.Cards[(scene.EditDeck.Cards.Length-1)].MainCard = null;
							scene.EditDeck.Cards[(scene.EditDeck.Cards.Length-1)].SupportCard[0] = null;
							scene.EditDeck.Cards[(scene.EditDeck.Cards.Length-1)].SupportCard[1] = null;
						}
						else
						{
							//サポーター解除
							scene.EditDeck.Cards[scene.CardIndex].SupportCard[scene.AbilityIndex] = null;
						}
						scene.Leave();
					}
					else
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
						// The deck receives its own CardData copy, not the list entry itself.
						Card card = new Card();
						card.Data = new CardData();
						card.Data.Copy(info);
						if(scene.Type == clQGuiCharaList.ListType.eDeck)
						{
							// Deck-mode checks in order: already in party or support, then cost.
							// Only a pass writes to the deck.
							if((scene.EditDeck.IsInParty(info.UniqueID)) || scene.EditDeck.IsInSupport(info.UniqueID))
							{
								scene.AwakeErrorDialog(eErrorType.eType_UseParty);
							}
							else if(scene.NowSetCost + card.Data.Cost - scene.EditCost > scene.MaxCost)
							{
								scene.AwakeErrorDialog(eErrorType.eType_CostOver_Party);
							}
							else
							{
								BelratorGlobal.Instance.InfomationCard = info;
								// A new main card starts with both support slots empty.
								scene.EditDeck.Cards[scene.CardIndex].MainCard = card;
								scene.EditDeck.Cards[scene.CardIndex].SupportCard[0] = null;
								scene.EditDeck.Cards[scene.CardIndex].SupportCard[1] = null;
								scene.Leave();
							}
						}
						else
						{
							// Ability-mode checks in order: in party, attribute different from the
							// slot's main card, level below max, then ability cost. The attribute
							// check reads MainCard, so it must be set.
							if(scene.EditDeck.IsInParty(card.Data.UniqueID))
							{
								scene.AwakeErrorDialog(eErrorType.eType_UseParty);
							}
							else if(scene.EditDeck.Cards[scene.CardIndex].MainCard.Data.Attribute != card.Data.Attribute)
							{
								scene.AwakeErrorDialog(eErrorType.eType_Deffierence_Attr);
							}
							else if(card.Data.Lv < card.Data.MaxLv)
							{
								scene.AwakeErrorDialog(eErrorType.eType_Lack_Level);
							}
							else
							{
								int tmpCost = card.Data.AbilityCost;
								/* コスト制限オーバー */
								if(scene.NowSetCost + tmpCost - scene.AbilityCost > scene.MaxCost)
								{
									scene.AwakeErrorDialog(eErrorType.eType_CostOver_Ability);
								}
								else
								{
									bool isSame = false;
									int deckIndex = -1;
									
									int slot = -1;
									// Looks in every other slot for the same unique id as a
									// support and stops at the first match. A match leads to a
									// confirmation to move it rather than a direct write.
									for(int deckIdx = 0 ; deckIdx < scene.EditDeck.Cards.Length ; deckIdx++)
									{
										if(deckIdx == scene.CardIndex)
										{
											continue;
										}
										if(scene.EditDeck.Cards[deckIdx].SupportCard[0] != null &&
											scene.EditDeck.Cards[deckIdx].SupportCard[0].Data.UniqueID == card.Data.UniqueID)
										{
											isSame = true;
											deckIndex = deckIdx;
											slot = 0;
											break;
										}
										if(scene.EditDeck.Cards[deckIdx].SupportCard[1] != null &&
											scene.EditDeck.Cards[deckIdx].SupportCard[1].Data.UniqueID == card.Data.UniqueID)
										{
											isSame = true;
											deckIndex = deckIdx;
											slot = 1;
											break;
										}
									}
									if(isSame)
									{
										scene.AwakeConfirmDialog(index, deckIndex, slot);
									}
									else
									{
										GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
										scene.EditDeck.Cards[scene.CardIndex].SupportCard[scene.AbilityIndex] = card;
										scene.Leave();
									}
								}
							}
						}
					}
				}
				// Reset after every release so the next tap works normally after a hold.
				is_ending = true;
				return false;
			}
		}
		private class SortButtonDelegate : InputDelegate
		{
			public SortButtonDelegate(MainSceneBase parent):base(parent){}
			/// <summary>
			/// param[0] is the sort type and param[1] the refine type. The sort is started before
			/// the popup closes.
			/// </summary>
			public override bool AnimeEndFunc (params object[] param)
			{
				PartyEditCharaSelectScene scene = (PartyEditCharaSelectScene)ParentScene;
				int sort = int.Parse(param[0].ToString());
				int refine = int.Parse(param[1].ToString());
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
				scene.DoSort((clSortMonster.SortType)sort, (clRefineMonster.RefineType)refine);
				scene.SortPopupClose();
				return false;
			}
		}
	}
}
