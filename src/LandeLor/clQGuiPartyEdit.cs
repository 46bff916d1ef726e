/*
 * Runs the party edit screen. Awake gives the random, decide, previous and next buttons their own
 * layouts, then attaches them along with a toggle and the member list. Initialize caches the cost
 * text, the page number text and five page icons. The caller polls the IsPush methods each frame,
 * drives page changes through the list's Play animations, and then updates the indicator with
 * SetPage. In re-reads the toggle so the list's display type matches it whenever the screen opens.
 */
namespace LandeLor
{
	// *********************************************************************************
	/// <summary>
	/// 編成画面専用
	/// </summary>
	public class clQGuiPartyEdit : clQGuiBase
	{

		/// <summary>
		/// Toggle state 1 selects display type A, and any other state selects B.
		/// </summary>
		private clQGuiPartyEditToggleButton m_Toggle;
		private clQGuiPartyEditList m_List;

		// どのボタンを押してもロックされるもの
		private bool m_Lock;

		// コストテキスト
		private LanbeTix.Gfx.TextView m_CostView;

		// ページ数テキスト
		private LanbeTix.Gfx.TextView m_PageNumView;

		// ページアイコン
		private LanbeTix.Gfx.ImageView[] m_PageIconView;

		/// <summary>
		/// Sets both the size of the page icon array and the valid page range 0 to 4 for SetPage.
		/// </summary>
		private const int PARTY_PAGE_NUM = 5;	// パーティ最大ページ数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiPartyEdit()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// ？ボタン
		/// </summary>
		private clQGuiButton m_Random;

		/// <summary>
		/// 決定ボタン
		/// </summary>
		private clQGuiPartyEditButton m_Decide;

		/// <summary>
		/// 前のページに移動ボタン
		/// </summary>
		private clQGuiButton m_Prev;

		/// <summary>
		/// 次のページに移動ボタン
		/// </summary>
		private clQGuiButton m_Next;

		/// <summary>
		/// 起動直後に１度だけ呼び出される関数
		/// </summary>
		protected override void Awake()
		{
			// Buttons are created first so each can be given its bundle infos before being
			// attached as a child.
			m_Decide = new clQGuiPartyEditButton();
			m_Random = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);

			m_Prev	= new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			m_Next	= new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);

			AssetBundleFileInfo data;

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_root_edit_layout";
			data.pack_list.Add("party_pack");
			this.bundle_file_info_list.Add(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";
			data.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(data);

			//ボタン
			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_edit_btn_01_anim_layout";
			data.anim_list.Add("party2_sw_edit_btn_01_anim_anim");
			data.pack_list.Add("party_pack");
			m_Random.AddBundleFileInfo(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";

			data.pack_list.Add("common_00_pack");
			m_Random.AddBundleFileInfo(data);

			//決定ボタン
			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_edit_btn_02_anim_layout";
			data.anim_list.Add("party2_sw_edit_btn_02_anim_anim");
			data.pack_list.Add("party_pack");
			m_Decide.AddBundleFileInfo(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";

			data.pack_list.Add("common_00_pack");
			m_Decide.AddBundleFileInfo(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_sel_p_yaji_l_anim_layout";
			data.anim_list.Add("party2_sw_sel_p_yaji_l_anim_anim"); 
			data.pack_list.Add("party_pack");
			m_Prev.AddBundleFileInfo(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_sel_p_yaji_r_anim_layout";
			data.anim_list.Add("party2_sw_sel_p_yaji_r_anim_anim"); 
			data.pack_list.Add("party_pack");
			m_Next.AddBundleFileInfo(data);

			// The child ids must match the view names in the root layout.
			this.AddChild("btn_01", m_Random);
			this.AddChild("btn_02", m_Decide);

			this.AddChild("yaji_l", m_Prev);
			this.AddChild("yaji_r", m_Next);

			m_Toggle = new clQGuiPartyEditToggleButton();
			AddChild("btn_change", m_Toggle);

			m_List = new clQGuiPartyEditList();

			// The list is attached under "edit" and holds the four member status views.
			AddChild("edit", m_List);

		}

		/// <summary>
		/// GUIの子Viewを設定する関数
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Initialize()
		{
			// The base class runs first, then the text and icon views are looked up by id.
			base.Initialize();
			m_Decide.ChangeText(clQGuiPartyEditButton.eTexType.eType_Edit);

			m_CostView = (LanbeTix.Gfx.TextView)layout.FindViewByExId("sw_cost_cost");
			m_PageNumView = (LanbeTix.Gfx.TextView)layout.FindViewByExId("root_edit_num");

			m_PageIconView = new LanbeTix.Gfx.ImageView[PARTY_PAGE_NUM];
			// Icon i stands for page i, so the 0-based page index selects it directly.
			m_PageIconView[0] = (LanbeTix.Gfx.ImageView)layout.FindViewByExId("sw_tex_page_page1");
			m_PageIconView[1] = (LanbeTix.Gfx.ImageView)layout.FindViewByExId("sw_tex_page_page2");
			m_PageIconView[2] = (LanbeTix.Gfx.ImageView)layout.FindViewByExId("sw_tex_page_page3");
			m_PageIconView[3] = (LanbeTix.Gfx.ImageView)layout.FindViewByExId("sw_tex_page_page4");
			m_PageIconView[4] = (LanbeTix.Gfx.ImageView)layout.FindViewByExId("sw_tex_page_page5");
		}

		// *****************************************************************************
		// 操作
		// *****************************************************************************

		/// <summary>
		/// GUI開始
		/// </summary>
		public override void In()
		{
			base.In();
			// The list's display type is refreshed from the toggle each time the screen opens.
			UpdateToggleState();
		}

		/// <summary>
		/// スイッチ更新
		/// </summary>
		public bool UpdateToggleState()
		{
			// Always returns true.
			if (m_Toggle.ToggleState == 1) {
				m_List.SetDispType (enPartyEditDispType.eDispType_A);
			} else {
				m_List.SetDispType (enPartyEditDispType.eDispType_B);
			}

			return true;
		}

		/// <summary>
		/// コスト描画
		/// </summary>
		/// <param name="now"></param>
		/// <param name="max"></param>
		public void SetCostText(int now, int max, UnityEngine.Color color) {
			// The cost is shown as "now/max", for example "12/30", and the colour is replaced on
			// every call.
			m_CostView.Text = now.ToString() + "/" + max.ToString();
			m_CostView.currentCol = color;
		}

		/// <summary>
		/// ページ数をセットする
		/// 0から始まる
		/// </summary>
		/// <param name="page"></param>
		public void SetPage(int page) {

			// Any page outside 0 to 4 is ignored, and the icons and text keep their previous
			// state.
			if (page < 0 || PARTY_PAGE_NUM <= page) {	// 不正値の場合
				return;
			}

			LanbeTix.Gfx.TexUVList list = uvMan.GetTexUVList("party_pack");
			for (int i = 0; i < PARTY_PAGE_NUM; ++i) {
				// Only the current page's icon gets the "_01" texture, and the other four get
				// "_00".
				string texture_id = (i == page) ? "party_edit_page_01" : "party_edit_page_00";
				m_PageIconView [i].SetTexture (list, uvMan.GetUVData (texture_id));
			}

			m_PageNumView.Text = pageText(page);
		}

		/// <summary>
		/// ページ送り中央のテキスト取得
		/// </summary>
		private string pageText(int page) {

			// The message key is 1-based, so page 0 reads "party_sel_use_pnum1".
			return LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_sel_use_pnum" + (page + 1));
		}
			
		/// <summary>
		/// 決定ボタンが押されたか
		/// </summary>
		/// <returns></returns>
		public bool IsPushDecide()
		{
			// Each IsPush method reports the button's release edge and is meant to be polled every
			// frame.
			return m_Decide.GetOffEdge();
		}

		public void TriggerDecide() {
			// The decide and random buttons each have a Trigger method that forwards to the
			// button's own Trigger.
			m_Decide.Trigger ();
		}

		/// <summary>
		/// ？ボタンが押されたか
		/// </summary>
		/// <returns></returns>
		public bool IsPushRandom()
		{
			return m_Random.GetOffEdge();
		}

		public void TriggerRandom() {
			m_Random.Trigger ();
		}

		/// <summary>
		/// 前のページボタンが押されたか
		/// </summary>
		/// <returns></returns>
		public bool IsPushPrevButton() {
			
			return m_Prev.GetOffEdge();
		}

		/// <summary>
		/// 次のページボタンが押されたか
		/// </summary>
		/// <returns></returns>
		public bool IsPushNextButton() {
			return m_Next.GetOffEdge();
		}

		/// <summary>
		/// ページ切り替え用の雑実装
		/// </summary>
		public void PlayEnterLeft() {
			// Each of these four page methods starts the matching animation on the list. The
			// caller can poll the list's IsPlaying to wait for it to end.
			m_List.PlayEnterLeft ();
		}
		public void PlayerEnterRight() {
			m_List.PlayEnterRight ();
		}
		public void PlayLeaveRight() {
			m_List.PlayLeaveRight ();
		}
		public void PlayLeaveLeft() {
			m_List.PlayLeaveLeft ();
		}

		/// <summary>
		/// 決定ボタンロック設定
		/// </summary>
		/// <param name="locked">If set to <c>true</c> locked.</param>
		public void SetDecideLock(bool locked) {
			// Forwards the lock flag to the decide button.
			m_Decide.SetLock (locked);
		}

		/// <summary>
		/// 指定したキャラの表示状態オブジェクトの取得
		/// </summary>
		/// <returns>The chara stat.</returns>
		/// <param name="index">Index.</param>
		public clQGuiPartyEditStatus GetCharaStat(int index) {
			// Passes through to the list, which returns null if its status array has not been
			// built yet.
			return m_List.GetCharaStat (index);
		}
		/// <summary>
		/// 配列参照
		/// </summary>
		public clQGuiPartyEditStatus[] CharaStat {
			get {
				return m_List.CharaStat;
			}
		}

		/// <summary>
		/// GetListGui and ListGui return the same list object.
		/// </summary>
		public clQGuiPartyEditList GetListGui() {
			return m_List;
		}
		public clQGuiPartyEditList ListGui {
			get {
				return m_List;
			}
		}
	}
}
