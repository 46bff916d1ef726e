/*
 * Comment button that runs the base Awake before registering its layout, animation and pack.
 * Callers can swap its button texture, and its text image in both the normal and the light
 * sub-layouts.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiStatusCommentButton : clQGuiButton
	{

		public clQGuiStatusCommentButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			base.Awake();
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_status";
			aBundleFI.layout = "status_sw_btn_com_anim_layout";
			aBundleFI.anim_list.Add("status_sw_btn_com_anim_anim");
			aBundleFI.pack_list.Add("status_pack");
			this.bundle_file_info_list.Add(aBundleFI);
		}

		public void ChangeTexture(string bank, string key)
		{
			ViewBase view = this.layout.Root.FindViewByExId("sw_btn_com_btn");

			if (view is ImageView)
			{
				ImageView btn = (ImageView)view;
				
				btn.SetTexture(this.uvMan.GetTexUVList(bank), this.uvMan.GetUVData(key));
			}
		}

		/// <summary>
		/// Both the "anim_btn" and "anim_light" groups get the same text image, so the label
		/// matches in either state; a missing group is skipped, but the inner text view is cast and
		/// used without a check.
		/// </summary>
		public void ChangeTextImage(string pack , string key)
		{
			AbsoluteLayout ab_btn = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_com_anim_btn");
			
			if (ab_btn is AbsoluteLayout)
			{
				ImageView btn = (ImageView)ab_btn.FindViewByExId("sw_btn_com_txt");

				btn.SetTexture(this.uvMan.GetTexUVList(pack), this.uvMan.GetUVData(key));
			}

			AbsoluteLayout ab_btn2 = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_com_anim_light");
			if(ab_btn2 is AbsoluteLayout)
			{
				ImageView btn = (ImageView)ab_btn2.FindViewByExId("sw_btn_com_txt");
				btn.SetTexture(this.uvMan.GetTexUVList(pack), this.uvMan.GetUVData(key));
			}
		}
	}
	
	
}
