/*
 * Rule part showing a caption and up to five reward slots, each holding a character or an item.
 * Callers first call SetRewardNum, then SetRewardType per index, which creates and places the
 * child, then SetCharaById or SetItemById. Once the part is ready, DoUpdate pushes the stored ids
 * into the children every frame.
 */
using LanbeTix.Gfx;
using LanbeTix;

namespace LandeLor
{
	public class clQGuiEventRulePartsRewardIcon : clQGuiEventRulePartsBase {
		private const int REWARD_NUM = 5;
		private TextView m_Text = null;

		/// <summary>
		/// Number of slots shown (0 to 5). It also decides slot placement, so it must be set before
		/// SetRewardType.
		/// </summary>
		private int m_DispNum;
		private clQGuiCharacter[] m_Chara = new clQGuiCharacter[REWARD_NUM];
		private clQGuiItem[] m_Item = new clQGuiItem[REWARD_NUM];
		private int[] m_DispType = new int[REWARD_NUM];
		private int[] m_DispSubType = new int[REWARD_NUM];
		private int[] m_DispID = new int[REWARD_NUM];

		protected override void Awake()
        {
			//
			// ■アセットバンドル情報を設定
			//
			AssetBundleFileInfo layout_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			layout_info.bundle = "Layout_event";
			layout_info.layout = "event_sw_rulerewa_01_layout";
			layout_info.pack_list.Add("event_pack");
			AddBundleFileInfo(layout_info);

			AssetBundleFileInfo common_asset_info = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			common_asset_info.bundle = "Layout_common";
			common_asset_info.pack_list.Add("common_00_pack");
			AddBundleFileInfo(common_asset_info);
		}

		protected override void Initialize()
        {
			m_Text = (LanbeTix.Gfx.TextView)layout.Root.FindViewById( "txt_00" );
		}
		
		protected override void DoUpdate()
        {
			// Each index below m_DispNum must already have had SetRewardType called, because its
			// child is dereferenced here. Slots are refreshed every frame.
			if (IsReady()) {
				for (int i = 0; i < m_DispNum; i++) {
					// Type 0 is a character, and its rarity comes from the monster data when
					// found. Any other type is treated as an item.
					if (m_DispType[i] == 0) {
						m_Chara[i].SetCharacter(m_DispID[i]);
						m_Chara[i].SetDispCheckbox(false);
						m_Chara[i].SetDispFavorite(false);
						m_Chara[i].HideStatus();

						ExcelDataStructure.stMonsterList monsterData = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetExcelMonsterData(m_DispID[i]);
						if (monsterData != null) {
							m_Chara[i].SetRarity(monsterData.m_rarity);
						}
					}
					else
					{
						m_Item[i].SetItemById(m_DispSubType[i], m_DispID[i]);
						m_Item[i].SetItemNum(-1);
					}
				}
			}

			base.DoUpdate();
		}

		/// <summary>
		/// Builds the layout slot id that centers the rewards. For 3 rewards, remain is 1 and
		/// reduce is (5-3)/2 = 1, so index 0 gives 5_01. For 4 rewards, index 0 gives 4_00.
		/// </summary>
		private string getRewardPosId(int index) {
			int remain = m_DispNum % 2;
			int reduce = (REWARD_NUM - m_DispNum) / 2;
			return (4 + remain).ToString() + "_" + (reduce + index).ToString("D2");
		}

		public void SetText( string text )
        {
			m_Text.Text = text;
		}

		/// <summary>
		/// Values outside 0 to 5 are ignored.
		/// </summary>
		public void SetRewardNum( int num )
        {
			if (num < 0 || num > REWARD_NUM) {
				return;
			}
			m_DispNum = num;
		}

		/// <summary>
		/// The child's slot name uses the current m_DispNum, so calling this before SetRewardNum
		/// places it by the old count.
		/// </summary>
		public void SetRewardType( int index , int type )
        {
			if (index < 0 || index >= REWARD_NUM) {
				return;
			}
			// Any type other than 0 or 1 adds no child but is still recorded.
			switch (type) {
				case 0:
					m_Chara[index] = new clQGuiCharacter();
					AddChild ("ch_tex_0" + getRewardPosId (index), m_Chara [index]);
					break;
				case 1:
					m_Item[index] = new clQGuiItem();
					AddChild ("item_tex_" +  getRewardPosId (index), m_Item [index]);
					break;
			}
			m_DispType [index] = type;
		}

		/// <summary>
		/// Neither id setter checks its index; an index outside 0 to 4 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public void SetCharaById( int index , int charaId )
        {
			m_DispID [index] = charaId;
		}

		public void SetItemById( int index , int itemType , int itemId )
        {
			m_DispID [index] = itemId;
			m_DispSubType [index] = itemType;
		}
	}
}
