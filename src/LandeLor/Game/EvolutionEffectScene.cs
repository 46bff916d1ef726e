/*
 * Runs a monster evolution as a local scene and then plays its effect: it sends the evolution
 * request, loads the effect, book and card models, plays a timed sequence from the pre-evolution
 * model to the evolved one, and finally shows the result GUI. DoUpdate drives everything. In the
 * Awake state it steps the AsyncDataLoad coroutine, and in the Update state it moves m_step from
 * Load through LoadWait and Effect to Result. The evolved CardData in m_result is filled by the
 * coroutine and then read by the GUI setup, the model loading and the detail button. Sleep, Resume
 * and Release hide, restore or destroy the cameras, models and effects that
 * InitializeEvolutionEffect creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;
using LandeLor.Net;

namespace LandeLor.Game
{
	public class EvolutionEffectScene : LocalSceneBase
	{
		/// <summary>
		/// Each value indexes both m_effectResourceFilename and m_effectPrefab. EVOLUTION is 0 and
		/// also serves as the base of the sub-step numbers in UpdateEvolutionEffect.
		/// </summary>
		enum EffectID
		{
			EVOLUTION,
			EVOL_START,
			EVOL_END,
			GATYA_SPOTLIGHT,
			NUM_EFFECT
		};

		clMonsterInfo m_info;
		clQGuiEvolutionEffect m_gui;						//兄貴にお任せGUIデータ
		/// <summary>
		/// Created in DoAwake and advanced one step per frame by DoUpdate while the scene state is
		/// Awake.
		/// </summary>
		System.Collections.IEnumerator m_async_func = null;	//!< 非同期に進行する処理

		CardData m_base;		//進化前のカードデータ
		/// <summary>
		/// Starts empty and is filled by AsyncDataLoad from the server response.
		/// </summary>
		CardData m_result;		//進化後のカードデータ

		/// <summary>
		/// The order must match EffectID, because EffectLoadCB stores each loaded prefab at the
		/// index whose name equals the object name.
		/// </summary>
		string[]	m_effectResourceFilename =
		{
			"ef_evolution",
			"ef_evolution_start",
			"ef_evolution_end",
			"ef_gatya_spotlight_01"
		};

		eEffectStep	m_step;

		AssetBundleRequests m_assetBundleRequests;

		GameObject	m_camera;

		/// <summary>
		/// Instantiated camera prefab whose animation moves m_cameraRefObj; UpdateEvolutionEffect
		/// copies that anchor's pose onto the main camera every frame.
		/// </summary>
		GameObject	m_cameraRef;
		GameObject	m_cameraRefObj;
		GameObject	m_topCamera;
		
		/// <summary>
		/// Non-null only when this scene created the EffectManager itself, so
		/// ReleaseEvolutionEffect destroys the manager only in that case.
		/// </summary>
		EffectManager m_effect_manager;
		EffectModel	m_evolution_effect;
		EffectModel	m_model_spotlight;

		ModelBase	m_chara_model;
		ModelBase	m_model_book;

		/// <summary>
		/// Sub-step of the effect sequence, counted from EffectID.EVOLUTION; m_timer accumulates
		/// frame time and is reset when the pre-evolution model appears.
		/// </summary>
		int			m_subStep;
		float		m_timer;

		GameObject[]	m_effectPrefab;
		GameObject		m_bookModelPrefab;

		public EvolutionEffectScene(LocalSceneList parent) : base(parent)
		{
		}

		public CardData Result
		{
			get { return m_result; }
			set { m_result = value; }
		}

		//=============================================
		// ローカルシーンベースの処理
		//---------------------------------------------
		/// <summary>
		/// 初期化する
		/// </summary>
		public override void DoAwake()
		{
			m_step = eEffectStep.eStep_Load;

			//GUIの作成
			m_gui = new clQGuiEvolutionEffect(PostRenderManager.emGuiLayer.POPUP4);
			m_gui.SetDelegate(new DetailButtonDelegate(this));
			m_gui.Load();
			
			//進化ベースを確保
			m_base = Singleton<BelratorGlobal>.Instance.EvolCard;
			// Placeholder that stays empty until the coroutine sets its data and unique ID.
			m_result = new CardData();

			//非同期処理作成
			m_async_func = AsyncDataLoad();

			// メインメニュー表示切り替え
			Singleton<BelratorGlobal>.Instance.MainMenu.Off();

			// バックキーを有効に
			this.IsAbleBack = true;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void DoUpdate()
		{
			//待機
			switch (this.SceneState)
			{
				case STATE.eState_Awake:
					// The coroutine finishes once the evolution response is in and the GUI is
					// ready; only then does the scene switch to Update.
					if (m_async_func != null)
					{
						if (!m_async_func.MoveNext())
						{
							this.SceneState = STATE.eState_Update;
						}
					}
					else
					{
						// With no coroutine, awake setup runs again, which creates one.
						this.DoAwake();
					}
					break;
				case STATE.eState_Update:
					switch (m_step)
					{
					case eEffectStep.eStep_Load:
						// Waits for the GUI and for any asset bundle download to finish before it
						// fills the result panel.
						if (m_gui.IsReady() == true && Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() == false)
						{
							// Static monster data supplies the name message and the species, which
							// the card itself does not hold.
							ExcelDataStructure.stMonsterList	m = Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_result.ID);
							string								name = GetStringFromBytes(m.m_name_msg_id);

							m_gui.Initialize();
							m_gui.SetRarity(m_result.Rarity, m_result.ID);
							m_gui.SetName(Singleton<MessageManager>.Instance.GetMessage("Monster_name", name));//名前
							m_gui.SetSpecies(m.m_race_no);//種族
							m_gui.SetLevel(m_result.Lv);//レベル
							m_gui.SetMaxLevel(m_result.MaxLv);//レベル
							m_gui.SetHpNum(m_result.HP);//HP
							m_gui.SetAtkNum(m_result.STR);//攻撃力
							m_gui.SetCost(m_result.Cost);//コスト
							m_gui.SetRarity(m_result.Rarity, m_result.ID);//レアリティ
							m_gui.SetType(m_result.Attribute);//属性
							m_gui.SetSkillData(0,m_result.QuickMagicID);//クイック魔法ID
							m_gui.SetSkillData(1,m_result.ChargeMagicID);//チャージ魔法ID
							m_gui.SetSkillData(2,m_result.AbilityID);//アビリティID
							
							// The panel is filled but kept hidden until the effect ends or a load
							// fails.
							m_gui.Off();

							// The step is set before loading starts, so a failure callback that
							// jumps straight to Result is not overwritten afterwards.
							m_step = eEffectStep.eStep_LoadWait;

							// エフェクトの初期化
							InitializeEvolutionEffect();
						}

						break;

					case eEffectStep.eStep_LoadWait:
						// リソースロード待ち
						if (LoadWaitEvolutionEffect() == true)
						{
							this.m_step = eEffectStep.eStep_Effect;
						}
						break;

					case eEffectStep.eStep_Effect:
						{
							// Touch is enabled here because a touch during the effect skips ahead
							// in UpdateEvolutionEffect.
							SetPermitBtnTouch(true);
							bool isEffectEnd = UpdateEvolutionEffect();
							if (isEffectEnd == true)
							{
								//GUI演出
								m_gui.In();

								// 効果音
								PlayJingle("JINGLE_SHINKA");

								this.m_step = eEffectStep.eStep_Result;
							}
						}
						break;

					case eEffectStep.eStep_Result:
						break;
					}
					break;
			}
		}

		/// <summary>
		/// 一時停止した際に呼んでください
		/// </summary>
		public override void Sleep()
		{
			//GUIを非表示
			m_gui.Off();

			// Hides the top camera and the book, and moves the effects to the Top layer; Resume
			// reverses each of these.
			SleepEvolutionEffect();
		}

		/// <summary>
		/// 一時停止状態から復帰した際に呼んでください
		/// </summary>
		public override void Resume()
		{
			//GUIを表示
			m_gui.In();

			// メインメニュー表示切り替え
			Singleton<BelratorGlobal>.Instance.MainMenu.Off();

			ResumeEvolutionEffect();
		}

		/// <summary>
		/// 終了する
		/// </summary>
		public override void Leave()
		{
			//ウィンドウのアウト
			GetPopupWindow1().Out();
			// Order: close the popups, release the effect objects, leave the scene stack, then
			// show the main menu again.
			GetPopupWindow2().Out();

			//後始末
			this.Release();

			//親に死ぬことを通知
			Parent.PopScene();

			// メインメニュー表示切り替え
			Singleton<BelratorGlobal>.Instance.MainMenu.In();
		}

		/// <summary>
		/// 使用したデータを破棄する
		/// </summary>
		public override void Release()
		{
			// Restores the main camera's culling mask before the top camera is destroyed.
			ReleaseEvolutionEffect();
			m_gui.Off();
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void DoFinalize()
		{
			m_gui.Delete();
		}

		/// <summary>
		/// プロトコル通信待ち用コルーチン
		/// </summary>
		private System.Collections.IEnumerator AsyncDataLoad()
		{
			//モンスター進化実施
			MonsterEvolution protocol = new MonsterEvolution();
			// Evolution is requested for the pre-evolution card's unique ID.
			protocol.request_.UniqueId = this.m_base.UniqueID;
			protocol.Send();
			while (protocol.IsRun())
			{
				yield return null;
			}

			// The GUI must be ready as well, because the Load step uses it as soon as the state
			// changes.
			while (m_gui.IsReady() == false)
			{
				yield return null;
			}

			// カードにデータをセットしなおす
			// UniqueIDは次のカードのもの
			// カードIDも次のに
			// カードのレベルを１にしなおす
			long resultId = protocol.response_.AfterUniqueId;

			//進化データを確保
			m_result.SetDefaultData(m_base.AheadEvolveID, 1);
			m_result.UniqueID = resultId;
		}

		//=============================================
		// ローカル関数
		//---------------------------------------------
		bool EnterButton(int x, int y, string name)
		{
			float	size_w = 200f, size_h = 130f;
			float	pos_x, pos_y;
			
			pos_x = 50 + (size_w + 10) * x;
			pos_y = 50 + (size_h + 10) * y;
			if (ScaleGUI.Button(new Rect(pos_x, pos_y, size_w, size_h), name) == true)
			{
				return true;
			}
			return false;
		}

		private void InitializeEvolutionEffect()
		{
			this.m_subStep = 0;

			// The main camera is later driven by the camera prefab's animated anchor.
			m_camera = GameObject.Find("Main Camera");

			// The prefab and the anchor are created only once, so later calls reuse them.
			if (m_cameraRefObj == null)
			{
				if (m_cameraRef == null)
				{
					UnityEngine.Object	o;

					o = Resources.Load("Camera/Prefabs/camera00");
					m_cameraRef = (GameObject)GameObject.Instantiate(o);
				}

				Transform	parent_transform = m_cameraRef.transform;
				// The anchor attaches under the prefab's first child if it has one, otherwise
				// under the root.
				if (m_cameraRef.transform.childCount > 0)
				{
					parent_transform = m_cameraRef.transform.GetChild(0);
				}

				m_cameraRefObj = new GameObject("CameraRefObj");
				m_cameraRefObj.transform.parent = parent_transform;
				m_cameraRefObj.transform.localPosition = Vector3.zero;
				// Turned 180 degrees on Y, so the main camera faces the opposite way from the
				// anchor's parent.
				m_cameraRefObj.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			}

			m_topCamera = GameObject.Find("TopCamera");
			if (m_topCamera == null)
			{
				Camera	mainCamera = m_camera.GetComponent<Camera>();

				m_topCamera = new GameObject("TopCamera");
				Camera topCameraCmp = m_topCamera.AddComponent<Camera>();
				topCameraCmp.fieldOfView = mainCamera.fieldOfView;
				topCameraCmp.nearClipPlane = mainCamera.nearClipPlane;
				topCameraCmp.farClipPlane = mainCamera.farClipPlane;
				// The top camera renders only this mask bit, and the bit is removed from the main
				// camera. Drawn at one higher depth with a depth-only clear, its objects appear
				// over the main view.
				topCameraCmp.cullingMask = 0x200000;
				mainCamera.cullingMask &= ~0x200000;
				topCameraCmp.depth = mainCamera.depth + 1.0f;
				topCameraCmp.clearFlags = CameraClearFlags.Depth;

				m_topCamera.transform.parent = m_camera.transform;
				m_topCamera.transform.localPosition = Vector3.zero;
				m_topCamera.transform.localRotation = Quaternion.identity;
			}

			// An EffectManager is created only when none exists, and only then is it recorded as
			// owned by this scene.
			if (EffectManager.Instance == null)
			{
				GameObject	effectManager = new GameObject("EffectManager");
				if (effectManager != null)
				{
					m_effect_manager = effectManager.AddComponent<EffectManager>();
				}
			}

			m_assetBundleRequests = new AssetBundleRequests(150);

			string[]	effectAssetPath = new string[]
									{
										"Effect_ef_evolution_01.xab",
										"Effect_ef_gatya.xab",
									};
			m_effectPrefab = new GameObject[m_effectResourceFilename.Length];
			// Both effect bundles report to EffectLoadCB, which places the prefabs by name.
			m_assetBundleRequests.Request(effectAssetPath, AssetBundleRequest.CreateCallBack<int>(this.EffectLoadCB, 0), true);

			// Card models are loaded only when their prefab is missing; LoadWaitEvolutionEffect
			// waits for both.
			if (m_base.Prefab == null)
			{
				m_base.LoadModel(m_assetBundleRequests);
			}

			if (m_result.Prefab == null)
			{
				m_result.LoadModel(m_assetBundleRequests);
			}

			if (m_bookModelPrefab == null)
			{
				// The book prefab is loaded only once and is kept across calls.
				m_assetBundleRequests.Request("Mdl_book00.xab", BookModelLoadCB, true);
			}
		}

		/// <summary>
		/// コールバック.
		/// </summary>
		/// <param name="req">Req.</param>
		public void BookModelLoadCB(AssetBundleRequest req)
		{
			// ロードできてたらプレハブを登録する
			if (req.HasError() == false)
			{
				// Takes the first object named book00 from the bundle.
				for (int count = 0; count < req.Response.Objects.Count; count++)
				{
					GameObject		obj = req.Response.Objects[count] as GameObject;

					if (obj != null && obj.name == "book00")
					{
						m_bookModelPrefab = obj;
						break;
					}
				}
			}
			// バンドルロード失敗.
			if (m_bookModelPrefab == null)
			{
				// If no book prefab was found, the effect is skipped: the result GUI is shown and
				// the step jumps to Result.
				SetPermitBtnTouch(true);
				m_gui.In();
				m_step = eEffectStep.eStep_Result;
			}
		}

		public void EffectLoadCB(AssetBundleRequest req, int index)
		{
			// ロードできてたらプレハブを登録する
			if (req.HasError() == false)
			{
				for (int count = 0; count < req.Response.Objects.Count; count++)
				{
					GameObject		obj = req.Response.Objects[count] as GameObject;

					if (obj != null)
					{
						for (int j = 0; j < m_effectResourceFilename.Length; j++)
						{
							// Only an empty slot is filled, so when names repeat the first match
							// is kept.
							if (m_effectResourceFilename[j].CompareTo(obj.name) == 0 && m_effectPrefab[j] == null)
							{
								m_effectPrefab[j] = obj;
								break;
							}
						}
					}
				}
			}
			else
			{
				// バンドルロード失敗.
				SetPermitBtnTouch(true);
				// A failed effect bundle skips the whole effect, just as a missing book does.
				m_gui.In();
				m_step = eEffectStep.eStep_Result;
			}
		}

		private bool LoadWaitEvolutionEffect()
		{
			// Ready only when both card prefabs, all four effect prefabs and the book prefab are
			// present; until then the scene stays in LoadWait.
			if (m_base.Prefab == null)
			{
				return false;
			}
			if (m_result.Prefab == null)
			{
				return false;
			}

			for (int i = 0; i < m_effectPrefab.Length; i++)
			{
				if (m_effectPrefab[i] == null)
				{
					return false;
				}
			}

			if (m_bookModelPrefab == null)
			{
				return false;
			}

			return true;
		}

		private bool UpdateEvolutionEffect()
		{
			bool		bResult = false;
			GameObject	obj = null;

			// A touch during sub-step 2 or 3 skips ahead. The running effect is swapped for the
			// end effect, the pre-evolution model is removed and the timer is set far past every
			// threshold.
			if (m_subStep >= (int)(EffectID.EVOLUTION) + 2 && m_subStep <= (int)(EffectID.EVOLUTION) + 3 && InputManager.Instance.GetTouchInfo(0) != null)
			{
				if (m_evolution_effect != null)
				{
					EffectManager.Instance.DestroyEffect(m_evolution_effect);
					m_evolution_effect = null;
					m_evolution_effect = EffectManager.Instance.CreateEffect(m_effectPrefab[(int)(EffectID.EVOL_END)], Vector3.zero, Quaternion.identity, 1.0f);
					m_evolution_effect.SetLayer((int)GameDefine.eLayer.Model);
				}

				// タッチをスキップする
				if (m_chara_model != null)
				{
					GameObject.Destroy(m_chara_model.gameObject);
					m_chara_model = null;
				}

				// Example: a touch at sub-step 2 sets it to 3, and in the same frame 999 is at
				// least 5, so the evolved model spawns and the sub-step becomes 4. On the next
				// frame 999 is at least 6, so the effect ends.
				m_timer = 999.0f;
				m_subStep = (int)(EffectID.EVOLUTION) + 3;
			}

			// Frame time is added before the switch, so the thresholds below are in seconds since
			// the timer was last reset.
			m_timer += Time.deltaTime;
			switch (m_subStep)
			{
			case (int)(EffectID.EVOLUTION) + 0:
				// 進化前のモデル生成
				obj = (GameObject)GameObject.Instantiate(m_base.Prefab, Vector3.zero, Quaternion.identity);
				if (obj != null)
				{
					m_chara_model = obj.AddComponent<ModelBase>();
					m_chara_model.Model = obj;
					m_chara_model.SetLayer((int)GameDefine.eLayer.Top);
					m_chara_model.SetActive(false);
				}
				// 本を作る
				obj = (GameObject)GameObject.Instantiate(m_bookModelPrefab, Vector3.zero, Quaternion.identity);
				if (obj != null)
				{
					m_model_book = obj.AddComponent<ModelBase>();
					m_model_book.Model = obj;
					m_model_book.SetLayer((int)GameDefine.eLayer.Model);
					m_model_book.SetActive(true);
					// Sub-step 1 waits for this non-looping book motion to finish.
					m_model_book.PlayMotion("book00_01", false);
				}
				// エフェクトの生成
				m_model_spotlight = EffectManager.Instance.CreateEffect(m_effectPrefab[(int)(EffectID.GATYA_SPOTLIGHT)], Vector3.zero, Quaternion.identity, 1.0f);
				m_model_spotlight.SetLayer((int)GameDefine.eLayer.Model);

				// カメラの動き
				m_cameraRef.animation.Play("camera10");
				m_cameraRef.animation.wrapMode = WrapMode.Loop;
				m_cameraRef.SetActive(true);

				this.m_subStep++;
				break;

			case (int)(EffectID.EVOLUTION) + 1:
				// Once the book stops, the evolution effect starts and the timer is reset to 0.
				if (m_model_book.animation.isPlaying == false)
				{
					m_evolution_effect = EffectManager.Instance.CreateEffect(m_effectPrefab[(int)(EffectID.EVOLUTION)], Vector3.zero, Quaternion.identity, 1.0f);
					m_evolution_effect.SetLayer((int)GameDefine.eLayer.Model);
					// 進化前のモデルを置く
					string	motionName = m_base.Prefab.name + "_00";
					m_chara_model.transform.position = GetModelPos(m_base.ID);
					m_chara_model.SetActive(true);
					m_chara_model.PlayMotion(motionName, true);
					// From here the before-model is removed at 0.5 s, the evolved model appears at
					// 5.0 s and the sequence ends at 6.0 s.
					m_timer = 0.0f;
					this.m_subStep++;
				}
				break;

			case (int)(EffectID.EVOLUTION) + 2:
				// The model is removed at a fixed time because it turns white along with the
				// effect.
				if (m_timer >= 0.5f)
				{
					// モデルに合わせて色が白に変わるため時間指定で消す
					GameObject.Destroy(m_chara_model.gameObject);
					m_chara_model = null;
					this.m_subStep++;
				}
				break;

			case (int)(EffectID.EVOLUTION) + 3:
				if (m_timer >= 5.0f)
				{
					obj = (GameObject)GameObject.Instantiate(m_result.Prefab, GetModelPos(m_result.ID), Quaternion.identity);
					if (obj != null)
					{
						string	motionName = m_result.Prefab.name + "_00";
						m_chara_model = obj.AddComponent<ModelBase>();
						m_chara_model.Model = obj;
						m_chara_model.SetLayer((int)GameDefine.eLayer.Top);
						m_chara_model.PlayMotion(motionName, true);
					}
					this.m_subStep++;
				}
				break;

			case (int)(EffectID.EVOLUTION) + 4:	// 演出終了待ち
				// Returns true on every frame from 6 s on; DoUpdate leaves this step the first
				// time.
				if (m_timer >= 6.0f)
				{
					bResult = true;
				}
				break;
			}

			// Copies the animated anchor's world pose onto the main camera each frame.
			if (m_camera != null && m_cameraRefObj != null)
			{
				m_camera.transform.position = m_cameraRefObj.transform.position;
				m_camera.transform.rotation = m_cameraRefObj.transform.rotation;
			}

			return bResult;
		}

		private Vector3 GetModelPos(int charaId)
		{
			Vector3	modelPos = Vector3.zero;
			// Example: ID 10023 gives card type 23, and an offset value of 1500 becomes 1.5 units.
			int		cardType = charaId % 10000;

			// If the bound check fails, the offset stays zero.
			if (charaId < Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length)
			{
				modelPos.x = (float)(Singleton<BelratorGlobal>.Instance.MonstDispOffset[cardType].m_summon_x) / 1000.0f;
				modelPos.y = (float)(Singleton<BelratorGlobal>.Instance.MonstDispOffset[cardType].m_summon_y) / 1000.0f;
				modelPos.z = (float)(Singleton<BelratorGlobal>.Instance.MonstDispOffset[cardType].m_summon_z) / 1000.0f;
			}
			// MultiplyVector applies the camera's rotation and scale but not its position.
			return m_camera.transform.localToWorldMatrix.MultiplyVector(modelPos);
		}

		private void ReleaseEvolutionEffect()
		{
			// Gives the culling bit back to the main camera, since the top camera took it during
			// setup.
			if (m_topCamera != null)
			{
				Camera mainCameraComponent = m_camera.GetComponent<Camera>();
				mainCameraComponent.cullingMask |= 0x200000;
				GameObject.Destroy(m_topCamera);
				m_topCamera = null;
			}

			if (m_cameraRefObj != null)
			{
				GameObject.Destroy(m_cameraRefObj);
				m_cameraRefObj = null;
			}

			if (m_cameraRef != null)
			{
				GameObject.Destroy(m_cameraRef);
				m_cameraRef = null;
			}

			if (m_evolution_effect != null)
			{
				EffectManager.Instance.DestroyEffect(m_evolution_effect);
				m_evolution_effect = null;
			}

			if (m_model_spotlight != null)
			{
				EffectManager.Instance.DestroyEffect(m_model_spotlight);
				m_model_spotlight = null;
			}

			// The manager and all of its effects are destroyed only when this scene created it.
			if (m_effect_manager != null)
			{
				m_effect_manager.DestroyAllEffect();
				GameObject.Destroy(m_effect_manager.gameObject);
				m_effect_manager = null;
			}

			// Card model data is released together with the character model, so only while one is
			// still present.
			if (m_chara_model != null)
			{
				GameObject.Destroy(m_chara_model.gameObject);
				m_chara_model = null;
				
				m_base.ReleaseModel();
				m_result.ReleaseModel();
			}

			if (m_model_book != null)
			{
				GameObject.Destroy(m_model_book.gameObject);
				m_model_book = null;
			}
		}

		private void SleepEvolutionEffect()
		{
			// Deactivated objects stay alive, so Resume can show them again without reloading.
			if (m_topCamera != null)
			{
				m_topCamera.SetActive(false);
			}

			if (m_model_book != null)
			{
				m_model_book.SetActive(false);
			}

			if (m_evolution_effect != null)
			{
				m_evolution_effect.SetLayer((int)GameDefine.eLayer.Top);
			}
			if (m_model_spotlight != null)
			{
				m_model_spotlight.SetLayer((int)GameDefine.eLayer.Top);
			}
		}

		private void ResumeEvolutionEffect()
		{
			// Restores the top camera and the book, and moves the effects back to the Model layer.
			if (m_topCamera != null)
			{
				m_topCamera.SetActive(true);
			}

			if (m_model_book != null)
			{
				m_model_book.SetActive(true);
			}

			if (m_evolution_effect != null)
			{
				m_evolution_effect.SetLayer((int)GameDefine.eLayer.Model);
			}
			if (m_model_spotlight != null)
			{
				m_model_spotlight.SetLayer((int)GameDefine.eLayer.Model);
			}
		}

		/// <summary>
		/// 詳細ボタン用デリゲート
		/// </summary>
		private class DetailButtonDelegate : InputDelegate
		{
			public DetailButtonDelegate(MainSceneBase parent) : base(parent)
			{
			}

			/// <summary>
			/// アニメーション終了
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				// The first parameter is the button number; without it nothing happens.
				if (param.Length >= 1)
				{
					EvolutionEffectScene scene = (EvolutionEffectScene)ParentScene;
					// The parameter is parsed from its string form, so any type that prints as an
					// integer works.
					int buttonNo = Int32.Parse(param[0].ToString());

					// Button 0 opens the detail scene for the evolved card on top of this scene,
					// which stays on the stack.
					if (buttonNo == 0)
					{
						Singleton<BelratorGlobal>.Instance.InfomationCard = scene.Result;

						CharaDetailScene charaDetailScene = new CharaDetailScene(scene.Parent, true, true);
						scene.Parent.PushScene(charaDetailScene);
					}
					else
					{
						// Any other button closes this scene.
						scene.Leave();
					}
				}

				// Returns false in every case.
				return false;
			}
		}
	}
}
