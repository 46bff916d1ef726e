/*
 * A gift list row with one "c" button, a character icon, an item icon and a countdown.
 * SetItemTexture shows the item and hides the character, while SetCharacter does the reverse. The
 * remaining time in seconds is set by SetRemainTime, decreased by DeltaTime and rendered by
 * SetStringTime as days, hours or minutes.
 */
using LanbeTix;

namespace LandeLor
{
	public class clQGuiListPanel_Gift : clQGuiFriendListPanel
	{
		private clQGuiCharacter m_chara;

		private clQGuiItem m_item;

		private int m_present_id;

		/// <summary>
		/// Seconds left, as shown by the divisors in SetStringTime. DeltaTime can drive it below
		/// zero.
		/// </summary>
		private int m_remain_time;

		public int PresentId
		{
			get;
			set;
		}

		protected override void Awake()
		{
			base.Awake();
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_sw_list_02_layout";
			this.bundle_file_info_list.Add(item);
			// These two entries have no layout and only bring in the "party_pack" and
			// "common_00_pack" textures.
			clQGuiBase.AssetBundleFileInfo item2 = new clQGuiBase.AssetBundleFileInfo();
			item2.bundle = "Layout_party2";
			item2.pack_list.Add("party_pack");
			this.bundle_file_info_list.Add(item2);
			clQGuiBase.AssetBundleFileInfo item3 = new clQGuiBase.AssetBundleFileInfo();
			item3.bundle = "Layout_common";
			item3.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(item3);
			base.m_button.Add(new clQGuiFriendPanelButton_c());
			base.AddChild("btn_00", base.m_button[0]);
			this.m_chara = new clQGuiCharacter();
			base.AddChild("ch", this.m_chara);
			this.m_item = new clQGuiItem();
			base.AddChild("ic", this.m_item);
		}

		protected override void Initialize()
		{
			LanbeTix.Gfx.TextView nameView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("sw_list_02_name");
			LanbeTix.Gfx.TextView shadowView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("sw_list_02_name_shadow");
			// Best fit is enabled on both the name and its shadow.
			nameView.IsUseBestFit = true;
			shadowView.IsUseBestFit = true;
		}

		public override void ChangePalamater(string time, string receive, string userinfo, string lv, string name)
		{
			// Both overloads set the same label "uf_btn_c00_4", write receive into "uketori" when
			// that is a TextView, and set the profile and name text.
			base.m_button[0].ChangeTextImage("uf_btn_c00_4");
			LanbeTix.Gfx.ViewBase viewBase = this.layout.Root.FindViewById("uketori");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView receiveView = (LanbeTix.Gfx.TextView)viewBase;
				receiveView.Text = receive;
			}
			base.SetText("sw_list_02_jikotext", userinfo, true, false);
			base.SetText("sw_list_02_name", name, true, false);
		}

		public void ChangePalamater(bool isMutual, string time, string receive, string userinfo, string lv, string name)
		{
			base.m_button[0].ChangeTextImage("uf_btn_c00_4");
			LanbeTix.Gfx.ViewBase viewBase = this.layout.Root.FindViewById("uketori");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView receiveView = (LanbeTix.Gfx.TextView)viewBase;
				receiveView.Text = receive;
			}
			base.SetText("sw_list_02_jikotext", userinfo, true, false);
			base.SetText("sw_list_02_name", name, true, false);
		}

		/// <summary>
		/// Item mode: the count is -1, and the character is disabled and its icon data hidden.
		/// </summary>
		public void SetItemTexture(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
		{
			this.m_item.SetItemTexture(list, data);
			this.m_item.SetItemNum(-1);
			this.m_chara.SetEnable(false);
			this.m_chara.HideIconData();
		}

		/// <summary>
		/// Character mode: the icon comes from the monster table's rarity, checkbox and favorite
		/// are hidden, and the item is disabled.
		/// </summary>
		public void SetCharacter(int monst_id)
		{
			ExcelDataStructure.stMonsterList excelMonsterData = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetExcelMonsterData(monst_id);
			this.m_chara.SetCharacter(monst_id);
			this.m_chara.SetRarity(excelMonsterData.m_rarity);
			this.m_chara.SetDispCheckbox(false);
			this.m_chara.SetDispFavorite(false);
			this.m_item.SetEnable(false);
		}

		public void SetRemainTime(int time)
		{
			this.m_remain_time = time;
			this.SetStringTime(this.m_remain_time);
		}

		/// <summary>
		/// Subtracts and redraws, then reports expiry. For example, 90 left with a delta of 100
		/// becomes -10, shows 0 minutes and returns true.
		/// </summary>
		public bool DeltaTime(int deltatime)
		{
			this.m_remain_time -= deltatime;
			this.SetStringTime(this.m_remain_time);
			return this.m_remain_time <= 0;
		}

		private void SetStringTime(int time)
		{
			string text;
			// Values are truncated. For example, 90000 shows 1 day, 7200 shows 2 hours, and 3599
			// shows 59 minutes.
			if (time >= 86400)
			{
				text = Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Map_Quest", "time1");
				text = Singleton<LandeLor.Game.TextReplace>.Instance.Num(text, time / 86400);
			}
			else if (time >= 3600)
			{
				text = Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Map_Quest", "time2");
				text = Singleton<LandeLor.Game.TextReplace>.Instance.Num(text, time / 3600);
			}
			else
			{
				// The clamp applies only to the displayed value; m_remain_time itself stays
				// negative.
				if (time < 0)
				{
					time = 0;
				}
				text = Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Map_Quest", "time3");
				text = Singleton<LandeLor.Game.TextReplace>.Instance.Num(text, time / 60);
			}
			LanbeTix.Gfx.ViewBase viewBase = this.layout.Root.FindViewById("time");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView timeView = (LanbeTix.Gfx.TextView)viewBase;
				timeView.Text = text;
			}
		}

		/// <summary>
		/// Same expiry test as DeltaTime, without changing the time.
		/// </summary>
		public bool IsTimeUp()
		{
			return this.m_remain_time <= 0;
		}

		public override float GetHeight()
		{
			return this.layout.Root.Height;
		}
	}
}
