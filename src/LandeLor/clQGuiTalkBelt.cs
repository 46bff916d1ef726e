/*
 * Belt strip of the talk window, mounted by clQGuiTalk at sw_obi_anim. Awake registers the common
 * pack and the animated obi layout from Layout_talk. The InitializeChild and In overrides only
 * call their base versions, so all behaviour at run time comes from clQGuiBase.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 会話の小窓のUIです。
	/// </summary>
	public class clQGuiTalkBelt : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTalkBelt() :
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
			gui_talk.layout = "talk_sw_obi_anim_layout";
			gui_talk.anim_list.Add("talk_sw_obi_anim_anim");
			gui_talk.pack_list.Add("talk_pack");
			bundle_file_info_list.Add(gui_talk);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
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
