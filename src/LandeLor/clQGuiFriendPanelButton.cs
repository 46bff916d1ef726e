/*
 * Base button used by friend list panels. It loads the "sw_btn_b" layout and sets its label either
 * as text through LabelKey or as an image from "user_fri_pack". NoUseButton sets the base nouse
 * flag. Subclasses replace Awake to load other button layouts.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendPanelButton : clQGuiButton
	{
		/// <summary>
		/// Integer ids 0 to 7 for button actions. E_BUTTON_MAX is their count, 8.
		/// </summary>
		public class E_BUTTON_TYPE
		{
			public const int E_BUTTON_FORUM = 0;

			public const int E_BUTTON_FOLLOW = 1;

			public const int E_BUTTON_UNFOLOW = 2;

			public const int E_BUTTON_DELETE = 3;

			public const int E_BUTTON_UNBLOCK = 4;

			public const int E_BUTTON_SEND = 5;

			public const int E_BUTTON_RECEIVE = 6;

			public const int E_BUTTON_RENEW = 7;

			public const int E_BUTTON_MAX = 8;
		}

		/// <summary>
		/// Ex-id of the text view that ChangeText writes to. Change it before ChangeText to target
		/// another view.
		/// </summary>
		private string label_key = "sw_btn_b1_btn_b_txt";

		public string LabelKey
		{
			get
			{
				return this.label_key;
			}
			set
			{
				this.label_key = value;
			}
		}

		public clQGuiFriendPanelButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_btn_b_layout";
			item.anim_list.Add("user_fri_sw_btn_b_anim");
			item.pack_list.Add("user_fri_pack");
			this.bundle_file_info_list.Add(item);
		}

		public void ChangeText(string text)
		{
			base.SetText(LabelKey, text, true, false);
		}

		public void ChangeTextImage(string key)
		{
			LanbeTix.Gfx.ImageView textImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_btn_b1_btntxt");
			if (textImage is LanbeTix.Gfx.ImageView)
			{
				TexUVList texUVList = this.uvMan.GetTexUVList("user_fri_pack");
				textImage.SetTexture(texUVList, this.uvMan.GetUVData(key));
			}
		}

		/// <summary>
		/// Virtual so that variants can extend it, although the variants shown only call this
		/// version.
		/// </summary>
		public virtual void NoUseButton()
		{
			base.nouse = true;
		}
	}
}
