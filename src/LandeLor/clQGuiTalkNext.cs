/*
 * Next-arrow indicator inside the talk text box. Awake registers the animated btn layout through
 * AddBundleFileInfo. The three public methods pass straight through to the root view, so
 * clQGuiTalkText can start go and loop animations and poll whether one is still running while it
 * drives its own touch phases.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 会話の次へのUIです。
	/// </summary>
	class clQGuiTalkNext : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTalkNext() :
		base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// この関数はオブジェクトのインスタンスが初期化されるり，起動時に呼ばれます
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo gui_talk = new AssetBundleFileInfo();
			gui_talk.bundle = "Layout_talk";
			gui_talk.layout = "talk_sw_btn_layout";
			gui_talk.anim_list.Add("talk_sw_btn_anim");
			gui_talk.pack_list.Add("talk_pack");
			this.AddBundleFileInfo(gui_talk);
		}

		/// <summary>
		/// 動く終了アニメーション
		/// </summary>
		public void StartAllAnimGoStop(string label)
		{
			this.layout.Root.StartAllAnimGoStop(label);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 動くループアニメーション
		/// </summary>
		public void StartAllAnimLoop(string label)
		{
			this.layout.Root.StartAllAnimLoop(label);
		}

		//----------------------------------------------------------
		/// <summary>
		/// アニメーション中か？
		/// </summary>
		public bool CheckAnimation()
		{
			return this.layout.Root.CheckAnimation();
		}
	}
}
