/*
 * Pop-window button whose layout, animation and texture pack are set in Awake. The pack path ends
 * with the current language setting, so each language loads its own pack, and In turns on touch
 * checking before the base entry.
 */
namespace LandeLor
{
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopBtnC : clQGuiButton
	{
		public clQGuiInAppPopBtnC() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_btn_pop_c1_anim_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_sw_btn_pop_c1_anim_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
		}

		public override void In()
		{
			this.EnableTouchCheck(true, true);
			base.In();
		}
	}
}
