/*
 * Shows the detail screen for one character card: a 3D model viewed through its own camera, stats,
 * skills and two extra ability slots. DoAwake builds the GUI, starts the model load and the camera
 * rig, and hides the main menu. DoUpdate then drives everything through the single m_async_func
 * enumerator, which runs first the init routine and later whatever popup or favorite toggle a
 * button handler put there. Starting a new routine replaces the one in progress. Leave and Release
 * undo the camera, culling and menu changes in reverse, and DoFinalize deletes the GUI.
 */
using System.Collections;
using UnityEngine;
using LandeLor.Core;
using LanbeTix;

// 能力詳細画面
namespace LandeLor.Game
{
	/// <summary>
	/// シーンクラス
	/// </summary>
	public class CharaDetailScene : LocalSceneBase
	{
		private clQGuiCharaDetail		m_gui;				// GUIオブジェクトのクラス
		private CardData				m_info;
		/// <summary>
		/// The only running coroutine for this scene, advanced one step per DoUpdate; init,
		/// favorite toggles and every popup are stored here.
		/// </summary>
		private IEnumerator				m_async_func;
		private int						m_party_no;
		private bool					m_is_net;
		/// <summary>
		/// Read by AsyncInitFunc after it waits for readiness, so SetShowAbilityPanel and
		/// SetOthersCard must be called before the init routine reaches that point.
		/// </summary>
		private bool					m_is_show_panel = true;
		private bool					m_is_favorite;
		private bool					m_is_skill_popup = true;
		private bool					m_others_card;
		private int						m_others_user_id;
		private int						m_others_unique_id;
		private AssetBundleRequests		m_assetBundleRequests;	// AssetBundleから呼び出しのクラス。
		private clCharaModel			chara_model;

		private GameObject				detail_cam;
		private GameObject				m_cameraRef;
		private GameObject				m_cameraRefObj;
		private GameObject				main_cam;
		/// <summary>
		/// Main camera's culling mask as it was before DoAwake cleared layer 20; Release writes it
		/// back.
		/// </summary>
		private int						cam_mask;


		public bool IsSkillPopup
		{
			get { return m_is_skill_popup; }
			set { m_is_skill_popup = value; }
		}

		/// <summary>
		/// isNet selects whether stats come from the MonsterDetail server request or from local
		/// card data; isFavorite false hides the favorite button after init and on every Resume.
		/// </summary>
		public CharaDetailScene(LocalSceneList parent, bool isNet = true, bool isFavorite = true) : base(parent)
		{
			m_is_net = isNet;
			m_is_favorite = isFavorite;
		}

		/// <summary>
		/// 初期化関数
		/// </summary>
		public override void DoAwake()
		{
			// GUIクラスを作る
			m_gui = new clQGuiCharaDetail(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			m_gui.SetDelegate(
				new DetailButtonDelegate(this),
				new CaptionButtonDelegate(this),
				new SkillButtonDelegate(this));

			// Read once here, and every later method uses this same card for ID, level, ability
			// slots and the Favorite flag.
			m_info = Singleton<BelratorGlobal>.Instance.InfomationCard;

			// アタッチするリソースを読み込む
			m_gui.Load();

			// Only creates the enumerator; none of AsyncInitFunc runs until DoUpdate first calls
			// MoveNext.
			m_async_func = AsyncInitFunc();

			if (m_assetBundleRequests == null)
			{
				m_assetBundleRequests = new AssetBundleRequests(150);
			}
			// Loading is only queued here; LoadingAssetBundle finishes setup of the model once the
			// requests stop trying.
			chara_model = new clCharaModel(m_info.ID, 0);
			chara_model.LoadModel(m_assetBundleRequests);

			InitializeCommonGui();
			detail_cam = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Camera/Prefabs/DetailCamera"));
			m_cameraRef = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Camera/Prefabs/camera00"));
			if (m_cameraRef != null)
			{
				// The detail camera copies the pose of a child of this looping animated rig each
				// frame in DoUpdate, so the view orbits with the animation.
				m_cameraRef.animation.Play("camera10");
				m_cameraRef.animation.wrapMode = WrapMode.Loop;
				m_cameraRef.SetActive(true);
				Transform	parent = m_cameraRef.transform;
				// Attaches to the first child when present, so the reference follows the animated
				// joint rather than the rig root.
				if (m_cameraRef.transform.childCount > 0)
				{
					parent = m_cameraRef.transform.GetChild(0);
				}
				m_cameraRefObj = new GameObject("CameraRefObj");
				m_cameraRefObj.transform.parent = parent;
				m_cameraRefObj.transform.localPosition = Vector3.zero;
				// Turned 180° about Y, so the camera looks back along the reference's forward
				// axis.
				m_cameraRefObj.transform.localEulerAngles = new Vector3(0, 180, 0);
			}
			main_cam = GameObject.Find("Main Camera");
			if (main_cam != null)
			{
				Camera	cam_main = main_cam.GetComponent<Camera>();
				Camera	cam_sub = detail_cam.GetComponent<Camera>();
				if (cam_main != null && cam_sub != null)
				{
					// Layer 20 becomes exclusive to the detail camera: 1 << 20 is 0x100000, the
					// main camera drops that bit, and the sub camera renders only that bit,
					// matching the model's SetLayer(20).
					cam_mask = cam_main.cullingMask;
					cam_main.cullingMask &= ~(1 << 20);
					cam_sub.cullingMask = (1 << 20);
				}
			}
			// メインメニューの非表示
			Singleton<BelratorGlobal>.Instance.MainMenu.SetButtonListState(false);
			Singleton<BelratorGlobal>.Instance.MainMenu.setDispPlayerStat(false);
		}

		/// <summary>
		/// アセットバンドル完了を待つ
		/// </summary>
		public bool LoadingAssetBundle()
		{
			// アセットバンドルの取得中
			if (Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() == true)
				return false;

			// Returns true only while requests are still in flight; every other path returns
			// false, so callers cannot tell finished from failed.
			if (m_assetBundleRequests != null)
			{
				if (m_assetBundleRequests.IsTrying())
					return true;
				// On error the request object is kept, so this check and its log run again on the
				// next call.
				if (m_assetBundleRequests.HasError())
				{
					DebugLog("model data load failed !!");
					return false;
				}

				// Clearing the requests makes the model setup below run only once.
				m_assetBundleRequests = null;
				chara_model.ModelBase.SetLayer(20);
				chara_model.ModelBase.SetActive(true);
				// Motion names come from the last four digits of the ID: ID 120034 gives index 34,
				// motion "M0034_00", played looping.
				int index = m_info.ID % 10000;
				chara_model.ModelBase.transform.position = GetModelPos(m_info.ID);
				string motion = "M" + index.ToString("D4");
				chara_model.ModelBase.PlayMotion(motion + "_00", true);
			}

			return false;
		}

		/// <summary>
		/// Per-model display offsets are stored in thousandths: m_detail_x 250 becomes 0.25. IDs
		/// whose last four digits fall outside the table keep a zero offset.
		/// </summary>
		private Vector3 GetModelPos(int charaId)
		{
			Vector3		offset = Vector3.zero;
			int			model_no = charaId % 10000;
			if (model_no >= 0 && model_no < Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length)
			{
				offset.x = Singleton<BelratorGlobal>.Instance.MonstDispOffset[model_no].m_detail_x / 1000f;
				offset.y = Singleton<BelratorGlobal>.Instance.MonstDispOffset[model_no].m_detail_y / 1000f;
				offset.z = Singleton<BelratorGlobal>.Instance.MonstDispOffset[model_no].m_detail_z / 1000f;
			}
			// MultiplyVector applies only the camera's rotation and scale, so the offset is turned
			// into the camera's frame without adding its position.
			return detail_cam.transform.localToWorldMatrix.MultiplyVector(offset);
		}
		
		/// <summary>
		/// 更新関数(Update関数から呼び出す)
		/// </summary>
		public override void DoUpdate()
		{
			switch (SceneState)
			{
				// If DoUpdate reaches Awake with no coroutine, it runs DoAwake itself; later
				// frames step AsyncInitFunc, and when it ends buttons are enabled and the state
				// moves to Update.
				case STATE.eState_Awake:
					// 初期化処理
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
					// Polled every frame in Update, which finishes the model setup as soon as the
					// bundle load ends; the result is not used.
					LoadingAssetBundle();
					if (m_async_func != null)
					{
						// A finished enumerator is dropped, so button handlers can queue the next
						// routine into an empty slot.
						if (!m_async_func.MoveNext())
						{
							m_async_func = null;
						}
					}
					break;
			}

			// Runs in every state, keeping the detail camera on the animated reference point each
			// frame.
			if (detail_cam != null && m_cameraRefObj != null)
			{
				detail_cam.transform.position = m_cameraRefObj.transform.position;
				detail_cam.transform.rotation = m_cameraRefObj.transform.rotation;
			}
		}

		/// <summary>
		/// 休止
		/// </summary>
		public override void Sleep()
		{
			// ModelBase may still be null if the scene sleeps before the model has loaded.
			if (chara_model != null && chara_model.ModelBase != null)
			{
				chara_model.ModelBase.SetActive(false);
			}
			m_gui.Off();
			// Puts the main menu back while another scene is on top; Resume hides it again.
			Singleton<BelratorGlobal>.Instance.MainMenu.SetButtonListState(true);
			Singleton<BelratorGlobal>.Instance.MainMenu.setDispPlayerStat(true);
		}

		/// <summary>
		/// 復帰
		/// </summary>
		public override void Resume()
		{
			Singleton<BelratorGlobal>.Instance.MainMenu.SetButtonListState(false);
			Singleton<BelratorGlobal>.Instance.MainMenu.setDispPlayerStat(false);
			m_gui.In();
			if (chara_model != null && chara_model.ModelBase != null)
			{
				chara_model.ModelBase.SetActive(true);
			}
			// If the scene resumes before loading completes, ModelBase may be null here, and the
			// motion is started once loading finishes.
			string		motion = "M" + (m_info.ID % 10000).ToString("D4");
			if (chara_model != null && chara_model.ModelBase != null)
				chara_model.ModelBase.PlayMotion(motion + "_00", true);
			// Reapplies the stored favorite state to the GUI whenever the scene returns to the
			// front.
			m_gui.SetFavorite(m_info.Favorite != 0);
			if (!m_is_favorite)
			{
				m_gui.HideFavoriteButton();
			}
		}

		/// <summary>
		/// 離脱
		/// </summary>
		public override void Leave()
		{
			// Both shared popups are closed, so a popup coroutine cut short by leaving does not
			// leave a window open.
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
			Singleton<BelratorGlobal>.Instance.MainMenu.SetButtonListState(true);
			Singleton<BelratorGlobal>.Instance.MainMenu.setDispPlayerStat(true);
			// Release runs before PopScene so that camera objects and the main camera mask are
			// restored before the previous scene takes over.
			Release();
			Parent.PopScene();
		}

		/// <summary>
		/// リソース解放
		/// </summary>
		public override void Release()
		{
			if (chara_model != null)
			{
				chara_model.Release();
			}
			// Unity's overloaded bool test also treats already-destroyed objects as absent.
			if (m_cameraRefObj)
			{
				UnityEngine.Object.Destroy(m_cameraRefObj);
				m_cameraRefObj = null;
			}
			if (m_cameraRef)
			{
				UnityEngine.Object.Destroy(m_cameraRef);
				m_cameraRef = null;
			}
			if (detail_cam)
			{
				UnityEngine.Object.Destroy(detail_cam);
				detail_cam = null;
			}
			// Restores the culling mask saved in DoAwake so the main camera renders layer 20
			// again.
			if (main_cam)
			{
				Camera	cam_main = main_cam.GetComponent<Camera>();
				if (cam_main != null)
				{
					cam_main.cullingMask = cam_mask;
				}
				main_cam = null;
			}
			if (m_gui != null)
			{
				m_gui.Off();
			}
		}

		/// <summary>
		/// 解放
		/// </summary>
		public override void DoFinalize()
		{
			// Release only turns the GUI off; it is deleted here, at final teardown.
			if (m_gui != null)
			{
				m_gui.Delete();
			}
		}

		public void SetFavoriteParam()
		{
			// Replaces whatever routine is running; the toggle direction is decided from Favorite
			// when the routine starts.
			m_async_func = AsyncFavoriteChange();
		}

		public void SetShowAbilityPanel(bool isShow, int partyNo)
		{
			m_is_show_panel = isShow;
			m_party_no = partyNo;
		}

		public void SetOthersCard(int user_id, int unique_id)
		{
			m_others_card = true;
			m_others_user_id = user_id;
			m_others_unique_id = unique_id;
		}

		public void PopupQuickMagicInfo()
		{
			m_async_func = AsyncQuickMagicInfo();
		}

		public void PopupChargeMagicInfo()
		{
			m_async_func = AsyncChargeMagicInfo();
		}

		public void PopupStatus()
		{
			m_async_func = AsyncStatusInfo();
		}

		/// <summary>
		/// Index 2 is the card's own ability, 3 is extra slot 0, and any other index is slot 1. A
		/// slot with OpenLevel 0 shows the no-ability message, and one above the card level shows
		/// the slot message with that level filled in. A slot holding a monster shows that
		/// monster's ability, and an open empty slot shows the setok message.
		/// </summary>
		public void PopupAbilityInfo(int index)
		{
			if (index == 2)
			{
				m_async_func = AsyncAbilityInfo(m_info.AbilityID);
			}
			else if (index == 3)
			{
				if (m_info.AddAbility[0].OpenLevel == 0)
				{
					m_async_func = AsyncAbilityError(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_ability"));
				}
				else if (m_info.AddAbility[0].OpenLevel > m_info.Lv)
				{
					m_async_func = AsyncAbilityError(Singleton<TextReplace>.Instance.Num(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_slot"), m_info.AddAbility[0].OpenLevel));
				}
				else if (m_info.AddAbility[0].MonsterID > 0)
				{
					m_async_func = AsyncAbilityInfo(m_info.AddAbility[0].AbilityID);
				}
				else
				{
					m_async_func = AsyncAbilityError(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_setok"));
				}
			}
			else
			{
				if (m_info.AddAbility[1].OpenLevel == 0)
				{
					m_async_func = AsyncAbilityError(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_ability"));
				}
				else if (m_info.AddAbility[1].OpenLevel > m_info.Lv)
				{
					m_async_func = AsyncAbilityError(Singleton<TextReplace>.Instance.Num(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_slot"), m_info.AddAbility[1].OpenLevel));
				}
				else if (m_info.AddAbility[1].MonsterID > 0)
				{
					m_async_func = AsyncAbilityInfo(m_info.AddAbility[1].AbilityID);
				}
				else
				{
					m_async_func = AsyncAbilityError(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_setok"));
				}
			}
		}

		public void SetFavoriteButtonEnable(bool bEnable)
		{
		}

		private IEnumerator AsyncInitFunc()
		{
			// Flags loading for the whole game; cleared only at the end of this routine.
			GameManager.Instance.LoadingInfo = true;

			// Waits for both the scene and the GUI before Initialize, since the GUI setters below
			// need loaded resources.
			while (!IsReady() || !m_gui.IsReady())
			{
				yield return null;
			}

			m_gui.Initialize();

			if (m_is_net)
			{
				LandeLor.Net.MonsterDetail		protocol = new LandeLor.Net.MonsterDetail();
				// Another player's card is requested with their user and unique IDs; otherwise the
				// player's own ID and this card's UniqueID are used.
				if (m_others_card)
				{
					protocol.request_.UserId = m_others_user_id;
					protocol.request_.UniqueId = m_others_unique_id;
				}
				else
				{
					protocol.request_.UserId = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id;
					protocol.request_.UniqueId = m_info.UniqueID;
				}
				if (m_is_show_panel)
				{
					// PartyNo 0 is sent when the ability panel is hidden.
					protocol.request_.PartyNo = m_party_no;
				}
				else
				{
					protocol.request_.PartyNo = 0;
				}
				protocol.Send();
				while (protocol.IsRun())
				{
					yield return null;
				}

				// The server response supplies level, max level, HP, ATK and favorite. Name,
				// species, cost, type, rarity and skills come from SetDefaultData and the Excel
				// table for this ID and level.
				ExcelDataStructure.stMonsterList	monstData = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_info.ID);
				string	name_id = GetStringFromBytes(monstData.m_name_msg_id);
				m_info.SetDefaultData(m_info.ID, m_info.Lv);
				m_gui.Initialize();
				m_gui.SetName(Singleton<MessageManager>.Instance.GetMessage("Monster_name", name_id));
				m_gui.SetSpecies(monstData.m_race_no);
				m_gui.SetCost(m_info.Cost);
				m_gui.SetLevel((int)protocol.response_.NowLevel);
				m_gui.SetMaxLevel((int)protocol.response_.MaxLevel);
				m_gui.SetHpNum((int)protocol.response_.Hp);
				m_gui.SetAtkNum((int)protocol.response_.Atk);
				m_gui.SetType(m_info.Attribute);
				m_gui.SetRarityIcon(m_info.Rarity, m_info.ID);
				m_gui.SetFavorite(protocol.response_.Favorite == 1);
				// Keeps the card's flag in step with the server, since AsyncFavoriteChange toggles
				// based on this value.
				m_info.Favorite = (int)protocol.response_.Favorite;
				m_gui.SetSkillData(0, m_info.QuickMagicID);
				m_gui.SetSkillData(1, m_info.ChargeMagicID);
				m_gui.SetSkillData(2, m_info.AbilityID);
				m_gui.SetAbilityCost(0, m_info.Capacity);
			}
			else
			{
				ExcelDataStructure.stMonsterList	monstData = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_info.ID);
				string	name_id = GetStringFromBytes(monstData.m_name_msg_id);
				m_gui.Initialize();
				m_info.SetDefaultData(m_info.ID, m_info.Lv);
				m_gui.SetName(Singleton<MessageManager>.Instance.GetMessage("Monster_name", name_id));
				m_gui.SetSpecies(monstData.m_race_no);
				m_gui.SetCost(m_info.Cost);
				m_gui.SetLevel(m_info.Lv);
				m_gui.SetMaxLevel(m_info.MaxLv);
				m_gui.SetHpNum(m_info.HP);
				m_gui.SetAtkNum(m_info.STR);
				m_gui.SetType(m_info.Attribute);
				m_gui.SetRarityIcon(m_info.Rarity, m_info.ID);
				m_gui.SetFavorite(m_info.Favorite == 1);
				m_gui.SetSkillData(0, m_info.QuickMagicID);
				m_gui.SetSkillData(1, m_info.ChargeMagicID);
				m_gui.SetSkillData(2, m_info.AbilityID);
				m_gui.SetAbilityCost(0, m_info.Capacity);
			}

			m_gui.SetShowAbilityPanel(m_is_show_panel);
			// Sets the default for the slot detail buttons; the slot checks below can turn a slot
			// off again.
			m_gui.SetShowAbilityDetail(3, IsSkillPopup);
			m_gui.SetShowAbilityDetail(4, IsSkillPopup);
			if (m_is_show_panel)
			{
				// Sums the level-1 cost of each monster set in a slot: monsters costing 5 and 8
				// give 13, shown against the card's Capacity.
				int		abi_cost = 0;
				m_gui.SetShowAbilityPanel(true);
				if (m_info.AddAbility[0].OpenLevel == 0)
				{
					m_gui.SetShowAbilityDetail(3, false);
					m_gui.SetAbilityMonster(3, -1);
					m_gui.CannotSetAbility(3);
					m_gui.SetSkillSelectable(3, false);
				}
				else if (m_info.AddAbility[0].OpenLevel > m_info.Lv)
				{
					m_gui.SetAbilityMonster(3, -1);
					m_gui.SetSkillLockLevel(3, m_info.AddAbility[0].OpenLevel);
				}
				else if (m_info.AddAbility[0].MonsterID > 0)
				{
					CardData	slot_card = new CardData();
					slot_card.SetDefaultData(m_info.AddAbility[0].MonsterID, 1);
					abi_cost += slot_card.Cost;
					m_gui.SetAbilityMonster(3, m_info.AddAbility[0].MonsterID);
				}
				else
				{
					m_gui.SetAbilityMonster(3, -1);
				}
				if (m_info.AddAbility[1].OpenLevel == 0)
				{
					m_gui.SetShowAbilityDetail(4, false);
					m_gui.SetAbilityMonster(4, -1);
					m_gui.SetSkillSelectable(4, false);
					m_gui.CannotSetAbility(4);
				}
				else if (m_info.AddAbility[1].OpenLevel > m_info.Lv)
				{
					m_gui.SetAbilityMonster(4, -1);
					m_gui.SetSkillLockLevel(4, m_info.AddAbility[1].OpenLevel);
				}
				else if (m_info.AddAbility[1].MonsterID > 0)
				{
					CardData	slot_card = new CardData();
					slot_card.SetDefaultData(m_info.AddAbility[1].MonsterID, 1);
					abi_cost += slot_card.Cost;
					m_gui.SetAbilityMonster(4, m_info.AddAbility[1].MonsterID);
				}
				else
				{
					m_gui.SetAbilityMonster(4, -1);
				}
				m_gui.SetAbilityCost(abi_cost, m_info.Capacity);
			}
			else
			{
				// With the panel hidden, no slot shows a monster, even a filled one; only locked
				// and unavailable states are marked.
				if (m_info.AddAbility[0].OpenLevel == 0)
				{
					m_gui.SetAbilityMonster(3, -1);
					m_gui.SetSkillSelectable(3, false);
					m_gui.CannotSetAbility(3);
				}
				else if (m_info.AddAbility[0].OpenLevel > m_info.Lv)
				{
					m_gui.SetAbilityMonster(3, -1);
					m_gui.SetSkillLockLevel(3, m_info.AddAbility[0].OpenLevel);
				}
				else
				{
					m_gui.SetAbilityMonster(3, -1);
				}
				if (m_info.AddAbility[1].OpenLevel == 0)
				{
					m_gui.SetAbilityMonster(4, -1);
					m_gui.SetSkillSelectable(4, false);
					m_gui.CannotSetAbility(4);
				}
				else if (m_info.AddAbility[1].OpenLevel > m_info.Lv)
				{
					m_gui.SetAbilityMonster(4, -1);
					m_gui.SetSkillLockLevel(4, m_info.AddAbility[1].OpenLevel);
				}
				else
				{
					m_gui.SetAbilityMonster(4, -1);
				}
			}

			// The GUI is shown only after every field has been filled.
			m_gui.In();
			if (!m_is_favorite)
			{
				m_gui.HideFavoriteButton();
			}
			GameManager.Instance.LoadingInfo = false;
		}

		/// <summary>
		/// お気に入り変更の設定
		/// </summary>
		private IEnumerator AsyncFavoriteChange()
		{
			// Favorite 0 means not a favorite. Set or reset is chosen from the current value, and
			// the local flag and button change once the request stops running, without reading a
			// response.
			if (m_info.Favorite == 0)
			{
				LandeLor.Net.MonsterFavoriteSet	protocol = new LandeLor.Net.MonsterFavoriteSet();
				protocol.request_.UniqueId = m_info.UniqueID;
				protocol.Send();
				while (protocol.IsRun())
				{
					yield return null;
				}
				m_info.Favorite = 1;
				m_gui.SetFavorite(true);
			}
			else
			{
				LandeLor.Net.MonsterFavoriteReset	protocol = new LandeLor.Net.MonsterFavoriteReset();
				protocol.request_.UniqueId = m_info.UniqueID;
				protocol.Send();
				while (protocol.IsRun())
				{
					yield return null;
				}
				m_info.Favorite = 0;
				m_gui.SetFavorite(false);
			}
		}

		/// <summary>
		/// クイックマジック情報を表示する
		/// </summary>
		private IEnumerator AsyncQuickMagicInfo()
		{
			GetPopupWindow1().SetText(Singleton<BelratorGlobal>.Instance.CreateQuickMagicComment(m_info.QuickMagicID));
			GetPopupWindow1().In();
			int		input_button = -1;
			// GetTouchButton returns a negative value until a button is pressed; the coroutine
			// polls it once per frame, then closes the popup.
			while (input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		/// <summary>
		/// チャージマジック情報を表示する
		/// </summary>
		private IEnumerator AsyncChargeMagicInfo()
		{
			// m_correct from the charge magic data is placed into the party_chara_charge message,
			// separated from the description by a blank line.
			int		turn = ChargeMagic.FindChargeMagicDataPlayer(m_info.ChargeMagicID).m_correct;
			string	text = Singleton<BelratorGlobal>.Instance.CreateChargeMagicComment(m_info.ChargeMagicID);
			string	correct = Singleton<TextReplace>.Instance.Num(Singleton<MessageManager>.Instance.GetMessage("T_Party", "party_chara_charge"), turn);
			GetPopupWindow1().SetText(text + "\n\n" + correct);
			GetPopupWindow1().In();
			int		input_button = -1;
			while (input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		/// <summary>
		/// ステータス情報を表示する
		/// </summary>
		private IEnumerator AsyncStatusInfo()
		{
			CardData	info = new CardData();
			// The card's stats are recomputed at MaxLv into a separate CardData, so the popup
			// shows stats at full level. {0, 5} right-aligns in five characters, so 1234 shows as
			// " 1234".
			info.SetDefaultData(m_info.ID, m_info.MaxLv);
			string	max_hp = "MaxHP  : " + string.Format("{0, 5}", info.HP);
			string	max_atk = "MaxATK : " + string.Format("{0, 5}", info.STR);
			GetPopupWindow1().SetText(max_hp + "\n" + max_atk);
			GetPopupWindow1().In();
			int		input_button = -1;
			while (input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		/// <summary>
		/// アビリティ情報を表示する
		/// </summary>
		private IEnumerator AsyncAbilityInfo(int ab_id)
		{
			string	text = Singleton<BelratorGlobal>.Instance.CreateAbilityComment(ab_id);
			GetPopupWindow1().SetText(text);
			GetPopupWindow1().In();
			int		input_button = -1;
			while (input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		/// <summary>
		/// Same single-button popup as AsyncAbilityInfo, but it shows a ready-made message, used
		/// for locked, unavailable or empty slots.
		/// </summary>
		private IEnumerator AsyncAbilityError(string msg)
		{
			GetPopupWindow1().SetText(msg);
			GetPopupWindow1().In();
			int		input_button = -1;
			while (input_button < 0)
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		public override void OnGuiUpdate()
		{
			base.OnGuiUpdate();
			
			// Debug overlay only. It shows the model's position in the detail camera's frame,
			// times 1000, so the numbers can be copied into the offset table read by GetModelPos.
			if (Singleton<BelratorGlobal>.Instance.DebugMode != 0)
			{
				if (detail_cam != null && chara_model != null && chara_model.ModelBase != null)
				{
					float	rect_w = 500f;
					float	rect_x = 1080f - rect_w;
					Vector3	target_pos = detail_cam.transform.worldToLocalMatrix.MultiplyPoint(chara_model.ModelBase.transform.position);
					Vector3	zero_pos = detail_cam.transform.worldToLocalMatrix.MultiplyPoint(Vector3.zero);
					// Subtracting the transformed origin drops the translation, leaving only the
					// rotated vector, which is the inverse of GetModelPos's MultiplyVector.
					target_pos = target_pos - zero_pos;
					Vector3	world_pos = detail_cam.transform.localToWorldMatrix.MultiplyVector(target_pos);
					GUI.Label(QuestScene.ScaledRect(rect_x, 80f, rect_w, 80f), string.Format("Offset({0:F2},{1:F2},{2:F2})", target_pos.x * 1000f, target_pos.y * 1000f, target_pos.z * 1000f));
					GUI.Label(QuestScene.ScaledRect(rect_x, 160f, rect_w, 80f), string.Format("WorldPos({0:F2},{1:F2},{2:F2})", world_pos.x, world_pos.y, world_pos.z));
				}
			}
		}

		/// <summary>
		/// キャプションボタンメッセージハンドラクラス
		/// </summary>
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			/// <summary>
			/// アニメーション終了時のハンドラ
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				// The caption button's animation end closes this screen through Leave.
				LocalSceneBase		parent_scene = (LocalSceneBase)ParentScene;
				parent_scene.Leave();
				return false;
			}
		}

		/// <summary>
		/// 詳細ボタンメッセージハンドラクラス
		/// </summary>
		private class DetailButtonDelegate : InputDelegate
		{
			public DetailButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			/// <summary>
			/// アニメーション終了時のハンドラ
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				if (param.Length >= 1)
				{
					CharaDetailScene	parent_scene = (CharaDetailScene)ParentScene;
					// The button index arrives as the first parameter in text form. 0 toggles
					// favorite, 1 opens the forum scene on top of this one, and any other value
					// shows the max-status popup.
					int		idx = int.Parse(param[0].ToString());
					if (idx == 0)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
						parent_scene.SetFavoriteParam();
					}
					else if (idx == 1)
					{
						// 育て方フォーラム
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
						MonsterForumScene	forum_scene = new MonsterForumScene(parent_scene.Parent);
						// The forum scene is pushed on the parent list, so this scene gets Sleep
						// and later Resume rather than Leave.
						parent_scene.Parent.PushScene(forum_scene);
					}
					else
					{
						parent_scene.PopupStatus();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// スキルボタンメッセージハンドラクラス
		/// </summary>
		private class SkillButtonDelegate : InputDelegate
		{
			public SkillButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent)
			{
			}

			/// <summary>
			/// アニメーション終了時のハンドラ
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				if (param.Length >= 1)
				{
					CharaDetailScene	parent_scene = (CharaDetailScene)ParentScene;
					// 0 opens quick magic, 1 charge magic, 2 the card's own ability. 3 and 4 are
					// the extra slots and open only when IsSkillPopup is true; other values do
					// nothing.
					int		idx = int.Parse(param[0].ToString());
					switch (idx)
					{
						case 0:	parent_scene.PopupQuickMagicInfo(); break;
						case 1:	parent_scene.PopupChargeMagicInfo(); break;
						case 2: parent_scene.PopupAbilityInfo(idx); break;
						case 3:
						case 4:
							if (parent_scene.IsSkillPopup)
							{
								parent_scene.PopupAbilityInfo(idx);
							}
							break;
					}
				}
				return false;
			}
		}
	}
}
