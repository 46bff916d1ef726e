/*
 * Runs the power-up screen: the player picks one base card and one or more material cards from
 * owned monsters, sees the coin cost and the experience gain, and on confirmation hands both to a
 * separate effect scene. DoAwake builds the GUI and starts AsyncDataLoad. DoUpdate advances the
 * stored coroutines one step per frame: loading or sorting in m_async_func, popups in
 * m_popup_func, and the tutorial in m_tuto_func. Input delegates and CustomOperation change Base,
 * Materials and the _use flags of the loaded PossessionData entries, then refresh the panels.
 * Buttons and ViewChara are kept index-aligned, so panel i always shows entry i.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;
using LandeLor.Core;
using LanbeTix;
using LandeLor.Game.Common;
using LandeLor.Game.Event;

namespace LandeLor.Game
{
	public class PowerUpScene : LocalSceneBase
	{
		/// <summary>
		/// Each value is used directly as an index into the message array built in AsyncErrorPopup,
		/// so the order of that array must follow these values.
		/// </summary>
		public class ErrorPopupCode
		{
			public const int NO_BASE_CHARA		= 0x00;
			public const int NO_MATERIAL_CHARA	= 0x01;
			public const int SET_FAVORITE		= 0x02;
			public const int OVER_REGIST		= 0x03;
			public const int NOTHING_REGISTABLE = 0x04;
			public const int IN_USE_PARTY		= 0x05;
			public const int SET_FAVORITE_AFT	= 0x06;
			public const int LEVEL_MAX			= 0x07;
		};

		/// <summary>
		/// CoinRate and ExpRate are divided by 10000 and used as multipliers in CalcUseCoins and
		/// CalcExp. EndTime is compared against the current Unix time, and a campaign counts only
		/// while that time is before EndTime.
		/// </summary>
		public class Campaign
		{
			public int CoinRate;
			public int ExpRate;
			public int BeGreatRate;
			public int GreatExpRate;
			public long EndTime;
		}

		/// <summary>
		/// When the caption button's animation ends, the scene leaves: popups close, the GUI is
		/// released and the scene is popped.
		/// </summary>
		class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate (MainSceneBase parent)	: base (parent) {}

			public override bool AnimeEndFunc(params object[] param )
			{
				LocalSceneBase scene = (LocalSceneBase)ParentScene;
				scene.Leave();
				return false;
			}
		}

		/// <summary>
		/// Touch checking on the main menu is switched off when the touch leaves the button and
		/// switched back on when the animation ends. param[0] selects the action: 0 auto-fills
		/// materials, 1 starts a power-up, and any other value opens the sort popup.
		/// </summary>
		class PowerUpButtonDelegate : InputDelegate
		{
			public PowerUpButtonDelegate (MainSceneBase parent)	: base (parent) {}

			public override bool OffEdgeFunc(params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				// Without a parameter, only the touch check is restored.
				if(param.Length >= 1)
				{
					PowerUpScene scene = (PowerUpScene)ParentScene;

					int type = int.Parse(param[0].ToString());
					if(type == 0)
					{
						if (scene.Base == null)
						{
							scene.BeginErrorPopup( ErrorPopupCode.NO_BASE_CHARA );
						}
						else
						{
							scene.DoAutoSet();
						}
					}
					else if(type == 1)
					{
						// The checks run in order and only the first failure shows its popup: no
						// base, no materials, too few coins for CalcUseCoins (campaigns included),
						// then a favourite among the materials. DoUpdate locks the button under
						// the same conditions.
						if(scene.Base == null)
						{
							scene.BeginErrorPopup( ErrorPopupCode.NO_BASE_CHARA );
						}
						else if(scene.Materials.Count == 0)
						{
							scene.BeginErrorPopup( ErrorPopupCode.NO_MATERIAL_CHARA );
						}
						else if(Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin < scene.CalcUseCoins())
						{
							scene.BeginPowerupErrorPopup();			
						}
						else if (!scene.CheckFavoriteMaterial())
						{
							scene.BeginErrorPopup( ErrorPopupCode.SET_FAVORITE_AFT );
						}
						else
						{
							scene.BeginPowerupPopup();
						}
					}
					else
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
						scene.SortPopupOpen();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// param[0] is cast to the sort type and param[1] to the refine type. The sort only starts
		/// a coroutine, so the popup closes before any new panels exist.
		/// </summary>
		class SortButtonDelegate : InputDelegate
		{
			public SortButtonDelegate( MainSceneBase parent) : base (parent) {}

			public override bool AnimeEndFunc(params object[] param)
			{
				PowerUpScene scene = (PowerUpScene)ParentScene;
				int sortType = int.Parse(param[0].ToString());
				int refineType = int.Parse(param[1].ToString());
				scene.DoSort((clSortMonster.SortType)sortType, (clRefineMonster.RefineType)refineType);
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
				scene.SortPopupClose();
				return false;
			}
		}

		/// <summary>
		/// Every callback receives the same parameter layout: [0] the area (0 base slot, 1 material
		/// slot by index, 2 owned-list panel by index into ViewChara), [1] that index, and [2] the
		/// PowerUpOperator that holds the slot contents.
		/// </summary>
		public class CustomOperation : OperationFuncs
		{
			LandeLor.Core.MainSceneBase _parent;

			public CustomOperation(LandeLor.Core.MainSceneBase Parent)
			{
				_parent = Parent;
			}

			/// <summary>
			/// Only a tap on a material slot (type 1) does anything: it removes that material.
			/// </summary>
			public override void TouchFunc( clQGuiButton button, params object[] param )
			{
				int Type  = int.Parse(param [0].ToString());
				int index = int.Parse(param [1].ToString());
				PowerUpOperator op		= (PowerUpOperator)param[2];
				PowerUpScene scene		= (PowerUpScene)_parent;
				UnityEngine.Debug.Log ("TouchFunc Type[" + Type + "] index[" + index + "]");
				switch (Type)
				{
				case 0:
					break;
				case 1:
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
					// The slot index refers to the Materials list, and the matching PossessionData,
					// when loaded, is found by reference so its checkbox can be cleared. A server
					// sort or filter can leave a material out of Charas.
					CardData mate  = scene.Materials[index];
					op.RemoveMaterialChara( mate );
					PossessionData po = scene.Charas.Find(obj => obj._info == mate);
					if(po != null)
					{
						po._use = false;
					}
					scene.Materials.Remove( mate );
					scene.UpdateButtonParam();
					scene.UpdatePanelSelectable();
					break;
				case 2:
					break;
				default:
					break;
				}
			}
			/// <summary>
			/// A long press opens the detail scene for the pressed card. The card is passed through
			/// the global InfomationCard before the scene is pushed, so it must be set first.
			/// </summary>
			public override void HoldingFunc( clQGuiButton button, params object[] param )
			{
				int Type  = int.Parse(param [0].ToString());
				int index  = int.Parse(param [1].ToString());
				PowerUpOperator op		= (PowerUpOperator)param[2];
				PowerUpScene scene		= (PowerUpScene)_parent;
				UnityEngine.Debug.Log ("HoldingFunc Type[" + Type + "] index[" + index + "]");
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
				switch (Type)
				{
				case 0:
					Singleton<BelratorGlobal>.Instance.InfomationCard = scene.Base;
					CharaDetailScene basescene = new CharaDetailScene(scene.Parent, true, true);
					basescene.SetShowAbilityPanel(false, 0);
					scene.Parent.PushScene(basescene);
					break;
				case 1:
					CardData info = new CardData();
					info = scene.Materials[index];
					Singleton<BelratorGlobal>.Instance.InfomationCard = info;
					CharaDetailScene materialScene = new CharaDetailScene(scene.Parent, true, true);
					materialScene.SetShowAbilityPanel(false, 0);
					scene.Parent.PushScene(materialScene);
					break;
				case 2:
					Singleton<BelratorGlobal>.Instance.InfomationCard = scene.ViewChara[index]._info;
					CharaDetailScene viewScene = new CharaDetailScene(scene.Parent, true, true);
					viewScene.SetShowAbilityPanel(false, 0);
					scene.Parent.PushScene(viewScene);
					break;
				default:
					break;
				}
			}
			/// <summary>
			/// Releasing a touch carries the main selection logic. The dragged icon is removed
			/// first, whichever area was touched.
			/// </summary>
			public override void ReleaseFunc( clQGuiButton button, params object[] param )
			{
				int Type	= int.Parse(param [0].ToString());
				int index	= int.Parse(param[1].ToString());
				PowerUpOperator op		= (PowerUpOperator)param[2];
				PowerUpScene scene		= (PowerUpScene)_parent;
				UnityEngine.Debug.Log("ReleaseFunc Type[" + Type + "] index[" + index + "]");
				scene.Gui.CharaIconRemove();
				switch (Type)
				{
				case 0:
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
					op.RemoveBaseChara();
					// The lookup must run before Base is set to null, because the lambda reads
					// scene.Base when Find runs and would otherwise look for a null card.
					PossessionData bases = scene.Charas.Find(obj => obj._info == scene.Base);
					if(bases != null)
					{
						bases._use			= false;
					}
					scene.Base			= null;
					scene.UpdateButtonParam();
					break;
				case 1:
					//Nothing
					break;
				case 2:
					PossessionData posses = scene.ViewChara[index];
					CardData info = posses._info;
					// An entry already in use is deselected. It is tested as a material first and
					// then as the base, and in either case its checkbox flag is cleared.
					if(posses._use == true)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
						if (op.IsMaterialChara(info))
						{
							op.RemoveMaterialChara(info);
							scene.Materials.Remove(info);
						}
						else if (op.IsBaseChara(info))
						{
							op.RemoveBaseChara();
							scene.Base			= null;
						}
						scene.ViewChara[index]._use = false;
						scene.UpdateButtonParam();
					}
					else
					{
						// With no base chosen, the released entry becomes the base, unless it is
						// already at its maximum level.
						if (scene.Base == null)
						{
							if(info.Lv == info.MaxLv)
							{
								scene.BeginErrorPopup( ErrorPopupCode.LEVEL_MAX );
								break;
							}

							if (op.SetBaseChara(info))
							{
								GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
								PossessionData po 	= scene.Charas.Find(obj => obj._info == scene.Base);
								if(po != null)
								{
									po._use				= false;
								}
								scene.Base			= info;
								scene.ViewChara[index]._use = true;
								scene.UpdateButtonParam();
							}
						}
						else
						{
							// With a base chosen, the released entry becomes a material, unless it
							// is in the party or is a favourite. If the operator refuses it, the
							// over-registration popup is shown. A break here leaves only the
							// switch, so the refresh below still runs.
							if(scene.ViewChara[index]._inParty)
							{
								scene.BeginErrorPopup( ErrorPopupCode.IN_USE_PARTY);
								break;
							}
							else if (info.Favorite == 1)
							{
								scene.BeginErrorPopup( ErrorPopupCode.SET_FAVORITE );
							}
							else if (op.SetMaterialChara(info))
							{
								GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CHECK, false);
								scene.Materials.Add (info);
								scene.ViewChara[index]._use = true;
								scene.UpdateButtonParam();
							}
							else
							{
								scene.BeginErrorPopup( ErrorPopupCode.OVER_REGIST );
							}
						}
					}
					break;
				default:
					break;
				}
				// Refreshed after every release so that each panel's in-party, selectable and
				// checkbox marks match the new Base.
				scene.UpdatePanelSelectable();
			}
			/// <summary>
			/// Parses and logs the parameters; no type acts on them.
			/// </summary>
			public override void LiberationFunc( clQGuiButton button, params object[] param )
			{
				int Type	= int.Parse(param [0].ToString());
				int index	= int.Parse(param [1].ToString());
				PowerUpOperator op		= (PowerUpOperator)param[2];
				UnityEngine.Debug.Log ("LiberationFunc Type[" + Type + "] index[" + index + "]");
				PowerUpScene scene		= (PowerUpScene)_parent;
				switch (Type)
				{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				default:
					break;
				}
			}

		}

		/// <summary>
		/// The four GUI parts sit on different popup layers, so the caption, the sort overlay and
		/// the sort window stack above one another.
		/// </summary>
		clQGuiMenuCaption m_caption;
		clQGuiPowerUp     m_gui;
		clQGuiBackGroundOverlay m_qgui_overlay_sort;
		clQGuiSortPopWin  m_sort;

		/// <summary>
		/// Every entry loaded so far, in server order; entries are added in pages as the list
		/// scrolls.
		/// </summary>
		List<PossessionData> m_charas;
		/// <summary>
		/// The entries currently shown, index-aligned with m_buttons. After a local sort this
		/// becomes a new list produced by Refine, holding the same entry objects as m_charas.
		/// </summary>
		List<PossessionData> m_view_charas;
		List<CardData>		 m_materials;
		List<clQGuiCharaStatPanel> m_buttons;
		CardData			 m_base;
		List<Campaign>		 CampaignList = new List<Campaign>(); 

		/// <summary>
		/// Set when a power-up is confirmed, and read once by Resume to clear the selection and
		/// reload the list.
		/// </summary>
		bool 	m_IsToPowerUp = false;
		/// <summary>
		/// MonsterSum from the latest load or server sort. Comparing it with Charas.Count tells
		/// whether more pages remain to be fetched.
		/// </summary>
		int 	m_monster_max = 0;
		/// <summary>
		/// MonsterSum from the full load. m_is_all_get becomes true once Charas holds that many
		/// entries, which lets DoSort sort locally instead of asking the server.
		/// </summary>
		int		m_all_monsters = 0;
		bool 	m_is_all_get = false;

		/// <summary>
		/// Loaded and awaited in AsyncDataLoad, and deleted in DoFinalize; it is never added to the
		/// panel list.
		/// </summary>
		clQGuiCharaStatPanel		m_preLoad;
		/// <summary>
		/// Filter values sent to the server. A four-entry list is treated as the "all" filter by
		/// AsyncDataReload.
		/// </summary>
		List<long>					m_select_type;
		long						m_sort_type;      
		/// <summary>
		/// Holds one loading or sorting coroutine at a time. Assigning a new one replaces the
		/// running one without finishing it.
		/// </summary>
		IEnumerator					m_async_func;
		/// <summary>
		/// Holds one popup coroutine at a time. The Begin methods ignore new requests while one is
		/// running.
		/// </summary>
		IEnumerator					m_popup_func;

		/// <summary>
		/// Pre-allocated global entries. On devices that are not cheap they are reused by position,
		/// so pool index k holds the k-th entry loaded.
		/// </summary>
		List<PossessionData> DataPool;
		bool						b_sel_update;
		//-------------------------------------------------------------
		public  IEnumerator Async {
			get {return m_async_func;} 
			set {m_async_func = value;}
		}

		public List<CardData> Materials
		{
			get {return m_materials;}
		}
		public List<PossessionData> Charas
		{
			get {return m_charas;}
		}
		public List<PossessionData> ViewChara
		{
			get {return m_view_charas;}
		}
		public CardData Base
		{
			get {return m_base;}
			set {m_base = value;}
		}
		public List<clQGuiCharaStatPanel> Buttons
		{
			get{ return m_buttons;}
		}
		public clQGuiSortPopWin SortPopup
		{
			get{ return m_sort;}
		}
		public clQGuiPowerUp Gui
		{
			get{ return m_gui;}
		}

		/// <summary>
		/// Touch stays disabled until DoUpdate finds no loading or tutorial coroutine running.
		/// </summary>
		public PowerUpScene( LocalSceneList parent ) : base(parent)
		{
			SetPermitBtnTouch(false);
			DataPool = Singleton<BelratorGlobal>.Instance.PossessionList;
		}

		/// <summary>
		/// Called from DoUpdate while in the awake state with no coroutine yet. It builds the GUI,
		/// restores the saved sort type, starts loading every GUI part and then queues
		/// AsyncDataLoad.
		/// </summary>
		public override void DoAwake()
		{
			m_caption = new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
			m_gui = new clQGuiPowerUp();
			m_qgui_overlay_sort = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP3);
			m_sort = new clQGuiSortPopWin(PostRenderManager.emGuiLayer.POPUP5);

			m_charas = new List<PossessionData>();
			m_view_charas = new List<PossessionData>();
			m_materials = new List<CardData>();
			m_buttons = new List<clQGuiCharaStatPanel>();
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			m_gui.SetDelegate(new PowerUpButtonDelegate(this));
			m_sort.SetDelegate(new SortButtonDelegate(this));
			m_gui.SetOperationFuncs( new CustomOperation(this) );

			m_preLoad = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
			m_select_type = new List<long>();
			m_select_type.Add(1);
			m_select_type.Add(2);
			m_select_type.Add(3);
			m_select_type.Add(8);
			m_sort_type = Singleton<clSaveData>.Instance.EnhanceSortType;
			InitializeCommonGui();

			m_caption.Load();
			m_gui.Load();
			m_sort.Load();
			m_qgui_overlay_sort.Load();
			m_preLoad.Load();
			Singleton<BelratorGlobal>.Instance.BeginCharaIconData();
			m_async_func = AsyncDataLoad();
		}

		
		//-------------------------------------------------------
		public override void DoUpdate()
		{
			bool flag = true;

			if(flag == true)
			{
				switch(SceneState)
				{
				case STATE.eState_Awake:
					if (m_async_func == null)
					{
						DoAwake();
					}
					else
					{
						if(m_async_func.MoveNext() == false)
						{
							SceneState = STATE.eState_Update;
						}
					}
					break;
				case STATE.eState_Update:
					m_gui.SetCoin(CalcUseCoins());
					m_gui.SetExp(CalcExp());
					if(m_popup_func != null)
					{
						if(m_popup_func.MoveNext() == false)
						{
							m_popup_func = null;
						}
					}
					if (m_async_func != null)
					{
						if(m_async_func.MoveNext() == false)
						{
							m_async_func = null;
						}
					}
					else if (m_tuto_func != null)
					{
						if(m_tuto_func.MoveNext() == false)
						{
							this.m_tuto_func = null;
						}
					}
					else
					{
						SetPermitBtnTouch(true);
						// The power-up button stays locked under the same conditions that make the
						// type-1 press show an error popup.
						if(Base == null || Materials.Count == 0 || Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin < CalcUseCoins())
						{
							m_gui.SetLock(true);
						}
						else if (!CheckFavoriteMaterial())
						{
							m_gui.SetLock(true);
						}
						else
						{
							m_gui.SetLock(false);
						}

						// When the list is scrolled to its end and the server reports more
						// monsters than are loaded, the next page is requested, starting from the
						// loaded count.
						m_is_all_get = (m_all_monsters == Charas.Count);
						if(m_gui.IsScrollLimit() == true && m_monster_max > Charas.Count)
						{
							m_async_func = AsyncDataLoad_More(Charas.Count);
						}
					}
					break;
				}
			}
		}


		//-------------------------------------------------------
		public override void Sleep()
		{
			m_caption.Off();
			m_gui.Off();
		}

		//-------------------------------------------------------
		public override void Resume()
		{
			m_caption.In();
			m_gui.In();
			if(m_IsToPowerUp)
			{
				UpdateButtonParam();
				ReloadSettings();
				m_IsToPowerUp = false;
				m_gui.SetLock(true);
			}
			else
			{
				UpdateButtonParam();
			}
			UpdatePanelSelectable();
			m_gui.Resume();
		}

		//-------------------------------------------------------
		public override void Leave()
		{
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
			Release();
			Parent.PopScene();
		}

		//-------------------------------------------------------
		public override void Release()
		{
			if(m_caption != null) m_caption.Off();
			if(m_gui != null) m_gui.Off();
			Singleton<BelratorGlobal>.Instance.SetCharaIconDataPoolWait(true);
		}

		//-------------------------------------------------------
		public override void DoFinalize()
		{
			if( m_caption != null      ) m_caption.Delete();
			if( m_gui != null  	       ) m_gui.Delete();
			if( m_preLoad != null      ) m_preLoad.Delete();
			if( m_sort != null         ) m_sort.Delete();
			if( m_qgui_overlay_sort != null ) m_qgui_overlay_sort.Delete();
		}

		public bool InBaseArea()
		{
			return m_gui.IsInBaseArea();
		}
		public bool InMaterialArea()
		{
			return m_gui.IsInMaterialArea();
		}
		/// <summary>
		/// Pushes favourite, attribute, use flag and texture to each panel. Buttons must not be
		/// longer than ViewChara, because entry i feeds panel i.
		/// </summary>
		public void UpdateButtonParam()
		{
			for(int i=0; i < Buttons.Count; i++)
			{
				Buttons[i].SetFavorite	(ViewChara[i]._info.Favorite == 1);
				Buttons[i].SetType		(ViewChara[i]._info.Attribute);
				Buttons[i].SetCheckBox	(ViewChara[i]._use);
				Buttons[i].SetTexture	(ViewChara[i]._info.ID);
			}
		}
		/// <summary>
		/// Drops the base, the materials, every loaded entry and the operator's slots, then queues
		/// AsyncDataReload to fetch the list again.
		/// </summary>
		public void ReloadSettings()
		{

			Materials.Clear();
			Charas.Clear();
			ViewChara.Clear();
			Buttons.Clear();
			Base = null;
			m_gui.ClearOperationData();
			m_async_func	= AsyncDataReload();
		}
		/// <summary>
		/// Each panel's marks are cleared and then rebuilt. With no base: party members are marked,
		/// cards at maximum level are greyed and the rest are selectable. With a base: used entries
		/// show a check, party members are marked, favourites other than the base card are greyed,
		/// and the rest are selectable.
		/// </summary>
		public void UpdatePanelSelectable()
		{
			for(int i=0; i < Buttons.Count; i++)
			{
				Buttons[i].ClearDispData();
				if (Base == null)
				{
					if (ViewChara[i]._inParty)
					{
						Buttons[i].SetInParty(true);
					}
					//素体がいないときにレベルマックスはRefineがかからないのでここだけチェック
					else if (ViewChara[i]._info.Lv == ViewChara[i]._info.MaxLv)
					{
						Buttons[i].SetSelectable(false);
					}
					else
					{
						Buttons[i].SetSelectable(true);
					}
				}
				else if (ViewChara[i]._use) 
				{
					Buttons[i].SetCheckBox(true);
				}
				else if (ViewChara[i]._inParty)
				{
					Buttons[i].SetInParty(true);
				}
				else if (ViewChara[i]._info.Favorite == 1 && Base.UniqueID != ViewChara[i]._info.UniqueID)
				{
					Buttons[i].SetSelectable(false);
				}
				else
				{
					Buttons[i].SetSelectable(true);
				}
			}
		}
		/// <summary>
		/// True when no material is a favourite; an empty material list also gives true.
		/// </summary>
		public bool CheckFavoriteMaterial()
		{
			foreach (CardData info in Materials)
			{
				if (info.Favorite == 1)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// eRefine_All expands to the four select values; any other refine sends its enum value
		/// alone, so refine 2 gives [2]. The sort is saved as a byte. Until every monster is loaded
		/// the server sorts the data; after that, the loaded entries are sorted locally.
		/// </summary>
		public void DoSort( clSortMonster.SortType sort , clRefineMonster.RefineType type)
		{
			m_select_type.Clear();
			if(type == clRefineMonster.RefineType.eRefine_All)
			{
				m_select_type.Add(1);
				m_select_type.Add(2);
				m_select_type.Add(3);
				m_select_type.Add(8);
			}
			else
			{
				m_select_type.Add((int)type);
			}
			m_sort_type = (int)sort;
			Singleton<clSaveData>.Instance.EnhanceSortType = (byte)m_sort_type;
			Singleton<clSaveData>.Instance.Export();
			if(m_is_all_get == false)
			{
				m_async_func = AsyncSortData_Net(sort, type);
			}
			else
			{
				m_async_func = AsyncSortData(sort, type);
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
		/// Each Begin method starts its popup only when no other popup coroutine is running.
		/// </summary>
		public void BeginPowerupPopup()
		{
			if(m_popup_func == null)
			{
				m_popup_func = AsyncPowerUpPopup();
			}
		}
		public void BeginPowerupErrorPopup()
		{
			if(m_popup_func == null)
			{
				m_popup_func = AsyncPowerUpErrorPopup();
			}
		}
		public void BeginErrorPopup( int err )
		{
			if(m_popup_func == null)
			{
				m_popup_func = AsyncErrorPopup(err);
			}
		}

		/// <summary>
		/// Returns 0 with no base. Each material adds the coin value of its rarity row (rarity 1
		/// reads row 0). Each active campaign then multiplies the total, and the result is rounded
		/// up. For example, two materials at 100 coins with one campaign at CoinRate 8000 give 200
		/// × 0.8 = 160. Two active campaigns multiply together.
		/// </summary>
		public int CalcUseCoins()
		{
			if (Base == null)
			{
				return 0;
			}
			ExcelDataStructure.stRarityRate[] coin;
			coin 				= Singleton<BelratorGlobal>.Instance.RarityList;
			float total_coins	= 0.0f;
			foreach (CardData info in Materials)
			{
				total_coins		+= coin[info.Rarity - 1].m_rare_coin;
			}
			if(CampaignList.Count > 0)
			{
				foreach(Campaign campaign in CampaignList)
				{
					if(LanbeTix.Utility.GetCurrentUnixTime() < campaign.EndTime)
					{
						total_coins *= campaign.CoinRate / 10000.0f;
					}
				}
			}

			return Mathf.CeilToInt(total_coins);
		}
		/// <summary>
		/// Returns 0 with no base. Each material gives PowerUpExp × (0.99 + Lv/100) × rarity
		/// rate/10000, and 1.5 times that when its attribute matches the base. For example,
		/// PowerUpExp 100 at Lv 1 with rate 10000 and a matching attribute gives 100 × 1.0 × 1.0 ×
		/// 1.5 = 150. Active campaigns then scale the sum by ExpRate/10000, and the result is
		/// rounded up.
		/// </summary>
		public int CalcExp()
		{
			if (Base == null)
			{
				return 0;
			}
			ExcelDataStructure.stRarityRate[] coin;
			coin 			 = Singleton<BelratorGlobal>.Instance.RarityList;
			float total_exp	 = 0.0f;
			foreach (CardData info in Materials)
			{
				float exp = (info.PowerUpExp * (0.99f + info.Lv / 100.0f)) * (coin[info.Rarity - 1].m_rare_exp_rate / 10000.0f);
				total_exp += exp * ((Base.Attribute == info.Attribute) ?  1.5f : 1.0f);
			}
			if(CampaignList.Count > 0)
			{
				foreach(Campaign campaign in CampaignList)
				{
					if(LanbeTix.Utility.GetCurrentUnixTime() < campaign.EndTime)
					{
						total_exp *= campaign.ExpRate / 10000.0f;
					}
				}
			}
			return Mathf.CeilToInt(total_exp);
		}

		/// <summary>
		/// The network variant is chosen while some monsters are not yet loaded. Both variants scan
		/// only the entries already in Charas.
		/// </summary>
		public void DoAutoSet()
		{
			if(m_monster_max > Charas.Count)
			{
				m_async_func = AutoSetMaterials_Net();
			}
			else
			{
				m_async_func = AutoSetMaterials();
			}
		}

		/// <summary>
		/// Collects up to 10 candidates that have rarity 2 or lower, level 1, no favourite mark, no
		/// use and no party membership. Same-attribute candidates come first, then the others. With
		/// 4 same-attribute and 9 other candidates, the result is the 4 plus the first 6 others.
		/// The second pass excludes the base's attribute, so no index is taken twice.
		/// </summary>
		IEnumerator AutoSetMaterials()
		{
			List<int> index = new List<int>();

			yield return null;
			for(int i = 0; i < Charas.Count; i++)
			{
				if(Charas[i]._info.Rarity <= 2)
				{
					if(Charas[i]._info.Attribute == Base.Attribute)
					{
						if(Charas[i]._info.Favorite == 0 && Charas[i]._use == false && Charas[i]._inParty == false && Charas[i]._info.Lv == 1)
						{
							index.Add(i);
							if(index.Count == 10)
							{
								break;
							}
						}
					}
				}
			}
			if(index.Count < 10)
			{
				for(int i = 0; i < Charas.Count; i++)
				{
					if(Charas[i]._info.Rarity <= 2)
					{
						if(Charas[i]._info.Attribute != Base.Attribute)
						{
							if(Charas[i]._info.Favorite == 0 && Charas[i]._use == false && Charas[i]._inParty == false && Charas[i]._info.Lv == 1)
							{

								index.Add(i);
								if(index.Count == 10)
								{
									break;
								}
							}
						}
					}
				}
			}
			// The operator may refuse a candidate once its slots are full, and refused candidates
			// stay unused.
			PowerUpOperator ope = m_gui.Operator;
			foreach(int i in index)
			{
				CardData info = Charas[i]._info;
				if(ope.SetMaterialChara( info ))
				{
					Materials.Add(info);
					Charas[i]._use = true;
				}
			}
			UpdateButtonParam();
			UpdatePanelSelectable();
			// With no candidate found, a full material list of 10 shows the over-registration
			// popup; otherwise the nothing-registrable popup is shown.
			if(index.Count == 0)
			{
				if(Materials.Count == 10)
				{
					BeginErrorPopup( ErrorPopupCode.OVER_REGIST );
				}
				else
				{
					BeginErrorPopup( ErrorPopupCode.NOTHING_REGISTABLE );
				}
			}
			else
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}

		}

		/// <summary>
		/// Applies the same candidate rules and popups as AutoSetMaterials to the entries already
		/// loaded.
		/// </summary>
		IEnumerator AutoSetMaterials_Net()
		{
			List<int> index = new List<int>();

			yield return null;
			for(int i = 0; i < Charas.Count; i++)
			{
				if(Charas[i]._info.Rarity <= 2)
				{
					if(Charas[i]._info.Attribute == Base.Attribute)
					{
						if(Charas[i]._info.Favorite == 0 && Charas[i]._use == false && Charas[i]._inParty == false && Charas[i]._info.Lv == 1)
						{
							index.Add(i);
							if(index.Count == 10)
							{
								break;
							}
						}
					}
				}
			}
			if(index.Count < 10)
			{
				for(int i = 0; i < Charas.Count; i++)
				{
					if(Charas[i]._info.Rarity <= 2)
					{
						if(Charas[i]._info.Attribute != Base.Attribute)
						{
							if(Charas[i]._info.Favorite == 0 && Charas[i]._use == false && Charas[i]._inParty == false && Charas[i]._info.Lv == 1)
							{

								index.Add(i);
								if(index.Count == 10)
								{
									break;
								}
							}
						}
					}
				}
			}
			PowerUpOperator ope = m_gui.Operator;
			foreach(int i in index)
			{
				CardData info = Charas[i]._info;
				if(ope.SetMaterialChara( info ))
				{
					Materials.Add(info);
					Charas[i]._use = true;
				}
			}
			UpdateButtonParam();
			UpdatePanelSelectable();
			if(index.Count == 0)
			{
				if(Materials.Count == 10)
				{
					BeginErrorPopup( ErrorPopupCode.OVER_REGIST );
				}
				else
				{
					BeginErrorPopup( ErrorPopupCode.NOTHING_REGISTABLE );
				}
			}
			else
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}

		}

		/// <summary>
		/// Sends the first-page request, then waits in turn for the response, for every GUI part
		/// and asset bundle to be ready, for the preload panel and for the sort window. Only then
		/// does it build entries and panels. The frame rate is raised during the load and restored
		/// at the end.
		/// </summary>
		IEnumerator AsyncDataLoad()
		{
			Fps = 300;
			LandeLor.Net.MonsterEnhanceTop enhance = new LandeLor.Net.MonsterEnhanceTop();

			enhance.request_.Select = m_select_type;
			enhance.request_.Sort = m_sort_type;
			enhance.Send();
			GameManager.Instance.LoadingInfo = true;
			while( enhance.IsRun() )
			{
				yield return null;
			}
			while(m_gui.IsReady() == false || m_caption.IsReady() == false || IsReady() == false || m_sort.IsReady() == false || Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData())
			{
				yield return null;
			}
			while(m_preLoad.IsReady() == false)
			{
				yield return null;
			}
			while(m_sort.IsLoadEnd() == false)
			{
				yield return null;
			}
			m_gui.SetLock(true);
			m_sort.Initialize((int)m_sort_type, 0);
			m_caption.ChangeText( Singleton<MessageManager>.Instance.GetMessage("T_Party", "chrpow_biglbl"));
			m_gui.Initialize();

			// Campaigns are stored only here, so a reload keeps the list from the first load.
			for(int i = 0; i < enhance.response_.CampaignInfoList.Count; i++)
			{
				Campaign camp = new Campaign();
				camp.CoinRate		= (int)enhance.response_.CampaignInfoList[i].CoinRate;
				camp.ExpRate		= (int)enhance.response_.CampaignInfoList[i].ExpRate;
				camp.BeGreatRate	= (int)enhance.response_.CampaignInfoList[i].BeGreatRate;
				camp.GreatExpRate	= (int)enhance.response_.CampaignInfoList[i].GreatExpRate;
				camp.EndTime		= enhance.response_.CampaignInfoList[i].EndTime;
				CampaignList.Add(camp);
			}

			m_all_monsters =
			m_monster_max = (int)enhance.response_.MonsterSum;
			string chara_num_string = Singleton<TextReplace>.Instance.Num(Singleton<MessageManager>.Instance.GetMessage("T_Party", "chrpow_chrcnt"),
				m_monster_max, Singleton<BelratorGlobal>.Instance.PlayerInfo.HolderMax);
			m_gui.SetCharacterNum(chara_num_string);

			List<LandeLor.Net.MonsterEnhanceTop.Response.MonsterData> data = enhance.response_.MonsterDataList;

			int counter = 0;
			Stopwatch sw = new Stopwatch();
			sw.Start();
			foreach(LandeLor.Net.MonsterEnhanceTop.Response.MonsterData info in data)
			{
				// Cheap devices get panels without a pooled icon and fresh entries. Other devices
				// reuse the pooled icon and entry at the same position.
				clQGuiCharaStatPanel panel;
				if(GameManager.Instance.IsCheapDevice())
				{
					panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT);
				}
				PossessionData poss;
				if(GameManager.Instance.IsCheapDevice())
				{
					poss = new PossessionData();
					poss._info = new CardData();
				}
				else
				{
					poss = DataPool[counter];
				}
				panel.Load();
				CardData card	= poss._info;
				card.UniqueID	= (int)info.UniqueId;
				card.ID 		= (int)info.MonsterId;
				card.Lv 		= (int)info.Level;
				card.Exp 		= (int)info.Exp;
				card.Favorite	= (int)info.Favorite;
				// Defaults are filled from the ID and level before the server's HP, attack and
				// experience values overwrite them. Rarity, attribute, maximum level and cost are
				// read later but are not taken from the response here.
				card.SetDefaultData(card.ID, card.Lv);
				card.HP 		= (int)info.Hp;
				card.STR 		= (int)info.Atk;
				card.NextExp 	= (int)info.ToNextExp;
				card.MaxExp 	= (int)info.ToMaxExp;
				poss._use		= false;
				poss._inParty	= (info.InParty == 1);
				Charas.Add( poss );
				ViewChara.Add( poss );
				Buttons.Add( panel );
				counter ++;
			}
			sw.Stop();
			UnityEngine.Debug.Log("CleartPanel : " + sw.Elapsed);
			sw.Reset();
			if(Buttons.Count > 0)
			{
				sw.Start();
				Stopwatch sw1 = new Stopwatch();
				sw1.Start();
				// Only the last panel's readiness is awaited before every panel is configured.
				while(Buttons[Buttons.Count - 1].IsReady() == false)
				{
					yield return null;
				}
				sw1.Stop();
				UnityEngine.Debug.Log("Loading Wait : " + sw1.Elapsed);
				for(int i = 0; i < Buttons.Count; i++)
				{
					CardData card = ViewChara[i]._info;
					clQGuiCharaStatPanel panel = Buttons[i];
					panel.SetFavorite	( card.Favorite == 1);
					panel.SetRarity		( card.Rarity );
					panel.SetType		( card.Attribute );
					panel.SetCheckBox	( false );
					panel.SetTexture	( card.ID );
					if(ViewChara[i]._inParty)
					{
						panel.SetInParty( true );
					}
					else 
					{
						panel.SetInParty( false );
					}
					if(card.Lv == card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					panel.Icon.UnuseLock(true);
					SetViewParamType(panel.Icon, (clSortMonster.SortType)(int)m_sort_type, card);
					m_gui.AddPanel( panel );
				}
				sw.Stop();
				UnityEngine.Debug.Log("LoadPanel : " + sw.Elapsed);
				sw.Reset();
			}
			m_caption.In();
			m_gui.In();
			m_gui.SetCoin(0);
			m_gui.SetExp(0);
			GameManager.Instance.LoadingInfo = false;

			// Queues the tutorial, which DoUpdate runs only after loading has finished.
			CreateTutorialParam();
			Fps = DefaultFps;
			UnityEngine.Debug.Log("End AsyncDataLoad");
		}

		/// <summary>
		/// Fetches the first page again with all four select values and sort 0, and rebuilds Charas
		/// and ViewChara without panels. The saved sort and filter are then applied through DoSort,
		/// which builds the panels.
		/// </summary>
		IEnumerator AsyncDataReload()
		{
			LandeLor.Net.MonsterEnhanceTop enhance = new LandeLor.Net.MonsterEnhanceTop();

			Singleton<BelratorGlobal>.Instance.BeginCharaIconData();
			List<long> select = new List<long> ();
			select.Add (1);
			select.Add (2);
			select.Add (3);
			select.Add (8);
			enhance.request_.Select = select;
			enhance.request_.Sort = 0;
			GameManager.Instance.LoadingInfo = true;
			enhance.Send();
			while( enhance.IsRun() )
			{
				yield return null;
			}
			m_caption.ChangeText( Singleton<MessageManager>.Instance.GetMessage("T_Party", "chrpow_biglbl"));
			m_gui.Initialize();

			m_all_monsters = 
			m_monster_max = (int)enhance.response_.MonsterSum;
			string chara_num_string = Singleton<TextReplace>.Instance.Num(Singleton<MessageManager>.Instance.GetMessage("T_Party", "chrpow_chrcnt"),
				m_monster_max, Singleton<BelratorGlobal>.Instance.PlayerInfo.HolderMax);
			m_gui.SetCharacterNum(chara_num_string);

			List<LandeLor.Net.MonsterEnhanceTop.Response.MonsterData> data = enhance.response_.MonsterDataList;

			int counter = 0;
			foreach(LandeLor.Net.MonsterEnhanceTop.Response.MonsterData info in data)
			{
				PossessionData poss;
				if(GameManager.Instance.IsCheapDevice())
				{
					poss = new PossessionData();
					poss._info = new CardData();
				}
				else
				{
					poss = DataPool[counter];
				}
				CardData card	= poss._info;
				card.UniqueID	= (int)info.UniqueId;
				card.ID 		= (int)info.MonsterId;
				card.Lv 		= (int)info.Level;
				card.Exp 		= (int)info.Exp;
				card.Favorite	= (int)info.Favorite;
				card.SetDefaultData(card.ID, card.Lv);
				card.HP 		= (int)info.Hp;
				card.STR 		= (int)info.Atk;
				card.NextExp 	= (int)info.ToNextExp;
				card.MaxExp 	= (int)info.ToMaxExp;
				poss._info		= card;
				poss._use		= false;
				poss._inParty   = (info.InParty == 1);
				Charas.Add( poss );
				ViewChara.Add( poss );
				counter ++;
			}
			m_caption.In();
			m_gui.SetCoin(0);
			m_gui.SetExp(0);
			// A four-entry select list is re-applied as eRefine_All; otherwise its first value is
			// used as the refine type.
			if(m_select_type.Count == 4)
			{
				DoSort( (clSortMonster.SortType)m_sort_type, clRefineMonster.RefineType.eRefine_All);
			}
			else
			{
				DoSort( (clSortMonster.SortType)m_sort_type, (clRefineMonster.RefineType)m_select_type[0]);
			}
			yield return null;
			CreateTutorialParam();
		}

		/// <summary>
		/// Marks the panel of every shown entry as selectable.
		/// </summary>
		void ClearSelectableChara()
		{
			for(int i=0; i < ViewChara.Count; i++)
			{
				Buttons[i].SetSelectable(true);
			}
		}

		/// <summary>
		/// Requests the next page with GetDir 0, using the given value as BaseUniqueId (DoUpdate
		/// passes the loaded count). New entries and panels are appended, and pool and icon
		/// positions continue from the current panel count. Only the new panels are configured and
		/// shown.
		/// </summary>
		IEnumerator AsyncDataLoad_More(long uniqueId)
		{
			GameManager.Instance.LoadingInfo = true;
			LandeLor.Net.MonsterMore more = new LandeLor.Net.MonsterMore();
			more.request_.GetDir = 0;
			more.request_.BaseUniqueId = uniqueId;
			more.request_.Select = m_select_type;
			more.request_.Sort = m_sort_type;

			more.Send();
			while(more.IsRun())
			{
				yield return null;
			}
			List<LandeLor.Net.MonsterMore.Response.MonsterData> data = more.response_.MonsterDataList;
			int counter = m_buttons.Count;
			int begin_index = counter;
			foreach(LandeLor.Net.MonsterMore.Response.MonsterData info in data)
			{
				clQGuiCharaStatPanel panel;
				if(GameManager.Instance.IsCheapDevice())
				{
					panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT);
				}
				PossessionData poss;
				if(GameManager.Instance.IsCheapDevice())
				{
					poss = new PossessionData();
					poss._info = new CardData();
				}
				else
				{
					poss = DataPool[counter];
				}
				// Runs before the card fields are overwritten, so a chosen base or material keeps
				// its card object and comes back marked as used.
				bool picked = TakeBackPicked(poss, (int)info.UniqueId);
				panel.Load();
				CardData card	= poss._info;
				card.UniqueID	= (int)info.UniqueId;
				card.ID 		= (int)info.MonsterId;
				card.Lv 		= (int)info.Level;
				card.Exp 		= (int)info.Exp;
				card.Favorite	= (int)info.Favorite;
				card.SetDefaultData(card.ID, card.Lv);
				card.HP 		= (int)info.Hp;
				card.STR 		= (int)info.Atk;
				card.NextExp 	= (int)info.ToNextExp;
				card.MaxExp 	= (int)info.ToMaxExp;
				poss._use		= picked;
				poss._inParty	= (info.InParty == 1);
				Charas.Add( poss );
				ViewChara.Add( poss );
				Buttons.Add( panel );
				counter ++;
			}
			if(Buttons.Count > 0)
			{
				while(Buttons[Buttons.Count - 1].IsReady() == false)
				{
					yield return null;
				}
				for(int i = begin_index; i < Buttons.Count; i++)
				{
					CardData card = ViewChara[i]._info;
					clQGuiCharaStatPanel panel = Buttons[i];
					panel.SetFavorite	( card.Favorite == 1);
					panel.SetRarity		( card.Rarity );
					panel.SetType		( card.Attribute );
					panel.SetCheckBox	( false );
					panel.SetTexture	( card.ID );
					if(ViewChara[i]._inParty)
					{
						panel.SetInParty( true );
					}
					else 
					{
						panel.SetInParty( false );
					}
					if(card.Lv == card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					panel.Icon.UnuseLock(true);
					SetViewParamType(panel.Icon, (clSortMonster.SortType)(int)m_sort_type, card);
					panel.In();
					m_gui.AddPanel( panel );
				}
			}
			// Configuring set every checkbox off, so this restores checks for the entries that
			// TakeBackPicked marked as used.
			UpdatePanelSelectable();
			GameManager.Instance.LoadingInfo = false;
		}

		/// <summary>
		/// A chosen base or material keeps its own card object, and a card object that is chosen
		/// is never overwritten with another monster. The entry that held it takes this entry's
		/// card, so no two entries share one. True when the entry is the chosen base or a material.
		/// </summary>
		bool TakeBackPicked(PossessionData poss, int uniqueId)
		{
			CardData picked = Materials.Find(obj => obj.UniqueID == uniqueId);
			if(picked == null && Base != null && Base.UniqueID == uniqueId)
			{
				picked = Base;
			}
			// For example, pool entry 0 holds material card M with unique ID 7, and ID 7 now
			// arrives at pool index 3. Entry 0 takes index 3's old card, and index 3 takes M.
			if(picked != null)
			{
				PossessionData holder = DataPool.Find(obj => obj._info == picked);
				if(holder != null)
				{
					holder._info = poss._info;
				}
				poss._info = picked;
			}
			else if(poss._info == Base || Materials.Exists(obj => obj == poss._info))
			{
				// This entry's card is still a selection for another unique ID, so a fresh card is
				// given here and the selection is not overwritten.
				poss._info = new CardData();
			}
			return (picked != null);
		}

		IEnumerator AsyncSortData_Net(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
		{
			GameManager.Instance.LoadingInfo = true;
			// A server sort discards every loaded entry and starts again from the first page. Base
			// and Materials are kept, and their entries come back marked as used.
			ViewChara.Clear();
			Charas.Clear();
			Buttons.Clear();
			m_gui.ClearPanelData();
			LandeLor.Net.MonsterEnhanceTop more = new LandeLor.Net.MonsterEnhanceTop();

			more.request_.Select = m_select_type;
			more.request_.Sort = m_sort_type;
			more.Send();
			while(more.IsRun())
			{
				yield return null;
			}
			// Only m_monster_max is updated here. m_all_monsters keeps the total from the full
			// load, so m_is_all_get follows that total.
			m_monster_max = (int)more.response_.MonsterSum;
			List<LandeLor.Net.MonsterEnhanceTop.Response.MonsterData> data = more.response_.MonsterDataList;
			int counter = 0;
			foreach(LandeLor.Net.MonsterEnhanceTop.Response.MonsterData info in data)
			{
				clQGuiCharaStatPanel panel;
				if(GameManager.Instance.IsCheapDevice())
				{
					panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT);
				}
				PossessionData poss;
				if(GameManager.Instance.IsCheapDevice())
				{
					poss = new PossessionData();
					poss._info = new CardData();
				}
				else
				{
					poss = DataPool[counter];
				}
				bool picked = TakeBackPicked(poss, (int)info.UniqueId);
				panel.Load();
				CardData card	= poss._info;
				card.UniqueID	= (int)info.UniqueId;
				card.ID 		= (int)info.MonsterId;
				card.Lv 		= (int)info.Level;
				card.Exp 		= (int)info.Exp;
				card.Favorite	= (int)info.Favorite;
				card.SetDefaultData(card.ID, card.Lv);
				card.HP 		= (int)info.Hp;
				card.STR 		= (int)info.Atk;
				card.NextExp 	= (int)info.ToNextExp;
				card.MaxExp 	= (int)info.ToMaxExp;
				poss._use		= picked;
				poss._inParty	= (info.InParty == 1);
				Charas.Add( poss );
				ViewChara.Add( poss );
				Buttons.Add( panel );
				counter ++;
			}
			if(Buttons.Count > 0)
			{
				while(Buttons[Buttons.Count - 1].IsReady() == false)
				{
					yield return null;
				}
				for(int i = 0; i < Buttons.Count; i++)
				{
					CardData card = ViewChara[i]._info;
					clQGuiCharaStatPanel panel = Buttons[i];
					panel.SetFavorite	( card.Favorite == 1);
					panel.SetRarity		( card.Rarity );
					panel.SetType		( card.Attribute );
					panel.SetCheckBox	( false );
					panel.SetTexture	( card.ID );
					if(ViewChara[i]._inParty)
					{
						panel.SetInParty( true );
					}
					else 
					{
						panel.SetInParty( false );
					}
					if(card.Lv == card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					panel.Icon.UnuseLock(true);
					SetViewParamType(panel.Icon, (clSortMonster.SortType)(int)m_sort_type, card);
					panel.In();
					m_gui.AddPanel( panel );
				}
			}
			UpdatePanelSelectable();
			GameManager.Instance.LoadingInfo = false;
		}
		/// <summary>
		/// Filters Charas with Refine into a new view list and sorts it in place, then rebuilds one
		/// panel per shown entry. Charas is not touched, so selections and their _use flags
		/// survive. Panel positions follow the new view order.
		/// </summary>
		IEnumerator AsyncSortData(clSortMonster.SortType sort, clRefineMonster.RefineType refine)
		{
			GameManager.Instance.LoadingInfo = true;
			Buttons.Clear();
			m_gui.ClearPanelData();
			m_view_charas = clRefineMonster.Refine(Charas, refine);
			yield return null;
			clSortMonster.Sort(ViewChara ,sort);
			int counter = 0;
			foreach(PossessionData data in ViewChara)
			{
				clQGuiCharaStatPanel panel;
				if(GameManager.Instance.IsCheapDevice())
				{
					panel = new clQGuiCharaStatPanel(null, PostRenderManager.emGuiLayer.DEFAULT);
				}
				else
				{
					panel = new clQGuiCharaStatPanel(Singleton<BelratorGlobal>.Instance.CharaIconList[counter], PostRenderManager.emGuiLayer.DEFAULT);
				}
				panel.Load();
				Buttons.Add(panel);
				counter ++;
			}
			if(Buttons.Count > 0)
			{
				while(Buttons[Buttons.Count - 1].IsReady() == false)
				{
					yield return null;
				}
				for(int i = 0; i < Buttons.Count; i++)
				{
					CardData card = ViewChara[i]._info;
					clQGuiCharaStatPanel panel = Buttons[i];
					panel.SetFavorite	( card.Favorite == 1);
					panel.SetType		( card.Attribute );
					panel.SetCheckBox	( false );
					panel.SetTexture	( card.ID );
					if(ViewChara[i]._inParty)
					{
						panel.SetInParty( true );
					}
					else 
					{
						panel.SetInParty( false );
					}
					if(card.Lv == card.MaxLv)
					{
						panel.SetSelectable(false);
					}
					else
					{
						panel.SetSelectable(true);
					}
					panel.Icon.UnuseLock(true);
					SetViewParamType(panel.Icon, (clSortMonster.SortType)(int)m_sort_type, card);
					panel.In();
					m_gui.AddPanel( panel );
				}
			}
			// Passes the new view list to the GUI after the panels are added, and then refreshes
			// their selectable marks.
			m_gui.UpdatePanelData( ViewChara );
			UpdatePanelSelectable();
			GameManager.Instance.LoadingInfo = false;
		}

		/// <summary>
		/// Builds the messages in the same order as ErrorPopupCode, shows the one at errtype, and
		/// waits until any button returns an index of zero or more before closing. An errtype
		/// outside 0–7 would index past the array.
		/// </summary>
		IEnumerator AsyncErrorPopup( int errtype)
		{
			MessageManager msg = Singleton<MessageManager>.Instance;
			string[] err_msg = new string[]
				{
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg4_msg"),
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg5_msg"),
				msg.GetMessage( "T_Party", "chrpow_cmn_favorite"),
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg6_msg"),
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg7_msg"),
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg8_msg"),
				msg.GetMessage( "T_Party", "chrpow_cmn_favorite_aft"),
				msg.GetMessage( "T_Party", "chrpow_cmn_powjudg10_msg")
				};
			
			int input_button = -1;
			GetPopupWindow1().SetText(err_msg[errtype]);
			GetPopupWindow1().In();
			while(input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}
		IEnumerator AsyncPowerUpPopup()
		{
			MessageManager msg = Singleton<MessageManager>.Instance;
			clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			// "{0, 9}" right-aligns each number in nine characters, so 1234 becomes five spaces
			// followed by 1234.
			string nextnum_str = string.Format("{0, 9}", Base.NextExp);
			string maxnum_str = string.Format("{0, 9}", Base.MaxExp);
			string price_str = string.Format("{0, 9}", CalcUseCoins());
			string money_str = string.Format("{0, 9}", player.Coin);
			string common = msg.GetMessage("T_Party", "chrpow_cmn_powjudg1_msg");
			string rare = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg2_msg"),
				3);
			string price = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg2_coin1"),
				price_str);
			string money = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg2_coin2"),
				money_str);
			string next = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg10_exp"),
				nextnum_str);
			string max = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg10_expMax"),
				maxnum_str);

			// The warning text replaces the common one when any material has rarity 3 or higher.
			bool isRare = false;
			foreach (CardData info in Materials)
			{
				if (info.Rarity >= 3)
				{
					isRare = true;
					break;
				}
			}

			string message;

			if(isRare)
			{
				message = rare + "\n" + next + "\n" + max + "\n" + price + "\n" + money;
			}
			else
			{
				message = common + "\n" + next + "\n" + max + "\n" + price + "\n" + money;
			}

			int input_button = -1;
			GetPopupWindow2().SetText(message);
			GetPopupWindow2().In();
			while(input_button < 0)
			{
				input_button = GetPopupWindow2().GetTouchButton();
				yield return null;
			}
			GetPopupWindow2().Out();

			// Button 0 confirms: the base and materials are published globally, the effect scene
			// is created, and Resume is told to reload on return. Any other button only closes the
			// popup.
			if(input_button == 0)
			{
				Singleton<BelratorGlobal>.Instance.PowerUpCard = Base;
				Singleton<BelratorGlobal>.Instance.PowerUpMaterials = Materials;
				CreateLocalScene("PowerUpEffectScene");
				m_IsToPowerUp = true;
			}
		}
		/// <summary>
		/// Shows the coin-shortage message with the required cost and the player's coins, and
		/// closes on any button.
		/// </summary>
		IEnumerator AsyncPowerUpErrorPopup()
		{
			MessageManager msg = Singleton<MessageManager>.Instance;
			clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			string common = msg.GetMessage("T_Party", "chrpow_cmn_powjudg3_msg");
			string price = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg3_coin1"),
				CalcUseCoins());
			string money = Singleton<TextReplace>.Instance.Num(msg.GetMessage("T_Party", "chrpow_cmn_powjudg3_coin2"),
				player.Coin);

			string message = common + "\n" + price + "\n" + money;
			int input_button = -1;
			GetPopupWindow1().SetText(message);
			GetPopupWindow1().In();
			while(input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}
		/// <summary>
		/// With fewer than two monsters, sub-step 0 runs and the tutorial is not marked finished;
		/// otherwise sub-step 1 runs and marks it finished.
		/// </summary>
		protected override void CreateTutorialParam()
		{
			if (m_monster_max < 2)
			{
				m_tuto_func = AsyncTutorial(16, 0, false);
			}
			else
			{
				m_tuto_func = AsyncTutorial(16, 1, true);
			}
		}
		/// <summary>
		/// Ends at once when the tutorial is already finished. Otherwise it runs the talk sub-scene
		/// until it closes, and when last is true it records completion and waits for the save to
		/// finish.
		/// </summary>
		IEnumerator AsyncTutorial(int id, int sub, bool last)
		{
			if (GetSaveDataInstance().IsEndTutorial(id))
			{
				yield return true;
				yield break;
			}
			CreateTalkSubScene(id, sub, Parent);
			while (IsRunLocalScene(Parent))
			{
				yield return null;
			}
			if (last)
			{
				TutorialFnish(id);
				while(IsRunTutorialSaveProto())
				{
					yield return null;
				}
			}
			yield break;
		}

		/// <summary>
		/// Shows the value that matches the sort on the icon: rarity for newest and rarity sorts,
		/// level, cost, HP or attack. Any other sort type adds nothing.
		/// </summary>
		void SetViewParamType(clQGuiCharacter button, clSortMonster.SortType sort, CardData info)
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
			}
		}
	}
}
