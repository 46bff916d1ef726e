/*
 * Runs a map banner panel made of a frame, a left and a right slide button, a center button, and a
 * container that draws downloaded banner images on two alternating slots. Each frame, DoUpdate
 * feeds touch into the layout and steps a phase machine. In the pop state the container advances
 * on a timer and the slide buttons move it left or right; in the push state their touch and banner
 * taps are disabled. Callers pass the banner list through SetBunnerListInfo, then poll
 * IsReadyBunner until the UV list and textures are loaded. Banner taps reach the InputDelegate
 * given to SetDelegate.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using LandeLor.Game;
using LanbeTix;
using System.Collections.Generic;

namespace LandeLor
{
	/// <summary>
	/// マップイベント「弥次さん喜多さん」演出まで
	/// </summary>
	public class clQGuiMapEventInfoBase : clQGuiBase
	{
		/// <summary>
		/// Counts seconds spent in ON_00 while popped. It is reset to 0 on each timed advance, on
		/// each slide, and on each push/pop toggle.
		/// </summary>
		private float Counter = 0.0f;
		/// <summary>
		/// Auto-advance interval in seconds: once Counter reaches 5, the container slides left and
		/// Counter restarts.
		/// </summary>
		private float NextTime = 5;

		//============================================
		// 左端にスライドするボタン
		//============================================
		private class clQGuiMapEventBtnLeft : clQGuiButton
		{
		/// <summary>
		/// Set when a press is cancelled in ON_01. The next ON_00 frame restarts the plain "lo_"
		/// loop once and then clears the flag.
		/// </summary>
		private bool loop_anim;

	// 初期化 /////////////////////////////////////////////////////////
	/**
	* @brief コンストラクタ
	*/
			public clQGuiMapEventBtnLeft([Optional, DefaultParameterValue(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)]LanbeTix.Gfx.PostRenderManager.emGuiLayer layer) : base(layer){}

	/**
	* @brief 初期化
	*
	* @par    内容
	* 描画レイアウトを設定してください
	*/
			override protected void Awake()
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";
				info.layout = "map_yaji_banner_00_layout";
				info.anim_list.Add("map_yaji_banner_00_anim");
				info.pack_list.Add("map_com_pack");
				this.bundle_file_info_list.Add(info);
			}

			/// <summary>
			/// Steps the slide button's phase machine once per frame. ON_00 waits for a touch,
			/// ON_01 tracks a held finger, and ON_03 covers the time after release until the finger
			/// returns or the touch ends.
			/// </summary>
			override protected void DoUpdate()
			{
			// タッチ状態を更新
			UpdateTouchStat();

			// 状態遷移により処理を分岐
			switch( m_phase ) {
			case emPhase.ANIM_IN: // 待機（出現アニメ→操作待ち）
			// CheckAnimation returning false marks the end of the entry animation. Touch checking
			// is enabled only after that.
			if( !layout.Root.CheckAnimation() ) {
				// 操作待ち
				layout.Root.StartAllAnimLoop( "lo_" );
//ボタンの当り判定
				EnableTouchCheck( true );
				m_phase = emPhase.ON_00;
			}
			break;
		
			case emPhase.ON_00: // 待機（操作待ち）
			if (loop_anim) {
					layout.Root.StartAllAnimLoop("lo_");
					loop_anim = false;
			}
			if( GetOnEdge() ) {//どこかしらタッチした時に来る
				Go( 1 );
			}
			break;

			case emPhase.ON_01: // 選択（指を離した場合とスライドアウトした場合）
				if( IsNone() || GetOffEdge() ) {//もしスライドアウトしていたら指をタッチしているのに下に行く
					Go( 0 );//元居た場所に戻る
					loop_anim = true;
				}
				if( IsRelease() ) {//もし指を離したら
					m_phase = emPhase.ON_03;
				}
			break;

			case emPhase.ON_02: // 選択（再選択）
				layout.Root.StartAllAnimLoop( "lo_" );
				m_phase = emPhase.ON_00;
			break;

			case emPhase.ON_03: // 選択（指を離したあと）
			 //戻ってきたら選択状態とする
				if( IsHold() ) {
					m_phase = emPhase.ON_01;
				}
				//もし何もしてなかったら　待機状態に戻る
				if( IsNone() ) {
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
			break;

			case emPhase.ANIM_GO:
			if( !layout.Root.CheckAnimation() ) {
				// m_go_target chooses both the loop and the next phase: a target of 1 starts
				// "lo_01" and sets the phase whose value is ON_00 plus 1.
				layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
				m_phase = (emPhase)((int)emPhase.ON_00+m_go_target);
			}
			break;

			case emPhase.ANIM_EN: // 待機（消去アニメ→オブジェクト非表示→使用終了）
			// Touch checking is turned off before Off() so the button cannot register input while
			// it is removed.
			if( !layout.Root.CheckAnimation() ) {
					// 操作判定を無効
					EnableTouchCheck( false );
					// 消去開始
					Off();
				}
			break;

			case emPhase.OFF_00: // 待機（タッチ可＋オフ１）
				// 表示しない
				layout.Root.enabled = false;
				// OFF_00 keeps the root hidden on every frame it stays in this phase.
				break;
			}

			return;
			}
		}

		//============================================
		// 右端にスライドするボタン
		//============================================
		private class clQGuiMapEventBtnRight : clQGuiButton
		{
		/// <summary>
		/// Same role as the flag in the left button: set on a cancelled press and consumed in
		/// ON_00.
		/// </summary>
		private bool loop_anim;

	// 初期化 /////////////////////////////////////////////////////////
	/**
	* @brief コンストラクタ
	*/
			public clQGuiMapEventBtnRight([Optional, DefaultParameterValue(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)]LanbeTix.Gfx.PostRenderManager.emGuiLayer layer) : base(layer){}

	/**
	* @brief 初期化
	*
	* @par    内容
	* 描画レイアウトを設定してください
	*/
			override protected void Awake()
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";
				// The banner_01 layout and animation are the only difference from the left button;
				// the two DoUpdate bodies are identical line for line.
				info.layout = "map_yaji_banner_01_layout";
				info.anim_list.Add("map_yaji_banner_01_anim");
				info.pack_list.Add("map_com_pack");
				this.bundle_file_info_list.Add(info);
			}

			/// <summary>
			/// Same phase machine as the left button's DoUpdate. Keep the two in step when either
			/// one changes.
			/// </summary>
			override protected void DoUpdate()
			{
			// タッチ状態を更新
			UpdateTouchStat();

			// 状態遷移により処理を分岐
			switch( m_phase ) {
			case emPhase.ANIM_IN: // 待機（出現アニメ→操作待ち）
			if( !layout.Root.CheckAnimation() ) {
				// 操作待ち
				layout.Root.StartAllAnimLoop( "lo_" );
//ボタンの当り判定
				EnableTouchCheck( true );
				m_phase = emPhase.ON_00;
			}
			break;
		
			case emPhase.ON_00: // 待機（操作待ち）
			if (loop_anim) {
					layout.Root.StartAllAnimLoop("lo_");
					loop_anim = false;
			}
			if( GetOnEdge() ) {//どこかしらタッチした時に来る
				Go( 1 );
			}
			break;

			case emPhase.ON_01: // 選択（指を離した場合とスライドアウトした場合）
				if( IsNone() || GetOffEdge() ) {//もしスライドアウトしていたら指をタッチしているのに下に行く
					Go( 0 );//元居た場所に戻る
					loop_anim = true;
				}
				if( IsRelease() ) {//もし指を離したら
					m_phase = emPhase.ON_03;
				}
			break;

			case emPhase.ON_02: // 選択（再選択）
				layout.Root.StartAllAnimLoop( "lo_" );
				m_phase = emPhase.ON_00;
			break;

			case emPhase.ON_03: // 選択（指を離したあと）
			 //戻ってきたら選択状態とする
				if( IsHold() ) {
					m_phase = emPhase.ON_01;
				}
				//もし何もしてなかったら　待機状態に戻る
				if( IsNone() ) {
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
			break;

			case emPhase.ANIM_GO:
			if( !layout.Root.CheckAnimation() ) {
				// With m_go_target 0 this starts "lo_00" and returns to ON_00, where loop_anim
				// then restarts "lo_".
				layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
				m_phase = (emPhase)((int)emPhase.ON_00+m_go_target);
			}
			break;

			case emPhase.ANIM_EN: // 待機（消去アニメ→オブジェクト非表示→使用終了）
			if( !layout.Root.CheckAnimation() ) {
					// 操作判定を無効
					EnableTouchCheck( false );
					// 消去開始
					Off();
				}
			break;

			case emPhase.OFF_00: // 待機（タッチ可＋オフ１）
				// 表示しない
				layout.Root.enabled = false;
				break;
			}

			return;
			}
		}

		//============================================
		// 中央にあるドラッグ可能に見えるボタン
		//============================================
		private class clQGuiMapEventBtnKokuti : clQGuiButton
		{
			/// <summary>
			/// Set when a touch arrives in ON_00 while m_iState is non-zero. ON_02 then calls Go(3)
			/// once and clears it, instead of only restoring the lo_02 loop.
			/// </summary>
			private bool m_bIsWait = false;
			/// <summary>
			/// Set when a press in ON_03 is cancelled. The next ON_00 frame restarts the "lo_" loop
			/// and clears the flag.
			/// </summary>
			private bool m_bOn_lo_ = false;
			/// <summary>
			/// Written only through ForceLoop02, which Pop(true) sets. It makes the next ON_00
			/// frame start "lo_02" once.
			/// </summary>
			private bool m_bForce_lo02 = false;
			/// <summary>
			/// Copied from the parent's emState on each of the parent's ON_00 frames. A value of 0
			/// sends a touch to Go(1); any other value sends it to the ON_02 path.
			/// </summary>
			private int  m_iState;
			/// <summary>
			/// common loads the language-specific UV list in Awake; bundle serves SetBunnerTexture.
			/// </summary>
			protected AssetBundleRequests common;
			protected AssetBundleRequests bundle;

			/// <summary>
			/// Holds the string form of the loaded UV list, or null until LoadedCommonUVData
			/// succeeds.
			/// </summary>
			private string m_uvData = null;
			private Texture2D m_Texture = null;
			private LanbeTix.Gfx.TexUVListManager m_UvMan = new LanbeTix.Gfx.TexUVListManager();

	// 初期化 /////////////////////////////////////////////////////////
			/**
			* @brief コンストラクタ
			*/
			public clQGuiMapEventBtnKokuti() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT){}

			/// <summary>
			/// Write-only: the flag is read and cleared inside DoUpdate.
			/// </summary>
			public bool ForceLoop02
			{
				set
				{
					m_bForce_lo02 = value;
				}
			}

			/**
			* @brief 初期化
			*
			* @par    内容
			* 描画レイアウトを設定してください
			*/
			override protected void Awake()
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";
				info.layout = "map_sw_kokuti_btn_layout";
				info.anim_list.Add("map_sw_kokuti_btn_anim");
				info.pack_list.Add("map_com_pack");
				this.bundle_file_info_list.Add(info);

				common = new AssetBundleRequests(150);
				bundle = new AssetBundleRequests(150);
				// The bundle name embeds the setting language, as "dl_announce_pack_uvlist_" +
				// language + ".xab". Because the request starts in Awake, CommonLoadedEnd can turn
				// true only after this load stops trying.
				common.Request( "dl_announce_pack_uvlist_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>( LoadedCommonUVData, 0 ) );
			}

			public bool CommonLoadedEnd()
			{
				// This is only the negation of IsTrying; whether the load succeeded shows in
				// m_uvData.
				return !common.IsTrying();
			}

			public bool TextureLoadedEnd()
			{
				return !bundle.IsTrying();
			}

			/// <summary>
			/// Runs two touch tracks. With m_iState 0, a touch goes through ON_01 and ON_04, and a
			/// cancel calls Go(2). Otherwise it goes through ON_02, Go(3), ON_03 and ON_05, and a
			/// cancel calls Go(0). Ending a touch after release returns to ON_00 with "lo_" on the
			/// first track and "lo_02" on the second.
			/// </summary>
			override protected void DoUpdate()
			{
				// タッチ状態を更新
				UpdateTouchStat();

				// 状態遷移により処理を分岐
				switch( m_phase ) {
				case emPhase.ANIM_IN: // 待機（出現アニメ→操作待ち）
				if( !layout.Root.CheckAnimation() ) {
					// 操作待ち
					EnableTouchCheck( true );
					m_phase = emPhase.ON_00;
				}
				break;
		
				case emPhase.ON_00: // 待機（操作待ち）
				// Both flags can be consumed in the same frame: lo_02 is started first, then
				// "lo_".
				if(m_bForce_lo02){
					layout.Root.StartAllAnimLoop( "lo_02" );
					m_bForce_lo02 = false;
				}

				if(m_bOn_lo_)
				{
					layout.Root.StartAllAnimLoop( "lo_" );
					m_bOn_lo_ = false;
				}

				if( GetOnEdge() ) {
					if(m_iState == 0)
					{
						Go( 1 );
					}
					else
					{
						// Setting ON_02 directly with m_bIsWait makes the next ON_02 frame call
						// Go(3). Without the flag, ON_02 only restores "lo_02".
						m_phase = emPhase.ON_02;
						m_bIsWait = true;
					}
				}
				break;
	
				case emPhase.ON_01: // 選択（指を離した場合とスライドアウトした場合）
					if( IsNone() || GetOffEdge() ) {
						Go( 2 );
					}
					if( IsRelease() ) {
						m_phase = emPhase.ON_04;
					}
				break;

				case emPhase.ON_02: // 選択（再選択）
					if(m_bIsWait){
						Go(3);
						m_bIsWait = false;
					}else{
						layout.Root.StartAllAnimLoop( "lo_02" );
						m_phase = emPhase.ON_00;
					}
				break;
		
				case emPhase.ON_03: // 拡大＋選択（指を離した場合とスライドアウトした場合）
					if( IsNone() || GetOffEdge() ) {
						Go( 0 );
						m_bOn_lo_ = true;
					}
					if( IsRelease() ) {
						m_phase = emPhase.ON_05;
					}
				break;

				case emPhase.ON_04: // 選択（指を離したあと）
					if( IsHold() ) {
						m_phase = emPhase.ON_01;
					}
					if( IsNone() ) {
						layout.Root.StartAllAnimLoop( "lo_" );
						m_phase = emPhase.ON_00;
					}
				break;

				case emPhase.ON_05: // 選択（指を離したあと）
					if( IsHold() ) {
						m_phase = emPhase.ON_03;
					}
					if( IsNone() ) {
						layout.Root.StartAllAnimLoop( "lo_02" );
						m_phase = emPhase.ON_00;
					}
				break;

				case emPhase.ANIM_GO:
				if( !layout.Root.CheckAnimation() )
				{
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
						// With m_go_target 2, "lo_02" starts and the phase becomes ON_00 plus 2.
						// There m_bIsWait is false, so ON_02 restores lo_02 and returns to ON_00.
						m_phase = (emPhase)((int)emPhase.ON_00+m_go_target);
				}
				break;

				case emPhase.ANIM_EN: // 待機（消去アニメ→オブジェクト非表示→使用終了）
				if( !layout.Root.CheckAnimation() ) {
						// 操作判定を無効
						EnableTouchCheck( false );
						// 消去開始
						Off();
					}
				break;

				case emPhase.OFF_00: // 待機（タッチ可＋オフ１）
					// 表示しない
					layout.Root.enabled = false;
					break;
				}

				return;
			}

		/// <summary>
		/// Any non-zero value routes touches through the ON_02 branch of DoUpdate.
		/// </summary>
		public void SetState(int state)
		{
			m_iState = state;
		}

//バナーデータのセット
			public void SetBunnerTexture( long bunnerId )
			{
				// バナーのアセットバンドル名作成
				string bundleName = "Dl_Tex_announce_" + bunnerId + "_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage;

				//読み込みっきゃない・・・
				bundle.Request( bundleName + ".xab", AssetBundleRequest.CreateCallBack<int>( LoadedBunnerTexture, 0 ) );
			}

			/// <summary>
			/// On error m_uvData stays null, and callers see the load end with no data. Otherwise
			/// the first response object's string form is kept as the UV list source.
			/// </summary>
			protected void LoadedCommonUVData( AssetBundleRequest rq, int index )
			{
				if( rq.HasError() == true ) { return; }

				UnityEngine.Object obj = rq.Response.Objects[0];

				m_uvData = obj.ToString();
			}

			/// <summary>
			/// Logs every callback, then keeps the first object through an as cast, which leaves
			/// m_Texture null if that object is not a Texture2D.
			/// </summary>
			protected void LoadedBunnerTexture( AssetBundleRequest rq, int param )
			{
				Debug.Log ("callback LoadedBunnerTexture");
				if( rq.HasError() == true ) { return; }

				m_Texture = rq.Response.Objects[0] as UnityEngine.Texture2D;
			}
		}

	// 定数・型定義 ///////////////////////////////////////////////////
	private enum emState
	{
		/// <summary>
		/// emPush (0) disables the slide buttons and banner taps each frame. emPop (1) enables them
		/// and turns on the timed advance.
		/// </summary>
		emPush = 0,
		emPop = 1,
	}

	// 変数 ///////////////////////////////////////////////////////////
	clQGuiMapEventInfoBtnContainer m_container;
	/// <summary>
	/// The button whose IsWaiting() ends ANIM_TOUCH. It is set to the slide button opposite the one
	/// released.
	/// </summary>
	clQGuiButton m_touchBtn;
	clQGuiMapEventBtnLeft 	m_yaji_left;
	clQGuiMapEventBtnRight	m_yaji_right;
	clQGuiMapEventBtnKokuti	m_kokuti;

	clQGuiBase m_mask;

	/// <summary>
	/// Count from the last SetBunnerListInfo; a count of exactly 1 detaches both slide buttons.
	/// </summary>
	int bunner_count;

	emState m_state;

	/// <summary>
	/// Exposes emState as its int value: 0 for push, 1 for pop.
	/// </summary>
	public int State { get { return (int)m_state; } }

	// 初期化 /////////////////////////////////////////////////////////
	/**
	* @brief コンストラクタ
	*/
	public clQGuiMapEventInfoBase() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT){}

	/**
	* @brief 初期化
	*
	* @par    内容
	* 描画レイアウトを設定してください
	*/
	override protected void Awake()
	{
		AssetBundleFileInfo info = new AssetBundleFileInfo();
		info.bundle = "Layout_map";
		info.layout = "map_sw_kokuti_base_layout";
		info.anim_list.Add("map_sw_kokuti_base_anim");
		info.pack_list.Add("map_com_pack");
		this.bundle_file_info_list.Add(info);

		// Each child is attached under a view name of this layout. SetBunnerListInfo later
		// detaches yaji00 and yaji01 by the same names.
		m_yaji_left = new clQGuiMapEventBtnLeft();
		AddChild( "yaji00", m_yaji_left );

		m_yaji_right = new clQGuiMapEventBtnRight();
		this.AddChild( "yaji01", m_yaji_right );

		this.m_kokuti = new clQGuiMapEventBtnKokuti();
		AddChild( "btn", this.m_kokuti );

		this.m_container = new clQGuiMapEventInfoBtnContainer();
		AddChild( "mask", this.m_container );

		Counter = 0.0f;
		}

	override protected void DoUpdate()
	{
		// The first touch is fed into the whole layout tree before phase handling. With no touch,
		// the tree gets no touch update this frame.
		LanbeTix.TouchInfo touch_info = InputManager.Instance.GetTouchInfo(0);
		if( touch_info != null ) {
			this.layout.Root.TouchUpdate( touch_info );
		}

		// 状態遷移により処理を分岐
		switch( m_phase ) {
		case emPhase.ANIM_IN: // 待機（出現アニメ→操作待ち）
			if( !layout.Root.CheckAnimation() ) {
				// 操作待ち
				layout.Root.StartAllAnimLoop( "lo_" );
//ボタンの当り判定
				EnableTouchCheck( true, true );
				m_phase = emPhase.ON_00;
			}
			break;

		case emPhase.ON_00: // 待機（操作待ち）
			// The center button's state is refreshed on every ON_00 frame, so a Pop or Push
			// changes where its next touch goes.
			this.m_kokuti.SetState( (int)this.m_state );
			if(m_state == emState.emPop){//状態がPOPの時には時限式でリストが動く
				//カウンターを加算
				Counter += Time.deltaTime;
				//もしタイミングが来ていたら
				if(Counter >= NextTime)
				{
					m_container.FllowLeft();
					Counter = 0;
				}
			}

			// The else-if chain acts on at most one button per frame, checked in the order left,
			// right, center.
			if( m_yaji_left.GetOffEdge() ) {//コチラにあるエッジから指が離れている時
				LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false );
				//リストを右側に動かす
				m_container.FllowRight();

				m_touchBtn = m_yaji_right;

				// Touch stays off while the container slides; ANIM_TOUCH turns it back on once
				// m_touchBtn reports IsWaiting().
				EnableTouchCheck( false, true);
				m_phase = emPhase.ANIM_TOUCH;
				Counter = 0;
			} else if( m_yaji_right.GetOffEdge() ) {
				LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false );
				//リストを左側に動かす
				m_container.FllowLeft();

				m_touchBtn = m_yaji_left;

				EnableTouchCheck( false, true );
				m_phase = emPhase.ANIM_TOUCH;
				Counter = 0;
			}else if( m_kokuti.GetOffEdge() ) {
				// The center button toggles between the two states, and each toggle restarts the
				// timer.
				if( (int)this.m_state == (int)emState.emPush )
				{
					Pop();
					Counter = 0;
				}
				else if( this.m_state == emState.emPop )
				{
					Push();
					Counter = 0;
				}
			}
			break;
		
		case emPhase.ON_01: // 選択（指を離した場合とスライドアウトした場合）
			if( IsNone() || GetOffEdge() ) {
				Go( 2 );
			}
			if( IsRelease() ) {
			}
			break;

		case emPhase.ON_02: // 選択（再選択）
			if( this.m_state == emState.emPop )
			{
				Go( 3 );
			}
			else
			{
				layout.Root.StartAllAnimLoop( "lo_02" );
				m_phase = emPhase.ON_00;
			}
			break;

		case emPhase.ANIM_TOUCH: // タッチ状態のアニメ待ち
			if( m_touchBtn.IsWaiting() ) {
				EnableTouchCheck( true, true );
				m_phase = emPhase.ON_00;
			}
			break;

		case emPhase.ANIM_EN: // 待機（消去アニメ→オブジェクト非表示→使用終了）
			// Unlike the child buttons, the panel calls Off() at once, without waiting for an
			// animation to finish.
			Off();
			break;

		case emPhase.OFF_00: // 待機（タッチ可＋オフ１）
			// 表示しない
			layout.Root.enabled = false;
			break;
		}
		// This block runs every frame whatever the phase, so slide-button touch and container taps
		// always follow m_state.
		if((int)m_state == (int)emState.emPush)//状態がプッシュの時はオブジェクトを無効
		{
			m_yaji_left.EnableTouchCheck(false, true);
			m_yaji_right.EnableTouchCheck(false, true);
			m_container.EnableTouch = false;
		}
		else if(m_state == emState.emPop)//逆なら有効
		{
			m_yaji_left.EnableTouchCheck(true, true);
			m_yaji_right.EnableTouchCheck(true, true);
			m_container.EnableTouch = true;
		}
	}		

	public void SetBunnerListInfo( List<LandeLor.Net.QuestMap.Response.BannerInfo> info )
	{
		// The container keeps the list and starts one texture request per banner at once. Only a
		// count of exactly 1 removes the slide buttons; zero or several keep them.
		m_container.InitBunnerInfo( info );
		bunner_count = info.Count;

		if(bunner_count == 1){//バナーが1つの時はスライドボタン無効
			m_yaji_left.Off();
			m_yaji_right.Off();
			RemoveChild( "yaji00", m_yaji_left );
			RemoveChild( "yaji01", m_yaji_right );
		}
	}

	public int GetBunnerListInfoCnt()
	{
		// Reads the container's current list, which AttachBunnderData may shrink to only the
		// banners that loaded.
		return m_container.GetBunnerInfoCnt();
	}
	/// <summary>
	/// バナー情報受信後にバナー情報から各バナーのリクエストを投げる
	/// </summary>
	public bool IsReadyBunner()
	{
		//バナー数が０の場合は素通りして終了
		if ( m_container.GetBunnerInfoCnt() == 0 ) return true;

		// Precondition: SetBunnerListInfo must have run, because the count reads the container's
		// list. Each call that finds both loads finished attaches textures again, so polling
		// should stop at the first true.
		if( m_container.CommonLoadedEnd() == true
		 && m_container.TextureLoadedEnd() == true )
		{
			m_container.AttachBunnderData();
			return true;
		}
		return false;
	}

		public void Pop( bool is_default = false )
		{
			// Plays the go_01_02 transition. The state change reaches slide-button touch at the
			// end of the next DoUpdate.
			layout.Root.StartAllAnimGoStop( "go_01_02" );
			m_state = emState.emPop;

			if( is_default ){
				// This makes the center button start lo_02 on its next ON_00 frame.
				m_kokuti.ForceLoop02 = true;
			}
		}

		public void Push()
		{
			// Plays go_03_00. The end-of-update block then disables slide-button touch and banner
			// taps.
			layout.Root.StartAllAnimGoStop( "go_03_00" );
			m_state = emState.emPush;
		}

		public void SetDelegate( InputDelegate clDelegate)
		{
			m_container.SetDelegate( clDelegate );
		}
	}

		//============================================
		// ボタンクラスコンテナ
		//============================================
		public class clQGuiMapEventInfoBtnContainer : clQGuiBase
		{
			/// <summary>
			/// The two banner slots. A slide redraws the slot that ends up shown and hides the
			/// other.
			/// </summary>
			private clQGuiMapEventInfoBtn m_kokuti_00;
			private clQGuiMapEventInfoBtn m_kokuti_01;
			protected AssetBundleRequests common;
			protected AssetBundleRequests bundle;
			private string m_uvData = null;
			/// <summary>
			/// Holds only the textures that loaded, in list order. AttachBunnderData filters
			/// m_BunnerInfo and bundle_list to the same entries, so all three share indices.
			/// </summary>
			private List<UnityEngine.Texture2D> m_Textures;
			private List<LandeLor.Net.QuestMap.Response.BannerInfo> m_BunnerInfo;
			/// <summary>
			/// The requests returned by bundle.Request, one per banner, in m_BunnerInfo order.
			/// </summary>
			private List<AssetBundleRequest> bundle_list;
			/// <summary>
			/// Index of the banner that taps report. BunnerAttach moves it and wraps it at both
			/// ends.
			/// </summary>
			private int m_list_index;
			private InputDelegate m_delegate;
			private clQGuiButton m_TouchButton;

			/// <summary>
			/// Set every frame by the parent from its state; banner taps are ignored while it is
			/// false.
			/// </summary>
			public bool EnableTouch{ get; set; }

			private LanbeTix.Gfx.TexUVListManager m_UvMan = new LanbeTix.Gfx.TexUVListManager();

			/// <summary>
			/// True until the first FllowRight, which then uses BunnerAttackBegin instead of a
			/// plain step back.
			/// </summary>
			private bool isBegin = true;

	// 初期化 /////////////////////////////////////////////////////////
			/**
			* @brief コンストラクタ
			*/
			public clQGuiMapEventInfoBtnContainer() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT){}

			override protected void Awake()
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";
				info.layout = "map_sw_btn_kokuti_anim2_layout";
				info.anim_list.Add("map_sw_btn_kokuti_anim2_anim");
				info.pack_list.Add("map_com_pack");
				this.bundle_file_info_list.Add(info);

				m_kokuti_00 = new clQGuiMapEventInfoBtn ();
				m_kokuti_01 = new clQGuiMapEventInfoBtn ();
				m_Textures = new List<Texture2D> ();

				common = new AssetBundleRequests(150);
				bundle = new AssetBundleRequests(150);
				common.Request( "dl_announce_pack_uvlist_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>( LoadedCommonUVData, 0 ) );

				// The slots are attached by view name, and their textures are set later by
				// AttachBunnderData.
				AddChild ("kokuti", m_kokuti_00);
				AddChild ("kokuti2", m_kokuti_01);
			}

			override protected void DoUpdate()
			{
				// 状態遷移により処理を分岐
				switch( m_phase ) {
				case emPhase.ANIM_IN: // 待機（出現アニメ→操作待ち）
					if( !layout.Root.CheckAnimation() ) {
						// 操作待ち
						m_kokuti_01.HideImage();
						layout.Root.StartAllAnimLoop( "lo_" );
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ON_00: // 待機（操作待ち）
					// Either slot reports the Type and SubId of m_BunnerInfo[m_list_index]; the
					// slot itself does not pick the banner.
					if(m_kokuti_00.GetOffEdge() && EnableTouch) {
						//モードセレクトに飛ぶ
						if( m_delegate != null )
						{
							m_delegate.OffEdgeFunc( m_BunnerInfo[m_list_index].Type,m_BunnerInfo[m_list_index].SubId );
						}

						m_TouchButton = m_kokuti_00;
						m_phase = emPhase.ANIM_TOUCH;
					}
	
					if( m_kokuti_01.GetOffEdge() && EnableTouch) {
						//モードセレクトに飛ぶ
						if( m_delegate != null )
						{
							m_delegate.OffEdgeFunc( m_BunnerInfo[m_list_index].Type,m_BunnerInfo[m_list_index].SubId );
						}
						
						m_TouchButton = m_kokuti_01;
						m_phase = emPhase.ANIM_TOUCH;
					}
					
					break;
		
				// FllowLeft has already moved m_list_index. Here slot 01 is hidden and slot 00 is
				// redrawn with the banner at the new index, and the "lo_" loop resumes.
				case emPhase.ANIM_01://←に進んでる時(ボタン上は1)
					if( !layout.Root.CheckAnimation() )
					{
						m_kokuti_01.HideImage();
						//スプライトを更新
						BunnerChange( m_kokuti_00 );

						m_kokuti_00.EnableTouchCheck( true );
						layout.Root.StartAllAnimLoop( "lo_" );
						m_phase = emPhase.ON_00;
					}
				break;

				// This mirrors ANIM_01: slot 00 is hidden, slot 01 takes the banner at
				// m_list_index, and "lo_01" loops.
				case emPhase.ANIM_02://→に進んでる時(ボタン上は0)
				if( !layout.Root.CheckAnimation() ) {
					m_kokuti_00.HideImage();
					//スプライトを更新
					BunnerChange( m_kokuti_01 );
					m_kokuti_01.EnableTouchCheck( true );
					layout.Root.StartAllAnimLoop( "lo_01" );
					m_phase = emPhase.ON_00;
				}
				break;

				case emPhase.ANIM_GO://左右にスライドする時
				if( !layout.Root.CheckAnimation() ) {
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
				break;

				case emPhase.ANIM_TOUCH:
				// AnimeEndFunc fires after the tapped slot finishes waiting, following the
				// OffEdgeFunc call made on release.
				if( m_TouchButton.IsWaiting() ) {
						if( m_delegate != null )
						{
							m_delegate.AnimeEndFunc( m_BunnerInfo[m_list_index].Type,m_BunnerInfo[m_list_index].SubId );
						}
						m_phase = emPhase.ON_00;
				}
				break;
				}
			}

		public void FllowLeft()
		{
			// Example: with 3 banners and m_list_index 2, BunnerAttach(1) wraps to 0. Slot 01
			// shows banner 0 during go_00_01, and slot 00 takes it when ANIM_01 ends.
			layout.Root.StartAllAnimGoStop( "go_00_01" );
			//画像をグリグリ動かす
			m_kokuti_00.ShowImage();
			m_kokuti_01.ShowImage();
			m_kokuti_00.EnableTouchCheck( false );
			m_kokuti_01.EnableTouchCheck( false );

			BunnerAttach(1);

			m_phase = emPhase.ANIM_01;
		}

		public void FllowRight()
		{
			layout.Root.StartAllAnimGoStop( "go_01_00" ); //逆からやる
			//画像をグリグリ動かす
			m_kokuti_00.ShowImage();
			m_kokuti_01.ShowImage();
			m_kokuti_00.EnableTouchCheck( false );
			m_kokuti_01.EnableTouchCheck( false );
			// On the first right slide, slot 01 first gets the current banner, then
			// BunnerAttach(-1) steps back and draws the previous banner on slot 00.
			if( isBegin ) //最初だけ最初のバナーにする
			{
				BunnerAttackBegin();
				isBegin = false;
			}
			else
			{
				BunnerAttach(-1);
			}
			
			m_phase = emPhase.ANIM_02;
		}

			public bool CommonLoadedEnd()
			{
				return !common.IsTrying();
			}
			
			public bool TextureLoadedEnd()
			{
				return !bundle.IsTrying();
			}

			//一括でテクスチャロードのリクエストを出す
			public void InitBunnerInfo( List<LandeLor.Net.QuestMap.Response.BannerInfo> list )
			{
				// Resets the index and keeps the caller's list by reference; AttachBunnderData
				// later replaces it with a filtered copy.
				m_list_index = 0;
				m_BunnerInfo = list;

				//上位側で呼んでパラメータ設定
				string[] bundles = new string[ m_BunnerInfo.Count ];

				//必要数分のテクスチャ名を作成
				for( var i = 0; i < m_BunnerInfo.Count; i++ )
				{
					// TextureId is padded to four digits: 12 becomes "0012", giving
					// "Dl_Tex_announce_0012_" + language + ".xab".
					bundles[i] = "Dl_Tex_announce_"
								  + m_BunnerInfo[i].TextureId.ToString("D4") + "_"
								  + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage
								  + ".xab";
				}
					
				//バナーのテクスチャ読み込みリクエストを投げる
				bundle_list = bundle.Request( bundles );
			}

			public int GetBunnerInfoCnt()
			{
				// m_BunnerInfo starts null, so this throws NullReferenceException if
				// InitBunnerInfo has not run.
				return m_BunnerInfo.Count;
			}

			/// <summary>
			/// テクスチャの差し替えをする
			/// </summary>
			public void AttachBunnderData()
			{
				// Without the UV list text nothing is attached, and the lists stay unfiltered.
				if( null == m_uvData ) { return; }
				//テクスチャのリストを初期化
				m_Textures.Clear();
				List<LandeLor.Net.QuestMap.Response.BannerInfo> loaded = new List<LandeLor.Net.QuestMap.Response.BannerInfo>();
				List<AssetBundleRequest> loadedRq = new List<AssetBundleRequest>();
				//一括でテクスチャ張り付け用のデータを作成
				for (int i = 0; i < m_BunnerInfo.Count; i++)
				{
					//読み込んだテクスチャがnullの場合スルー
					if(bundle_list[i].Response.Objects != null)
					{
						// A non-null object that is not a Texture2D is logged and dropped in the
						// same way as a missing file.
						UnityEngine.Texture2D obj = bundle_list[i].Response.Objects[0] as UnityEngine.Texture2D;
						if(obj != null)
						{
							m_Textures.Add( obj );
							loaded.Add( m_BunnerInfo[i] );
							loadedRq.Add( bundle_list[i] );
						}
						else
						{
							Debug.LogError("File is null... [ " + m_BunnerInfo[i].TextureId + " ]");
						}

					}
					else//読み込み失敗
					{
						Debug.LogError ("File not found... [ " + m_BunnerInfo[i].TextureId + " ]");
					}

				}

				// Filtering keeps the lists aligned: for banners A, B and C where B fails,
				// m_BunnerInfo becomes [A, C] and m_Textures holds A's and C's textures.
				m_BunnerInfo = loaded;
				bundle_list = loadedRq;
				// With no textures, both slots keep whatever they showed before.
				if( 0 == m_Textures.Count ) { return; }

				//下地の更新
				m_UvMan.Clear();
				m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Textures[m_list_index] );
				LanbeTix.Gfx.TexUVList uvList = m_UvMan.GetTexUVList( "dl_announce_pack" );
				// The pack and entry names are fixed, so every banner texture is mapped with the
				// same UV region.
				LanbeTix.Gfx.TexUVData texData = uvList.GetUVData( "announce_s_10001" );
				m_kokuti_00.SetTexture( uvList, texData );

				// Slot 01 gets the next texture with wraparound: with 3 textures and index 2 it
				// uses texture 0, and with a single texture both slots show texture 0.
				int index = (m_list_index+1) % (m_Textures.Count);
				m_UvMan.Clear();
				m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Textures[index] );
				uvList = m_UvMan.GetTexUVList( "dl_announce_pack" );
				texData = uvList.GetUVData( "announce_s_10001" );
				m_kokuti_01.SetTexture( uvList, texData );
			}

			/// <summary>
			/// テクスチャの付け替えをする
			/// </summary>
			protected void BunnerChange( clQGuiMapEventInfoBtn btn )
			{
				// Rebuilds the UV manager around the texture at m_list_index and applies it to the
				// given slot.
				if( ( null == m_Textures ) || ( 0 == m_Textures.Count ) ) { return; }

				//下地の更新
				m_UvMan.Clear();
				m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Textures[m_list_index] );
				LanbeTix.Gfx.TexUVList uvList = m_UvMan.GetTexUVList( "dl_announce_pack" );
				LanbeTix.Gfx.TexUVData texData = uvList.GetUVData( "announce_s_10001" );
				btn.SetTexture( uvList, texData );
			}

			/// <summary>
			/// 次のテクスチャの貼り付けをする
			/// dirが-1==>左移動　1==>右移動
			/// </summary>
			protected void BunnerAttach( int dir )
			{
				if( ( ( null == m_BunnerInfo ) ) ) { return; }
				if( ( null == m_Textures ) || ( 0 == m_Textures.Count ) ) { return; }

				//リストのナンバーを加算
				int index = m_list_index + dir;
				// Example with 4 banners: index 3 with dir 1 gives 4, which wraps to 0; index 0
				// with dir -1 gives -1, which wraps to 3.
				if( index >= m_BunnerInfo.Count ) { index = 0; }
				if( index < 0 ) { index = m_BunnerInfo.Count - 1; }
				//次のテクスチャを下地に取り込む
				m_UvMan.Clear();
				m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Textures[index] );
				LanbeTix.Gfx.TexUVList uvList = m_UvMan.GetTexUVList( "dl_announce_pack" );
				LanbeTix.Gfx.TexUVData texData = uvList.GetUVData( "announce_s_10001" );

				// A positive dir fills slot 01 and any other dir fills slot 00. m_list_index moves
				// only after the texture is drawn.
				if(dir > 0)
				{
					m_kokuti_01.SetTexture( uvList, texData );
				}
				else
				{
					m_kokuti_00.SetTexture( uvList, texData );
				}


				m_list_index = index;
			}


			public void SetDelegate( InputDelegate clDelegate)
			{
				m_delegate = clDelegate;
			}

			protected void BunnerAttackBegin()
			{
				if( ( null == m_Textures ) || ( 0 == m_Textures.Count ) ) { return; }
				m_UvMan.Clear();
				// The current banner goes on slot 01 before the backward step fills slot 00, so
				// both slots hold a texture for the first right slide.
				m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Textures[m_list_index] );
				LanbeTix.Gfx.TexUVList uvList = m_UvMan.GetTexUVList( "dl_announce_pack" );
				LanbeTix.Gfx.TexUVData texData = uvList.GetUVData( "announce_s_10001" );
				m_kokuti_01.SetTexture( uvList, texData );

				BunnerAttach( -1 );
			}

			protected void LoadedCommonUVData( AssetBundleRequest rq, int index )
			{
				// A failure is logged. m_uvData then stays null, and AttachBunnderData does
				// nothing.
				if( rq.HasError() == true ) { Debug.LogError( "UV list load failed" ); return; }
				
				UnityEngine.Object obj = rq.Response.Objects[0];
				
				m_uvData = obj.ToString();
			}

		}
}
