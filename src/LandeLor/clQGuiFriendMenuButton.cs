/*
 * One animated button of the friend menu, built from its own layout and animation. In turns on
 * off-screen updates for two child views, then runs the base entry. The remaining methods look up
 * a child view by ex-id and edit it only when the lookup returns a view.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendMenuButton : clQGuiButton
	{
		public clQGuiFriendMenuButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_btn_fmenu_anim_layout";
			item.anim_list.Add("user_fri_sw_btn_fmenu_anim_anim");
			item.pack_list.Add("user_fri_pack");
			this.bundle_file_info_list.Add(item);
		}

		public override void In()
		{
			// Both views are flagged before base.In() starts the entry.
			base.SetOutScreenUpdate("sw_btn_fmenu_anim_btn", true);
			base.SetOutScreenUpdate("sw_btn_fmenu_anim_light", true);
			base.In();
		}

		public void ChangeTextImage(TexUVList list, TexUVData data)
		{
			LanbeTix.Gfx.ImageView textImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_btn_fmenu_btb_txt");
			if (textImage is LanbeTix.Gfx.ImageView)
			{
				textImage.SetTexture(list, data);
			}
		}

		public void ChangePlnum(string num)
		{
			LanbeTix.Gfx.TextView numView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("sw_btn_fmenu_plnum");
			if (numView is LanbeTix.Gfx.TextView)
			{
				numView.Text = num;
			}
		}

		/// <summary>
		/// Hides both the number background and its text. ChangePlnum only sets the text and never
		/// shows them again.
		/// </summary>
		public void NoUsePlnum()
		{
			LanbeTix.Gfx.ImageView numBase = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_btn_fmenu_numbase");
			if (numBase is LanbeTix.Gfx.ImageView)
			{
				numBase.Show = false;
			}
			LanbeTix.Gfx.TextView numView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("sw_btn_fmenu_plnum");
			if (numView is LanbeTix.Gfx.TextView)
			{
				numView.Show = false;
			}
		}
	}
}
