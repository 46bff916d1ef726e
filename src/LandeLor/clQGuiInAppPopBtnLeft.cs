/*
 * Pop-window button loaded in Awake from language-specific resources, with touch checking turned
 * on each time In runs, and a label that can be swapped by texture key.
 */
namespace LandeLor
{
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopBtnLeft : clQGuiButton
	{
		public clQGuiInAppPopBtnLeft() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_btn_pop_lb_anim_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_sw_btn_pop_lb_anim_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
		}

		public override void In()
		{
			this.EnableTouchCheck(true, true);
			base.In();
		}

		public void ChangeImageText(string key)
		{
			// as gives null when the element is missing or is not an ImageView, and the check
			// below then skips the change without any error.
			ImageView imageView = this.layout.Root.FindViewByExId("sw_btn_pop_lb_btntxt") as ImageView;
			if (imageView is ImageView)
			{
				// The texture comes from the pop_w2_pack UV list, and key picks the region within
				// it.
				imageView.SetTexture(this.uvMan.GetTexUVList("pop_w2_pack"), this.uvMan.GetUVData(key));
			}
		}
	}
}
