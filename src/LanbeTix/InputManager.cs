/*
 * Turns Unity touch or mouse input into a per-frame list of TouchInfo records, and also tracks
 * pinch zoom, a low-pass filtered accelerometer value, the back key and on-screen touch effects.
 * Each Update first copies the last frame's non-ended records into mPrevTouchArray and clears the
 * current list. It then rebuilds the list through MobileAction on Android and iPhone, or
 * MouseAction elsewhere, which look up earlier records by finger id to chain BEGAN, MOVED and
 * ENDED states. Other code reaches the instance through the static Instance and reads results
 * through GetTouchInfo and the pinch and back-button properties. Touch effects appear only after
 * LoadEffect's bundle callback has filled mTouchEffect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using LanbeTix.Gfx;

namespace LanbeTix
{
	public class InputManager : MonoBehaviour
	{
// private data ////////////////////////////////////////////////////////
		public static float swipeVelocity { get; set; }
		/// <summary>
		/// Thresholds read by TouchInfo's swipe checks; the constructor resets them to 50, 5 and 25
		/// each time an instance is built, overwriting any values set earlier.
		/// </summary>
		public static float swipeDistance { get; set; }
		public static float slideDistance { get; set; }
	
		/// <summary>
		/// Set by the constructor of whichever instance was built last, and returned by Instance.
		/// </summary>
		private static InputManager mInstance = null;
		
		private const int TOUCH_EFFECT_LAYER = 30;
		private const float TOUCH_EFFECT_LIFE = 1.5f;
		/// <summary>
		/// Records built for the current frame. mPrevTouchArray holds copies of the previous
		/// frame's records without those already ENDED, so an ENDED record is never used as the
		/// earlier state of a later touch.
		/// </summary>
		private ArrayList mTouchArray;
		private ArrayList mPrevTouchArray;
		private bool mPinch;
		/// <summary>
		/// Ratio of the current finger distance to the distance when the pinch began; mPinchDelta
		/// is the change of that ratio since the previous frame.
		/// </summary>
		private float mPinchRatio;
		private float mPinchDelta;
		private float mPinchStartLength;
		private float mPinchCurrentLength;
		private bool mTouchCutOff;
		private bool mTouchBackButton;
		private bool mEdgeBackButton;
		/// <summary>
		/// Filtered accelerometer value, moved each frame by LowPassFilterFactor toward the raw
		/// reading.
		/// </summary>
		private Vector3 mLowPassValue;
		/// <summary>
		/// One slot per TouchEffectName entry: slot 0 holds the tap effect and slot 1 the drag
		/// effect, both filled by EffectLoadCB.
		/// </summary>
		private GameObject[] mTouchEffect;
		private bool mLoadTouchEffect;
		/// <summary>
		/// Live tap effects, each destroyed and dropped once its lifetime ends.
		/// </summary>
		private List<TouchEmitterManager> mTouchModels;
		/// <summary>
		/// The single drag effect, kept and moved while a drag continues.
		/// </summary>
		private GameObject mDragModel;
		private AssetBundleRequests assetBundleRequests;
			
		private bool mBackKeyAble = true;
		
// 定数 /////////////////////////////////////////////////////////////////
		/// <summary>
		/// アクセラレーションセンサーの取得間隔(1/60秒 ＝ 0.016666668)
		/// </summary>
		const float AccelerometerUpdateInterval = 1f/60f;
		/// <summary>
		/// ローパスフィルタ処理に使用うカーネルの幅(秒) (1秒間のデータでノイズを低減)
		/// </summary>
		const float LowPassKernelWidthInSeconds = 1f;
		/// <summary>
		/// ローパスフィルタの係数
		/// </summary>
		const float LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		
// 公開メソッド ////////////////////////////////////////////////////////
		
		private string[] TouchEffectName = new string[]{
			"ef_touch_tap_01",
			"ef_touch_drag_01",
		};
			
		/// <summary>
		/// Owns one instantiated effect and destroys it once its LifeTimer, started with the given
		/// lifetime, reports the end; IsAlive then turns false so the owner can drop the wrapper.
		/// </summary>
		private class TouchEmitterManager
		{
			private GameObject mEmitter;
			private LifeTimer mTime;
			private bool mIsAlive;
			public TouchEmitterManager(GameObject emitter, float lifetime){ mEmitter = emitter; mTime = new LifeTimer(lifetime); mIsAlive = true;}
			/// <summary>
			/// 生きているか
			/// </summary>
			/// <value>The is alive.</value>
			public bool IsAlive { get { return mIsAlive; }}
			public void Update()
			{
				if(mTime.IsEnd()){ mIsAlive = false; GameObject.Destroy(mEmitter); mEmitter = null; }
			}
		}
		
		public InputManager()
		{
			// Assigning the static here makes Instance usable as soon as Unity constructs the
			// component, but mTouchArray only exists after Awake, so TouchCount throws if read
			// before then.
			mInstance = this;
			mPinch = false;
			mPinchRatio = 1.0f;
			mPinchStartLength = 0.0f;
			mPinchCurrentLength = 0.0f;
			swipeDistance = 50.0f;
			swipeVelocity = 5.0f;
			slideDistance = 25.0f;
			mLowPassValue = Vector3.zero;
			mTouchModels = new List<TouchEmitterManager>();
		}
		
		/// <summary>
		/// 生成.
		/// </summary>
		public static GameObject Create(InputManager prefab)
		{		
			// An existing object named "InputManager" is reused; the new instance gets that exact
			// name so a later call finds it instead of creating a second manager.
			GameObject obj = GameObject.Find("InputManager");
		
			if(null == obj)
			{
				InputManager createObject = (InputManager)Instantiate(prefab, Vector3.zero, Quaternion.identity);
				createObject.name = "InputManager";
				obj = createObject.gameObject;
			}
			return obj;
		}
		
		/// <summary>
		/// インスタンス
		/// </summary>
		public static InputManager Instance { get { return mInstance; } }
		
		public int TouchCount { get { return mTouchArray.Count; } }
		
		/// <summary>
		/// ピンチの倍率(初期値1.0)
		/// </summary>
		public float PinchRatio { get { return mPinchRatio; } }
		
		/// <summary>
		/// ピンチの微分値(初期値0.0f)
		/// </summary>
		public float PinchDelta { get { return mPinchDelta; } }

		/// <summary>
		/// タッチの遮断フラグ
		/// </summary>
		public bool TouchCutOff { get { return mTouchCutOff; } set { mTouchCutOff = value; } 	}
		/// <summary>
		/// タッチ中の戻るがが押された瞬間だけ true になる
		/// </summary>
		public bool TouchBackButton { get { return mTouchBackButton; }	}
		/// <summary>
		/// 戻るボタンがジャストの瞬間だけ true
		/// </summary>
		public bool EdgeBackButton { get { return (mEdgeBackButton && mBackKeyAble); } }
		/// <summary>
		/// 戻るボタンを入力可能状態か設定する
		/// </summary>
		public bool BackKeyAble {
			get { return mBackKeyAble; }
			set { mBackKeyAble = value; }
		}
		
// 内部メソッド ////////////////////////////////////////////////////////
		
		void Awake()
		{
			// Keeps the manager and its touch history alive across scene loads.
			DontDestroyOnLoad( this );
			
			mTouchArray = new ArrayList();
			mPrevTouchArray = new ArrayList();
			assetBundleRequests = new AssetBundleRequests(150);
			mLoadTouchEffect = false;
			int maxEffectName = TouchEffectName.Length;
			// Sized from TouchEffectName so slot indexes match the name list searched in
			// EffectLoadCB.
			mTouchEffect = new GameObject[maxEffectName];
			Input.multiTouchEnabled = false; // マルチタッチは捨てて通常のタッチを有効にする
		}
		
		void Start()
		{
			// Seeds the filter with the current reading so it does not ramp up from zero.
			mLowPassValue = Input.acceleration; // 加速度を初期化
		}
		
		void EffectLoadCB(AssetBundleRequest req, int index)
		{
			if(!req.HasError())
			{
				// The bundle name is split on '.', so "Effect_ef_menu.xab" gives "Effect_ef_menu"
				// and baseFolder "ef_menu/".
				string[] parts = req.Request.Name.Split(new char[]{'.'});
				string baseFolder = parts[0].Substring("Effect_".Length)+"/";
				int hit=0;
				for(int objIndex = 0;objIndex<req.Response.Objects.Count;objIndex++)
				{
					GameObject obj = req.Response.Objects[objIndex] as GameObject;
					if(obj!=null)
					{
						string clipName = obj.name; // (.anim) 含まない
						for(int effectIndex=0;effectIndex<TouchEffectName.Length;effectIndex++)
						{
							// A loaded object fills the first empty slot with exactly its name; a
							// later object with the same name is ignored because that slot is
							// already set.
							if(TouchEffectName[effectIndex].CompareTo(clipName)==0 && mTouchEffect[effectIndex]==null)
							{
								mTouchEffect[effectIndex] = obj;
								GameObject debug = GameObject.Instantiate(mTouchEffect[effectIndex]) as GameObject;
								GameObject.Destroy(debug);
								break;
							}
						}
						hit++;
					}
				}
				// Set on any error-free response, whether or not a name matched.
				mLoadTouchEffect = true;
			}
			else
			{
			}			
		}
		public void LoadEffect()
		{		
			// Loads the effect bundle asynchronously; until EffectLoadCB runs without error, no
			// touch or drag effects are spawned.
			assetBundleRequests.Request("Effect_ef_menu.xab", AssetBundleRequest.CreateCallBack<int>(EffectLoadCB,0), true);
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// Order matters: the previous list must be built from last frame's records before
			// mTouchArray is cleared, because the action methods look up earlier states there.
			mPrevTouchArray.Clear();
			UpdateAcceleration();
			
			foreach(TouchInfo info in mTouchArray)
			{
				if(info.state != TouchState.ENDED)
				{
					TouchInfo clone = new TouchInfo(info);
				 	mPrevTouchArray.Add(clone);
				}
			}
			mTouchArray.Clear();
			
			// Android and iPhone use the touch API; every other platform, including the editor, is
			// driven by the mouse.
			switch(Application.platform)
			{
			case RuntimePlatform.Android: 
			case RuntimePlatform.IPhonePlayer: 
				MobileAction();
				break;
			default: 
				MouseAction();
				break;
			}
			
		
			
			// On the first frame Escape is held, mTouchBackButton is still false, so
			// mEdgeBackButton becomes true; on later held frames it is false, and releasing clears
			// both.
			if ( Input.GetKey( KeyCode.Escape ) )
			{
				if( !mTouchBackButton )
				{
					mEdgeBackButton = true;
				}else
				{
					mEdgeBackButton = false;
				}
				mTouchBackButton = true;
			}else
			{
				mTouchBackButton = false;
				mEdgeBackButton = false;
			}
			// The break means at most one expired effect is removed per frame; others wait for
			// later frames.
			for(int i=0;i<mTouchModels.Count;i++)
			{
				mTouchModels[i].Update();
				if(!mTouchModels[i].IsAlive){ mTouchModels.RemoveAt(i); break;}
			}
		}
		
		void OnGUI()
		{
		}
		
		
		/// <summary>
		/// 加速度の更新. ローパスフィルタ処理を用いた.
		/// </summary>
		void UpdateAcceleration()
		{
			// With a factor of 1/60, each frame moves the value about 1.7% of the way to the raw
			// reading; from 0 toward 1 it becomes about 0.0167 after one frame.
			mLowPassValue = Vector3.Lerp(mLowPassValue, Input.acceleration, LowPassFilterFactor);
		}
		
		/// <summary>
		/// モバイルデバイスの操作
		/// </summary>
		void MobileAction()
		{
			//--------------------
			// ピンチ/ピンチアウト
			//--------------------
			MobilePinchAction();
			
			//---------------------------------------------------
			// 変更情報が決まるまで前回の情報を突っ込む
			//　(GameObject.Instantiateのモデルロード待ちで長い) 
			//--------------------
			if (Input.touches.Length == 0 && 0 < mPrevTouchArray.Count)
			{
				// When Unity reports no touches but some were active, each previous record is
				// turned into an ENDED copy so consumers still see every touch finish.
				foreach (TouchInfo prevInfo in mPrevTouchArray)
				{
					TouchInfo endInfo = new TouchInfo(prevInfo);
					endInfo.state = TouchState.ENDED;
					mTouchArray.Add(endInfo);
				}
				return;
			}
			
			
			// いろんなモノに触れていることを考慮しつつ情報を設定する
			foreach(Touch t in Input.touches)
			{
				// Moved and Stationary both give MOVED records and need an earlier record; without
				// one the touch is skipped this frame. Ended and Canceled also need one, but the
				// drag effect is removed either way.
				TouchInfo info = null;
				
				// あれば取得,なければ null のまま
				TouchInfo prevInfo = FindPrevTouchInfo(t.fingerId); 
				
				switch(t.phase)
				{
				case TouchPhase.Began:
					info = TouchInfo.CreateBegan(t.fingerId, t.position);
					// Effects use nativePosition, the unflipped screen point that
					// ScreenToWorldPoint expects.
					if(mLoadTouchEffect){ PutTouchModel(info.nativePosition); }
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if (prevInfo != null) {
						info = TouchInfo.CreateMoved(t.fingerId, t.position, prevInfo);
						if(mLoadTouchEffect){PutDragModel(info.nativePosition); }
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if (prevInfo != null){
						info = TouchInfo.CreateEnded(t.fingerId, prevInfo);
					}
					DestroyDragModel();
					break;
				}
				
				if (info != null){
					mTouchArray.Add(info);
				}
			}
		}
		
		/// <summary>
		/// モバイルデバイスでのピンチ処理
		/// </summary>
		void MobilePinchAction()
		{
			int touches = Input.touches.Length;
			// Fewer than two fingers puts the pinch back to idle, ratio 1 and delta 0; only the
			// first two touches are measured.
			if(touches < 2)
			{
				mPinch = false;
				mPinchDelta = 0.0f;
				mPinchRatio = 1.0f;
			}else
			{
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				mPinchCurrentLength = (t0.position - t1.position).magnitude;
				// The first two-finger frame records the start length, giving ratio 1. Later, a
				// start of 200 px and a current 300 px give ratio 1.5; if the last ratio was 1.2
				// the delta is 0.3.
				if(mPinch == false)
				{
					mPinchStartLength = mPinchCurrentLength;
					mPinchRatio = 1.0f;
					mPinchDelta = 0.0f;
				}
				mPinch = true;
				float pinchRatioOld = mPinchRatio;
				mPinchRatio = mPinchCurrentLength / mPinchStartLength;
				mPinchDelta = mPinchRatio - pinchRatioOld;
			}
		}
		
		/// <summary>
		/// マウスが操作されているかどうかを判定
		/// </summary>
		void MouseAction()
		{
			//--------------------
			// ピンチ/ピンチアウト
			//--------------------
			MousePinchAction();
			
			//--------------------
			// タッチ/スワイプ
			//--------------------
			if (Input.GetMouseButton(0))
			{
				// The mouse acts as a single touch with id 0, chained to mPrevTouchArray[0]; an
				// existing previous record means the button was already down, so the drag
				// continues, otherwise the press begins a touch.
				TouchInfo info;
				if (0 < mPrevTouchArray.Count)
				{
					if(Input.GetMouseButtonUp(0)) {
						// 終端処理
						info = TouchInfo.CreateEnded(0, (TouchInfo)mPrevTouchArray[0]);
					}else{
						info = TouchInfo.CreateMoved(0, Input.mousePosition, (TouchInfo)mPrevTouchArray[0]);
						if(mLoadTouchEffect){ PutDragModel(info.nativePosition); }
					}
				}else{
					// 開始処理
					info = TouchInfo.CreateBegan(0, Input.mousePosition);
					if(mLoadTouchEffect){ PutTouchModel(info.nativePosition); }
				}
				mTouchArray.Add(info);
			}else
			{
				// マウスボタンを離したら強制的に ENDED する
				if(0 < mPrevTouchArray.Count){
					// Releasing the button turns the held touch into one ENDED record and removes
					// the drag effect; the next frame has no previous record, so nothing more is
					// emitted.
					TouchInfo prev = (TouchInfo)mPrevTouchArray[0];
					TouchInfo info = TouchInfo.CreateEnded(0, prev);
					mTouchArray.Add(info);
					DestroyDragModel();			
				}	
			}
		}
		
		
		/// <summary>
		/// タッチしたエフェクトを生成するぅ
		/// </summary>
		void PutTouchModel(Vector3 pos)
		{
			// 一度ぶっ壊したので ここにいちいち相対位置を設定しなければいけない。
			GameObject obj = GameObject.Instantiate(mTouchEffect[0],CalcWorldPosition(pos),Quaternion.identity)as GameObject;
			// The layer is set on the whole hierarchy so child emitters render on the TouchEffect
			// layer too.
			SetLayer(obj, LayerMask.NameToLayer("TouchEffect"));
			obj.transform.localEulerAngles = new Vector3(0, 180, 0);
			obj.SetActive(true);
			// Tracked so Update destroys it after TOUCH_EFFECT_LIFE, 1.5 seconds.
			mTouchModels.Add(new TouchEmitterManager(obj, TOUCH_EFFECT_LIFE));
		}
		
		/// <summary>
		/// ドラッグしたエフェクトを生成するぅ
		/// </summary>
		void PutDragModel(Vector3 pos)
		{
			// 一度ぶっ壊したので ここにいちいち相対位置を設定しなければいけない。
			if( mDragModel==null)
			{
				// Only one drag effect exists at a time: the first call creates it and later calls
				// move it until DestroyDragModel runs.
				GameObject obj = GameObject.Instantiate(mTouchEffect[1],CalcWorldPosition(pos),Quaternion.identity)as GameObject;
				SetLayer(obj, LayerMask.NameToLayer("TouchEffect"));
				obj.transform.localEulerAngles = new Vector3(0, 180, 0);
				obj.SetActive(true);
				mDragModel = obj;
			}else
			{
				mDragModel.transform.position = CalcWorldPosition(pos); // 移動させる
			}
		}
		/// <summary>
		/// ドラッグしたエフェクトを消すぅ
		/// </summary>
		void DestroyDragModel()
		{
			if( mDragModel!=null){
				GameObject.Destroy(mDragModel);
				mDragModel = null;
			}
		}
		
		/// <summary>
		/// マウスでのピンチ処理
		/// </summary>
		void MousePinchAction()
		{
			// With neither the left nor the right button held, the pinch returns to idle.
			if (Input.GetMouseButton(0) == false && Input.GetMouseButton(1) == false) {
				mPinchRatio = 1.0f;
				mPinchDelta = 0.0f;
				mPinch = false;
				return;
			}
			if (mPinch == false) {
				mPinchDelta = 0.0f;
				mPinchRatio = 1.0f;
			}
			mPinch = true;
			// While a button is held, the scroll wheel stands in for pinching and the ratio
			// accumulates: scrolling up by 0.1 gives delta -0.1, so a ratio of 1 becomes 0.9.
			mPinchDelta = -Input.GetAxis("Mouse ScrollWheel");
			mPinchRatio += mPinchDelta;
		}
		
// 外部公開用メソッド //////////////////////////////////////////////////
		
		/// <summary>
		/// 指定(index)のタッチ状態を取得する
		/// </summary>
		public TouchInfo GetTouchInfo(int index)
		{
			// Gives null when there are no touches or TouchCutOff is set; index is not
			// range-checked, so an index at or past TouchCount makes ArrayList throw.
			if(TouchCount == 0){
				return null;		// タッチしてない
			}
			if(TouchCutOff){
				return null;		// タッチしているけど遮断されている
			}
			return (TouchInfo)mTouchArray[index];
		}

		/// <summary>
		/// 指定(index)のタッチ移動量を取得する.
		/// </summary>
		public Vector3 GetMoveDelta(int index)
		{
			// Unlike GetTouchInfo this ignores TouchCutOff, and it gives zero for any state other
			// than MOVED.
			if(TouchCount == 0){
				return Vector3.zero;
			}
			TouchInfo tmp = (TouchInfo)mTouchArray[index];

			if(tmp.state != TouchState.MOVED)
				return Vector3.zero;
			
			return tmp.delta;
		}
		
		/// <summary>
		/// 対象の前回の InputManager.TouchInfo を取得する
		/// </summary>
		public TouchInfo FindPrevTouchInfo(int fingerId)
		{
			// Linear search of last frame's records, returning the first whose id matches.
			foreach(TouchInfo info in mPrevTouchArray)
			{
				if (fingerId == info.id){
					return info;
				}
			}
			return null;
		}
		
		/// <summary>
		/// デバッグ表示
		/// </summary>
		public void Debug()
		{			
			DebugText.DrawLL("Touch Count : "+ TouchCount);

			TouchInfo src = GetTouchInfo(0);
			if( src == null)
			{
				return;
			}
			DebugText.DrawLL("Touch[0] : "+ src.x + "," + src.y + ":" + src.state );
			
		}
		
		/// <summary>
		/// [加速度] 本当の素の加速度の値を返す
		/// </summary>
		public Vector3 GetTrueAcceleration()
		{
			return Input.acceleration;
		}
		
		/// <summary>
		/// [加速度] ローパス処理を行った値を返す
		/// </summary>
		public Vector3 GetLowPassAcceleration()
		{
			return mLowPassValue;
		}
		
		/// <summary>
		/// スクリーンの座標
		/// </summary>
		private Vector3 CalcWorldPosition( Vector3 scrPos)
		{
			// The point is placed 0.01 beyond the camera's near clip plane so effects sit just in
			// front of the top view; without a camera the effect goes to the origin.
			Camera cam = PostRenderManager.Instance.TopViewRenderer.camera;
			if (cam != null)
			{
				Vector3 point = new Vector3( scrPos.x, scrPos.y , cam.nearClipPlane + 0.01f);
				Vector3 WorldPos = cam.ScreenToWorldPoint( point );
				return WorldPos;
			}
			return Vector3.zero;
		}
		
		public void SetLayer( GameObject obj, int layer) {
			SetLayer(layer, obj.transform, 0);
		}
	
		/// <summary>
		/// Walks children depth first and stops descending at 128 nesting levels, so deeper
		/// descendants keep their layer.
		/// </summary>
		private void SetLayer( int layer, Transform trans, int nest) {
			trans.gameObject.layer = layer;
			if (nest < 128) {
				for (int i=0; i<trans.childCount; i++) {
					SetLayer( layer, trans.GetChild(i), nest+1);
				}
			}
		
		}
	}
}
