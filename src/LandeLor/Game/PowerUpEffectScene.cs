/*
 * Runs a card-enhancement scene from the enhance request through the effect animation to the exp
 * and level result screen. DoAwake reads the base card and materials from the global singleton and
 * creates the AsyncDataLoad coroutine. DoUpdate advances that coroutine once per frame and then
 * drives the Step state machine: request asset loads, wait for every prefab, play the timed
 * sub-steps in UpdatePowerUpEffect, then animate one exp gauge per ExpInfoList entry. The skip and
 * next button delegates call back into SkipResult and EndFunc, and those calls move Step. Leave
 * releases every spawned object and pops the scene, both on normal exit and on load or network
 * failure.
 */
using System.Collections;
using LanbeTix;
using LandeLor.Net;
using LandeLor.Core;
namespace LandeLor.Game
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// カード強化演出シーン.
	/// </summary>
	public class PowerUpEffectScene : LocalSceneBase
	{
		/// <summary>
		/// Created in DoAwake; holds the status gauge, the banners and the button delegate, and is
		/// shown or hidden by Sleep, Resume and Release.
		/// </summary>
		private clQGuiPowerUpEffect m_gui = null;

		/// <summary>
		/// Created in DoAwake but not started there. DoUpdate calls MoveNext once per frame while
		/// the scene is in eState_Awake.
		/// </summary>
		private IEnumerator m_async_func = null;			///< 非同期実効用.

		#region データ
		private CardData m_Base = null;						///< 強化されるカードデータ.
		private List<CardData> m_Materials = null;			///< 強化の素材になったカードデータ.
		/// <summary>
		/// Stays null until AsyncDataLoad gets a non-negative response code. ExpInfoList holds one
		/// entry per level step, and its first entry is read without a count check.
		/// </summary>
		private MonsterEnhance.Response m_Response = null;
		/// <summary>
		/// Index into m_Response.ExpInfoList; the level shown is m_Base.Lv + m_ResultStep.
		/// </summary>
		private int m_ResultStep = 0;						///< リザルト中のレベル番号.
		/// <summary>
		/// Exp before the gain for the current level step. Gauge percentages are this value, or
		/// m_NextExp, divided by m_NeedExp times 100.
		/// </summary>
		private float m_NowExp = 0f;
		private float m_NextExp = 0f;
		private float m_NeedExp = 0f;
		#endregion

		#region アセット、演出用のオブジェクト周り
		/// <summary>
		/// Found by name each time the effect is initialised. While the effect runs, its transform
		/// is overwritten every frame from m_cameraRefObj.
		/// </summary>
		private GameObject m_camera = null;
		private GameObject m_cameraRef = null;				///< カメラアニメ参照用オブジェクト
		private GameObject m_topCamera = null;				///< 最前面描画カメラ
		/// <summary>
		/// Set only when this scene had to create the EffectManager itself, so Release destroys the
		/// manager only in that case.
		/// </summary>
		private EffectManager m_effect_manager = null;

		private EffectModel m_circle_effect = null;			///< 背景サークル.
		/// <summary>
		/// One effect per material, in the same order as m_Materials; built in sub-step 2 and moved
		/// in sub-step 4.
		/// </summary>
		private EffectModel[] m_effect = null;				///< エフェクト中のエフェクトたち.
		private EffectModel m_flashEffect = null;			///< フラッシュ.
		private EffectModel m_model_spotlight = null;		///< スポットライト
		private ItemIconModel[] m_charaIcon = null;			///< 移動中のカードアイコン
		private AssetBundleRequests m_assetBundleRequests = null;

		private ModelBase m_chara_model = null;				///< 主役カード
		private ModelBase m_model_book = null;				///< 書物.
		/// <summary>
		/// Sub-step of UpdatePowerUpEffect, running from 0 to 7.
		/// </summary>
		private int m_subStep = 0;
		/// <summary>
		/// Seconds gathered from Time.deltaTime; each sub-step that waits resets it to 0.
		/// </summary>
		private float m_timer = 0f;
		/// <summary>カメラ参照オブジェクト.</summary>
		private GameObject m_cameraRefObj = null;
		/// <summary>書物モデルのプレハブ.</summary>
		private GameObject m_bookModelPrefab = null;
		/// <summary>演出に使うエフェクトのプレハブリスト.</summary>
		private GameObject[] m_effectPrefab = null;
		/// <summary>素材にしたキャラの数.</summary>
		private int m_num_effect = 4;
		/// <summary>素材が移動する半径.</summary>
		private float m_radius = 0.28f;
		/// <summary>素材の移動する中心点.</summary>
		private Vector3 m_effectCenter = new Vector3( 0f, 0.15f, 0f );
		/// <summary>演出に使うエフェクトのリソース名.</summary>
		private string[] m_effectResourceFilename = new string[] {
			"ef_card_enhance_common",
			"ef_card_enhance_circle",
			"ef_card_enhance_fire",
			"ef_card_enhance_water",
			"ef_card_enhance_tree",
			"ef_card_enhance_flash",
			"ef_card_enhance_flash_large",
			"ef_gatya_spotlight_01",
		};

#region CallBack Func.
		/// <summary>
		/// スキップボタンのデリゲート.
		/// </summary>
		private class SkipButtonDelegate : InputDelegate
		{
			public SkipButtonDelegate( MainSceneBase parent ) :base( parent ){
			}
			/// <summary>
			/// Installed once loading completes, so a press during the effect or the result
			/// animation jumps straight to the final result.
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				PowerUpEffectScene parent = (PowerUpEffectScene)ParentScene;
				parent.SkipResult();
				return false;
			}
		}
		/// <summary>
		/// 次へボタンのデリゲート.
		/// </summary>
		private class NextButtonDelegate : InputDelegate
		{
			public NextButtonDelegate( MainSceneBase parent ) :base( parent ){
			}
			/// <summary>
			/// Installed only when the result is final. EndFunc ignores the call unless Step is
			/// eStep_Wait.
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				PowerUpEffectScene parent = (PowerUpEffectScene)ParentScene;
				parent.EndFunc();
				return false;
			}
		}
#endregion

		/// <summary>
		/// エフェクトマネージャが使用するアセットバンドルのリソース名.
		/// </summary>
		enum EffectID
		{
			/// <summary>
			/// Values index both m_effectPrefab and m_effectResourceFilename, so the two lists must
			/// stay in the same order.
			/// </summary>
			COMMON = 0 ,		///< ef_card_enhance_common
			CIRCLE ,			///< ef_card_enhance_circle
			FIRE ,				///< ef_card_enhance_fire
			WATER ,				///< ef_card_enhance_water
			TREE ,				///< ef_card_enhance_tree
			FLASH ,				///< ef_card_enhance_flash
			FLASH_LARGE ,		///< ef_card_enhance_flash_large
			GATYA_SPOTLIGHT ,	///< ef_gatya_spotlight_01

			/// <summary>
			/// A count, not an effect; it equals the eight names in m_effectResourceFilename.
			/// </summary>
			NUM_EFFECT

		};
		/// <summary>
		/// ステップ項目.
		/// </summary>
		public enum eSceneStep
		{
			/// <summary>
			/// DoUpdate moves through Init, LoadWait, Effect, Result, Wait and CardUpdate in that
			/// order. Load failures jump straight to CardUpdate.
			/// </summary>
			eStep_Init = 0,
			eStep_LoadWait,
			eStep_Effect,
			eStep_Result,
			eStep_Wait,
			eStep_CardUpdate,
			eStep_Skip,
		};
		public eSceneStep Step { get; set; }
#endregion

		public PowerUpEffectScene( LocalSceneList parent ) : base( parent )
		{

		}

#region 親シーン Override
		/// <summary>
		/// DoUpdate also calls this whenever the coroutine is still null during eState_Awake. It
		/// hides the main menu, and Leave shows it again.
		/// </summary>
		public override void DoAwake()
		{
			m_gui = new clQGuiPowerUpEffect();
			m_Base = LanbeTix.Singleton<BelratorGlobal>.Instance.PowerUpCard;
			m_Materials = LanbeTix.Singleton<BelratorGlobal>.Instance.PowerUpMaterials;
			Step = eSceneStep.eStep_Init;
			m_gui.Load();
			m_async_func = AsyncDataLoad();
			LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.Off();
			IsAbleBack = false;
		}
		public override void DoUpdate()
		{
			bool isEnd = true;
			switch ( SceneState )
			{
			case STATE.eState_Awake:
				// The scene switches to eState_Update once the coroutine finishes, which also
				// happens after the early Leave on a failed request.
				if ( m_async_func == null ) {
					DoAwake();
				} else if ( m_async_func.MoveNext() == false ) {
					SceneState = STATE.eState_Update;
				}
				break;
			case STATE.eState_Update:
			{
				switch ( Step ) {
				// Step changes before the loads are requested, so a load callback that sets
				// eStep_CardUpdate is not replaced by this assignment.
				case eSceneStep.eStep_Init:
					Step = eSceneStep.eStep_LoadWait;
					InitializePowerUpEffect();
					break;
				case eSceneStep.eStep_LoadWait:
					// Polled every frame until the card, book and all effect prefabs exist. Only
					// then are buttons enabled and skip wired to SkipResult.
					if ( LoadWaitPowerUpEffect() == true ) {
						SetPermitBtnTouch( true );
						m_gui.SetDelegate( new SkipButtonDelegate(this) );
						Step = eSceneStep.eStep_Effect;
					}
					break;
				case eSceneStep.eStep_Effect:
					{
						bool isSkip = false;
						// isSkip is set by a touch during sub-steps 2 to 4. isEnd becomes true
						// when sub-step 7 is reached.
						isEnd = UpdatePowerUpEffect( ref isSkip );

						if(isSkip) {
							m_gui.In();
							SkipResult();
							PlayJingle( "JINGLE_KYOKA" );
						} else if ( isEnd ) {
							m_gui.In();

							// The first gauge runs from Now to Next as a share of Need. For
							// example, Now 30, Next 80 and Need 200 give 15% to 40%. A Need of
							// zero shows a full bar.
							if(m_NeedExp > 0f) {
								m_gui.Status.SetGauge(m_NowExp / m_NeedExp * 100f ,m_NextExp / m_NeedExp * 100f, 10 );
							} else {
								m_gui.Status.SetGauge(100f, 100f, 10);
							}

							// A value of exactly 1 selects the great-success banner; any other
							// value shows the normal one.
							if ( m_Response.IsGreat == 1 ) {
								m_gui.GreatSuccess_In();
							} else {
								m_gui.Success_In();
							}

							PlayJingle( "JINGLE_KYOKA" );
							Step = eSceneStep.eStep_Result;
						}
					}
					break;
				case eSceneStep.eStep_Result:
					// Runs every frame while in eStep_Result, so the labels follow the gauge while
					// it animates.
					m_gui.Status.SetLevel( m_Base.Lv , m_Base.Lv + m_ResultStep );
					if(m_NeedExp > 0f) {
						// Remaining exp is derived from the live bar position. For example, Need
						// 200 and BarParam 40 give 200 × 60 / 100 = 120, rounded up.
						var tExp = m_NeedExp * (100f - m_gui.Status.BarParam) / 100f;
						m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,Mathf.CeilToInt(tExp));
					} else {
						m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,0);
					}

					// Moves to the next level only after the current bar animation finishes.
					if ( m_gui.Status.IsBarAnim == false ) {
						// More entries remain, so this is a level-up. The banners are shown, and
						// the next entry's exp values are loaded into the gauge.
						if ( m_ResultStep + 1 < m_Response.ExpInfoList.Count ) {
							++m_ResultStep;
							m_gui.LevelUp_In();

							if ( IsOpenAbilitySlot( m_Base.Lv + m_ResultStep ) == true ) {
								m_gui.Ability_In();
							}

							// The int casts drop any fractional exp before it is stored as float.
							m_NowExp = (int)m_Response.ExpInfoList[m_ResultStep].BeforeExp;
							m_NextExp = (int)m_Response.ExpInfoList[m_ResultStep].AfterExp;
							m_NeedExp = (int)m_Response.ExpInfoList[m_ResultStep].NeedExp;

							if(m_NeedExp == 0) {
								m_gui.Status.SetGauge(100f, 100f, 10);
							} else {
								m_gui.Status.SetGauge(
									m_NowExp / m_NeedExp * 100f ,
									m_NextExp / m_NeedExp * 100f ,
									10 );
							}

							// A copy is rebuilt at the new level to read its HP and STR, which
							// leaves m_Base unchanged.
							CardData calc = new CardData();
							calc.Copy( m_Base );
							calc.SetDefaultData( calc.ID , calc.Lv + m_ResultStep );
							m_gui.Status.SetNextStatus( calc.HP , calc.STR );

							m_gui.Status.AwakeNextStatus();
						} else {
							// Last entry: remaining exp is Need minus Next, clamped at 0. For
							// example, Need 300 and Next 320 give −20, which becomes 0.
							int tNeedExp = Mathf.CeilToInt(m_NeedExp - m_NextExp);
							if(tNeedExp < 0)tNeedExp = 0;
							m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,tNeedExp);

							// The final next-status comes from the response's up values, not from
							// SetDefaultData.
							m_gui.Status.SetNextStatus(m_Base.HP + (int)m_Response.HpUpValue, m_Base.STR + (int)m_Response.AtkUpValue);

							// Swapping to the next-button delegate together with eStep_Wait lets
							// EndFunc move on to eStep_CardUpdate.
							m_gui.SetDelegate( new NextButtonDelegate(this) );
							Step = eSceneStep.eStep_Wait;
						}
					}
					break;
				case eSceneStep.eStep_Wait:
					break;
				case eSceneStep.eStep_CardUpdate:
					// Reached through the next button or a failed bundle load. Leave pops this
					// scene.
					Leave();
					break;
				}
			}
			break;
			}
		}
		public override void Sleep()
		{
			m_gui.Off();
		}

		public override void Resume()
		{
			m_gui.In();
		}

		/// <summary>
		/// Called from the coroutine on a network error as well as from eStep_CardUpdate.
		/// </summary>
		public override void Leave()
		{
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
			Release();
			LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.In();
			Parent.PopScene();
		}

		public override void Release()
		{
			ReleasePowerUpEffect();
			m_gui.Off();
		}

		public override void DoFinalize()
		{
			m_gui.Delete();
		}
#endregion

		/// <summary>
		/// リザルトをスキップする.
		/// </summary>
		public void SkipResult()
		{
			// Jumps to the last ExpInfoList entry. With a single entry, m_ResultStep stays 0 and
			// no level-up or ability banner is shown.
			m_ResultStep = m_Response.ExpInfoList.Count - 1;
			if ( m_ResultStep > 0 ) {
				m_gui.LevelUp_In();
				if ( IsOpenAbilitySlot( m_Base.Lv + m_ResultStep ) == true ) {
					m_gui.Ability_In();
				}
				// Uses the response's total HP and attack gains for the final stats.
				m_gui.Status.SetNextStatus( m_Base.HP + (int)m_Response.HpUpValue, m_Base.STR + (int)m_Response.AtkUpValue );
				m_gui.Status.AwakeNextStatus();
			}

			m_NowExp = m_Response.ExpInfoList[m_ResultStep].BeforeExp;
			m_NextExp = m_Response.ExpInfoList[m_ResultStep].AfterExp;
			m_NeedExp = m_Response.ExpInfoList[m_ResultStep].NeedExp;

			if(m_NeedExp > 0f) {
				// Both gauge ends are set to Next, so the bar snaps to its final fill.
				m_gui.Status.SetGauge(m_NextExp / m_NeedExp * 100f ,(m_NextExp) / m_NeedExp * 100f, 0);
				// For example, Need 200 and Next 150 leave 50 exp to the next level.
				m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,Mathf.CeilToInt(m_NeedExp - m_NextExp));
			} else {
				m_gui.Status.SetGauge(100f, 100f, 0);
				m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,0);
			}

			m_gui.Status.SetLevel( m_Base.Lv , m_Base.Lv + m_ResultStep );

			if ( m_Response.IsGreat == 1 ) {
				m_gui.GreatSuccess_In();
			} else {
				m_gui.Success_In();
			}
			m_gui.SetDelegate( new NextButtonDelegate(this) );
			// Setting eStep_Wait directly also stops DoUpdate from calling UpdatePowerUpEffect
			// again when this was triggered during the effect.
			Step = eSceneStep.eStep_Wait;
		}
		/// <summary>
		/// スロット開放されているかどうか.
		/// </summary>
		/// <returns><c>true</c> if is open ability slot the specified lv; otherwise, <c>false</c>.</returns>
		/// <param name="lv">Lv.</param>
		private bool IsOpenAbilitySlot( int lv )
		{
			// A slot opens only on an exact match with an OpenLevel above 0. For example,
			// OpenLevel 10 is true only for lv 10. Only entries 0 and 1 are checked.
			if ( m_Base.AddAbility[0].OpenLevel > 0 && lv == m_Base.AddAbility[0].OpenLevel ) {
				return true;
			}
			if ( m_Base.AddAbility[1].OpenLevel > 0 && lv == m_Base.AddAbility[1].OpenLevel ) {
				return true;
			}
			return false;
		}

		public void EndFunc()
		{
			// Presses outside eStep_Wait are dropped, so Leave cannot run early or twice from this
			// path.
			if ( Step != eSceneStep.eStep_Wait ) {
				return;
			}
			
			Step = eSceneStep.eStep_CardUpdate;
		}

#region async_function


		/// <summary>
		/// 非同期データロード.
		/// </summary>
		/// <returns>The data load.</returns>
		private IEnumerator AsyncDataLoad()
		{
			// The request carries the base card's unique ID and every material's unique ID.
			MonsterEnhance protocol = new MonsterEnhance();
			protocol.request_.BaseUniqueId = m_Base.UniqueID;
			foreach ( var card in m_Materials ) {
				protocol.request_.SacrificeIds.Add( card.UniqueID );
			}
			protocol.Send();
			// Yields one frame at a time until the protocol stops running.
			while ( protocol.IsRun() == true ) {
				yield return null;
			}
			// On a negative code, m_Response stays null and the scene leaves before the GUI is
			// initialised.
			if ( protocol.GetResponseCode() < 0 ) {
				Leave();
				yield break;
			}

			while ( m_gui.IsReady() == false ) {
				yield return null;
			}
			m_gui.Initialize();
			m_Response = protocol.response_;
			m_ResultStep = 0;

			// Starts from the first exp entry; the level shown is not raised yet.
			m_NowExp = (int)m_Response.ExpInfoList[m_ResultStep].BeforeExp;
			m_NextExp = (int)m_Response.ExpInfoList[m_ResultStep].AfterExp;
			m_NeedExp = (int)m_Response.ExpInfoList[m_ResultStep].NeedExp;
			

			m_gui.Status.SetLevel( m_Base.Lv ,m_Base.Lv );

			if(m_NeedExp > 0f) {
				// Remaining exp before the gain. For example, Need 100 and Now 40 show 60.
				m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,Mathf.CeilToInt(m_NeedExp - m_NowExp));
			} else {
				m_gui.Status.SetNowStatus(m_Base.HP ,m_Base.STR ,0);
			}

			yield break;
		}
#endregion


		/// <summary>
		/// カード強化演出の初期化処理.
		/// </summary>
		private void InitializePowerUpEffect()
		{
			// Restarts the effect sequence at sub-step 0.
			m_subStep = 0;

			// 演出用スクリプトなどの初期化処理.
			m_camera = GameObject.Find( "Main Camera" );
			// The camera prefab and its reference object are created once and reused if they still
			// exist.
			if ( m_cameraRefObj == null ) {
				if ( m_cameraRef == null ) {
					m_cameraRef = GameObject.Instantiate( Resources.Load( "Camera/Prefabs/camera00" ) ) as GameObject;
				}
				Transform parentTransform = m_cameraRef.transform;
				// Attaches to the first child when there is one, so the reference follows that
				// child's motion rather than the root's.
				if ( m_cameraRef.transform.childCount > 0 ) {
					parentTransform = m_cameraRef.transform.GetChild( 0 );
				}
				m_cameraRefObj = new GameObject( "CameraRefObj" );
				m_cameraRefObj.transform.parent = parentTransform;
				m_cameraRefObj.transform.localPosition = Vector3.zero;
				// Turned 180 degrees around Y relative to its parent, so the main camera that
				// copies this transform faces the opposite way from that parent.
				m_cameraRefObj.transform.localEulerAngles = new Vector3( 0 , 180f , 0 );
			}

			// 最前面描画
			m_topCamera = GameObject.Find( "TopCamera" );
			// The extra camera renders only the Top layer, after the main camera, and clears only
			// depth. Top-layer models therefore draw over everything else. The main camera stops
			// drawing Top until Release restores it.
			if ( m_topCamera == null ) {
				Camera tBaseCam = m_camera.GetComponent<Camera>();

				m_topCamera = new GameObject( "TopCamera" );
				Camera tTopCam = m_topCamera.AddComponent<Camera>();
				tTopCam.fieldOfView = tBaseCam.fieldOfView;
				tTopCam.nearClipPlane = tBaseCam.nearClipPlane;
				tTopCam.farClipPlane = tBaseCam.farClipPlane;
				tTopCam.cullingMask = 1 << (int)GameDefine.eLayer.Top;

				tBaseCam.cullingMask &= ~(1 << (int)GameDefine.eLayer.Top);

				tTopCam.depth = tBaseCam.depth + 1;
				tTopCam.clearFlags = CameraClearFlags.Depth;

				m_topCamera.transform.parent = m_camera.transform;
				m_topCamera.transform.localPosition = Vector3.zero;
				m_topCamera.transform.localRotation = Quaternion.identity;
			}
			
			// Reuses an existing EffectManager. Otherwise it creates one and records it so Release
			// can destroy it.
			if ( EffectManager.Instance == null ) {
				GameObject effectManagerObj = new GameObject( "EffectManager" );
				if ( effectManagerObj != null ) {
					m_effect_manager = effectManagerObj.AddComponent<EffectManager>();
				}
			}
			// The material count decides how many icons and elemental effects are placed on the
			// circle.
			m_num_effect = m_Materials.Count;

			// バンドル管理準備.
			m_assetBundleRequests = new AssetBundleRequests( 150 );

			// エフェクトを読み込む.
			string[] effectBundleName = new string[] {
				"Effect_ef_card_enhance" + ".xab",
				"Effect_ef_gatya" + ".xab",
			};


			// Every slot starts null, and LoadWaitPowerUpEffect waits until EffectLoadCB has
			// filled each one.
			m_effectPrefab = new GameObject[m_effectResourceFilename.Length];
			m_assetBundleRequests.Request( effectBundleName , EffectLoadCB , true );

			// カード本体と書物モデルを読み込む.
			if ( m_Base.Prefab == null ) {
				m_Base.LoadModel( m_assetBundleRequests );
			}
			if ( m_bookModelPrefab == null ) {
				m_assetBundleRequests.Request( "Mdl_book00.xab" , BookModelLoadCB , true );
			}
		}

		/// <summary>
		/// 書物モデルのコールバック.
		/// </summary>
		/// <param name="req">Req.</param>
		public void BookModelLoadCB( AssetBundleRequest req )
		{
			// Takes the object named "book00" from the bundle. An error, or no such object, sends
			// Step to eStep_CardUpdate so the scene leaves.
			if ( req.HasError() == false ) {
				for ( int i = 0 ; i < req.Response.Objects.Count ; ++i ) {
					GameObject effectGameObject = req.Response.Objects[i] as GameObject;
					if ( effectGameObject != null && effectGameObject.name == "book00" ) {
						m_bookModelPrefab = effectGameObject;
						break;
					}
				}
				if ( m_bookModelPrefab == null ) {
					// バンドルロード失敗.
					Step = eSceneStep.eStep_CardUpdate;
				}
			} else {
				// バンドルロード失敗.
				Step = eSceneStep.eStep_CardUpdate;
			}
		}

		/// <summary>
		/// 演出に使うエフェクトのコールバック.
		/// </summary>
		/// <param name="req">Req.</param>
		public void EffectLoadCB( AssetBundleRequest req )
		{
			// Each loaded GameObject goes into the first empty slot whose resource name matches
			// it; objects with other names are ignored. A request error sends the scene to
			// eStep_CardUpdate.
			if ( req.HasError() == false ) {
				int resultNum = 0;
				for ( int i = 0 ; i < req.Response.Objects.Count ; ++i ) {
					GameObject effectGameObject = req.Response.Objects[i] as GameObject;
					if ( effectGameObject != null ) {
						for ( int j = 0 ; j < m_effectResourceFilename.Length ; ++j ) {
							if ( m_effectResourceFilename[j].CompareTo( effectGameObject.name ) == 0 ) {
								if ( m_effectPrefab[j] == null ) {
									m_effectPrefab[j] = effectGameObject;
									break;
								}
							}
						}
						++resultNum;
					}
				}
			} else {
				// バンドルロード失敗.
				Step = eSceneStep.eStep_CardUpdate;
			}
		}

		/// <summary>
		/// カード強化演出の更新.
		/// </summary>
		/// <returns><c>true</c>, if loading progress was wait powered, <c>false</c> otherwise.</returns>
		private bool LoadWaitPowerUpEffect()
		{
			// Returns true only once the card prefab, every effect slot and the book prefab are
			// all present. It then drops the request holder.
			if ( m_Base.Prefab == null ) {
				// カード本体読み込み待ち.
				return false;
			}

			for ( int i = 0 ; i < m_effectPrefab.Length ; ++i ) {
				if ( m_effectPrefab[i] == null ) {
					// エフェクト読み込み待ち.
					return false;
				}
			}

			if ( m_bookModelPrefab == null ) {
				// 書物読み込み待ち.
				return false;
			}
			m_assetBundleRequests = null;

			return true;
		}

		/// <summary>
		/// キャラのモデルポジションを取得する.
		/// </summary>
		/// <returns>The model position.</returns>
		/// <param name="charaId">Chara identifier.</param>
		private Vector3 GetModelPos( int charaId )
		{
			// Table offsets are in thousandths, so 150 becomes 0.15. IDs are reduced modulo 10000,
			// so 12345 uses entry 2345. The offset is zero when the check fails.
			Vector3 result = Vector3.zero;
			int monsterId = charaId % 10000;
			if ( charaId < LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length ) {
				result.x = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monsterId].m_summon_x / 1000.0f;
				result.y = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monsterId].m_summon_y / 1000.0f;
				result.z = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monsterId].m_summon_z / 1000.0f;
			}
			// MultiplyVector applies only the camera's rotation and scale, so the offset is
			// oriented to the camera but not moved by its position.
			return m_camera.transform.localToWorldMatrix.MultiplyVector( result );
		}
		/// <summary>
		/// エフェクトの位置を計算する.
		/// </summary>
		/// <returns>The effect position.</returns>
		/// <param name="index">Index.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="ratio">Ratio.</param>
		private Vector3 CalcEffectPosition( int index , float radius , float ratio )
		{
			// エフェクトの数で等分した360°中の位置をXYに分けて計算.
			if ( m_num_effect == 0 ) {
				return Vector3.zero;
			}
			// For 4 materials, each step is 90° and the even-count offset is 135° at ratio 0. That
			// places them at 135°, 225°, 315° and 45°. An odd count such as 3 starts at 90°,
			// straight up.
			double numDegree = 360.0f / m_num_effect;
			double offset = (m_num_effect % 2 == 0 ? numDegree * 0.5 : 0) - 360.0f * ratio + 90;
			double degree = numDegree * index + offset;
			degree *= Math.PI / 180.0;
			// As ratio goes from 0 to 1, the angle turns one full circle while the radius shrinks
			// to zero. Each point spirals into m_effectCenter.
			float rad = radius * (1 - ratio);
			float x = (float)Math.Cos( degree ) * rad;
			float z = (float)Math.Sin( degree ) * rad;
			Vector3 upVector = m_camera.transform.localToWorldMatrix.MultiplyVector( new Vector3( 0 , 1 , 0 ) );
			Vector3 sideVector = m_camera.transform.localToWorldMatrix.MultiplyVector( new Vector3( 1 , 0 , 0 ) );
			upVector.Normalize();
			sideVector.Normalize();
			// x runs along the camera's right and z along its up, so the circle lies in a plane
			// facing the camera.
			Vector3 result = m_effectCenter + sideVector * x + upVector * z;

			return result;
		}

		/// <summary>
		/// カッコイイ演出の更新.
		/// </summary>
		private bool UpdatePowerUpEffect( ref bool isSkip )
		{
			bool isEnd = false;
			// A touch during sub-steps 2 to 4 jumps to sub-step 5 with the timer already past 1.
			// The same call then removes the material effects and icons, and isSkip makes DoUpdate
			// show the final result.
			if ( 2 <= m_subStep && m_subStep < 5 ) {
				// スキップ対応.
				var t = LanbeTix.InputManager.Instance.GetTouchInfo( 0 );
				if ( t != null ) {
					m_timer = 999f;		// all.
					m_subStep = 5;		// skip step.
					isSkip = true;
				}
			}

			switch ( m_subStep ) {
			case 0:
				{
					// 主役カードモデルを表示する.
					GameObject obj = GameObject.Instantiate( m_Base.Prefab , Vector3.zero , Quaternion.identity ) as GameObject;
					if ( obj != null ) {
						m_chara_model = obj.AddComponent<ModelBase>();
						m_chara_model.Model = obj;
						m_chara_model.SetLayer( (int)GameDefine.eLayer.Top );
						m_chara_model.SetActive( false );
					}
					// 書物モデルを表示する.
					obj = GameObject.Instantiate( m_bookModelPrefab , Vector3.zero , Quaternion.identity ) as GameObject;
					if ( obj != null ) {
						m_model_book = obj.AddComponent<ModelBase>();
						m_model_book.Model = obj;
						m_model_book.SetLayer( (int)GameDefine.eLayer.Model );
						m_model_book.SetActive( true );
						m_model_book.PlayMotion( "book00_01" , false );
					}
					m_model_spotlight = EffectManager.Instance.CreateEffect( m_effectPrefab[(int)EffectID.GATYA_SPOTLIGHT] ,
						Vector3.zero , Quaternion.identity , 1f , false );
					m_model_spotlight.SetLayer( (int)GameDefine.eLayer.Model );

					// カメラ演出を開始したい.
					m_cameraRef.animation.Play( "camera10" );
					m_cameraRef.animation.wrapMode = WrapMode.Loop;
					m_cameraRef.SetActive( true );

					m_charaIcon = null;
					m_effect = null;
					++m_subStep;
				}
				break;
			case 1:
				// 開始モーション待ち.
				if ( m_model_book.animation.isPlaying == false ) {
					// The card's motion name is its prefab name plus "_00".
					string motName = m_Base.Prefab.name + "_00";
					m_timer = 0;
					m_chara_model.transform.position = GetModelPos( m_Base.ID );
					m_chara_model.SetActive( true );
					m_chara_model.PlayMotion( motName , true );

					// The material icons are placed at their ratio-0 positions on the circle and
					// face the camera.
					if ( m_num_effect > 0 ) {
						m_charaIcon = new ItemIconModel[m_num_effect];
						for ( int i = 0 ; i < m_num_effect ; ++i ) {
							int charaId = m_Materials[i].ID % 10000;
							Vector3 pos = CalcEffectPosition( i, m_radius, 0 );
							m_charaIcon[i] = ItemIconModel.Create( pos , Quaternion.identity , 0.1f );
							m_charaIcon[i].SetBillBoard( m_camera );
							m_charaIcon[i].SetItemId( (int)eCharaKind.Monster , charaId );
							m_charaIcon[i].SetLayer( (int)GameDefine.eLayer.Top );
						}
					}
					++m_subStep;
				}
				break;
			case 2:
				// カード移動演出.
				m_timer += Time.deltaTime;
				if ( m_timer >= 1f ) {

					if ( m_num_effect > 0 ) {
						m_effect = new EffectModel[m_num_effect];
						for ( int i = 0 ; i < m_num_effect ; ++i ) {
							// Each icon is replaced by an elemental effect at the same position.
							GameObject.Destroy( m_charaIcon[i].gameObject );
							m_charaIcon[i] = null;

							// FIRE is used for any attribute other than fire, water or tree.
							EffectID index = EffectID.FIRE;
							switch ( m_Materials[i].Attribute ) {
							case BelratorGlobal.emElement.FIRE:
								index = EffectID.FIRE;
								break;
							case BelratorGlobal.emElement.WATER:
								index = EffectID.WATER;
								break;
							case BelratorGlobal.emElement.TREE:
								index = EffectID.TREE;
								break;
							}
							Vector3 pos = CalcEffectPosition( i, m_radius, 0 );
							m_effect[i] = EffectManager.Instance.CreateEffect( m_effectPrefab[(int)index] ,
								pos , Quaternion.identity , 1f , true );
						}
						m_charaIcon = null;
					}

					// サークル背景.
					m_circle_effect = EffectManager.Instance.CreateEffect( m_effectPrefab[(int)EffectID.CIRCLE] ,
						Vector3.zero , Quaternion.identity , 1f , true );
					if ( m_circle_effect != null ) {
						m_circle_effect.SetLayer( (int)GameDefine.eLayer.Model );
					}
					m_timer = 0f;
					++m_subStep;
				}
				break;
			case 3:
				// 素材合体演出.
				m_timer += Time.deltaTime;
				if ( m_timer >= 1f ) {
					// フラッシュ.
					var fxId = (m_Response.IsGreat == 1)
						? EffectID.FLASH_LARGE
							: EffectID.FLASH;
					m_flashEffect = EffectManager.Instance.CreateEffect( m_effectPrefab[(int)fxId] ,
						m_effectCenter , Quaternion.identity , 1f , false );
					m_timer = 0;
					++m_subStep;
				}
				break;
			case 4:
				// 素材合体の動き.
				m_timer += Time.deltaTime;
				// ratio reaches 1 after 1 / 0.7 ≈ 1.43 seconds, when the effects meet at the
				// center.
				float ratio = m_timer * 0.7f;
				if ( ratio > 1f ) {
					ratio = 1f;
				}
				for ( int i = 0 ; i < m_num_effect ; ++i ) {
					Vector3 ePos = CalcEffectPosition( i, m_radius, ratio );
					m_effect[i].transform.position = ePos;
				}
				if ( ratio >= 1f ) {
					m_timer = 0;
					++m_subStep;
				}
				break;
			case 5:
				// 素材が消滅する演出待ち.
				m_timer += Time.deltaTime;
				if ( m_timer >= 1f ) {
					if ( m_effect != null ) {
						for ( int i = 0 ; i < m_num_effect ; ++i ) {
							if ( m_effect[i] != null ) {
								EffectManager.Instance.DestroyEffect( m_effect[i] );
								m_effect[i] = null;
							}
						}
						m_effect = null;
					}
					if ( m_charaIcon != null ) {
						for ( int i = 0 ; i < m_num_effect ; ++i ) {
							if ( m_charaIcon[i] != null ) {
								GameObject.Destroy( m_charaIcon[i].gameObject );
								m_charaIcon[i] = null;
							}
						}
						m_charaIcon = null;
					}
					m_timer = 0f;
					++m_subStep;
				}
				break;
			case 6:
				// 本演出待ち.
				m_timer += Time.deltaTime;
				if ( m_timer >= 1f ) {
					++m_subStep;
				}
				break;
			case 7:
				// 終わり.
				if ( m_flashEffect != null ) {
					EffectManager.Instance.DestroyEffect( m_flashEffect );
					m_flashEffect = null;
				}
				isEnd = true;
				break;
			}

			// カメラ演出を同期する.

			if ( m_camera != null  &&  m_cameraRefObj != null ) {
				m_camera.transform.position = m_cameraRefObj.transform.position;
				m_camera.transform.rotation = m_cameraRefObj.transform.rotation;
			}

			return isEnd;
		}


		/// <summary>
		/// カード強化演出の解放処理.
		/// </summary>
		private void ReleasePowerUpEffect()
		{
			// Gives the Top layer back to the main camera before destroying the extra camera,
			// which undoes InitializePowerUpEffect.
			if ( m_topCamera != null ) {
				Camera tBaseCam = m_camera.GetComponent<Camera>();
				tBaseCam.cullingMask |= (1 << (int)GameDefine.eLayer.Top);

				GameObject.Destroy( m_topCamera );
				m_topCamera = null;
			}

			if ( m_cameraRefObj != null ) {
				GameObject.Destroy( m_cameraRefObj );
				m_cameraRefObj = null;
			}
			if ( m_cameraRef != null ) {
				GameObject.Destroy( m_cameraRef );
				m_cameraRef = null;
			}
			// Only a manager created by this scene is cleared and destroyed.
			if ( m_effect_manager != null ) {
				m_effect_manager.DestroyAllEffect();
				GameObject.Destroy( m_effect_manager.gameObject );
				m_effect_manager = null;
			}

			// 主役カードモデルを破棄する.
			if ( m_chara_model != null ) {
				GameObject.Destroy( m_chara_model.gameObject );
				m_chara_model = null;
				// The card model is released only when a model instance was actually spawned.
				m_Base.ReleaseModel();
			}
			if ( m_model_book != null ) {
				GameObject.Destroy( m_model_book.gameObject );
				m_model_book = null;
			}

		}

		public override void OnGuiUpdate()
		{
			base.OnGuiUpdate();
			// In debug mode, shows the card model's position in camera-local axes, times 1000.
			// These are the same units as the offset table that GetModelPos divides by 1000. The
			// label below shows that offset converted back to world axes.
			if ( LanbeTix.Singleton<BelratorGlobal>.Instance.DebugMode != 0 && m_camera != null && m_chara_model != null ) {
				float labelW = 500f;
				float labelX = 1080f - labelW;
				var charaScreenPos = m_camera.transform.worldToLocalMatrix.MultiplyPoint(m_chara_model.transform.position);
				var offsetvec = m_camera.transform.worldToLocalMatrix.MultiplyPoint(Vector3.zero);
				offsetvec = charaScreenPos - offsetvec;
				var offsetworld = m_camera.transform.localToWorldMatrix.MultiplyVector(offsetvec);
				GUI.Label( QuestScene.ScaledRect(labelX, 80, labelW, 80), string.Format( "Offset({0:F2},{1:F2},{2:F2})", offsetvec.x * 1000.0f,offsetvec.y * 1000.0f, offsetvec.z * 1000.0f));
				GUI.Label( QuestScene.ScaledRect(labelX, 160, labelW, 80), string.Format( "WorldPos({0:F2},{1:F2},{2:F2})", offsetworld.x,offsetworld.y, offsetworld.z));
			}
		}

	}

}
