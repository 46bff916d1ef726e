/*
 * Drives the quest scene's main camera. An instantiated animation object supplies the base pose,
 * and per-frame rumble and eased offsets are added on top in camera space. The mode setters pick
 * and play an animation clip, and IsPlaying and IsDone report whether that clip is still running.
 * Start must run before SetMode, because it creates the animation copy and splits the culling
 * layers among the main, demo and top cameras. Instance is found lazily through the object named
 * "Main Camera" and stays cached until Dispose clears it.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class QuestSceneCamera : MonoBehaviour
	{
		/// <summary>
		/// SetMode maps each mode to an animation clip. INITIALIZE and NUM_MODE have no clip, and
		/// NUM_MODE also bounds the name search in SetMode(string).
		/// </summary>
		public enum eCameraMode {
			INITIALIZE = 0,
			NORMAL,
			STAGEINFO,
			ENEMYINFO,
			BOSSINFO,
			CHARGEMAGIC_FRIEND,
			CHARGEMAGIC_ENEMY,
			TREASURE,
			NUM_MODE ,
		};

		/// <summary>
		/// NORMAL_LL replaces NORMAL when the quest scene reports LLEnable. NUM_MOTION has no clip
		/// name.
		/// </summary>
		public enum eCameraMotion {
			NORMAL = 0,
			STAGEINFO,
			ENEMYINFO,
			BOSSINFO,
			NORMAL_LL,
			CHARGEMAGIC_FRIEND ,
			CHARGEMAGIC_ENEMY ,
			TREASURE,
			NUM_MOTION,
		};

		[SerializeField] private GameObject m_cameraAnimationPrefab = null;
		[SerializeField] private Camera m_camera = null;
		[SerializeField] private Camera m_demoCamera = null;	// 演出用
		[SerializeField] private Camera m_topCamera = null;	// 最前面に出すエフェクト用

		/// <summary>
		/// Current mode; RumbleEX reads it to suppress shaking during the two charge-magic modes.
		/// </summary>
		private eCameraMode		m_mode = eCameraMode.INITIALIZE;
		/// <summary>
		/// Scene copy of m_cameraAnimationPrefab. Each frame, its first child, if any, gives the
		/// pose copied onto this transform.
		/// </summary>
		private GameObject m_animationRef = null;
		/// <summary>
		/// Cleared when a motion has no clip, so Update stops copying the animated pose and
		/// IsPlaying reports false.
		/// </summary>
		private bool m_bAnimation = true;

		private ModelBase		m_targetModel = null;

		private static QuestSceneCamera m_instance = null;
		public static QuestSceneCamera Instance
		{
			get {
				// The result is cached only after a successful lookup. If no object named "Main
				// Camera" exists, or it lacks this component, null is returned and the search is
				// retried on the next access.
				if(m_instance == null) {
					// "Main Camera"に設定してあるターゲット
					GameObject go = GameObject.Find("Main Camera");
					if(go) {
						m_instance = go.GetComponent<QuestSceneCamera>();
					}
				}
				return m_instance;
			}
		}
        public static void Dispose()
        {
            // Clears the cached instance so the next Instance access searches the scene again.
            m_instance = null;
        }

		public Camera MainCamera { get { return m_camera; } }
		public Camera DemoCamera { get { return m_demoCamera; } }
		public Camera TopCamera { get { return m_topCamera; } }

		// マスクを設定
		public void SetViewportMask( Camera camera, Rect rect ){
			// Narrows the field of view in proportion to the viewport height so objects keep their
			// on-screen size. With a 60° main FOV and rect.height 0.5, tan(30°)=0.577 becomes
			// 0.289, so the new FOV is 2·atan(0.289) ≈ 32.2°. The FOV is read from m_camera and
			// written to the given camera.
			double cameraFov = m_camera.fieldOfView * 0.5f;	// 半分にする。
			double fTan = System.Math.Tan( cameraFov * System.Math.PI / 180.0 );
			double fatan = System.Math.Atan( fTan * rect.height ) * 2.0 * 180.0 / System.Math.PI;

			camera.rect = rect;
			camera.fieldOfView = (float)fatan;
		}

		// 見る対象を設定
		public void SetTarget(ModelBase target) {
			m_targetModel = target;
		}

		private float m_time = 0.0f;
		private float m_timeLength = -1f;

		// アニメ時間を設定
		public void SetTimeLength(float time) {
			m_timeLength = time;
		}
		public bool IsDone() {
			bool bDone = true;
			bDone = ! IsPlaying( );
			return bDone;
		}

		private Vector3 m_startPos = Vector3.zero;

		/// <summary>
		/// Rumble state; a shake runs while m_rumbleTimerMax is above zero.
		/// </summary>
		private Vector3 m_rumbleOffset = Vector3.zero;
		private Vector2 m_rumbleAmp = Vector2.zero;
		private Vector2 m_rumbleFreq = Vector2.zero;
		private Vector2 m_rumbleStart = Vector2.zero;
		private float m_rumbleTimer = 0f;
		private float m_rumbleTimerMax = 0f;
		private float m_rumbleZOffset = 0f;
		/// <summary>
		/// A negative value disables the z push. Otherwise it is the ramp-in time while shaking,
		/// and it is reset to 0.3 when shaking ends for a 0.3 s fade-out.
		/// </summary>
		private float m_rumbleZOffsetTime = -1f;

		/// <summary>
		/// Eased offset state: m_offset moves from m_offsetStart to m_offsetGoal over
		/// m_offsetGoalTime, then m_offsetWaitTimer counts down before easing back to zero.
		/// </summary>
		private Vector3 m_offset = Vector3.zero;
		private Vector3 m_offsetStart = Vector3.zero;
		private Vector3 m_offsetGoal = Vector3.zero;
		private float m_offsetTimer = 0f;
		private float m_offsetGoalTime = 0f;
		private float m_offsetWaitTimer = 0f;

		private Vector3 m_extOffset = Vector3.zero;	// 外部から指定できる微調整オフセットベクトル

		// 外部から指定できる微調整オフセットベクトル
		public Vector3 Offset { get { return m_extOffset; } set { m_extOffset = value; } }
	
		public eCameraMode Mode { get { return m_mode; } }

		// Use this for initialization
		void Awake ()
		{
		}

		void Start ()
		{
			// Falls back to the first Camera on this object or its children when none is assigned.
			if( m_camera == null ){
				m_camera = GetComponentInChildren<Camera>( );
			}

			m_offsetGoalTime = 0f;
			m_offsetWaitTimer = 0f;
			m_rumbleTimer = 0f;
			m_rumbleTimerMax = 0f;

			// Creates the copy that SetMotion plays. Deactivating the prefab afterwards does not
			// affect the copy already made.
			m_animationRef = (GameObject)GameObject.Instantiate( m_cameraAnimationPrefab, Vector3.zero, Quaternion.identity );
			if( m_cameraAnimationPrefab ){
				m_cameraAnimationPrefab.SetActive( false );
			}

			if( m_camera ){
				// Layers 22, 23 and 25 belong to the demo, top and HUD-effect cameras (see the
				// layer properties below), so the main camera stops drawing them; layer 26 is
				// removed as well.
				m_camera.cullingMask &= ~(1 << 22 );
				m_camera.cullingMask &= ~(1 << 23 );
				m_camera.cullingMask &= ~(1 << 25 );
				m_camera.cullingMask &= ~(1 << 26 );
			}
			if( m_demoCamera ){
				m_demoCamera.cullingMask = (1 << 22 );	// 演出用カメラ（クエスト内デモ時にのみ使用）
			}
			if( m_topCamera ){
				// 最前面には以下を使用
				m_topCamera.cullingMask = (1 << 23 );
				// The top camera draws layer 23 plus the HUD-effect layer 25.
				m_topCamera.cullingMask |= (1 << 25 );
			}
		}

		// カメラレイヤー付け外しに使う
		public void SetCullingMask( Camera camera, int layer, bool enable ) {
			// Sets or clears one bit of the given camera's mask. For example, layer 21 with enable
			// true ORs in 0x200000.
			if( enable ){
				camera.cullingMask |= (1 << layer );	// レイヤー付加
			}else{
				camera.cullingMask &= ~(1 << layer );	// レイヤー削除
			}
		}

		// カメラレイヤー
		public int CharacterLayer { get { return 20; } }
		public int EffectLayer { get { return 21; } }
		public int DemoCameraLayer { get { return 22; } }	// 演出カメラでのみ表示
		public int TopCameraLayer { get { return 23; } }	// 最前面演出カメラでのみ表示

		public int HudEffectLayer { get { return 25; } }	// HUD上で表示するエフェクト

		// カメラクリアフラグ
		public CameraClearFlags ClearFlagNothing { get { return CameraClearFlags.Nothing; } }	// 背景(NGUIのみ）
		public CameraClearFlags ClearFlagSkyBox { get { return CameraClearFlags.Skybox; } }	// 空
		public CameraClearFlags ClearFlagSolidColor { get { return CameraClearFlags.SolidColor; } }	// 色指定
		public CameraClearFlags ClearFlagDepth { get { return CameraClearFlags.Depth; } }	// 深度

		// Update is called once per frame
		void Update ()
		{
			{
				// The animated pose is copied only while a clip object is active. Otherwise the
				// transform keeps its previous pose, and only the offsets below move it.
				if( m_bAnimation && m_animationRef != null && m_animationRef.activeSelf ){
					Transform root = m_animationRef.transform;
					if( m_animationRef.transform.childCount > 0 ){
						// root座標、callbackはdummy_camのobject
						root = m_animationRef.transform.GetChild(0);
					}

					transform.position = root.position;
					transform.rotation = root.rotation;
				}
			}

			// The amplitude decays linearly to zero over the rumble time. Example with
			// DamageEffect's values (0.5 s, amplitude 0.005, 10 Hz): at 0.025 s the weight is 0.95
			// and sin(90°)=1, so the x offset is 0.00475.
			if( m_rumbleTimerMax > 0 ){
				m_rumbleTimer += Time.deltaTime;
				float weight = 1f - m_rumbleTimer / m_rumbleTimerMax;
				m_rumbleOffset.x = Mathf.Sin(Mathf.Deg2Rad * ( m_rumbleStart.x + 360 * m_rumbleFreq.x * m_rumbleTimer)) * m_rumbleAmp.x * weight;
				m_rumbleOffset.y = Mathf.Sin(Mathf.Deg2Rad * ( m_rumbleStart.y + 360 * m_rumbleFreq.y * m_rumbleTimer)) * m_rumbleAmp.y * weight;
				m_rumbleOffset.z = 0f;
				// When the shake ends, a pending z push switches to its 0.3 s fade-out.
				if( m_rumbleTimer >= m_rumbleTimerMax ){
					m_rumbleTimer = 0f;
					m_rumbleTimerMax = 0f;
					if( m_rumbleZOffsetTime >= 0f ){
						m_rumbleZOffsetTime = 0.3f;
					}
				}
			}else{
				m_rumbleOffset = Vector3.zero;
			}
			// While shaking, the z push eases in quadratically: zOffsetTime 0.2 at timer 0.1 gives
			// (0.5)²=0.25 of zOffset, and a zOffsetTime of 0 applies it in full at once. After
			// shaking it fades linearly, and -1 switches it off.
			if( m_rumbleZOffsetTime >= 0f ){
				float offsetWeight = 0f;
				if( m_rumbleTimerMax > 0 ){
					offsetWeight = ( m_rumbleZOffsetTime > 0f ) ? ( m_rumbleTimer / m_rumbleZOffsetTime ) : ( 1f );
					if( offsetWeight > 1f ){ offsetWeight = 1f; }
					offsetWeight *= offsetWeight;
				}else{
					m_rumbleZOffsetTime -= Time.deltaTime;
					offsetWeight = m_rumbleZOffsetTime / 0.3f;
					if( offsetWeight <= 0f ){
						offsetWeight = 0f;
						m_rumbleZOffsetTime = -1f;
					}
				}
				m_rumbleOffset.z += m_rumbleZOffset * offsetWeight;
			}

			// Ease-out over m_offsetGoalTime: a weight of 0.5 yields 1-(0.5)²=0.75 of the way to
			// the goal. When the time is reached, easing stops with m_offset at the goal.
			if( m_offsetGoalTime > 0f ){
				m_offsetTimer += Time.deltaTime;
				float weight;
				if( m_offsetTimer >= m_offsetGoalTime ){
					weight = 1f;
					m_offsetGoalTime = 0f;
				}else{
					weight = m_offsetTimer / m_offsetGoalTime;
				}

				float calcWeight = 1f - ( 1f - weight ) * ( 1f - weight );
				m_offset = Vector3.Lerp( m_offsetStart, m_offsetGoal, calcWeight );

			} else if( m_offsetWaitTimer > 0f ){
				m_offsetWaitTimer -= Time.deltaTime;
				if( m_offsetWaitTimer <= 0f ){
					SetOffset( Vector3.zero, 0.3f );
					m_offsetWaitTimer = 0f;
				}
			}

			// Offsets are expressed in camera space through cameraToWorldMatrix, whose forward is
			// negative z, and are applied from the current pose. m_extOffset is then added in
			// world space.
			transform.position = m_camera.cameraToWorldMatrix.MultiplyPoint3x4( m_offset + m_rumbleOffset ) + m_extOffset;
		}

		void OnDestroy() {
			// The animation copy was created without a parent, so it must be destroyed here
			// explicitly.
			if( m_animationRef ){
				GameObject.Destroy( m_animationRef );
			}
		}

		// シーン再スタート時などに状態をリセット
		public void Reset() {
			// Only hides the animation copy; offset, rumble and mode state are kept.
			if( m_animationRef != null ){
				m_animationRef.SetActive( false );
			}
		}


		// モードに合わせたアニメに設定
		public void SetMode( eCameraMode mode ){
			// NORMAL and TREASURE loop; the other clips play once, so IsDone can report their end.
			// INITIALIZE and NUM_MODE change no clip but are still stored in m_mode.
			switch( mode ){
			case eCameraMode.NORMAL :
				if( ! QuestScene.Instance.LLEnable ){
					SetMotion( eCameraMotion.NORMAL , true);
				}else{
					// ＬＬ対応
					SetMotion( eCameraMotion.NORMAL_LL , true);
				}
				break;
			case eCameraMode.STAGEINFO :
				SetMotion( eCameraMotion.STAGEINFO , false);
				break;
			case eCameraMode.ENEMYINFO :
				SetMotion( eCameraMotion.ENEMYINFO , false);
				break;
			case eCameraMode.BOSSINFO:
				SetMotion( eCameraMotion.BOSSINFO , false);
				break;
			case eCameraMode.CHARGEMAGIC_FRIEND :
				SetMotion( eCameraMotion.CHARGEMAGIC_FRIEND , false);
				break;
			case eCameraMode.CHARGEMAGIC_ENEMY :
				SetMotion( eCameraMotion.CHARGEMAGIC_ENEMY , false);
				break;
			case eCameraMode.TREASURE :
				SetMotion( eCameraMotion.TREASURE , true);
				break;
			}
			m_mode = mode;
		}

		// 文字列でモード指定
		public void SetMode( string modeName ) {
			// Needs an exact enum name such as "BOSSINFO"; an unknown name leaves both mode and
			// clip unchanged.
			for( int i = 0 ; i < (int)eCameraMode.NUM_MODE ; i ++ ){
				eCameraMode mode = (eCameraMode)i;
				if( modeName.CompareTo( mode.ToString() ) == 0 ){
					SetMode( mode );
					return;
				}
			}
		}

		// 描画切り替え
		public void Enable(bool enable)
		{
			// Deactivating the object also stops Update, so rumble and offsets pause with it.
			gameObject.SetActive(enable);
		}

		// カメラ切の切り替え
		public void Switch( bool bMainCamera , bool bDemoCamera = false ) {
			// The top camera is shown and hidden together with the main camera; the demo camera is
			// toggled on its own.
			m_camera.enabled = bMainCamera;
			m_demoCamera.enabled = bDemoCamera;
			m_demoCamera.gameObject.SetActive( bDemoCamera );
			m_topCamera.enabled = bMainCamera;
			m_topCamera.gameObject.SetActive( bMainCamera );
		}


		// アニメによって内部のカメラを移動
		private void SetMotion( eCameraMotion motion , bool loop ) {
			// Motions are ignored before Start has created the copy, or after it is gone.
			if( m_animationRef == null ){
				return;
			}

			string animName = GetMotionName( motion );

			if( animName != null ){

				// Activated first: an inactive object does not start the clip.
				m_animationRef.SetActive( true );

				m_animationRef.animation.Play( animName );
				m_animationRef.animation.wrapMode = (loop) ? (WrapMode.Loop) : (WrapMode.Once);

				m_bAnimation = true;
			}else{
				// A motion without a clip name hides the animation copy.
				m_animationRef.SetActive( false );
				m_bAnimation = false;
			}
		}

		// アニメ再生中か
		public bool IsPlaying() {
			// Each guard returns false, so IsDone treats a hidden, missing or clip-less animation
			// as finished.
			if( ! m_bAnimation ){
				return false;
			}
			if( m_animationRef == null ){
				return false;
			}
			if( ! m_animationRef.activeSelf ){
				return false;
			}
			if( m_animationRef.animation == null ){
				return false;
			}
			return m_animationRef.animation.isPlaying;
		}
		// 指定のアニメ再生中か
		public bool IsPlaying( eCameraMotion motion ) {
			if( ! m_bAnimation ){
				return false;
			}
			if( m_animationRef == null ){
				return false;
			}
			if( ! m_animationRef.activeSelf ){
				return false;
			}
			if( m_animationRef.animation == null ){
				return false;
			}
			// Checks only this motion's clip, so a looping NORMAL clip can be told apart from
			// another motion.
			string motionName = GetMotionName( motion );
			if( motionName == null ){
				return false;
			}
			return m_animationRef.animation.IsPlaying( motionName );
		}
		/// <summary>
		/// Returns null for NUM_MOTION, which SetMotion treats as hiding the animation.
		/// </summary>
		private string GetMotionName( eCameraMotion motion ){
			string name = null;
			switch( motion ){
			case eCameraMotion.NORMAL :
				name = "camera00";
				break;
			case eCameraMotion.STAGEINFO :
				name = "camera01";
				break;
			case eCameraMotion.ENEMYINFO :
				name = "camera02";
				break;
			case eCameraMotion.BOSSINFO :
				name = "camera03";
				break;
			case eCameraMotion.NORMAL_LL :
				name = "camera04";
				break;
			case eCameraMotion.CHARGEMAGIC_FRIEND :
				name = "camera08";
				break;
			case eCameraMotion.CHARGEMAGIC_ENEMY :
				name = "camera09";
				break;
			case eCameraMotion.TREASURE :
				name = "camera12";
				break;
			}
			return name;
		}

		// 演出的に移動
		private void SetOffset( Vector3 goal , float time ){
			m_offsetTimer = 0f;
			// Starts from the current, possibly mid-ease offset, so a new goal continues without a
			// jump.
			m_offsetStart = m_offset;
			m_offsetGoal = goal;
			m_offsetGoalTime = time;
		}

		public void HitEffect() {
			// Nudges 0.05 along camera-space z over 0.2 s and holds for 0.6 s, then Update eases
			// back to zero over 0.3 s. Repeated hits add to the current offset.
			Vector3 offset = m_offset;
			offset.z += 0.05f;
			SetOffset( offset, 0.2f );
			m_offsetWaitTimer = 0.6f;
		}
		public void DamageEffect() {
			Rumble( 0.5f );
		}
		public void Rumble( float time ) {
			// Horizontal only: x amplitude 0.005 at 10 Hz, no y motion, and -1 disables the z
			// push.
			RumbleEX( time, 0.005f , 10f , 0f , 0f , 0f , 0f , 0f , -1f );
		}

		public void RumbleEX( string param ) {
			// Expects exactly nine comma-separated floats in the other overload's parameter order,
			// e.g. "0.5,0.005,10,0,0,0,0,0,-1". A wrong count or any unparsable value ignores the
			// whole call.
			string[] p = param.Split(",".ToCharArray());
			if( p.Length == 9 ){
				bool convertOk = true;
				float time;
				if( ! float.TryParse(p[0], out time ) ){		convertOk = false; }
				float xAmplitude ;
				if( ! float.TryParse(p[1], out xAmplitude ) ){		convertOk = false; }
				float xFrequency ;
				if( ! float.TryParse(p[2], out xFrequency ) ){		convertOk = false; }
				float xStart ;
				if( ! float.TryParse(p[3], out xStart ) ){		convertOk = false; }
				float yAmplitude ;
				if( ! float.TryParse(p[4], out yAmplitude ) ){		convertOk = false; }
				float yFrequency ;
				if( ! float.TryParse(p[5], out yFrequency ) ){		convertOk = false; }
				float yStart ;
				if( ! float.TryParse(p[6], out yStart ) ){		convertOk = false; }
				float zOffset ;
				if( ! float.TryParse(p[7], out zOffset ) ){		convertOk = false; }
				float zOffsetTime ;
				if( ! float.TryParse(p[8], out zOffsetTime ) ){		convertOk = false; }
				if( convertOk ){
					// A zero z offset also turns off the z timing.
					if( zOffset == 0f ){
						zOffsetTime = -1f;
					}
					RumbleEX( time, xAmplitude , xFrequency , xStart , yAmplitude , yFrequency , yStart , zOffset , zOffsetTime );
				}
			}
		}

		public void RumbleEX( float time , float xAmplitude , float xFrequency , float xStart , float yAmplitude , float yFrequency , float yStart , float zOffset , float zOffsetTime ) {

			// チャージマジック演出中はゆれなし
			if( m_mode == eCameraMode.CHARGEMAGIC_FRIEND || m_mode == eCameraMode.CHARGEMAGIC_ENEMY ){
				return;
			}

			// A new shake replaces the current one only if its amplitude is at least the current
			// offset's size (z included), so a weak shake cannot cut off a stronger one in
			// progress.
			if( ( ( xAmplitude * xAmplitude ) + ( yAmplitude * yAmplitude ) ) >= m_rumbleOffset.sqrMagnitude ){
				m_rumbleTimer = 0f;
				m_rumbleTimerMax = time;
				m_rumbleAmp.x = xAmplitude;
				m_rumbleAmp.y = yAmplitude;
				m_rumbleFreq.x = xFrequency;
				m_rumbleFreq.y = yFrequency;
				m_rumbleStart.x = xStart;
				m_rumbleStart.y = yStart;
				m_rumbleZOffset = zOffset;
				m_rumbleZOffsetTime = zOffsetTime;
			}
		}

		// カメラから見た座標をワールド座標に変換
		public Vector3 ViewToWorldPosition( Vector3 viewPos ){
			// Uses the transform matrix, where +z is forward, unlike the camera-space offsets
			// applied in Update.
			return m_camera.transform.localToWorldMatrix.MultiplyPoint( viewPos );
		}
	}
}
