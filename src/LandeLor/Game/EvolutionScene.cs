/*
 * Lets the player pick a base character from a server-supplied list and evolve it once its level,
 * sacrifice items and coins all pass. The constructor borrows the shared possession pool, DoAwake
 * builds the GUI and starts the AsyncDataLoad coroutine, and DoUpdate advances that coroutine
 * until it ends, then switches to the update state. From then on, DoUpdate runs one popup
 * coroutine plus either a data coroutine or a tutorial coroutine each frame, and it loads further
 * pages when the list is scrolled to its end. The nested delegates and CustomOperation turn GUI
 * events into calls on the scene, which edit the shared Charas, ViewChara, Buttons and Base state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	public class EvolutionScene : LocalSceneBase
	{
		/// <summary>
		/// Plain int codes passed to BeginErrorPopup, where they index the message table in
		/// AsyncErrorPopup, so their values must stay contiguous from 0.
		/// </summary>
		public class ErrorPopupCode
		{
			public const int NO_BASE_CHARA = 0;
			public const int NOT_ENOUGH_ITEM = 1;
			public const int NOT_ENOUGH_LEVEL = 2;
			public const int NOT_AHEADEVO_LEVEL = 3;
			public const int EVOLUTION_MAX = 4;
		}

		/// <summary>
		/// Handles the caption's back button: when its animation ends, the parent scene's Leave
		/// closes the popups, releases the GUI and pops the scene.
		/// </summary>
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(global::LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				LocalSceneBase localSceneBase = (LocalSceneBase)base.ParentScene;
				localSceneBase.Leave();
				return false;
			}
		}

		private class EvolutionButtonDelegate : InputDelegate
		{
			public EvolutionButtonDelegate(global::LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			/// <summary>
			/// Turns the main menu touch check off here; AnimeEndFunc turns it back on, so the
			/// check stays off between these two callbacks.
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				// param[0] carries the button id. Id 0 is the evolve button and any other id opens
				// the sort popup. The checks run in order and the first one that fails picks the
				// popup. For example, a base at level 30 of 50 whose items are also short gets
				// NOT_ENOUGH_LEVEL, not NOT_ENOUGH_ITEM.
				if (param.Length >= 1)
				{
					EvolutionScene evolutionScene = (EvolutionScene)base.ParentScene;
					int buttonId = int.Parse(param[0].ToString());
					if (buttonId == 0)
					{
						if (evolutionScene.Base == null)
						{
							evolutionScene.BeginErrorPopup(ErrorPopupCode.NO_BASE_CHARA);
						}
						else if (evolutionScene.Base.AheadEvolveID == 0)
						{
							evolutionScene.BeginErrorPopup(ErrorPopupCode.EVOLUTION_MAX);
						}
						else if (evolutionScene.Base.Lv < evolutionScene.Base.MaxLv)
						{
							evolutionScene.BeginErrorPopup(ErrorPopupCode.NOT_ENOUGH_LEVEL);
						}
						else if (!evolutionScene.IsAbleEvolution())
						{
							evolutionScene.BeginErrorPopup(ErrorPopupCode.NOT_ENOUGH_ITEM);
						}
						else if (Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin < evolutionScene.CalcUseCoins())
						{
							evolutionScene.BeginPowerupErrorPopup();
						}
						else
						{
							evolutionScene.BeginPowerupPopup();
						}
					}
					else
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
						evolutionScene.SortPopupOpen();
					}
				}
				return false;
			}
		}

		private class SortButtonDelegate : InputDelegate
		{
			public SortButtonDelegate(global::LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				EvolutionScene evolutionScene = (EvolutionScene)base.ParentScene;
				// Expects param[0] as the sort type and param[1] as the refine type, both as
				// integer text that is cast straight to the enums; fewer than two parameters
				// throws.
				int sort = int.Parse(param[0].ToString());
				int refine = int.Parse(param[1].ToString());
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
				evolutionScene.DoSort((LandeLor.Game.clSortMonster.SortType)sort, (LandeLor.Game.clRefineMonster.RefineType)refine);
				// DoSort only schedules a coroutine, so the popup closes at once while the new
				// list is still being built over the following frames.
				evolutionScene.SortPopupClose();
				return false;
			}
		}

		/// <summary>
		/// Receives the evolution GUI's touch events. param[0] is an area type, param[1] an index
		/// and param[2] the EvolutionOperator. Going by how the cases use them, type 0 is the base
		/// slot, type 1 an item slot read through GetItemInfo(index), and type 2 the list entry
		/// ViewChara[index].
		/// </summary>
		public class CustomOperation : LandeLor.OperationFuncs
		{
			private global::LandeLor.Core.MainSceneBase _parent;

			public CustomOperation(global::LandeLor.Core.MainSceneBase Parent)
			{
				this._parent = Parent;
			}

			public override void TouchFunc(clQGuiButton button, params object[] param)
			{
				int type = int.Parse(param[0].ToString());
				int index = int.Parse(param[1].ToString());
				LandeLor.EvolutionOperator evolutionOperator = (LandeLor.EvolutionOperator)param[2];
				Debug.Log("TouchFunc Type[" + type + "] index[" + index + "]");
				switch (type)
				{
				case 0:
				case 2:
				case 1:
					break;
				default:
					return;
				}
			}

			/// <summary>
			/// A long press opens the character detail scene. The card is published through the
			/// global InfomationCard before the scene is pushed. The enter sound plays for every
			/// type, including 1 and unknown types, which do nothing else.
			/// </summary>
			public override void HoldingFunc(clQGuiButton button, params object[] param)
			{
				int type = int.Parse(param[0].ToString());
				int index = int.Parse(param[1].ToString());
				LandeLor.EvolutionOperator evolutionOperator = (LandeLor.EvolutionOperator)param[2];
				EvolutionScene evolutionScene = (EvolutionScene)this._parent;
				Debug.Log("HoldingFunc Type[" + type + "] index[" + index + "]");
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
				switch (type)
				{
				case 0:
				{
					// With no base chosen, InfomationCard is set to null and the detail scene is
					// still pushed.
					Singleton<BelratorGlobal>.Instance.InfomationCard = evolutionScene.Base;
					CharaDetailScene charaDetailScene = new CharaDetailScene(evolutionScene.Parent, true, true);
					charaDetailScene.SetShowAbilityPanel(false, 0);
					evolutionScene.Parent.PushScene(charaDetailScene);
					break;
				}
				case 2:
				{
					Singleton<BelratorGlobal>.Instance.InfomationCard = evolutionScene.ViewChara[index]._info;
					CharaDetailScene charaDetailScene2 = new CharaDetailScene(evolutionScene.Parent, true, true);
					charaDetailScene2.SetShowAbilityPanel(false, 0);
					evolutionScene.Parent.PushScene(charaDetailScene2);
					break;
				}
				case 1:
					break;
				default:
					return;
				}
			}

			/// <summary>
			/// Ends a drag or tap. The dragged icon is removed first for every type. Type 0 clears
			/// the base. Type 2 toggles the entry in or out of the base slot. Type 1 shows the
			/// item's info popup.
			/// </summary>
			public override void ReleaseFunc(clQGuiButton button, params object[] param)
			{
				int type = int.Parse(param[0].ToString());
				int index = int.Parse(param[1].ToString());
				LandeLor.EvolutionOperator evolutionOperator = (LandeLor.EvolutionOperator)param[2];
				EvolutionScene evolutionScene = (EvolutionScene)this._parent;
				Debug.Log("ReleaseFunc Type[" + type + "] index[" + index + "]");
				evolutionScene.Gui.CharaIconRemove();
				switch (type)
				{
				case 0:
				{
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL);
					evolutionOperator.RemoveBaseChara();
					// The match is by reference, so only the exact CardData object held as Base
					// has its tick cleared, even if another entry carries the same IDs.
					PossessionData possessionData = evolutionScene.Charas.Find((PossessionData obj) => object.ReferenceEquals(obj._info, evolutionScene.Base));
					if (possessionData != null)
					{
						possessionData._use = false;
					}
					evolutionScene.Base = null;
					evolutionScene.UpdateButtonParam();
					return;
				}
				case 2:
				{
					CardData info = evolutionScene.ViewChara[index]._info;
					// _use marks the one entry currently sitting in the base slot; tapping it
					// again empties the slot.
					if (evolutionScene.ViewChara[index]._use)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL);
						evolutionOperator.RemoveBaseChara();
						evolutionScene.ViewChara[index]._use = false;
						evolutionScene.Base = null;
						evolutionScene.UpdateButtonParam();
					}
					else
					{
						// Only AheadEvolveID is checked here, not the level. A below-max character
						// can still become the base, and the evolve button later rejects it with
						// NOT_ENOUGH_LEVEL.
						if (evolutionScene.ViewChara[index]._info.AheadEvolveID == 0)
						{
							evolutionScene.BeginErrorPopup(ErrorPopupCode.NOT_AHEADEVO_LEVEL);
							return;
						}
						// If the operator refuses the card, nothing changes and no sound plays.
						if (evolutionOperator.SetBaseChara(info))
						{
							GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
							// The previous base has to be found before Base is overwritten,
							// because the search compares entries against the current Base. It
							// searches Charas rather than ViewChara.
							PossessionData previousBase = evolutionScene.Charas.Find((PossessionData obj) => object.ReferenceEquals(obj._info, evolutionScene.Base));
							if (previousBase != null)
							{
								previousBase._use = false;
							}
							evolutionScene.Base = info;
							evolutionScene.ViewChara[index]._use = true;
							evolutionScene.UpdateButtonParam();
						}
					}
					break;
				}
				case 1:
				{
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
					// Here index is an item slot index, not a character index.
					LandeLor.Game.clItemInfo itemInfo = evolutionOperator.GetItemInfo(index);
					evolutionScene.BeginItemInfoPopup(itemInfo);
					break;
				}
				}
			}

			/// <summary>
			/// Only removes the dragged icon; every type returns without further work.
			/// </summary>
			public override void LiberationFunc(clQGuiButton button, params object[] param)
			{
				int type = int.Parse(param[0].ToString());
				int index = int.Parse(param[1].ToString());
				LandeLor.EvolutionOperator evolutionOperator = (LandeLor.EvolutionOperator)param[2];
				Debug.Log("LiberationFunc Type[" + type + "] index[" + index + "]");
				EvolutionScene evolutionScene = (EvolutionScene)this._parent;
				evolutionScene.Gui.CharaIconRemove();
				switch (type)
				{
				case 0:
				case 2:
					return;
				case 1:
					return;
				default:
					return;
				}
			}
		}

		private clQGuiMenuCaption m_caption;

		private clQGuiEvolution m_gui;

		private clQGuiBackGroundOverlay m_qgui_overlay_sort;

		private clQGuiSortPopWin m_sort;

		/// <summary>
		/// A single panel that is loaded in DoAwake and waited on in AsyncDataLoad before the list
		/// is built; DoFinalize deletes it.
		/// </summary>
		private clQGuiCharaStatPanel m_preLoad;

		/// <summary>
		/// Every character fetched so far, in server order. Paging and m_is_all_get compare against
		/// its count.
		/// </summary>
		private List<PossessionData> m_charas;

		/// <summary>
		/// The characters on screen. Index i here and index i in m_buttons must describe the same
		/// character, and UpdateButtonParam needs this list to be at least as long as m_buttons.
		/// </summary>
		private List<PossessionData> m_view_charas;

		private List<clQGuiCharaStatPanel> m_buttons;

		/// <summary>
		/// The chosen base card, or null when the slot is empty. Many checks treat null as "cannot
		/// evolve".
		/// </summary>
		private CardData m_base;

		/// <summary>
		/// Set when the confirm popup launches the evolution effect scene, so that Resume reloads
		/// the list from the server.
		/// </summary>
		private bool m_IsToEvolution;

		/// <summary>
		/// True when the held list matches the unfiltered total, which lets DoSort filter and sort
		/// locally instead of fetching again.
		/// </summary>
		private bool m_is_all_get;

		/// <summary>
		/// Total reported by the last fetch for the current filter. Paging continues while it
		/// exceeds Charas.Count.
		/// </summary>
		private int m_monster_max;

		/// <summary>
		/// Total from the unfiltered fetches (initial load and reload); filtered fetches leave it
		/// untouched.
		/// </summary>
		private int m_all_monsters;

		/// <summary>
		/// Type ids sent as the request's Select field. The four ids 1, 2, 3 and 8 together mean
		/// all types, matching eRefine_All in DoSort.
		/// </summary>
		private List<long> m_select_type;

		private long m_sort_type;

		/// <summary>
		/// The shared possession list. On non-cheap devices its entries are reused by index and
		/// overwritten with fetched data.
		/// </summary>
		private List<PossessionData> DataPool;

		/// <summary>
		/// The one loading coroutine slot. Assigning a new coroutine abandons the one that was
		/// running.
		/// </summary>
		private IEnumerator m_async_func;

		/// <summary>
		/// The one popup coroutine slot. While it is set, further popup requests are dropped.
		/// </summary>
		private IEnumerator m_popup_func;

		/// <summary>
		/// Assigning this replaces whatever loading coroutine is in progress.
		/// </summary>
		public IEnumerator Async
		{
			get
			{
				return this.m_async_func;
			}
			set
			{
				this.m_async_func = value;
			}
		}

		public List<PossessionData> Charas
		{
			get
			{
				return this.m_charas;
			}
		}

		public List<PossessionData> ViewChara
		{
			get
			{
				return this.m_view_charas;
			}
		}

		public CardData Base
		{
			get
			{
				return this.m_base;
			}
			set
			{
				this.m_base = value;
			}
		}

		public List<clQGuiCharaStatPanel> Buttons
		{
			get
			{
				return this.m_buttons;
			}
		}

		public clQGuiSortPopWin SortPopup
		{
			get
			{
				return this.m_sort;
			}
		}

		public clQGuiEvolution Gui
		{
			get
			{
				return this.m_gui;
			}
		}

		public EvolutionScene(LocalSceneList parent) : base(parent)
		{
			// Touch stays disabled until DoUpdate finds that the loading and tutorial coroutines
			// have both finished.
			this.SetPermitBtnTouch(false);
			this.DataPool = Singleton<BelratorGlobal>.Instance.PossessionList;
		}

		/// <summary>
		/// Builds every GUI part, wires the delegates, starts resource loads and then schedules
		/// AsyncDataLoad. Nothing is fetched here; DoUpdate advances the coroutine.
		/// </summary>
		public override void DoAwake()
		{
			this.m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			this.m_gui = new clQGuiEvolution();
			this.m_qgui_overlay_sort = new clQGuiBackGroundOverlay(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3);
			this.m_sort = new clQGuiSortPopWin(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP5);
			this.m_preLoad = new clQGuiCharaStatPanel(null, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			this.m_charas = new List<PossessionData>();
			this.m_view_charas = new List<PossessionData>();
			this.m_buttons = new List<clQGuiCharaStatPanel>();
			this.m_caption.SetDelegate(new EvolutionScene.CaptionButtonDelegate(this));
			this.m_gui.SetDelegate(new EvolutionScene.EvolutionButtonDelegate(this));
			this.m_sort.SetDelegate(new EvolutionScene.SortButtonDelegate(this));
			this.m_gui.SetOperationFuncs(new EvolutionScene.CustomOperation(this));
			this.m_select_type = new List<long>();
			this.m_select_type.Add(1L);
			this.m_select_type.Add(2L);
			this.m_select_type.Add(3L);
			this.m_select_type.Add(8L);
			// The sort type saved by an earlier DoSort, stored as a byte.
			this.m_sort_type = LanbeTix.Singleton<clSaveData>.Instance.AdvanceSortType;
			base.InitializeCommonGui();
			this.m_caption.Load();
			this.m_gui.Load();
			this.m_sort.Load();
			this.m_qgui_overlay_sort.Load();
			this.m_preLoad.Load();
			LanbeTix.Singleton<BelratorGlobal>.Instance.BeginCharaIconData();
			this.m_async_func = this.AsyncDataLoad();
		}

		/// <summary>
		/// In the awake state, DoAwake is called when no coroutine exists yet, and the coroutine is
		/// then advanced each frame until it finishes, which moves the scene to update. In the
		/// update state, the popup coroutine runs alongside the others. The data coroutine takes
		/// priority over the tutorial, and touch, the evolve lock and paging are handled only while
		/// both are idle.
		/// </summary>
		public override void DoUpdate()
		{
			LocalSceneBase.STATE sceneState = base.SceneState;
			if (sceneState != LocalSceneBase.STATE.eState_Awake)
			{
				if (sceneState == LocalSceneBase.STATE.eState_Update)
				{
					// Refreshed every frame, so the shown cost follows base changes at once; it is
					// 0 with no base.
					this.m_gui.SetCoin(this.CalcUseCoins());
					if (this.m_popup_func != null && !this.m_popup_func.MoveNext())
					{
						this.m_popup_func = null;
					}
					if (this.m_async_func != null)
					{
						if (!this.m_async_func.MoveNext())
						{
							this.m_async_func = null;
						}
					}
					else if (this.m_tuto_func != null)
					{
						if (!this.m_tuto_func.MoveNext())
						{
							this.m_tuto_func = null;
						}
					}
					else
					{
						this.SetPermitBtnTouch(true);
						// Locked unless every check passes. For example, a base at level 50 of 50
						// with enough items but 900 coins against a price of 1000 stays locked.
						// AheadEvolveID is not part of this check; the evolve button tests it
						// separately.
						if (this.Base == null || this.Base.Lv < this.Base.MaxLv || !this.IsAbleEvolution() || Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin < this.CalcUseCoins())
						{
							this.m_gui.SetLock(true);
						}
						else
						{
							this.m_gui.SetLock(false);
						}
						this.m_is_all_get = (this.m_all_monsters == this.Charas.Count);
						// Paging: once the list is scrolled to its limit and the server reported
						// more than are held, the next page is fetched with Charas.Count as the
						// BaseUniqueId field. For example, with 120 reported and 50 held, the
						// value sent is 50. Because m_async_func is now set, this branch does not
						// run again until that fetch ends.
						if (this.m_gui.IsScrollLimit() && this.m_monster_max > this.Charas.Count)
						{
							this.m_async_func = this.AsyncDataLoad_More((long)this.Charas.Count);
						}
					}
				}
			}
			else if (this.m_async_func == null)
			{
				this.DoAwake();
			}
			else if (!this.m_async_func.MoveNext())
			{
				base.SceneState = LocalSceneBase.STATE.eState_Update;
			}
		}

		public override void Sleep()
		{
			this.m_caption.Off();
			this.m_gui.Off();
		}

		/// <summary>
		/// After the evolution effect scene, the list is fetched again and the GUI stays locked
		/// until DoUpdate re-evaluates it. UpdateButtonParam runs before ReloadSettings, while the
		/// old lists still match the old panels.
		/// </summary>
		public override void Resume()
		{
			this.m_caption.In();
			this.m_gui.In();
			if (this.m_IsToEvolution)
			{
				this.UpdateButtonParam();
				this.ReloadSettings();
				this.m_IsToEvolution = false;
				this.m_gui.SetLock(true);
			}
			else
			{
				this.UpdateButtonParam();
			}
			this.m_gui.Resume();
		}

		/// <summary>
		/// Closes both popup windows, turns the GUI off and pops this scene off its parent.
		/// </summary>
		public override void Leave()
		{
			base.GetPopupWindow1().Out();
			base.GetPopupWindow2().Out();
			this.Release();
			base.Parent.PopScene();
		}

		/// <summary>
		/// Only turns the GUI off; DoFinalize deletes the objects. The null checks cover a release
		/// that happens before DoAwake has created them.
		/// </summary>
		public override void Release()
		{
			if (this.m_caption != null)
			{
				this.m_caption.Off();
			}
			if (this.m_gui != null)
			{
				this.m_gui.Off();
			}
			Singleton<BelratorGlobal>.Instance.SetCharaIconDataPoolWait(true);
		}

		public override void DoFinalize()
		{
			if (this.m_gui != null)
			{
				this.m_gui.Delete();
			}
			if (this.m_caption != null)
			{
				this.m_caption.Delete();
			}
			if (this.m_preLoad != null)
			{
				this.m_preLoad.Delete();
			}
			if (this.m_sort != null)
			{
				this.m_sort.Delete();
			}
			if (this.m_qgui_overlay_sort != null)
			{
				this.m_qgui_overlay_sort.Delete();
			}
		}

		public bool InBaseArea()
		{
			return this.m_gui.IsInBaseArea();
		}

		/// <summary>
		/// Walks Buttons and reads ViewChara at the same index. An entry is selectable only when
		/// AheadEvolveID is nonzero and Lv equals MaxLv; for example, level 49 of 50 is shown as
		/// not selectable. The checkbox mirrors _use.
		/// </summary>
		public void UpdateButtonParam()
		{
			for (int i = 0; i < this.Buttons.Count; i++)
			{
				this.Buttons[i].SetFavorite(this.ViewChara[i]._info.Favorite == 1);
				this.Buttons[i].SetType(this.ViewChara[i]._info.Attribute);
				this.Buttons[i].SetCheckBox(this.ViewChara[i]._use);
				if (this.ViewChara[i]._info.AheadEvolveID == 0 || this.ViewChara[i]._info.Lv != this.ViewChara[i]._info.MaxLv)
				{
					this.Buttons[i].SetSelectable(false);
				}
				else
				{
					this.Buttons[i].SetSelectable(true);
				}
			}
		}

		/// <summary>
		/// Empties the lists and the base and schedules a fresh fetch. The panels are rebuilt by
		/// the DoSort call that the reload makes when it finishes.
		/// </summary>
		public void ReloadSettings()
		{
			this.Charas.Clear();
			this.ViewChara.Clear();
			this.Base = null;
			this.m_gui.ClearOperationData();
			this.m_async_func = this.AsyncDataReload();
		}

		/// <summary>
		/// eRefine_All expands to the four type ids; any other refine value is sent as a single id.
		/// For example, a refine value of 2 gives Select = [2]. The sort type is saved and exported
		/// at once. A partial list is fetched again from the server, while a complete one is
		/// refined and sorted locally.
		/// </summary>
		public void DoSort(LandeLor.Game.clSortMonster.SortType sort, LandeLor.Game.clRefineMonster.RefineType refine)
		{
			this.m_select_type.Clear();
			if (refine == LandeLor.Game.clRefineMonster.RefineType.eRefine_All)
			{
				this.m_select_type.Add(1L);
				this.m_select_type.Add(2L);
				this.m_select_type.Add(3L);
				this.m_select_type.Add(8L);
			}
			else
			{
				this.m_select_type.Add((long)refine);
			}
			this.m_sort_type = (long)sort;
			LanbeTix.Singleton<clSaveData>.Instance.AdvanceSortType = (byte)this.m_sort_type;
			LanbeTix.Singleton<clSaveData>.Instance.Export();
			if (!this.m_is_all_get)
			{
				this.m_async_func = this.AsyncSortData_Net(sort, refine);
			}
			else
			{
				this.m_async_func = this.AsyncSortData(sort, refine);
			}
		}

		public void SortPopupOpen()
		{
			this.m_sort.In();
			this.m_qgui_overlay_sort.In();
		}

		public void SortPopupClose()
		{
			this.m_sort.Off();
			this.m_qgui_overlay_sort.Off();
		}

		/// <summary>
		/// Asks the GUI whether enough sacrifice items are held for the current base.
		/// </summary>
		public bool IsAbleEvolution()
		{
			return this.m_gui.IsAbleSacrificeNum();
		}

		/// <summary>
		/// Each Begin method starts its popup only when no popup is running; a request made while
		/// one is open is dropped, not queued.
		/// </summary>
		public void BeginPowerupPopup()
		{
			if (this.m_popup_func == null)
			{
				this.m_popup_func = this.AsyncPowerUpPopup();
			}
		}

		public void BeginPowerupErrorPopup()
		{
			if (this.m_popup_func == null)
			{
				this.m_popup_func = this.AsyncPowerUpErrorPopup();
			}
		}

		public void BeginErrorPopup(int err)
		{
			if (this.m_popup_func == null)
			{
				this.m_popup_func = this.AsyncErrorPopup(err);
			}
		}

		public void BeginItemInfoPopup(LandeLor.Game.clItemInfo info)
		{
			if (this.m_popup_func == null)
			{
				this.m_popup_func = this.AsyncItemPopup(info);
			}
		}

		/// <summary>
		/// Returns the base's EvolPrice, or 0 with no base.
		/// </summary>
		public int CalcUseCoins()
		{
			if (this.Base != null)
			{
				return this.Base.EvolPrice;
			}
			return 0;
		}

		/// <summary>
		/// True as soon as any shown character passes the GUI's evolution check; false for an empty
		/// list.
		/// </summary>
		public bool CheckAbleEvolution()
		{
			using (List<PossessionData>.Enumerator enumerator = this.ViewChara.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PossessionData current = enumerator.Current;
					if (this.m_gui.CheckAbleEvolution(current._info))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the top request, waits for it, waits until every GUI part has loaded, then builds
		/// one panel and one possession entry for each returned character. It waits for the last
		/// panel before configuring them all, then shows the GUI. Fps is raised to 300 for the load
		/// and set back to DefaultFps at the end.
		/// </summary>
		private IEnumerator AsyncDataLoad()
		{
			LandeLor.Net.MonsterEvolutionTop evolution = new LandeLor.Net.MonsterEvolutionTop();
			evolution.request_.Select = this.m_select_type;
			evolution.request_.Sort = this.m_sort_type;
			GameManager.Instance.LoadingInfo = true;
			this.Fps = 300;
			evolution.Send();
			while (evolution.IsRun())
			{
				yield return null;
			}
			while (!this.m_gui.IsReady() || !this.m_caption.IsReady() || !this.IsReady() || !this.m_sort.IsReady())
			{
				yield return null;
			}
			while (!this.m_preLoad.IsReady())
			{
				yield return null;
			}
			while (!this.m_sort.IsLoadEnd())
			{
				yield return null;
			}
			this.m_sort.Initialize((int)this.m_sort_type, 0);
			this.m_gui.SetLock(true);
			this.m_caption.ChangeText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_menu_evolution"));
			this.m_gui.Initialize();
			// Both totals start from the same server sum here; later filtered fetches change only
			// m_monster_max.
			this.m_all_monsters = (this.m_monster_max = (int)evolution.response_.MonsterSum);
			this.m_gui.Sacrifices = evolution.response_.HaveSacrificeList;
			this.m_gui.SetCharacterNum(base.GetMessage("T_Party", "party_org_chara_num", new int[]
			{
				this.m_monster_max,
				this.GetGlobal().PlayerInfo.HolderMax
			}));
			List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData> data = evolution.response_.MonsterEvoList;
			int counter = 0;
			using (List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData>.Enumerator enumerator = data.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData info = enumerator.Current;
					clQGuiCharaStatPanel panel;
					// Cheap devices get panels without pooled icons and fresh data objects. Other
					// devices reuse CharaIconList[counter] and DataPool[counter] by position, so
					// those pools must hold at least as many entries as the server returns.
					if (GameManager.Instance.IsCheapDevice())
					{
						panel = new clQGuiCharaStatPanel(null, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					else
					{
						panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					PossessionData poss;
					if (GameManager.Instance.IsCheapDevice())
					{
						poss = new PossessionData();
						poss._info = new CardData();
					}
					else
					{
						poss = this.DataPool[counter];
					}
					panel.Load();
					CardData card = poss._info;
					card.UniqueID = (int)info.UniqueId;
					card.ID = (int)info.MonsterId;
					card.Lv = (int)info.Level;
					card.Favorite = (int)info.Favorite;
					// HP and STR are assigned after SetDefaultData, so the server's values end up
					// in the card whatever defaults it filled in.
					card.SetDefaultData(card.ID, card.Lv);
					card.HP = (int)info.Hp;
					card.STR = (int)info.Atk;
					poss._use = false;
					this.Charas.Add(poss);
					this.ViewChara.Add(poss);
					this.Buttons.Add(panel);
					counter++;
				}
			}
			if (this.Buttons.Count > 0)
			{
				while (!this.Buttons[this.Buttons.Count - 1].IsReady())
				{
					yield return null;
				}
				for (int i = 0; i < this.Buttons.Count; i++)
				{
					CardData card = this.ViewChara[i]._info;
					clQGuiCharaStatPanel panel = this.Buttons[i];
					panel.SetFavorite(card.Favorite == 1);
					panel.SetRarity(card.Rarity);
					panel.SetType(card.Attribute);
					panel.SetCheckBox(false);
					panel.SetTexture(card.ID);
					if (card.AheadEvolveID == 0 || card.Lv != card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					panel.Icon.UnuseLock(true);
					// Shows the stat that matches the current sort next to the icon.
					this.SetViewParamType(panel.Icon, (clSortMonster.SortType)this.m_sort_type, card);
					this.m_gui.AddPanel(panel);
				}
			}
			this.m_caption.In();
			this.m_gui.In();
			GameManager.Instance.LoadingInfo = false;
			this.Fps = DefaultFps;
			this.m_gui.UpdatePanelData(this.ViewChara);
			this.UpdateButtonParam();
			// Schedules the tutorial coroutine, which DoUpdate runs only after this loading
			// coroutine has ended.
			this.CreateTutorialParam();
			yield break;
		}

		/// <summary>
		/// Always fetches all four types with sort 0 and builds no panels. The closing DoSort call
		/// restores the player's filter and sort and rebuilds the panels.
		/// </summary>
		private IEnumerator AsyncDataReload()
		{
			LandeLor.Net.MonsterEvolutionTop evolution = new LandeLor.Net.MonsterEvolutionTop();
			List<long> select = new List<long>();
			select.Add(1L);
			select.Add(2L);
			select.Add(3L);
			select.Add(8L);
			GameManager.Instance.LoadingInfo = true;
			evolution.request_.Select = select;
			evolution.request_.Sort = 0L;
			evolution.Send();
			while (evolution.IsRun())
			{
				yield return null;
			}
			this.m_gui.SetLock(true);
			this.m_caption.ChangeText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_menu_evolution"));
			this.m_gui.Initialize();
			this.m_all_monsters = (this.m_monster_max = (int)evolution.response_.MonsterSum);
			this.m_gui.Sacrifices = evolution.response_.HaveSacrificeList;
			this.m_gui.SetCharacterNum(base.GetMessage("T_Party", "party_org_chara_num", new int[]
			{
				this.m_monster_max,
				this.GetGlobal().PlayerInfo.HolderMax
			}));
			List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData> data = evolution.response_.MonsterEvoList;
			int counter = 0;
			using (List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData>.Enumerator enumerator = data.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData info = enumerator.Current;
					PossessionData poss;
					if (GameManager.Instance.IsCheapDevice())
					{
						poss = new PossessionData();
						poss._info = new CardData();
					}
					else
					{
						poss = this.DataPool[counter];
					}
					CardData card = poss._info;
					card.UniqueID = (int)info.UniqueId;
					card.ID = (int)info.MonsterId;
					card.Lv = (int)info.Level;
					card.Favorite = (int)info.Favorite;
					card.SetDefaultData(card.ID, card.Lv);
					card.HP = (int)info.Hp;
					card.STR = (int)info.Atk;
					poss._use = false;
					this.Charas.Add(poss);
					this.ViewChara.Add(poss);
					counter++;
				}
			}
			this.m_caption.In();
			// Four selected ids are read back as eRefine_All; otherwise the first id is cast back
			// to a refine type. DoSort replaces m_async_func with the sort coroutine, and DoUpdate
			// advances that coroutine from the next frame on.
			if (this.m_select_type.Count == 4)
			{
				this.DoSort((clSortMonster.SortType)this.m_sort_type, LandeLor.Game.clRefineMonster.RefineType.eRefine_All);
			}
			else
			{
				this.DoSort((clSortMonster.SortType)this.m_sort_type, (LandeLor.Game.clRefineMonster.RefineType)this.m_select_type[0]);
			}
			yield return null;
			this.CreateTutorialParam();
			yield break;
		}

		/// <summary>
		/// Appends one page of results. Only the new panels are configured, and they are shown with
		/// In() because the GUI is already visible.
		/// </summary>
		private IEnumerator AsyncDataLoad_More(long uniqueId)
		{
			LandeLor.Net.MonsterEvolutionMore more = new LandeLor.Net.MonsterEvolutionMore();
			more.request_.GetDir = 0L;
			more.request_.BaseUniqueId = uniqueId;
			more.request_.Select = this.m_select_type;
			more.request_.Sort = this.m_sort_type;
			more.Send();
			while (more.IsRun())
			{
				yield return null;
			}
			List<LandeLor.Net.MonsterEvolutionMore.Response.MonsterEvoData> data = more.response_.MonsterEvoList;
			// After a full load, the panel count equals the number of pool slots already in use,
			// so the new entries take the next icon and possession slots.
			int counter = this.m_buttons.Count;
			int begin_index = counter;
			using (List<LandeLor.Net.MonsterEvolutionMore.Response.MonsterEvoData>.Enumerator enumerator = data.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LandeLor.Net.MonsterEvolutionMore.Response.MonsterEvoData info = enumerator.Current;
					clQGuiCharaStatPanel panel;
					if (GameManager.Instance.IsCheapDevice())
					{
						panel = new clQGuiCharaStatPanel(null, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					else
					{
						panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					PossessionData poss;
					if (GameManager.Instance.IsCheapDevice())
					{
						poss = new PossessionData();
						poss._info = new CardData();
					}
					else
					{
						poss = this.DataPool[counter];
					}
					// A pooled entry that holds the chosen base gets a new card, so the base is
					// never overwritten with another character.
					if (object.ReferenceEquals(poss._info, this.Base))
					{
						poss._info = new CardData();
					}
					panel.Load();
					CardData card = poss._info;
					card.UniqueID = (int)info.UniqueId;
					card.ID = (int)info.MonsterId;
					card.Lv = (int)info.Level;
					card.Favorite = (int)info.Favorite;
					card.SetDefaultData(card.ID, card.Lv);
					card.HP = (int)info.Hp;
					card.STR = (int)info.Atk;
					poss._use = false;
					this.Charas.Add(poss);
					this.ViewChara.Add(poss);
					this.Buttons.Add(panel);
					counter++;
				}
			}
			if (this.Buttons.Count > 0)
			{
				while (!this.Buttons[this.Buttons.Count - 1].IsReady())
				{
					yield return null;
				}
				for (int i = begin_index; i < this.Buttons.Count; i++)
				{
					CardData card = this.ViewChara[i]._info;
					clQGuiCharaStatPanel panel = this.Buttons[i];
					panel.SetFavorite(card.Favorite == 1);
					panel.SetRarity(card.Rarity);
					panel.SetType(card.Attribute);
					panel.SetCheckBox(false);
					panel.SetTexture(card.ID);
					if (card.AheadEvolveID == 0 || card.Lv != card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					this.SetViewParamType(panel.Icon, (clSortMonster.SortType)this.m_sort_type, card);
					panel.Icon.UnuseLock(true);
					panel.In();
					this.m_gui.AddPanel(panel);
				}
			}
			yield break;
		}

		/// <summary>
		/// The lists and panels are cleared before the request is sent, so the list shows empty
		/// while waiting. Only m_monster_max takes the filtered total, which bounds paging for this
		/// filter.
		/// </summary>
		private IEnumerator AsyncSortData_Net(LandeLor.Game.clSortMonster.SortType sort, LandeLor.Game.clRefineMonster.RefineType refine)
		{
			GameManager.Instance.LoadingInfo = true;
			this.Charas.Clear();
			this.ViewChara.Clear();
			this.Buttons.Clear();
			this.m_gui.ClearPanelData();
			LandeLor.Net.MonsterEvolutionTop more = new LandeLor.Net.MonsterEvolutionTop();
			more.request_.Select = this.m_select_type;
			more.request_.Sort = this.m_sort_type;
			more.Send();
			while (more.IsRun())
			{
				yield return null;
			}
			this.m_monster_max = (int)more.response_.MonsterSum;
			List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData> data = more.response_.MonsterEvoList;
			int counter = 0;
			using (List<LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData>.Enumerator enumerator = data.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LandeLor.Net.MonsterEvolutionTop.Response.MonsterEvoData info = enumerator.Current;
					clQGuiCharaStatPanel panel;
					if (GameManager.Instance.IsCheapDevice())
					{
						panel = new clQGuiCharaStatPanel(null, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					else
					{
						panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					PossessionData poss;
					if (GameManager.Instance.IsCheapDevice())
					{
						poss = new PossessionData();
						poss._info = new CardData();
					}
					else
					{
						poss = this.DataPool[counter];
					}
					// A pooled entry that holds the chosen base gets a new card, so the base is
					// never overwritten with another character.
					if (object.ReferenceEquals(poss._info, this.Base))
					{
						poss._info = new CardData();
					}
					panel.Load();
					CardData card = poss._info;
					card.UniqueID = (int)info.UniqueId;
					card.ID = (int)info.MonsterId;
					card.Lv = (int)info.Level;
					card.Favorite = (int)info.Favorite;
					card.SetDefaultData(card.ID, card.Lv);
					card.HP = (int)info.Hp;
					card.STR = (int)info.Atk;
					poss._use = false;
					this.Charas.Add(poss);
					this.ViewChara.Add(poss);
					this.Buttons.Add(panel);
					counter++;
				}
			}
			if (this.Buttons.Count > 0)
			{
				while (!this.Buttons[this.Buttons.Count - 1].IsReady())
				{
					yield return null;
				}
				for (int i = 0; i < this.Buttons.Count; i++)
				{
					CardData card = this.ViewChara[i]._info;
					clQGuiCharaStatPanel panel = this.Buttons[i];
					panel.SetFavorite(card.Favorite == 1);
					panel.SetRarity(card.Rarity);
					panel.SetType(card.Attribute);
					panel.SetCheckBox(false);
					panel.SetTexture(card.ID);
					if (card.AheadEvolveID == 0 || card.Lv != card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					this.SetViewParamType(panel.Icon, (clSortMonster.SortType)this.m_sort_type, card);
					panel.Icon.UnuseLock(true);
					panel.In();
					this.m_gui.AddPanel(panel);
				}
			}
			GameManager.Instance.LoadingInfo = false;
			yield break;
		}

		/// <summary>
		/// Filters and sorts the held characters without the network. m_view_charas is reassigned
		/// to what Refine returns and then sorted in place, while Charas keeps every entry. The
		/// yield between the two steps spreads the work over frames.
		/// </summary>
		private IEnumerator AsyncSortData(LandeLor.Game.clSortMonster.SortType sort, LandeLor.Game.clRefineMonster.RefineType refine)
		{
			GameManager.Instance.LoadingInfo = true;
			this.Buttons.Clear();
			this.m_gui.ClearPanelData();
			this.m_view_charas = clRefineMonster.Refine(this.Charas, refine);
			yield return null;
			clSortMonster.Sort(this.ViewChara, sort);
			int counter = 0;
			using (List<PossessionData>.Enumerator enumerator = this.ViewChara.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PossessionData data = enumerator.Current;
					clQGuiCharaStatPanel panel;
					if (GameManager.Instance.IsCheapDevice())
					{
						panel = new clQGuiCharaStatPanel(null, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					else
					{
						// Icons come from the pool by view position, starting again at 0 for the
						// rebuilt list.
						panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
					}
					panel.Load();
					this.Buttons.Add(panel);
					counter++;
				}
			}
			if (this.Buttons.Count > 0)
			{
				while (!this.Buttons[this.Buttons.Count - 1].IsReady())
				{
					yield return null;
				}
				for (int i = 0; i < this.Buttons.Count; i++)
				{
					CardData info = this.ViewChara[i]._info;
					clQGuiCharaStatPanel panel = this.Buttons[i];
					panel.SetFavorite(info.Favorite == 1);
					panel.SetType(info.Attribute);
					// This cleared checkbox is overwritten by the UpdateButtonParam call at the
					// end, which ticks the base's entry again from _use.
					panel.SetCheckBox(false);
					panel.SetTexture(info.ID);
					if (info.AheadEvolveID == 0 || info.Lv != info.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					this.SetViewParamType(panel.Icon, (clSortMonster.SortType)this.m_sort_type, info);
					panel.Icon.UnuseLock(true);
					panel.In();
					this.m_gui.AddPanel(panel);
				}
			}
			this.m_gui.UpdatePanelData(this.ViewChara);
			this.UpdateButtonParam();
			GameManager.Instance.LoadingInfo = false;
			yield break;
		}

		private IEnumerator AsyncErrorPopup(int errtype)
		{
			// Index this table with the ErrorPopupCode value. Code 0 (no base) maps to the first
			// entry, 1 (not enough items) to the second, 2 (level too low) to the third, and 3
			// (cannot evolve further) and 4 (EVOLUTION_MAX, which the evolve button sends when
			// AheadEvolveID is 0) to the fourth and fifth, which share one message.
			string[] err_msg = new string[]
			{
				base.GetMessage("Char_Evo", "chrevo_cmn_evojudg4_msg"),
				base.GetMessage("Char_Evo", "chrevo_cmn_evojudg3_msg"),
				base.GetMessage("Char_Evo", "chrevo_cmn_evojudg5_msg"),
				base.GetMessage("Char_Evo", "chrevo_cmn_evojudg6_msg"),
				base.GetMessage("Char_Evo", "chrevo_cmn_evojudg6_msg")
			};
			int input_button = -1;
			// errtype must be between 0 and 4. A larger value throws IndexOutOfRangeException
			// inside the coroutine, which DoUpdate then advances.
			base.GetPopupWindow1().SetText(err_msg[errtype]);
			base.GetPopupWindow1().In();
			// Back is blocked while the popup is open and allowed again once any button is
			// pressed.
			base.IsAbleBack = false;
			while (input_button < 0)
			{
				input_button = base.GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			base.GetPopupWindow1().Out();
			base.IsAbleBack = true;
			yield break;
		}

		/// <summary>
		/// Button 0 confirms. It hands Base to the effect scene through EvolCard, creates that
		/// scene and flags m_IsToEvolution so Resume reloads the list. Any other button only closes
		/// the popup.
		/// </summary>
		private IEnumerator AsyncPowerUpPopup()
		{
			string msg = base.GetMessage("Char_Evo", "chrevo_cmn_evojudg1_msg");
			int input_button = -1;
			base.GetPopupWindow2().SetText(msg);
			base.GetPopupWindow2().In();
			while (input_button < 0)
			{
				input_button = base.GetPopupWindow2().GetTouchButton();
				yield return null;
			}
			base.GetPopupWindow2().Out();
			if (input_button == 0)
			{
				LanbeTix.Singleton<BelratorGlobal>.Instance.EvolCard = this.Base;
				base.CreateLocalScene("EvolutionEffectScene");
				this.m_IsToEvolution = true;
			}
			yield break;
		}

		/// <summary>
		/// Builds three lines: the message, the base's price and the player's coins. It reads
		/// Base.EvolPrice, so it relies on the evolve button's earlier check that Base is not null.
		/// </summary>
		private IEnumerator AsyncPowerUpErrorPopup()
		{
			string common = base.GetMessage("Char_Evo", "chrevo_cmn_evojudg2_msg") + "\n";
			string price = base.GetMessage("Char_Evo", "chrevo_cmn_evojudg2_coin1", new int[]
			{
				this.Base.EvolPrice
			}) + "\n";
			string money = base.GetMessage("Char_Evo", "chrevo_cmn_evojudg2_coin2", new int[]
			{
				Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin
			}) + "\n";
			string msg = common + price + money;
			int input_button = -1;
			base.GetPopupWindow1().SetText(msg);
			base.GetPopupWindow1().In();
			while (input_button < 0)
			{
				input_button = base.GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			base.GetPopupWindow1().Out();
			yield break;
		}

		/// <summary>
		/// Shows the item's name, the number required (info.Num) and the number held, as counted by
		/// the GUI's sacrifice list.
		/// </summary>
		private IEnumerator AsyncItemPopup(LandeLor.Game.clItemInfo info)
		{
			int use = info.Num;
			int have = this.m_gui.GetSacrificesNum(info.ItemID);
			string name = Singleton<BelratorGlobal>.Instance.GetItemName(2, info.ItemID);
			string msg = name + "\n\n" + base.GetMessage("Char_Evo", "chrevo_item_cmn_itemcnt1", new int[]
			{
				use
			}) + "\n" + base.GetMessage("Char_Evo", "chrevo_item_cmn_itemcnt2", new int[]
			{
				have
			});
			int input_button = -1;
			base.GetPopupWindow1().SetText(msg);
			base.GetPopupWindow1().In();
			while (input_button < 0)
			{
				input_button = base.GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			base.GetPopupWindow1().Out();
			yield break;
		}

		/// <summary>
		/// True if any held character is at its maximum level; false for an empty list.
		/// </summary>
		private bool IsHaveLevelMaxChara()
		{
			using (List<PossessionData>.Enumerator enumerator = this.Charas.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PossessionData current = enumerator.Current;
					if (current._info.Lv == current._info.MaxLv)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// With a maximum-level character, AsyncTutorial(17, 1, true) runs. Otherwise, on the first
		/// visit only, AsyncTutorial(17, 0, false) runs. Its save flag is written when the tutorial
		/// is scheduled, so it is not replayed even if the scene is left before it plays.
		/// </summary>
		protected override void CreateTutorialParam()
		{
			if (this.IsHaveLevelMaxChara())
			{
				this.m_tuto_func = this.AsyncTutorial(17, 1, true);
			}
			else if (!Singleton<BelratorGlobal>.Instance.SaveData.IsSubTutoEnd1700())
			{
				this.m_tuto_func = this.AsyncTutorial(17, 0, false);
				Singleton<BelratorGlobal>.Instance.SaveData.SetSubTutoEnd1700(true);
				Singleton<BelratorGlobal>.Instance.SaveData.Export();
			}
		}

		/// <summary>
		/// Returns at once when the tutorial id is already finished. Otherwise it plays the talk
		/// subscene and waits for it to close. With last set, it also marks the tutorial finished
		/// and waits for that save to complete.
		/// </summary>
		private IEnumerator AsyncTutorial(int id, int sub, bool last)
		{
			if (base.GetSaveDataInstance().IsEndTutorial(id))
			{
				yield return true;
				yield break;
			}
			base.CreateTalkSubScene((ulong)id, sub, base.Parent);
			while (base.IsRunLocalScene(base.Parent))
			{
				yield return null;
			}
			if (last)
			{
				base.TutorialFnish((ulong)((long)id));
				while (base.IsRunTutorialSaveProto())
				{
					yield return null;
				}
			}
			yield break;
		}

		/// <summary>
		/// Puts one stat on the icon according to the sort: rarity for the rarity and newest sorts,
		/// and otherwise HP, attack, level or cost. Any other sort type adds nothing.
		/// </summary>
		private void SetViewParamType(clQGuiCharacter button, clSortMonster.SortType sort, CardData info)
		{
			switch (sort)
			{
			case clSortMonster.SortType.eSort_Rarity_H:
			case clSortMonster.SortType.eSort_Rarity_L:
			case clSortMonster.SortType.eSort_New:
				button.SetRarity(info.Rarity);
				break;
			case clSortMonster.SortType.eSort_Hp:
				button.SetHp(info.HP);
				break;
			case clSortMonster.SortType.eSort_Atk:
				button.SetAtk(info.STR);
				break;
			case clSortMonster.SortType.eSort_Lv_H:
			case clSortMonster.SortType.eSort_Lv_L:
				button.SetLv(info.Lv);
				break;
			case clSortMonster.SortType.eSort_Cost_H:
			case clSortMonster.SortType.eSort_Cost_L:
				button.SetCost(info.Cost);
				break;
			}
		}
	}
}
