/*
 * Button variant that loads the "sw_btn_c" layout and can switch touch checking for its whole
 * layout. Its ChangeTextImage hides the base method rather than overriding it, so the view it
 * edits depends on the static type of the reference.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendPanelButton_c : clQGuiFriendPanelButton
	{
		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_btn_c_layout";
			item.anim_list.Add("user_fri_sw_btn_c_anim");
			item.pack_list.Add("user_fri_pack");
			base.AddBundleFileInfo(item);
		}

		public void ChangeTextImage(string key)
		{
			LanbeTix.Gfx.ImageView textImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_btn_c1_btntxt");
			if (textImage is LanbeTix.Gfx.ImageView)
			{
				TexUVList texUVList = this.uvMan.GetTexUVList("user_fri_pack");
				textImage.SetTexture(texUVList, this.uvMan.GetUVData(key));
			}
		}

		/// <summary>
		/// Turns touch checking on or off for the entire layout root, not for a single view.
		/// </summary>
		public void IsTouchCheck(bool flag)
		{
			this.layout.Root.EnableTouchCheck(flag);
		}

		public override void NoUseButton()
		{
			base.NoUseButton();
		}
	}
}
