/*
 * Button variant that loads the "sw_btn_d" layout and shows an integer in its "sw_btn_d_iine_num"
 * text view.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendPanelButton_d : clQGuiFriendPanelButton
	{
		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_btn_d_layout";
			item.anim_list.Add("user_fri_sw_btn_d_anim");
			item.pack_list.Add("user_fri_pack");
			base.AddBundleFileInfo(item);
		}

		public void ChangeIineNum(int num)
		{
			// The number is written only if the lookup found a view. The explicit cast throws on
			// any other type.
			LanbeTix.Gfx.TextView numView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("sw_btn_d_iine_num");
			if (numView is LanbeTix.Gfx.TextView)
			{
				numView.Text = num.ToString();
			}
		}

		public override void NoUseButton()
		{
			base.NoUseButton();
		}
	}
}
