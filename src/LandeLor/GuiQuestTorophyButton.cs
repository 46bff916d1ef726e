/*
 * Three GUI buttons for the record screen, each of which registers its own layout, animation and
 * pack from the Layout_record bundle in Awake. The detail button only declares its assets. The
 * left and right buttons run the same per-frame phase machine in DoUpdate, driven by m_phase, the
 * base class's touch queries and a lit flag. The lit flag picks between the "lo_" and "lo_02"
 * loops and, through ChangeBtnImage, which image pair is shown. An owner can move a lit button by
 * setting ForcedBtn, and can poll IsWaiting to see whether the button is back in a resting phase.
 */
namespace LandeLor
{
	//----------------------------------------------------------------------
	public class clQGuiTorophyDetButton : clQGuiButton
	{
		public clQGuiTorophyDetButton() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			// 初期化
			{
				// Registers one bundle entry: the layout, its single animation and the rec_pack
				// pack. The left and right buttons below register the same kind of entry and
				// differ only in the layout and animation names.
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_record";
				info.layout = "record_sw_btn_det_anim_layout";
				info.anim_list.Add( "record_sw_btn_det_anim_anim" );
				info.pack_list.Add( "rec_pack" );
				bundle_file_info_list.Add( info );
			}
		}
	};

	//---------------------------------------------------------------------
	/*
	 * @brief	マスクボタンclass
	 */
	public class clQGuiTorophyLeftButton : clQGuiButton
	{
		/// <summary>
		/// Lit state. It selects the "lo_02" loop and the "on" images, and it makes ON_00 ignore a
		/// touch press, so a lit button moves only through ForcedBtn.
		/// </summary>
		bool isLight;		//光フレームが有効かどうか
		/// <summary>
		/// Set in ON_03 when the touch ends and Go(0) starts. ON_00 consumes it once no animation
		/// is reported, clearing the lit state and swapping the images back.
		/// </summary>
		bool isBtnEnd;		//ボタンを離した直後に光フレームが無効か判別するためのフラグ
		/// <summary>
		/// One-shot request that ON_00 reads and then clears. It moves the button without any
		/// touch.
		/// </summary>
		bool forcedBtn;		//強制的にボタンを離す場合のフラグ

		/*
		 * @brief	constructor
		 */
		public clQGuiTorophyLeftButton() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		//-------------------------------------------
		/*
		 * @brief	Setter
		 */
		public bool IsLight
		{
			set
			{
				isLight = value;
			}
			get
			{
				return isLight;
			}
		}

		//-------------------------------------------	
		public bool ForcedBtn
		{
			set
			{
				forcedBtn = value;
			}
			get
			{
				return forcedBtn;
			}
		}

		/*
		 * @brief	初期化処理
		 * @note	ボタンに必要なレイアウトの読み込み等を行う
		 */
		protected override void Awake()
		{
			// 初期化
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_record";
				info.layout = "record_sw_btn_l_anim_layout";
				info.anim_list.Add( "record_sw_btn_l_anim_anim" );
				info.pack_list.Add( "rec_pack" );
				bundle_file_info_list.Add( info );
			}
		}
		//--------------------------------------------
		/*
		 * @brief		フレーム更新処理
		 */
		protected override void DoUpdate()
		{
			LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo( LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE );
			// Runs before the switch, so the touch queries used in every case below see the state
			// this call determines for the frame.
			UpdateTouchStat();//ボタンのタッチ状態を判定
			switch( m_phase ){
			//開始：移動中
			case emPhase.ANIM_IN:
			{
				// Waits for the intro animation to finish. It then starts the loop that matches
				// the lit state and enables touch; both branches end in ON_00.
				if( !layout.Root.CheckAnimation() ){
					if(IsLight == true)
					{
						layout.Root.StartAllAnimLoop( "lo_02" );
						EnableTouchCheck( true, true );
					}
					else
					{
						layout.Root.StartAllAnimLoop( "lo_" );
						EnableTouchCheck( true, true );
					}
						m_phase = emPhase.ON_00;
				}
				break;
			}
			//通常
			case emPhase.ON_00:
			{
				// Deferred unlight for a release in ON_03. It waits until CheckAnimation reports
				// nothing running, so the image swap follows the Go(0) animation instead of
				// cutting into it.
				if(isBtnEnd == true && layout.Root.CheckAnimation() == false)
				{
					isBtnEnd = false;
					IsLight = false;
					ChangeBtnImage(IsLight);
				}

				// A touch press starts a cycle only while the button is unlit; ForcedBtn starts
				// one in either state. Example: unlit with a press gives Go(1), and lit with
				// ForcedBtn goes straight to ON_02, which then calls Go(3). ForcedBtn is cleared
				// on both paths, so it acts once.
				if(( GetOnEdge() == true && IsLight == false) || ForcedBtn == true)	//ボタンで長押し状態になった時間変更
				{
					if (IsLight == false)
					{
						Go( 1 );
					}
					else
					{
						m_phase = emPhase.ON_02;
					}
					ForcedBtn = false;
				}
				break;
			}
			//ボタンを長押し状態
			case emPhase.ON_01:
			{
				// Held state. Losing the touch or an off edge calls Go(2). A release in the same
				// frame is tested afterwards and, when true, sets m_phase to ON_04 after Go(2) has
				// run.
				if( IsNone() || GetOffEdge() ){
					Go( 2 );
				}
				if( IsRelease() ){
					m_phase = emPhase.ON_04;
				}
				break;
			}
			case emPhase.ON_02:
			{
				// Toggle step. An unlit button becomes lit here in the same frame, with the
				// "lo_02" loop, touch enabled and the "on" images. A lit button instead starts
				// Go(3).
				if(IsLight == true)
				{
					Go( 3 );
				}
				else
				{
					layout.Root.StartAllAnimLoop( "lo_02" );
					EnableTouchCheck( true, true );
					IsLight = true;
					ChangeBtnImage(IsLight);
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//ボタンを長押し状態からスワイプによる移動
			case emPhase.ON_03:
			{
				// Ending the touch here starts Go(0) and flags isBtnEnd, so ON_00 turns the light
				// off once that animation is over.
				if( IsNone() || GetOffEdge() ){
					Go( 0 );
					isBtnEnd = true;	//ボタンの変容の終了直後に光フレームをオフにするためのフラグ
				}
				if( IsRelease() ){
					m_phase = emPhase.ON_05;
				}
				break;
			}
			//ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
			case emPhase.ON_04:
			{
				// Holds a release that came from ON_01. A renewed hold returns to ON_01; no touch
				// restores the "lo_" loop in ON_00 and leaves IsLight unchanged.
				if( IsHold() ){
					m_phase = emPhase.ON_01;
				}
				if( IsNone() ){
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
			case emPhase.ON_05:
			{
				// Counterpart of ON_04 for ON_03. A hold returns to ON_03; no touch resumes the
				// lit "lo_02" loop in ON_00.
				if( IsHold() ){
					m_phase = emPhase.ON_03;
				}
				if( IsNone() ){
					layout.Root.StartAllAnimLoop( "lo_02" );
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//変態中
			case emPhase.ANIM_GO:
			{
				// When the Go animation ends, both the loop and the phase come from m_go_target.
				// Example: target 2 starts "lo_02" (D02 pads the number to two digits) and selects
				// the phase two places after ON_00 in emPhase.
				if( !layout.Root.CheckAnimation() ){
					layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString( "D02" ) );
					m_phase = (emPhase)(emPhase.ON_00 + m_go_target);
				}
				break;
			}
			//終了（タッチ）
			case emPhase.ANIM_EN:
			{
				// The end animation must finish before touch is disabled and Off is called.
				if( !layout.Root.CheckAnimation() ){
					EnableTouchCheck( false, true );
					Off();
				}
				break;
			}
			//オフ
			case emPhase.OFF_00:
			{
				// Keeps the root view disabled on every frame spent in this phase.
				layout.Root.enabled = false;
				break;
			}
			}
		}

		/*
		 * @brief	ボタン画像変更
		 * @param	true:押された状態 false:通常状態
		 */
		public void
		ChangeBtnImage(bool flag)
		{
			// ルートビューから「光ボタン」の AbsoluteLayout を取得
			LanbeTix.Gfx.AbsoluteLayout layoutOn = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_l_anim_btn_on" );
			// ルートビューから「光ボタン」の AbsoluteLayout を取得
			LanbeTix.Gfx.AbsoluteLayout layoutOff = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_l_anim_btn_off" );
			//光画像
			LanbeTix.Gfx.ImageView btnOn = (LanbeTix.Gfx.ImageView)layoutOn.FindViewByExId( "sw_btn_on_l_btn" );
			LanbeTix.Gfx.ImageView btnTxtOn = (LanbeTix.Gfx.ImageView)layoutOn.FindViewByExId( "sw_btn_on_l_btn_txt" );
			//通常画像
			LanbeTix.Gfx.ImageView btnOff = (LanbeTix.Gfx.ImageView)layoutOff.FindViewByExId( "sw_btn_off_l_btn" );
			LanbeTix.Gfx.ImageView btnTxtOff = (LanbeTix.Gfx.ImageView)layoutOff.FindViewByExId( "sw_btn_off_l_btn_txt" );
			// Exactly one pair, image plus text, stays visible. true shows the pair under the
			// "_on" layout and hides the "_off" pair; false does the reverse. All four views are
			// looked up again on each call.
			if(flag == true)
			{
				btnOn.Show = true;
				btnTxtOn.Show = true;
				btnOff.Show = false;
				btnTxtOff.Show = false;
			}
			else
			{
				btnOff.Show = true;
				btnTxtOff.Show = true;
				btnOn.Show = false;
				btnTxtOn.Show = false;
			}

		}
		//--------------------------------------------
		/*
		 * @brief	状態が待機中かどうか
		 *			trueで　待機中
		 */
		public override bool IsWaiting()
		{
			// ON_02 also counts as waiting, so an owner polling this method can continue while the
			// button is still in its toggle step.
			return (m_phase == emPhase.ON_00 || m_phase == emPhase.ON_02);
		}
	};

	//---------------------------------------------------------------------
	/*
	 * @brief	全ての称号ボタンclass
	 */
	public class clQGuiTorophyRightButton : clQGuiButton
	{
		/// <summary>
		/// These fields and the phase machine below match the left button; only the layout,
		/// animation and view ids use "_r_" where the left button uses "_l_".
		/// </summary>
		private bool isLight;		//光フレームが有効かどうか
		private bool isBtnEnd;	//ボタンを離した直後に光フレームが無効か判別するためのフラグ
		private bool forcedBtn;	//強制的にボタンを離す場合のフラグ

		/*
		 * @brief	constructor
		 */
		public clQGuiTorophyRightButton() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		//-------------------------------------------
		/*
		 * @brief	Setter
		 */
		public bool IsLight
		{
			set
			{
				isLight = value;
			}
			get
			{
				return isLight;
			}
		}

		//-------------------------------------------	
		public bool ForcedBtn
		{
			set
			{
				forcedBtn = value;
			}
			get
			{
				return forcedBtn;
			}
		}

		/*
		 * @brief	初期化処理
		 * @note	ボタンに必要なレイアウトの読み込み等を行う
		 */
		protected override void Awake()
		{
			// 初期化
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_record";
				// Right-hand layout and animation from the same bundle and pack as the left
				// button.
				info.layout = "record_sw_btn_r_anim_layout";
				info.anim_list.Add( "record_sw_btn_r_anim_anim" );
				info.pack_list.Add( "rec_pack" );
				bundle_file_info_list.Add( info );
			}
		}
		//--------------------------------------------
		/*
		 * @brief		フレーム更新処理
		 */
		protected override void DoUpdate()
		{
			LanbeTix.TouchInfo touch = LanbeTix.InputManager.Instance.GetTouchInfo( LanbeTix.Gfx.DrawManager.touchLayerLayer.GUI_EDGE );
			// Refreshes the touch state before any case queries it.
			UpdateTouchStat();//ボタンのタッチ状態を判定
			switch( m_phase ){
			//開始：移動中
			case emPhase.ANIM_IN:
			{
				if( !layout.Root.CheckAnimation() ){
					if(IsLight == true)
					{
						layout.Root.StartAllAnimLoop( "lo_02" );
						EnableTouchCheck( true, true );
					}
					else
					{
						layout.Root.StartAllAnimLoop( "lo_" );
						EnableTouchCheck( true, true );
					}
						m_phase = emPhase.ON_00;
				}
				break;
			}
			//通常
			case emPhase.ON_00:
			{
				// Same deferred unlight as the left button: it waits for no animation after Go(0).
				if(isBtnEnd == true && layout.Root.CheckAnimation() == false)
				{
					isBtnEnd = false;
					IsLight = false;
					ChangeBtnImage(IsLight);
				}

				// A touch press works only while unlit; ForcedBtn works in either state and is
				// cleared afterwards.
				if(( GetOnEdge() == true && IsLight == false) || ForcedBtn == true)	//ボタンで長押し状態になった時間変更
				{
					if (IsLight == false)
					{
						Go( 1 );
					}
					else
					{
						m_phase = emPhase.ON_02;
					}
					ForcedBtn = false;
				}
				break;
			}
			//ボタンを長押し状態
			case emPhase.ON_01:
			{
				if( IsNone() || GetOffEdge() ){
					Go( 2 );
				}
				if( IsRelease() ){
					m_phase = emPhase.ON_04;
				}
				break;
			}
			case emPhase.ON_02:
			{
				// The unlit state turns lit at once; the lit state starts Go(3).
				if(IsLight == true)
				{
					Go( 3 );
				}
				else
				{
					layout.Root.StartAllAnimLoop( "lo_02" );
					EnableTouchCheck( true, true );
					IsLight = true;
					ChangeBtnImage(IsLight);
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//ボタンを長押し状態からスワイプによる移動
			case emPhase.ON_03:
			{
				// Releasing after Go(3) starts Go(0) and schedules the unlight in ON_00.
				if( IsNone() || GetOffEdge() ){
					Go( 0 );
					isBtnEnd = true;	//ボタンの変容の終了直後に光フレームをオフにするためのフラグ
				}
				if( IsRelease() ){
					m_phase = emPhase.ON_05;
				}
				break;
			}
			//ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
			case emPhase.ON_04:
			{
				if( IsHold() ){
					m_phase = emPhase.ON_01;
				}
				if( IsNone() ){
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//ボタンを長押し状態からスワイプで離したとき(スワイプ処理が入るまでの動作)
			case emPhase.ON_05:
			{
				if( IsHold() ){
					m_phase = emPhase.ON_03;
				}
				if( IsNone() ){
					layout.Root.StartAllAnimLoop( "lo_02" );
					m_phase = emPhase.ON_00;
				}
				break;
			}
			//変態中
			case emPhase.ANIM_GO:
			{
				if( !layout.Root.CheckAnimation() ){
					// Loop name and phase both follow m_go_target. Example: target 3 starts
					// "lo_03" and selects the phase three places after ON_00.
					layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString( "D02" ) );
					m_phase = (emPhase)(emPhase.ON_00 + m_go_target);
				}
				break;
			}
			//終了（タッチ）
			case emPhase.ANIM_EN:
			{
				if( !layout.Root.CheckAnimation() ){
					EnableTouchCheck( false, true );
					Off();
				}
				break;
			}
			//オフ
			case emPhase.OFF_00:
			{
				layout.Root.enabled = false;
				break;
			}
			}
		}

		/*
		 * @brief	ボタン画像変更
		 * @param	true:押された状態 false:通常状態
		 */
		public void
		ChangeBtnImage(bool flag)
		{
			// ルートビューから「光ボタン」の AbsoluteLayout を取得
			LanbeTix.Gfx.AbsoluteLayout layoutOn = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_r_anim_btn_on" );
			// ルートビューから「光ボタン」の AbsoluteLayout を取得
			LanbeTix.Gfx.AbsoluteLayout layoutOff = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_r_anim_btn_off" );
			//光画像
			LanbeTix.Gfx.ImageView btnOn = (LanbeTix.Gfx.ImageView)layoutOn.FindViewByExId( "sw_btn_on_r_btn" );
			LanbeTix.Gfx.ImageView btnTxtOn = (LanbeTix.Gfx.ImageView)layoutOn.FindViewByExId( "sw_btn_on_r_btn_txt" );
			//通常画像
			LanbeTix.Gfx.ImageView btnOff = (LanbeTix.Gfx.ImageView)layoutOff.FindViewByExId( "sw_btn_off_r_btn" );
			LanbeTix.Gfx.ImageView btnTxtOff = (LanbeTix.Gfx.ImageView)layoutOff.FindViewByExId( "sw_btn_off_r_btn_txt" );
			// true shows the "on" image and text and hides the "off" ones; false does the
			// opposite.
			if(flag == true)
			{
				btnOn.Show = true;
				btnTxtOn.Show = true;
				btnOff.Show = false;
				btnTxtOff.Show = false;
			}
			else
			{
				btnOff.Show = true;
				btnTxtOff.Show = true;
				btnOn.Show = false;
				btnTxtOn.Show = false;
			}

		}
		//--------------------------------------------
		/*
		 * @brief	状態が待機中かどうか
		 *			trueで　待機中
		 */
		public override bool IsWaiting()
		{
			// Same resting phases as the left button, ON_00 and ON_02.
			return (m_phase == emPhase.ON_00 || m_phase == emPhase.ON_02);
		}
	}
}
