/*
 * Skip button of the talk window. It is built on clQGuiButton so that clQGuiTalk can read its off
 * edge to detect a skip. Awake registers the common pack and the animated skip layout. The
 * InitializeChild, Initialize and In overrides add nothing beyond their base calls.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 会話テキストのスキップボタンのUIです。
	/// </summary>
	public class clQGuiTalkSkipButton : clQGuiButton
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTalkSkipButton() :
		base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// この関数はオブジェクトのインスタンスが初期化されるり，起動時に呼ばれます
		/// </summary>
		protected override void Awake()
		{
			// layoutファイルの読込
			AssetBundleFileInfo gui_common = new AssetBundleFileInfo();
			gui_common.bundle = "Layout_common";
			gui_common.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add(gui_common);

			AssetBundleFileInfo gui_talk = new AssetBundleFileInfo();
			gui_talk.bundle = "Layout_talk";
			gui_talk.layout = "talk_sw_skip_anim_layout";
			gui_talk.anim_list.Add("talk_sw_skip_anim_anim");
			gui_talk.pack_list.Add("talk_pack");
			bundle_file_info_list.Add(gui_talk);

			// Set in Awake, so the button uses the cancel sound effect from its first press.
			this.ButtonSE = BUTTON_SE.eCancel;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// ローカルデータの初期化
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize ();
		}

		/// <summary>
		/// 演出開始
		/// </summary>
		public override void In()
		{
			base.In();
		}
	}
}
