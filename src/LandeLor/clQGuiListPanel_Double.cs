/*
 * A friend list row with three "c" buttons and a leader character icon. A type string fixed at
 * construction decides which label images the buttons get. Each ChangePalamater overload sets
 * those labels, the profile and level text, and the name, switching the name mode when it looks
 * too wide. One overload also shows or hides the mutual-follow image. Other methods set the follow
 * icon, the leader character, and per-button state by index.
 */
using LanbeTix;

namespace LandeLor
{
	public class clQGuiListPanel_Double : clQGuiFriendListPanel
	{
		private clQGuiCharacter m_chara;

		private string m_sType;

		/// <summary>
		/// Index 0 is follow, 1 follower, 2 block list and 3 friend search. It is compared as a
		/// string, so any unmatched type is handled like friend search.
		/// </summary>
		public string[] panelType = new string[]
		{
			"PANEL_FOLLOW",
			"PANEL_FOLLOWER",
			"PANEL_BLOCKLIST",
			"PANEL_FRIENDSEARCH"
		};

		public clQGuiListPanel_Double(string type = "PANEL_FOLLOWER")
		{
			this.m_sType = type;
		}

		protected override void Awake()
		{
			// Base Awake runs first, then this row's layout, three buttons and character are
			// appended.
			base.Awake();
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_list_01_layout";
			this.bundle_file_info_list.Add(item);
			base.m_button.Add(new clQGuiFriendPanelButton_c());
			base.m_button.Add(new clQGuiFriendPanelButton_c());
			base.m_button.Add(new clQGuiFriendPanelButton_c());
			base.AddChild("btn_00", base.m_button[0]);
			base.AddChild("btn_01", base.m_button[1]);
			base.AddChild("btn_02", base.m_button[2]);
			this.m_chara = new clQGuiCharacter();
			base.AddChild("ch", this.m_chara);
			this.m_chara.NoUseLoading();
		}

		public override void ChangePalamater(string time, string receive, string userinfo, string lv, string name)
		{
			// Follow uses keys 5, 6 and 1, and follower uses 5, 2 and 1. Block list relabels only
			// button 0, with key 3. Any other type relabels buttons 0 and 1 with keys 1 and 2,
			// leaving button 2 as it was.
			if (this.m_sType == this.panelType[0])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_5");
				base.m_button[1].ChangeTextImage("uf_btn_c00_6");
				base.m_button[2].ChangeTextImage("uf_btn_c00_1");
			}
			else if (this.m_sType == this.panelType[1])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_5");
				base.m_button[1].ChangeTextImage("uf_btn_c00_2");
				base.m_button[2].ChangeTextImage("uf_btn_c00_1");
			}
			else if (this.m_sType == this.panelType[2])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_3");
			}
			else
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_1");
				base.m_button[1].ChangeTextImage("uf_btn_c00_2");
			}
			base.SetText("sw_list_01_jikotext", userinfo, true, false);
			base.SetText("sw_list_01_lv", string.Format(lv, new object[0]), true, false);
			LanbeTix.Gfx.TextView nameView = (LanbeTix.Gfx.TextView)this.layout.FindViewByExId("sw_list_01_name");
			// Average width available per character. For example, a 200-wide view and a
			// 10-character name give 20. With a TextSize of 24, 20 is smaller, so the name is set
			// with the last flag true.
			float charWidth = nameView.Width / name.Length;
			if (charWidth < nameView.TextSize)
			{
				base.SetText("sw_list_01_name", name, false, true);
			}
			else
			{
				base.SetText("sw_list_01_name", name, false, false);
			}
		}

		/// <summary>
		/// Same as the other overload, but it also toggles the "sougo" image from isMutual and
		/// passes lv through without formatting.
		/// </summary>
		public void ChangePalamater(bool isMutual, string time, string receive, string userinfo, string lv, string name)
		{
			if (this.m_sType == this.panelType[0])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_5");
				base.m_button[1].ChangeTextImage("uf_btn_c00_6");
				base.m_button[2].ChangeTextImage("uf_btn_c00_1");
			}
			else if (this.m_sType == this.panelType[1])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_5");
				base.m_button[1].ChangeTextImage("uf_btn_c00_2");
				base.m_button[2].ChangeTextImage("uf_btn_c00_1");
			}
			else if (this.m_sType == this.panelType[2])
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_3");
			}
			else
			{
				base.m_button[0].ChangeTextImage("uf_btn_c00_1");
				base.m_button[1].ChangeTextImage("uf_btn_c00_2");
			}
			// The image is toggled only if the view found is an ImageView.
			LanbeTix.Gfx.ViewBase viewBase = this.layout.Root.FindViewById("sougo");
			if (viewBase is LanbeTix.Gfx.ImageView)
			{
				LanbeTix.Gfx.ImageView mutualImage = (LanbeTix.Gfx.ImageView)viewBase;
				mutualImage.IsRender = isMutual;
			}
			base.SetText("sw_list_01_jikotext", userinfo, true, false);
			base.SetText("sw_list_01_lv", lv, true, false);
			LanbeTix.Gfx.TextView nameView = (LanbeTix.Gfx.TextView)this.layout.FindViewByExId("sw_list_01_name");
			float charWidth = nameView.Width / name.Length;
			if (charWidth < nameView.TextSize)
			{
				base.SetText("sw_list_01_name", name, false, true);
			}
			else
			{
				base.SetText("sw_list_01_name", name, false, false);
			}
		}

		/// <summary>
		/// A zero value selects "common_icon_follow_2" from "common_00_pack". Any other value
		/// selects "common_icon_follow_1" from "user_fri_pack".
		/// </summary>
		public void ChangeIconDirFollow(long isMutual)
		{
			LanbeTix.Gfx.ImageView icon = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_list_01_sougo");
			if (icon is LanbeTix.Gfx.ImageView)
			{
				if (isMutual == 0L)
				{
					icon.SetTexture(base.uvMan.GetTexUVList("common_00_pack"), base.uvMan.GetUVData("common_icon_follow_2"));
				}
				else
				{
					icon.SetTexture(base.uvMan.GetTexUVList("user_fri_pack"), base.uvMan.GetUVData("common_icon_follow_1"));
				}
			}
		}

		/// <summary>
		/// A zero value selects "common_icon_follow_3". Nonzero values give the same icon as the
		/// follow case.
		/// </summary>
		public void ChangeIconDirFollower(long isMutual)
		{
			LanbeTix.Gfx.ImageView icon = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_list_01_sougo");
			if (icon is LanbeTix.Gfx.ImageView)
			{
				if (isMutual == 0L)
				{
					icon.SetTexture(base.uvMan.GetTexUVList("common_00_pack"), base.uvMan.GetUVData("common_icon_follow_3"));
				}
				else
				{
					icon.SetTexture(base.uvMan.GetTexUVList("user_fri_pack"), base.uvMan.GetUVData("common_icon_follow_1"));
				}
			}
		}

		/// <summary>
		/// Monster table data supplies the rarity. The checkbox and favorite markers are always
		/// hidden.
		/// </summary>
		public void ChangeLeaderInfo(int monstId)
		{
			ExcelDataStructure.stMonsterList excelMonsterData = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetExcelMonsterData(monstId);
			this.m_chara.SetCharacter(monstId);
			this.m_chara.SetRarity(excelMonsterData.m_rarity);
			this.m_chara.SetDispCheckbox(false);
			this.m_chara.SetDispFavorite(false);
		}

		/// <summary>
		/// The index is not range-checked, so an index outside the button list throws.
		/// </summary>
		public void NoUseButton(int index)
		{
			base.m_button[index].NoUseButton();
		}

		public void ChangeButtonText(int idx, string key)
		{
			base.m_button[idx].ChangeTextImage(key);
		}

		public void IsTouchCheck(int idx, bool flag)
		{
			base.m_button[idx].IsTouchCheck(flag);
		}

		/// <summary>
		/// Row height is the height of the layout root.
		/// </summary>
		public override float GetHeight()
		{
			return this.layout.Root.Height;
		}
	}
}
