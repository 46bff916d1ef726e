/*
 * Shows the seven-day login bonus popup. Awake registers the log_b layout bundle and attaches
 * seven panel children. Initialize numbers the panels day 1 to 7 and clears the touch flag, and In
 * plays a get sound before the base entrance runs. DoUpdate moves from the entrance animation into
 * a looping idle state, where any touch sets a latch that callers poll with GetTouch. SetLap draws
 * a counter of up to three digits from the pack's number sprites and hides the leading digits that
 * are not needed.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	public class clQGuiLoginBonus : clQGuiBase
	{
		//#########################################################
		//定数
		//#########################################################
		/// <summary>
		/// 7日分ボタン
		/// </summary>
		private const int PANEL_NUM = 7;

		//#########################################################
		//非公開メンバ変数
		//#########################################################
		/// <summary>
		/// タッチ
		/// </summary>
		bool m_touch;

		/// <summary>7日分のパネル UI</summary>
		clQGuiLoginBonusPanel[] m_Panel;

		//#########################################################
		//公開メンバ変数
		//#########################################################
		public clQGuiLoginBonus(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4) :
		base(layer)
		{
		}
		/// <summary>
		/// Returns the array built in Awake, so it is null until Awake has run; callers reach each
		/// day's panel by index 0 to 6.
		/// </summary>
		public clQGuiLoginBonusPanel[] Panel
		{
			get { return m_Panel; }
		}

		//----------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			// layoutファイルの読込
			AssetBundleFileInfo gui_log = new AssetBundleFileInfo();
			gui_log.bundle = "Layout_log_b";
			gui_log.layout = "log_b_root_log_layout";
			gui_log.anim_list.Add("log_b_root_log_anim");
			gui_log.pack_list.Add("log_b_pack");
			bundle_file_info_list.Add(gui_log);

			m_Panel = new clQGuiLoginBonusPanel[PANEL_NUM];
			for(var i = 0; i < PANEL_NUM; i++) {
				m_Panel[i] = new clQGuiLoginBonusPanel();
				// Each panel is mounted under the layout child named list1 through list7; index i
				// maps to the name with i+1, so the array order matches the layout order.
				AddChild("list"+(i+1).ToString(), m_Panel[i]);
			}
		}

		//----------------------------------------------------------
		/// <summary>
		/// ローカルデータの初期化
		/// </summary>
		protected override void Initialize()
		{
			// Panel i is given day i+1, so m_Panel[0] is day 1 and m_Panel[6] is day 7; this
			// relies on Awake having filled every slot.
			for(var i = 0; i < PANEL_NUM; i++) {
				m_Panel[i].SetDay(i+1);
			}
			// Clearing the latch here makes each Initialize start with no touch recorded; DoUpdate
			// only ever sets it back to true.
			m_touch = false;
		}

		//----------------------------------------------------------
		/// <summary>
		/// 演出開始
		/// </summary>
		public override void In()
		{
			LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_GET, false);
			base.In();
		}
		/// <summary>
		/// Clamps lap to 0..999, splits it into hundreds, tens and ones, and shows only the digits
		/// that are needed: 57 gives d100 0, d10 5, d1 7 and hides the hundreds image; 1234 is
		/// clamped to 999; a negative value shows a single 0.
		/// </summary>
		public void SetLap(int lap)
		{
			int day = lap;
			if(lap < 0) {
				day = 0;
			}
			if(lap > 999) {
				day = 999;
			}
			int d100 = day/100;
			int d10 = (day/10)%10;
			int d1 = day%10;
			// If an id is missing or is not an ImageView, the as-cast yields null and the enabled
			// assignments below throw.
			ImageView n100 = layout.Root.FindViewByExId("sw_sub_num_100") as ImageView;
			ImageView n10 = layout.Root.FindViewByExId("sw_sub_num_010") as ImageView;
			ImageView n1 = layout.Root.FindViewByExId("sw_sub_num_001") as ImageView;
			if(day >= 100) {
				n100.enabled = true;
				// Each digit texture is looked up as log_title_num followed by the digit, for
				// example log_title_num9 for a 9.
				n100.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d100.ToString()));
				n10.enabled = true;
				n10.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d10.ToString()));
				n1.enabled = true;
				n1.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d1.ToString()));
			} else if(day >= 10) {
				n100.enabled = false;
				n10.enabled = true;
				n10.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d10.ToString()));
				n1.enabled = true;
				n1.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d1.ToString()));
			} else {
				n100.enabled = false;
				n10.enabled = false;
				n1.enabled = true;
				n1.SetTexture(uvMan.GetTexUVList("log_b_pack"), uvMan.GetUVData("log_title_num"+d1.ToString()));
			}
		}

		public bool GetTouch()
		{
			return m_touch;
		}

		//#########################################################
		//オーバーライド メンバ関数
		//#########################################################

		//----------------------------------------------------------
		protected override void DoUpdate()
		{
			// フェーズによって処理を切り替えます。
			switch(m_phase) {
				// 演出中
			case emPhase.ANIM_ST:
				// In this phase the end of the animation closes the popup directly instead of
				// entering the idle state.
				if(!layout.Root.CheckAnimation())
					Off();
				break;
			case emPhase.ANIM_IN:
				// 演出終了
				if(!layout.Root.CheckAnimation()) {
					// 演出終了後に実行される演出
					layout.Root.StartAllAnimLoop("lo_");

					m_phase = emPhase.ON_00;
				}
				break;

			// 操作可能状態
			case emPhase.ON_00:
				// 画面上の任意のタッチ入力情報を取得
				TouchInfo info = InputManager.Instance.GetTouchInfo(0);
				// Any non-null touch on finger index 0 counts, wherever it lands; the flag stays
				// true until Initialize clears it.
				if(info != null) {
					m_touch = true;
				}
				break;

			case emPhase.ANIM_GO:
				if(!layout.Root.CheckAnimation()) {
					// The loop label pads the target to two digits, so target 1 plays lo_01, and
					// the phase moves to ON_00 offset by the same target.
					layout.Root.StartAllAnimLoop("lo_"+m_go_target.ToString("D02"));
					m_phase = (emPhase.ON_00+m_go_target);
				}
				break;

			// 終了演出
			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation()) {
					Off();
				}
				break;

			// 待機
			case emPhase.OFF_00:
				// Runs every frame while switched off, keeping the root layout disabled.
				layout.Root.enabled = false;
				break;
			}
		}
		/// <summary>
		/// アニメーション中
		/// </summary>
		/// <returns></returns>
		public override bool IsAnim()
		{
			// Relies on enum ordering: returns true only for phases strictly between ANIM_EN and
			// OFF_00, which excludes both of those phases and every phase declared before ANIM_EN.
			if(emPhase.ANIM_EN < m_phase && m_phase < emPhase.OFF_00) {
				return true;
			}
			return false;
		}
	}
}
