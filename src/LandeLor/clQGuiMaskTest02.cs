/*
 * Test screen for a masked image. Awake registers the mask3 root layout from the Layout_mask
 * bundle and attaches a clQGuiMaskTestAnime child at the layout node named mask. Left and Right
 * only forward to that child, which plays the matching move animation, so they work only after
 * Awake has created m_anim.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// マスクのテストUIです。
	/// </summary>
	public class clQGuiMaskTest02 : clQGuiBase
	{
		//#########################################################
		//非公開メンバ変数
		//#########################################################
		/// <summary>アニメーション</summary>
		clQGuiMaskTestAnime m_anim;

		//#########################################################
		//公開関数
		//#########################################################
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiMaskTest02() :
		base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		//----------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			// layoutファイルの読込
			AssetBundleFileInfo gui_talk = new AssetBundleFileInfo();
			gui_talk.bundle = "Layout_mask";
			gui_talk.layout = "mask_root_mask3_layout";
			gui_talk.pack_list.Add("mask_pack");
			bundle_file_info_list.Add(gui_talk);

			// The child brings its own animated layout; the bundle entry above has no animation
			// list.
			m_anim = new clQGuiMaskTestAnime();
			AddChild("mask", m_anim);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 移動アニメ（左へ）
		/// </summary>
		public void Left()
		{
			m_anim.ToLeft();
		}

		//----------------------------------------------------------
		/// <summary>
		/// 移動アニメ（右へ）
		/// </summary>
		public void Right()
		{
			m_anim.ToRight();
		}
	}
}
