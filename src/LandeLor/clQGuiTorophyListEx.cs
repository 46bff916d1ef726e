namespace LandeLor
{
	/// <summary>
	/// A row of the records list holding one achievement (AchievementTop.AchievementInfo): its
	/// name, a mark when it is achieved, the reward icon with its count, and a detail button.
	/// Releasing the detail button calls the detail delegate's OffEdgeFunc, and AnimeEndFunc once
	/// the button has settled; tapping the reward icon calls the icon delegate's AnimeEndFunc at
	/// once. Both get the row's index as their argument.
	/// Layout views: "btn" (detail button), "ic" (reward icon), text "sw_list_name", image
	/// "sw_list_clear".
	/// </summary>
	public class clQGuiTorophyListEx : clQGuiTorophyList
	{
		private int m_index;
		private long m_achieve;
		private long m_itemType;
		private long m_itemId;
		private long m_itemNum;
		private long m_proviso;
		private string m_name;

		private clQGuiTorophyDetButtonEx m_detailBtn;
		private clQGuiItem m_item;

		private InputDelegate m_detailDelegate;
		private InputDelegate m_iconDelegate;

		public clQGuiTorophyListEx(int index, long achieve, long itemType, long itemId, long itemNum, long proviso, string name)
		{
			m_index = index;
			m_achieve = achieve;
			m_itemType = itemType;
			m_itemId = itemId;
			m_itemNum = itemNum;
			m_proviso = proviso;
			m_name = name;
		}

		/// <summary>0 while the achievement is not reached yet.</summary>
		public long Achieve { get { return m_achieve; } }
		/// <summary>Kind of the reward: 1 a character (ItemId is its monster id), else an item.</summary>
		public long ItemType { get { return m_itemType; } }
		public long ItemId { get { return m_itemId; } }
		public long ItemNum { get { return m_itemNum; } }
		/// <summary>The count the achievement asks for.</summary>
		public long Proviso { get { return m_proviso; } }
		public string Name { get { return m_name; } }

		protected override void Awake()
		{
			base.Awake();
			{
				// The reward icon draws from the character and item packs.
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_party2";
				info.pack_list.Add("party_pack");
				bundle_file_info_list.Add(info);
			}

			m_detailBtn = new clQGuiTorophyDetButtonEx();
			AddChild("btn", m_detailBtn);
			m_item = new clQGuiItem();
			AddChild("ic", m_item);
		}

		protected override void Initialize()
		{
			SetText("sw_list_name", m_name, false);

			LanbeTix.Gfx.ViewBase clear = layout.Root.FindViewByExId("sw_list_clear");
			if (clear is LanbeTix.Gfx.ImageView)
			{
				((LanbeTix.Gfx.ImageView)clear).Show = (m_achieve != 0);
			}

			m_item.SetItemById((int)m_itemType, (int)m_itemId);
			m_item.SetItemNum((int)m_itemNum);
		}

		protected override void DoUpdate()
		{
			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					if (!layout.Root.CheckAnimation())
					{
						EnableTouchCheck(true, true);
						layout.Root.StartAllAnimLoop("lo_");
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					if (m_detailBtn.GetOffEdge())
					{
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
						m_phase = emPhase.ANIM_TOUCH;
						if (m_detailDelegate != null)
						{
							m_detailDelegate.OffEdgeFunc(m_index);
						}
					}
					else if (m_item.GetOffEdge())
					{
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
						if (m_iconDelegate != null)
						{
							m_iconDelegate.AnimeEndFunc(m_index);
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					if (m_detailBtn.IsWaiting())
					{
						m_phase = emPhase.ON_00;
						if (m_detailDelegate != null)
						{
							m_detailDelegate.AnimeEndFunc(m_index);
						}
					}
					break;
				default:
					base.DoUpdate();
					break;
			}
		}

		public void SetDelegate(InputDelegate detail, InputDelegate icon)
		{
			m_detailDelegate = detail;
			m_iconDelegate = icon;
		}
	}
}
