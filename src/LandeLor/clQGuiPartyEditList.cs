/*
 * Holds the four member status views. Awake registers an animated layout, then builds an inner
 * container with its own layout and attaches edit_1 to edit_4 under it. Initialize marks slot 0 as
 * leader, the page methods start named animations on the root, and SetDispType pushes one display
 * type to all four slots.
 */
namespace LandeLor
{
	// *********************************************************************************
	/// <summary>
	/// 編成画面専用
	/// </summary>
	public class clQGuiPartyEditList : clQGuiBase
	{
		/// <summary>
		/// Four party members, one status view each.
		/// </summary>
		private const int CHARASTAT_NUM = 4;	// メンバー数

		/// <summary>
		/// Inner container that owns the member status views.
		/// </summary>
		private clQGuiBase m_List;		// リスト部分
		private clQGuiPartyEditStatus[] m_CharaStat;

		private enPartyEditDispType disp_type = enPartyEditDispType.eDispType_None;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiPartyEditList()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// 起動直後に１度だけ呼び出される関数
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo data;

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_edit_layout";
			data.anim_list.Add("party2_sw_edit_anim");
			data.pack_list.Add("party_pack");
			this.bundle_file_info_list.Add(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";
			data.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(data);

			// The inner container gets its own layout, party2_sw_edit_2_layout, and is attached
			// under "edit".
			m_List	= new clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_party2";
			data.layout = "party2_sw_edit_2_layout";
			data.pack_list.Add("party_pack");
			m_List.AddBundleFileInfo(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";
			data.pack_list.Add("common_00_pack");
			m_List.AddBundleFileInfo(data);

			this.AddChild("edit", m_List);

			// キャラ表示
			m_CharaStat = new clQGuiPartyEditStatus[CHARASTAT_NUM];
			for (int i = 0; i < CHARASTAT_NUM; ++i) {
				m_CharaStat [i] = new clQGuiPartyEditStatus();
				// The status views are children of the inner container, so their ids are resolved
				// in its layout.
				m_List.AddChild("edit_" + (i + 1), m_CharaStat [i]);
			}
		}

		/// <summary>
		/// This overload returns the inner container, not a member status.
		/// </summary>
		public clQGuiBase GetCharaStat() {
			return m_List;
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
			// Only slot 0 is the leader, and slots 1 to 3 are set as non-leaders.
			m_CharaStat[0].SetLeader(true);

			m_CharaStat[1].SetLeader(false);
			m_CharaStat[2].SetLeader(false);
			m_CharaStat[3].SetLeader(false);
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
		}

		public void PlayEnterLeft() {
			// Each Play method starts one named animation on the root.
			layout.Root.StartAllAnimGoStop("go_01_00");
		}
		public void PlayLeaveLeft() {
			layout.Root.StartAllAnimGoStop("go_00_01");
		}
		public void PlayEnterRight() {
			layout.Root.StartAllAnimGoStop("go_02_00");
		}
		public void PlayLeaveRight() {
			layout.Root.StartAllAnimGoStop("go_00_02");
		}

		public bool IsPlaying() {
			// Reports whether the root layout is still animating.
			return layout.Root.CheckAnimation();
		}

		/// <summary>
		/// 指定したキャラの表示状態オブジェクトの取得
		/// </summary>
		/// <returns>The chara stat.</returns>
		/// <param name="index">Index.</param>
		public clQGuiPartyEditStatus GetCharaStat(int index) {
			// Returns null before Awake has built the array. An index outside 0 to 3 throws
			// IndexOutOfRangeException.
			if (m_CharaStat == null) {
				return null;
			}

			return m_CharaStat [index];
		}
		/// <summary>
		/// 配列参照
		/// </summary>
		public clQGuiPartyEditStatus[] CharaStat {
			get {
				return m_CharaStat;
			}
		}

		/// <summary>
		/// 表示パターン変更
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetDispType(enPartyEditDispType type) {
			// All four slots receive the same type, and the array must already exist.
			foreach (clQGuiPartyEditStatus stat in m_CharaStat) {
				stat.SetDispType (type);
			}
		}
	}
}
