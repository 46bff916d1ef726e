/*
 * Animated masked picture used as the child of clQGuiMaskTest02. Awake registers the pic layout
 * together with its animation data so the go labels below can play. ToLeft runs the go_00_01
 * segment and ToRight the go_01_00 segment, each started through StartAllAnimGoStop on the root
 * view.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	public class clQGuiMaskTestAnime : clQGuiBase
	{
		//#########################################################
		//公開関数
		//#########################################################
		public clQGuiMaskTestAnime()
			:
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
			gui_talk.layout = "mask_sw_mask_pic_anim_layout";
			gui_talk.anim_list.Add("mask_sw_mask_pic_anim_anim");
			gui_talk.pack_list.Add("mask_pack");
			bundle_file_info_list.Add(gui_talk);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 移動アニメ（左へ到達）
		/// </summary>
		public void ToLeft()
		{
			layout.Root.StartAllAnimGoStop("go_00_01");
		}

		//----------------------------------------------------------
		/// <summary>
		/// 移動アニメ（右へ到達）
		/// </summary>
		public void ToRight()
		{
			layout.Root.StartAllAnimGoStop("go_01_00");
		}
	}
}
