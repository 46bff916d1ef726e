/*
 * Runs a summon presentation in Unity: it loads effect prefabs, a book model and a monster model
 * from asset bundles, then plays camera animations, effects and sounds in a fixed order. The
 * intended order is Initialize, then Setup or SetupMonster to start the monster load; Update then
 * waits every frame until the monster, all effect prefabs and the book prefab exist. Once ready,
 * Update builds the book and spotlight and starts the intro. Two external Step calls move the
 * sequence into the charge phase, and Update times the charge, the blast and the monster pop.
 * NextMonster re-enters the pop through a reload step, while ResetAnimation and Release tear the
 * scene back down. Two rarity values pick entries from per-rarity tables, with any value past the
 * end using the last entry.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
    /// <summary>
    /// SummonAnimeManager
    // ガチャ演出管理
    /// </summary>
    public class SummonAnimeManager : MonoBehaviour
    {
        /// <summary>
        /// Numeric order matters: SkipAnimation compares the step as an int against
        /// enStep_Eff_Blast (value 5), so reordering members changes when skipping is allowed.
        /// </summary>
        enum AnimeStep
        {
            enStep_Book_In = 0,
            enStep_Cam_Move,       // 禁書目録開く
            enStep_Eff_Charge_Load,  // ガチャチャージエフェクトの読み込み
            enStep_Eff_Charge,         // ガチャチャージエフェクト再生
            enStep_Eff_Blast_Load,      // ガチャ爆発エフェクトの読み込み
            enStep_Eff_Blast,               // ガチャ爆発エフェクト再生

            enStep_Monster_Pop,         // モンスター登場
            enStep_Reload_Monster,
            enStep_End
        }

        // ガチャ演出エフェクトID
        private enum eGatyaEffectID
        {
            /// <summary>
            /// Each value is the index of its filename in m_effectResourceFilename and its prefab
            /// in m_effectPrefab, so both arrays must keep this exact order; NUM_EFFECT equals
            /// their length, 13.
            /// </summary>
            GATYA_SPOTLIGHT = 0,
            GATYA_CHARGE_S,
            GATYA_CHARGE_M01,
            GATYA_CHARGE_M02,
            GATYA_CHARGE_L,
            GATYA_BLAST_S01,
            GATYA_BLAST_S02,
            GATYA_BLAST_M01,
            GATYA_BLAST_M02,
            GATYA_BLAST_L,
            GATYA_FLASH_S,
            GATYA_FLASH_M,
            GATYA_FLASH_L,
            NUM_EFFECT
        }

        // レイヤー番号
        private const int LAYER_DETAIL_MONSTER = 20;
        /// <summary>
        /// detail_cam renders only layer 20 (book, spotlight, blast) and detail_cam2 only layer 23
        /// (monster, charge, flash). Initialize hides both layers from the main camera and Release
        /// shows them again.
        /// </summary>
        private const int LAYER_DETAIL_MONSTER_FRONT = 23;

        /// <summary>
        /// Cached by the Instance getter on first successful lookup.
        /// </summary>
        private static SummonAnimeManager m_instance = null;

        private string m_effectResourcePath = "Effect/";    // エフェクトのリソースパス
        /// <summary>
        /// EffectLoadCB matches bundle objects to these names exactly and stores a match at the
        /// same index in m_effectPrefab.
        /// </summary>
        private string[] m_effectResourceFilename = new string[] // エフェクトのファイル名
        {
            "ef_gatya_spotlight_01",
            "ef_gacha_charge_S",
            "ef_gacha_charge_M01",
            "ef_gacha_charge_M02",
            "ef_gacha_charge_L",
            "ef_gacha_blast_S01",
            "ef_gacha_blast_S02",
            "ef_gacha_blast_M01",
            "ef_gacha_blast_M02",
            "ef_gacha_blast_L",
            "ef_gacha_get_flash_S",
            "ef_gacha_get_flash_M",
            "ef_gacha_get_flash_L",
        };
        private ModelBase m_model_book = null;                          // Bookのモデル
        /// <summary>
        /// LoadEffect recreates this array full of nulls, and EffectLoadCB fills it; LoadWait
        /// treats any null slot as still loading.
        /// </summary>
        public GameObject[] m_effectPrefab;                       // エフェクトのプレファブ
        private ModelBase m_model_monster = null;                 // モンスターのモデル
        private GameObject m_summon_cam = null;                         // 演出ガチャカメラ

        /// <summary>
        /// Created in Initialize and parented under parent_cam at its origin, so it follows the
        /// summon camera; GetModelPos also uses its orientation.
        /// </summary>
        private GameObject detail_cam;

        /// <summary>
        /// Created together with detail_cam from the same prefab, but it is drawn one depth step
        /// later.
        /// </summary>
        private GameObject detail_cam2;

        /// <summary>
        /// Root object moved by Update to the summon camera's target every frame; moving it carries
        /// both detail cameras.
        /// </summary>
        private GameObject parent_cam;

        /// <summary>
        /// Selects the blast and flash effects; it is set by Setup and NextMonster.
        /// </summary>
        private int m_rarity = 0;

        /// <summary>
        /// Selects the charge effect and the charge duration; only SetChargeRarity sets it.
        /// </summary>
        private int m_c_rarity = 0;

        // エフェクトデータ
        private EffectModel m_model_charge = null;               // チャージ
        private EffectModel m_model_blast = null;                // 発射
        private EffectModel m_model_spotlight = null;           // スポットライト
        private EffectModel m_model_flash = null;                 // 星フラッシュ

        // アニメーションの状態
        private AnimeStep m_step = AnimeStep.enStep_Book_In;	// アニメーション進行状態
        /// <summary>
        /// Becomes true only when LoadMonsterModelCB has instantiated a monster. CreateMonster and
        /// Release clear it, and Update's setup and camera following wait for it.
        /// </summary>
        private bool m_isReady = false;
        /// <summary>
        /// 0 means waiting to build the book and spotlight; 1 means the sequence is running.
        /// IsAnimReady reports 1.
        /// </summary>
        private int m_UpdateStep = 0;
        private int m_gacha_type = 0;
        /// <summary>
        /// Seconds spent in the current step; it grows by deltaTime in update step 1 and is zeroed
        /// at each timed transition.
        /// </summary>
        private float m_wait_time = 0f;

        // モデル名
        string bundle_model_name = null;
        string monster_model_name = null;
        string book_model_name = null;

        private int monster_model_id = 0;

        // プレファブ
        private GameObject m_bookModelPrefab;

        // アセットバンドルリクエスト
        private AssetBundleRequests assetBundleRequests = new AssetBundleRequests(150);

        /// <summary>
        /// Charge duration in seconds, indexed by m_c_rarity. For example, m_c_rarity 3 gives 11
        /// seconds before the blast, and anything from 4 upward gives 14.
        /// </summary>
        private float[] charge_eff_time = new float[5] { 5.0f, 5.0f, 8.0f, 11.0f, 14.0f };
        /// <summary>
        /// Charge effect per m_c_rarity; rarities 0 and 1 share the small charge.
        /// </summary>
        private eGatyaEffectID[] charge_eff_id = new eGatyaEffectID[5]{
            eGatyaEffectID.GATYA_CHARGE_S, eGatyaEffectID.GATYA_CHARGE_S,
            eGatyaEffectID.GATYA_CHARGE_M01, eGatyaEffectID.GATYA_CHARGE_M02,
            eGatyaEffectID.GATYA_CHARGE_L
        };
        /// <summary>
        /// Blast effect per m_rarity; each of the five rarities has its own entry.
        /// </summary>
        private eGatyaEffectID[] blast_eff_id = new eGatyaEffectID[5]{
            eGatyaEffectID.GATYA_BLAST_S01, eGatyaEffectID.GATYA_BLAST_S02,
            eGatyaEffectID.GATYA_BLAST_M01, eGatyaEffectID.GATYA_BLAST_M02,
            eGatyaEffectID.GATYA_BLAST_L
        };
        /// <summary>
        /// Flash effect per m_rarity: 0 and 1 use the small flash, 2 and 3 the medium flash, and 4
        /// or more the large flash.
        /// </summary>
        private eGatyaEffectID[] flash_eff_id = new eGatyaEffectID[5]{
            eGatyaEffectID.GATYA_FLASH_S, eGatyaEffectID.GATYA_FLASH_S,
            eGatyaEffectID.GATYA_FLASH_M, eGatyaEffectID.GATYA_FLASH_M,
            eGatyaEffectID.GATYA_FLASH_L
        };

        /// <summary>
        /// The layer-20 camera; this is null before Initialize and after Release.
        /// </summary>
        public GameObject DetailCamera
        {
            get
            {
                return detail_cam;
            }
        }

        /// <summary>
        /// The layer-23 camera drawn on top; this is null before Initialize and after Release.
        /// </summary>
        public GameObject DetailCamera2
        {
            get
            {
                return detail_cam2;
            }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public static SummonAnimeManager Instance
        {
            get
            {
                // Looks up a scene object named "SummonAnimeManager" and caches its component. It
                // returns null when no such object exists and searches again on the next access.
                if (m_instance == null)
                {
                    var go = GameObject.Find("SummonAnimeManager");
                    if (go)
                        m_instance = go.gameObject.GetComponent<SummonAnimeManager>();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// ガチャ演出初期化
        /// </summary>
        public void Initialize(bool isToll)
        {
            // エフェクトの読み込み
            LoadEffect();

            // 本のモデル読み込み
            if (m_bookModelPrefab == null)
            {
                // The name is kept because BookModelLoadCB matches the prefab by it and
                // PlayAnimation builds the motion name from it. The request only happens while no
                // book prefab is held, so a later call with a different isToll keeps the old book
                // until Release clears it.
                if (isToll)
                {
                    book_model_name = "book00";
                }
                else
                {
                    book_model_name = "book01";
                }
                // The book bundle name has an underscore after "Mdl", unlike the monster bundle
                // built in CreateMonster.
                assetBundleRequests.Request("Mdl_" + book_model_name + ".xab", new AssetBundleRequest.CallBack(BookModelLoadCB), true);
            }

            // The cameras are built only once per Initialize/Release cycle. Both sit at local zero
            // under CameraParent, so they always share one pose.
            if (parent_cam == null)
            {
                parent_cam = new GameObject("CameraParent");
                GameObject camera_prefab = (GameObject)Resources.Load("Camera/Prefabs/DetailCamera");
                detail_cam = (GameObject)GameObject.Instantiate(camera_prefab);
                detail_cam2 = (GameObject)GameObject.Instantiate(camera_prefab);
                detail_cam.transform.parent = parent_cam.transform;
                detail_cam2.transform.parent = parent_cam.transform;
                detail_cam.transform.localPosition = Vector3.zero;
                detail_cam2.transform.localPosition = Vector3.zero;
                // Each mask holds a single bit: 1 << 20 lets detail_cam draw only layer 20, and 1
                // << 23 lets detail_cam2 draw only layer 23.
                detail_cam.camera.cullingMask = (1 << LAYER_DETAIL_MONSTER);
                detail_cam2.camera.cullingMask = (1 << LAYER_DETAIL_MONSTER_FRONT);
                // 一番前にする
                detail_cam2.camera.depth = detail_cam.camera.depth + 1.0f;
            }

            // ガチャ演出カメラ作成
            if (m_summon_cam == null)
            {
                // The summon camera carries the animations camera05, camera06 and camera11; it
                // stays inactive until PlayAnimation.
                m_summon_cam = (GameObject)GameObject.Instantiate(
                (GameObject)Resources.Load("Camera/Prefabs/camera00"));
            }
            m_summon_cam.SetActive(false);
            GameObject main_cam = GameObject.Find("Main Camera");
            // Clearing both bits keeps the main camera from drawing the presentation layers a
            // second time. A GameObject named "Main Camera" must exist here.
            main_cam.camera.cullingMask &= ~(1 << LAYER_DETAIL_MONSTER);
            main_cam.camera.cullingMask &= ~(1 << LAYER_DETAIL_MONSTER_FRONT);


            // These resets make Update rebuild the book and spotlight and restart the sequence
            // from the intro.
            m_UpdateStep = 0;
            m_wait_time = 0f;
            m_step = AnimeStep.enStep_Book_In;
        }
        
        // 演出シーケンス
        public void Step()
        {
            // Only the first two steps react to Step; in any other step the call does nothing. The
            // first call plays camera05 and moves to enStep_Cam_Move. The second call creates the
            // charge effect picked by m_c_rarity and enters enStep_Eff_Charge, where Update starts
            // timing.
            switch (m_step)
            {
                case AnimeStep.enStep_Book_In:
                    // ガチャの本
                    m_summon_cam.animation.Play("camera05");
                    m_step = AnimeStep.enStep_Cam_Move;
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_BOOK_OPEN, false);
                    break;

                case AnimeStep.enStep_Cam_Move:
                    // ガチャ演出
                    m_model_charge = EffectManager.Instance.CreateEffect(GetChargeEffect(),
                    Vector3.zero, Quaternion.identity, 1.0f, false);
                    // The charge goes on layer 23 so detail_cam2 draws it in front of the book.
                    m_model_charge.SetLayer(LAYER_DETAIL_MONSTER_FRONT);
                    m_step = AnimeStep.enStep_Eff_Charge;
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_EFFECT_C, false);
                    break;
            }
        }
        // 更新
        public void Update()
        {
            // Unity calls this every frame. Case 0 builds the scene once everything has loaded,
            // and case 1 follows the camera and advances the timed steps.
            switch (m_UpdateStep)
            {
                // 初期化
                case 0:
                    // All three must hold before setup: the monster is loaded (m_isReady), and
                    // LoadWait confirms every effect prefab plus the book prefab.
                    if (m_isReady == true)
                    {
                        if (LoadWait() == true)
                        {
                            // Removes a book left by an earlier run, as after ResetAnimation, so
                            // only one book instance exists.
                            if (m_model_book != null)
                            {
                                GameObject.Destroy(m_model_book.Model);
                                m_model_book.Model = null;
                                m_model_book = null;
                            }
                            var go = GameObject.Instantiate(m_bookModelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                            if (go != null)
                            {
                                m_model_book = go.AddComponent<ModelBase>();
                                m_model_book.Model = go;
                                m_model_book.SetLayer(LAYER_DETAIL_MONSTER);
                                // The book stays hidden until PlayAnimation shows it in the same
                                // frame.
                                m_model_book.SetActive(false);
                            }

                            // The spotlight is recreated on each pass through case 0;
                            // ResetAnimation does not remove it, so this is where the old one
                            // goes.
                            if (m_model_spotlight != null)
                            {
                                EffectManager.Instance.DestroyEffect(m_model_spotlight);
                                m_model_spotlight = null;
                            }
                            m_model_spotlight = EffectManager.Instance.CreateEffect(GetSpotLightEffect(),
                                Vector3.zero, Quaternion.identity, 1.0f, false);
                            m_model_spotlight.SetLayer(LAYER_DETAIL_MONSTER);

                            // Starts the intro and sets the step to enStep_Book_In, so the first
                            // Step call comes next.
                            PlayAnimation();

                            m_UpdateStep++;
                        }
                    }
                    break;
                // Camera following runs only while the monster is ready and everything has loaded.
                // The timer and step logic below run every frame regardless.
                case 1:
                    if (m_isReady == true)
                    {
                        if (LoadWait() == true)
                        {
                            // The target is the summon camera's first child when it has one,
                            // otherwise the camera itself.
                            Transform cam = m_summon_cam.transform;
                            if (cam.childCount > 0)
                            {
                                cam = m_summon_cam.transform.GetChild(0);//target(ターゲット)
                            }
                            parent_cam.transform.localPosition = cam.localPosition;
                            parent_cam.transform.localRotation = cam.localRotation;

                            //常時追従
                            parent_cam.transform.position = cam.position;
                            // The world position and rotation are written last, so parent_cam ends
                            // each frame at the target's world pose.
                            parent_cam.transform.rotation = cam.rotation;
                        }
                    }
                    // The timer runs from the moment case 1 begins, even while no step is waiting
                    // on it.
                    m_wait_time += UnityEngine.Time.deltaTime;
                    switch (m_step)
                    {
                        // While Step has not yet started the charge, the timer is held at zero, so
                        // the charge duration counts from the second Step call.
                        case AnimeStep.enStep_Cam_Move:
                            m_wait_time = 0f;
                            break;
                        case AnimeStep.enStep_Eff_Charge:
                            // With m_c_rarity 2, GetChargeTime returns 8.0, so the blast fires
                            // after the charge has run for 8 seconds.
                            if (m_wait_time >= GetChargeTime())
                            {
                                m_model_blast = EffectManager.Instance.CreateEffect(GetBlastEffect(),
                                Vector3.zero, Quaternion.identity, 1.0f, false);
                                m_model_blast.SetLayer(LAYER_DETAIL_MONSTER);

                                // カメラアニメーション
                                m_summon_cam.animation.Play("camera06");
                                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_EFFECT_INS, false);

                                // The charge is removed only after the blast exists; m_step then
                                // moves past enStep_Eff_Charge so this block runs once.
                                if (m_model_charge != null)
                                {
                                    EffectManager.Instance.DestroyEffect(m_model_charge);
                                    m_model_charge = null;
                                }
                                m_step = AnimeStep.enStep_Eff_Blast;
                                m_wait_time = 0f;
                            }
                            break;
                        case AnimeStep.enStep_Eff_Blast_Load:
                            break;
                        case AnimeStep.enStep_Eff_Blast:
                            // The blast step waits here while the monster is still loading. The
                            // timer keeps running, so a late monster pops on the first frame after
                            // it arrives if 1.5 seconds have already passed.
                            if (m_model_monster == null)
                            {
                                break;
                            }
                            if (m_wait_time >= 1.5f)
                            {
                                if (m_model_monster != null)
                                {
                                    m_step = AnimeStep.enStep_Monster_Pop;
                                    // 星フラッシュ
                                    Vector3 pos = Vector3.zero;
                                    //モンスターの再生
                                    if (m_model_monster != null)
                                    {
                                        // GetModelPos turns the per-monster offset table entry
                                        // into a position relative to the detail camera's
                                        // orientation.
                                        m_model_monster.transform.position = GetModelPos(monster_model_id);
                                        m_model_monster.SetLayer(LAYER_DETAIL_MONSTER_FRONT);
                                        m_model_monster.SetActive(true);
                                        m_model_monster.PlayMotion(monster_model_name + "_00", true);
                                        // 星出力位置を取得
                                        Transform effectNode = m_model_monster.FindNode("eff_00");
                                        // The flash spawns at the model's "eff_00" node when it
                                        // has one, otherwise at the world origin.
                                        if (effectNode != null)
                                        {
                                            pos = effectNode.position;
                                        }
                                    }
                                    m_model_flash = EffectManager.Instance.CreateEffect(GetFlashEffect(),
                                    pos, Quaternion.identity, 1.0f, true);
                                    m_model_flash.SetLayer(LAYER_DETAIL_MONSTER_FRONT);
                                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_EFFECT_STAR, false);
                                }
                            }
                            break;

                        // The pop step lasts a single frame and then ends the sequence, which
                        // makes IsAnimeEnd true.
                        case AnimeStep.enStep_Monster_Pop:
                            m_step = AnimeStep.enStep_End;
                            break;

                        // NextMonster puts the sequence in this step. After 1.5 seconds with a
                        // loaded monster, it shows the monster like the blast branch but creates
                        // no flash effect. Until the new model loads, the step simply repeats.
                        case AnimeStep.enStep_Reload_Monster:
                            if (m_wait_time >= 1.5f)
                            {
                                if (m_model_monster != null)
                                {
                                    m_step = AnimeStep.enStep_Monster_Pop;
                                    // 星フラッシュ
                                    Vector3 pos = Vector3.zero;
                                    //モンスターの再生
                                    m_model_monster.transform.position = GetModelPos(monster_model_id);
                                    m_model_monster.SetLayer(LAYER_DETAIL_MONSTER_FRONT);
                                    m_model_monster.SetActive(true);
                                    m_model_monster.PlayMotion(monster_model_name + "_00", true);
                                    // 星出力位置を取得
                                    Transform effectNode = m_model_monster.FindNode("eff_00");
                                    if (effectNode != null)
                                    {
                                        pos = effectNode.position;
                                    }
                                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_EFFECT_STAR, false);
                                }
                            }
                            break;
                    }
                    break;
            }
        }
        //アニメーションの再生
        public void PlayAnimation()
        {
            // Requires the summon camera from Initialize and the book from Update's case 0. The
            // camera11 animation runs the intro, the book plays its "_00" motion once, and the
            // step returns to enStep_Book_In.
            m_summon_cam.SetActive(true);
            // カメラアニメーション開始
            m_summon_cam.animation.Play("camera11");
            // 本の演出
            m_model_book.SetActive(true);
            //モデルを動かす
            m_model_book.PlayMotion(book_model_name + "_00", false);
            GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_GACHA_BOOK_IN, false);
            m_step = AnimeStep.enStep_Book_In;
        }

        //スキップのアニメーション
        public void SkipAnimation()
        {
            // まだ初期化中なら何もしない
            if (m_UpdateStep == 0)
            {
                return;
            }

            // モンスター未作成なら何もしない
            if (m_model_monster == null
                || m_model_book == null)
            {
                return;
            }

            // 既に爆発演出以降なら何もしない
            if ((int)m_step >= (int)AnimeStep.enStep_Eff_Blast)
            {
                return;
            }

            // 終端位置まで移動
            SetAnimationEndPosition(m_model_book.gameObject, book_model_name + "_00");

            // Jumps straight to the blast. The book motion is placed at its end, camera06 plays as
            // at the normal blast, and the timer is zeroed so the monster appears 1.5 seconds
            // later. A skip during enStep_Eff_Charge (3) passes the check above, while
            // enStep_Monster_Pop, enStep_Reload_Monster and enStep_End are ignored.
            m_summon_cam.animation.Play("camera06");
            m_wait_time = 0f;
            if (m_model_charge != null)
            {
                // チャージエフェクト破棄
                EffectManager.Instance.DestroyEffect(m_model_charge);
                m_model_charge = null;
            }
            // An existing blast is kept rather than duplicated.
            if (m_model_blast == null)
            {
                // 爆発エフェクト作成
                m_model_blast = EffectManager.Instance.CreateEffect(GetBlastEffect(),
                   Vector3.zero, Quaternion.identity, 1.0f, false);
                m_model_blast.SetLayer(LAYER_DETAIL_MONSTER);
            }
            // Stops the sound effects already playing, such as the charge sound, before the skip
            // lands in the blast step.
            GameManager.Instance.SoundManager.StopSE();
            m_step = AnimeStep.enStep_Eff_Blast;
        }

        // 演出位置を最初に戻す
        public void ResetAnimation()
        {
            // カメラを先頭位置に戻す
            SetAnimationStartPosition(m_summon_cam, "camera05");

            // Requires a book model. Only the motion time is reset here; Update's case 0 replaces
            // the book and spotlight once m_UpdateStep is back at 0.
            SetAnimationStartPosition(m_model_book.gameObject, book_model_name + "_00");
            if (m_model_charge != null)
            {
                // チャージエフェクト破棄
                EffectManager.Instance.DestroyEffect(m_model_charge);
                m_model_charge = null;
            }
            if (m_model_blast != null)
            {
                // 爆発エフェクト破棄
                EffectManager.Instance.DestroyEffect(m_model_blast);
                m_model_blast = null;
            }
            if (m_model_flash != null)
            {
                // フラッシュエフェクト破棄
                EffectManager.Instance.DestroyEffect(m_model_flash);
                m_model_flash = null;
            }
            if (m_model_monster != null && m_model_monster.Model != null)
            {
                // モンスター破棄
                GameObject.Destroy(m_model_monster.Model);
                m_model_monster.Model = null;
            }
            // Update's blast and reload branches wait until a new monster is created through Setup
            // or SetupMonster.
            m_model_monster = null;
            m_step = AnimeStep.enStep_Book_In;
            m_UpdateStep = 0;
            m_wait_time = 0f;
            // After the request cleanup, the first collection frees managed garbage so that assets
            // it referenced count as unused when UnloadUnusedAssets runs; the second collection
            // follows the finalizers. NextMonster and Release use the same sequence.
            assetBundleRequests.CleanUp();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }

        /// <summary>
        /// Switches to the next monster. The blast is rebuilt only if one exists, so it picks its
        /// effect from the new rarity. Setup or SetupMonster must then load the new model; it
        /// appears 1.5 seconds after this call or on the first frame after the model loads,
        /// whichever comes later.
        /// </summary>
        public void NextMonster(int rarity)
        {
            m_rarity = rarity;
            if (m_model_monster != null && m_model_monster.Model != null)
            {
                // モンスター破棄
                GameObject.Destroy(m_model_monster.Model);
                m_model_monster.Model = null;
            }
            if (m_model_blast != null)
            {
                EffectManager.Instance.DestroyEffect(m_model_blast);
                m_model_blast = null;
                m_model_blast = EffectManager.Instance.CreateEffect(GetBlastEffect(),
                   Vector3.zero, Quaternion.identity, 1.0f, false);
                m_model_blast.SetLayer(LAYER_DETAIL_MONSTER);
            }
            m_model_monster = null;
            m_step = AnimeStep.enStep_Reload_Monster;
            m_wait_time = 0f;
            assetBundleRequests.CleanUp();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(int monster_id, int rarity)
        {
            string monster_name = "M" + monster_id.ToString("D4");
            // Monsterの作成
            CreateMonster(monster_id);
            // The new rarity takes effect on later calls to GetBlastEffect and GetFlashEffect; the
            // load started just above does not read it.
            m_rarity = rarity;
            // GetModelPos uses only the last four digits of this id; for example, 12345 looks up
            // offset entry 2345.
            monster_model_id = monster_id;
            UnityEngine.Debug.Log("Monster Rarity : " + rarity);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void SetupMonster(int monster_id)
        {
            string monster_name = "M" + monster_id.ToString("D4");
            // Monsterの作成
            CreateMonster(monster_id);
            // Leaves m_rarity unchanged, which fits its use after NextMonster, which has already
            // set it.
            monster_model_id = monster_id;
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        public void Release()
        {
            // Clearing the book prefab as well makes the next Initialize request the book bundle
            // again.
            if (m_model_book != null && m_model_book.Model != null)
            {
                GameObject.Destroy(m_model_book.Model);
                m_model_book.Model = null;
                m_model_book = null;
            }
            m_bookModelPrefab = null;
            if (m_model_monster != null && m_model_monster.Model != null)
            {
                GameObject.Destroy(m_model_monster.Model);
                m_model_monster.Model = null;
            }
            m_model_monster = null;
            // The cameras are destroyed here and rebuilt by the next Initialize, because it
            // creates them only when they are null.
            if (m_summon_cam != null)
            {
                GameObject.Destroy(m_summon_cam);
                m_summon_cam = null;
            }

            if (detail_cam2 != null)
            {
                GameObject.Destroy(detail_cam2);

                detail_cam2 = null;
            }


            if (detail_cam != null)
            {
                GameObject.Destroy(detail_cam);

                detail_cam = null;
            }

            if (parent_cam != null)
            {
                GameObject.Destroy(parent_cam);
                parent_cam = null;
            }

            if (m_model_spotlight != null)
            {
                EffectManager.Instance.DestroyEffect(m_model_spotlight);
                m_model_spotlight = null;
            }
            if (m_model_charge != null)
            {
                EffectManager.Instance.DestroyEffect(m_model_charge);
                m_model_charge = null;
            }
            if (m_model_blast != null)
            {
                EffectManager.Instance.DestroyEffect(m_model_blast);
                m_model_blast = null;
            }
            if (m_model_flash != null)
            {
                EffectManager.Instance.DestroyEffect(m_model_flash);
                m_model_flash = null;
            }

            // レイヤー設定を戻す
            GameObject main_cam = GameObject.Find("Main Camera");
            // Turns the two presentation layers back on for the main camera, reversing Initialize.
            // "Main Camera" must still exist.
            main_cam.camera.cullingMask |= (1 << LAYER_DETAIL_MONSTER);
            main_cam.camera.cullingMask |= (1 << LAYER_DETAIL_MONSTER_FRONT);

            // Setting the step to end makes IsAnimeEnd report true after a release.
            m_step = AnimeStep.enStep_End;

            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            // m_UpdateStep is not reset here; Initialize resets it.
            m_isReady = false;
        }
        /// <summary>
        /// 演出が終了したかどうか.
        /// </summary>
        public bool IsAnimeEnd()
        {
            // True after the single Monster_Pop frame, or after Release.
            return (m_step == AnimeStep.enStep_End);
        }
        
        /// <summary>
        /// モデルの作成
        /// </summary>
        private void CreateMonster(int id)
        {
            // ファイル名の作成
            monster_model_name = "M" + id.ToString("D4");
            // "D4" pads the id to four digits, so id 7 gives "M0007" and the bundle
            // "MdlM0007.xab". Clearing m_isReady holds Update's setup until the model exists.
            m_isReady = false;

            assetBundleRequests.Request("Mdl" + monster_model_name + ".xab", AssetBundleRequest.CreateCallBack<int>(LoadMonsterModelCB, 0), true);
        }

        private void LoadMonsterModelCB(AssetBundleRequest req, int index)
        {
            // Takes the first loaded GameObject whose name equals monster_model_name and that has
            // a CapsuleCollider. On a request error or no match, nothing is created and m_isReady
            // stays false. The name is read when the callback runs, so it matches the most recent
            // CreateMonster call.
            GameObject prefab = null;

            if (req.HasError() == false)
            {
                for (int i = 0; i < req.Response.Objects.Count; i++)
                {
                    GameObject p_prefab = req.Response.Objects[i] as GameObject;
                    if (p_prefab != null && p_prefab.name == monster_model_name)
                    {
                        if (p_prefab.GetComponent<CapsuleCollider>() != null)
                        {
                            prefab = p_prefab;
                            break;
                        }
                    }
                }

                if (prefab != null)
                {
                    // モンスター作成
                    GameObject xMDL = GameObject.Instantiate(prefab) as GameObject;
                    m_model_monster = xMDL.AddComponent<ModelBase>();
                    m_model_monster.Model = xMDL;
                    m_model_monster.SetLayer(LAYER_DETAIL_MONSTER_FRONT);
                    m_model_monster.SetActive(false);
                    m_isReady = true;
                }
            }
        }

        // アニメ準備できてるかどうか
        public bool IsAnimReady()
        {
            // True once Update has built the book and spotlight and started the intro.
            return (m_UpdateStep == 1);
        }

        //位置取得
        private Vector3 GetModelPos(int charaId)
        {
            Vector3 pos = Vector3.zero;
            
            // The modulo keeps the last four digits as the offset index; an index beyond the table
            // leaves the position at zero.
            int fCharaId = charaId % 10000;
            if (fCharaId < Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length)
            {
                // Offsets are stored in thousandths, so an m_summon_x of 1500 becomes 1.5.
                pos.x = Singleton<BelratorGlobal>.Instance.MonstDispOffset[fCharaId].m_summon_x / 1000.0f;
                pos.y = Singleton<BelratorGlobal>.Instance.MonstDispOffset[fCharaId].m_summon_y / 1000.0f;
                pos.z = Singleton<BelratorGlobal>.Instance.MonstDispOffset[fCharaId].m_summon_z / 1000.0f;
            }

            // MultiplyVector applies detail_cam's rotation and scale but not its translation, so
            // the offset is turned into the camera's orientation without moving it to the camera's
            // position.
            return detail_cam.transform.localToWorldMatrix.MultiplyVector(pos);
        }

        #region ###エフェクト操作
        // エフェクトデータの読み込み
        private void LoadEffect()
        {
            // Each call replaces the prefab array with nulls, so LoadWait fails until this
            // request's callback has filled every slot again. All effects come from one bundle.
            int load_num = m_effectResourceFilename.Length;
            m_effectPrefab = new GameObject[load_num];

            if (assetBundleRequests == null)
            {
                assetBundleRequests = new AssetBundleRequests(150);
            }
            string path = "Effect_ef_gatya.xab";
            assetBundleRequests.Request(path, AssetBundleRequest.CreateCallBack<int>(EffectLoadCB, 0), true);
        }

        private void EffectLoadCB(AssetBundleRequest req, int index)
        {
            if (!req.HasError())
            {
                // アセットバンドル名
                string[] str_split = req.Request.Name.Split(new char[] { '.' });
                string path = str_split[0].Substring("Effect_".Length) + "/";

                // Objects whose names are not in m_effectResourceFilename are ignored. The null
                // check keeps the first match when a name appears twice.
                for (int i = 0; i < req.Response.Objects.Count; i++)
                {
                    GameObject item_prefab = req.Response.Objects[i] as GameObject;
                    if (item_prefab != null)
                    {
                        string obj_name = item_prefab.name;
                        // 配列格納前提
                        for (int j = 0; j < m_effectResourceFilename.Length; j++)
                        {
                            if (m_effectResourceFilename[j].CompareTo(obj_name) == 0 && m_effectPrefab[j] == null)
                            {
                                // プレハブ格納
                                m_effectPrefab[j] = item_prefab;

                                // After the prefab is stored, one copy of it is instantiated and
                                // destroyed at once; the stored prefab itself is unchanged.
                                GameObject obj = (GameObject)GameObject.Instantiate(m_effectPrefab[j]);
                                GameObject.Destroy(obj);

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first loaded GameObject named book_model_name. On an error or no match the
        /// prefab stays null, and LoadWait holds Update in case 0.
        /// </summary>
        public void BookModelLoadCB(AssetBundleRequest req)
        {
            if (req.HasError() == false)
            {
                for (int i = 0; i < req.Response.Objects.Count; i++)
                {
                    GameObject prefab = req.Response.Objects[i] as GameObject;
                    if (prefab != null && prefab.name == book_model_name)
                    {
                        m_bookModelPrefab = prefab;
                        break;
                    }
                }
            }
        }
        
        // エフェクトの読み込みが完了するまで待つ
        private bool LoadWait()
        {
            // Requires all 13 effect prefabs and the book prefab; the monster is checked
            // separately through m_isReady.
            for (int i = 0; i < m_effectPrefab.Length; i++)
            {
                if (m_effectPrefab[i] == null)
                    return false;
            }
            if (m_bookModelPrefab == null)
                return false;
            return true;
        }
        private GameObject GetSpotLightEffect()
        {
            // The spotlight does not depend on rarity and always uses slot 0.
            return m_effectPrefab[(int)eGatyaEffectID.GATYA_SPOTLIGHT];
        }
        private GameObject GetChargeEffect()
        {
            // Values past the table use the last entry: an m_c_rarity of 7 becomes index 4, the
            // large charge.
            int rarity = (m_c_rarity < charge_eff_id.Length) ?
                                m_c_rarity : charge_eff_id.Length - 1;
            return m_effectPrefab[(int)charge_eff_id[rarity]];
        }
        private GameObject GetBlastEffect()
        {
            // m_rarity 3 selects GATYA_BLAST_M02; any value of 5 or more selects GATYA_BLAST_L.
            int rarity = (m_rarity < blast_eff_id.Length) ?
                                m_rarity : blast_eff_id.Length - 1;
            return m_effectPrefab[(int)blast_eff_id[rarity]];
        }
        private GameObject GetFlashEffect()
        {
            // Rarities 2 and 3 both map to GATYA_FLASH_M.
            int rarity = (m_rarity < flash_eff_id.Length) ?
                                m_rarity : flash_eff_id.Length - 1;
            return m_effectPrefab[(int)flash_eff_id[rarity]];
        }

        private float GetChargeTime()
        {
            // Clamped the same way as GetChargeEffect, so the effect and its duration always come
            // from the same index.
            int rarity = (m_c_rarity < charge_eff_time.Length) ?
                                m_c_rarity : charge_eff_time.Length - 1;
            return charge_eff_time[rarity];
        }

        public void SetChargeRarity(int rarity)
        {
            UnityEngine.Debug.Log("Charge Rarity : " + rarity);
            // This should be set before the second Step call, which reads it to pick the charge
            // effect; Update reads it every frame for the duration.
            m_c_rarity = rarity;
        }
        #endregion

        // アニメーションの進行位置を終端位置に設定する
        private void SetAnimationEndPosition(GameObject obj, string name)
        {
            // Moves the named animation state to its length, so the motion appears finished.
            obj.animation[name].time = obj.animation[name].length;
        }

        // アニメーションの進行位置を先端位置に設定する
        private void SetAnimationStartPosition(GameObject obj, string name)
        {
            // Moves the named animation state back to time zero.
            obj.animation[name].time = 0f;
        }
    }
}// namespace LandeLor.Game
