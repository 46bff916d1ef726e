/*
 * Holds the state of one summon session: server price data, the player's chosen command, the
 * request and the resulting cards. The Is methods classify the selected gacha type, and
 * IsAbleGacha checks the player's balance for that type against the price list. RecoverGachaInfo
 * rebuilds a session from a redisplay response so that GetRedisplayType can report it. The
 * constructor creates the nested objects and the result list, though m_price_list inside m_data
 * can still be null.
 */
namespace LandeLor.Game
{
	public class clSummonInfo
	{
		public enum eGachaType
		{
			eNormal_Gacha = 0,
			eGem_Gacha = 1,
			eGold_Gacha = 2,
			eSilver_Gacha = 3,
			eBronse_Gacha = 4,
			eSelect_Gacha = 5,
			eEleven_Gacha = 6,
		}
		
		public enum eLotType
		{
			eSingle_Lot,
			eCollect_Lot
		}
		
		public class clSummonData
		{
			public int m_gacha_type;
			public int m_lotable_count;
			public System.Collections.Generic.List<long> m_price_list;
		}
		
		public class clSummonRequest
		{
			public int m_id;
			public int m_free;
			public int m_btn_no;
			public int m_friend_times;
		}
		
		public class clSummonCommand
		{
			public eGachaType m_select_type;
			public eLotType m_lot_type;
			public int m_summon_count;
			public int m_relot_count;
			public bool m_relot;
			
			/// <summary>
			/// Resets the command to a single normal summon with no re-draws.
			/// </summary>
			public void Initialize()
			{
				m_select_type = eGachaType.eNormal_Gacha;
				m_lot_type = eLotType.eSingle_Lot;
				m_relot_count = 0;
				m_summon_count = 0;
				m_relot = false;
			}
		}
		
		public clSummonData m_data;
		public clSummonCommand m_command;
		public System.Collections.Generic.List<CardData> m_result;
		public clSummonRequest m_request;
		
		public bool Fixed;
		public bool Redisplay;
		public int StockPlace;
		public bool IsFreePlay;
		
		public clSummonInfo()
		{
			m_data = new clSummonData();
			m_command = new clSummonCommand();
			m_result = new System.Collections.Generic.List<CardData>();
			m_request = new clSummonRequest();
		}
		
		// データ通知用
		public class clSummonResult
		{
			public int id;
			public int rarity;
		}
		
		public bool IsSelect()
		{
			return m_command.m_select_type == eGachaType.eSelect_Gacha;
		}
		
		public bool IsReLotGacha()
		{
			return m_command.m_select_type == eGachaType.eEleven_Gacha;
		}
		
		/// <summary>
		/// Every type other than normal counts as paid.
		/// </summary>
		public bool IsTollGacha()
		{
			if (m_command.m_select_type == eGachaType.eNormal_Gacha)
			{
				return false;
			}
			
			return true;
		}
		
		public bool IsTicketGacha()
		{
			if (m_command.m_select_type == eGachaType.eGold_Gacha)
			{
				return true;
			}
			else if (m_command.m_select_type == eGachaType.eSilver_Gacha)
			{
				return true;
			}
			else if (m_command.m_select_type == eGachaType.eBronse_Gacha)
			{
				return true;
			}
			
			return false;
		}
		
		public bool IsGoldGacha()
		{
			if (m_command.m_select_type == eGachaType.eGold_Gacha)
			{
				return true;
			}
			return false;
		}
		
		public bool IsSilverGacha()
		{
			if (m_command.m_select_type == eGachaType.eSilver_Gacha)
			{
				return true;
			}
			return false;
		}
		
		public bool IsBronseGacha()
		{
			if (m_command.m_select_type == eGachaType.eBronse_Gacha)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Re-drawing is allowed while the used count is below the server limit; for example, a
		/// limit of 1 allows one re-draw.
		/// </summary>
		public bool IsReLotAble()
		{
			if (m_command.m_relot_count >= m_data.m_lotable_count)
			{
				return false;
			}
			return true;
		}
		
		public bool IsSingleLot()
		{
			if(m_command.m_lot_type == eLotType.eSingle_Lot)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Normal summons spend friend points at price index 2, doubled for any index other than 0,
		/// and index 0 passes at once when a free draw is flagged. Gem summons use price index 0 or
		/// 1, and select and eleven summons use gems at index 1.
		/// </summary>
		public bool IsAbleGacha(int index)
		{
			if (m_data.m_price_list == null)
			{
				return false;
			}
			
			int have_num = 0;
			int index_base = 0;
			bool cnt_flg = false;
			switch (m_command.m_select_type)
			{
			case eGachaType.eNormal_Gacha:
				if (index == 0)
				{
					if (m_request.m_free == 1)
					{
						return true;
					}
				}
				else
				{
					cnt_flg = true;
				}
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.FriendPoints;
				index_base = 2;
				break;
			case eGachaType.eGem_Gacha:
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems;
				if (index == 0)
				{
					index_base = 0;
				}
				else
				{
					index_base = 1;
				}
				break;
			case eGachaType.eGold_Gacha:
				// Ticket summons use the first ticket kind and its price. They fall back to the
				// second kind and the next price index only when the first count is zero; for
				// example, gold with no first tickets checks the second kind against index 4.
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_00;
				index_base = 3;
				if(have_num == 0)
				{
					have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_01;
					index_base = 4;
				}
				break;
			case eGachaType.eSilver_Gacha:
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_02;
				index_base = 5;
				if(have_num == 0)
				{
					have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_03;
					index_base = 6;
				}
				break;
			case eGachaType.eBronse_Gacha:
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_04;
				index_base = 7;
				if(have_num == 0)
				{
					have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_05;
					index_base = 8;
				}
				break;
			case eGachaType.eSelect_Gacha:
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems;
				index_base = 1;
				break;
			case eGachaType.eEleven_Gacha:
				have_num = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems;
				index_base = 1;
				break;
			}
			if( cnt_flg == true )
			{
				// For example, a price of 200 at index 2 and a normal summon with index 1 needs at
				// least 400 friend points.
				if (have_num < m_data.m_price_list[index_base] * 2)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				if (have_num < m_data.m_price_list[index_base])
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
		 
		/// <summary>
		/// Returns 0 when no price list has been received.
		/// </summary>
		public long GetCostNum(int index)
		{
			if (m_data.m_price_list == null)
			{
				return 0;
			}
			return m_data.m_price_list[index];
		}
		
		/// <summary>
		/// Returns the numeric value of the selected type, or 0 for normal or any unlisted value.
		/// </summary>
		public int GetGachaType()
		{
			switch (m_command.m_select_type)
			{
				case eGachaType.eNormal_Gacha:
					return 0;
				case eGachaType.eGem_Gacha:
					return 1;
				case eGachaType.eGold_Gacha:
					return 2;
				case eGachaType.eSilver_Gacha:
					return 3;
				case eGachaType.eBronse_Gacha:
					return 4;
				case eGachaType.eSelect_Gacha:
					return 5;
				case eGachaType.eEleven_Gacha:
					return 6;
			}
			return 0;
		}
		
		/// <summary>
		/// list must hold at least one result. A two-entry list is treated as a select summon and
		/// any other count as eleven. Cards are appended to m_result, which is not cleared here,
		/// and each is filled from the table at its returned level.
		/// </summary>
		public void RecoverGachaInfo(System.Collections.Generic.List<LandeLor.Net.GachaRedisplay.Response.GachaResult> list)
		{
			m_command.m_select_type = (list.Count==2)?eGachaType.eSelect_Gacha:eGachaType.eEleven_Gacha;
			m_command.m_lot_type = eLotType.eCollect_Lot;
			m_command.m_summon_count = list.Count;
			// A Fixed first result counts as the one allowed re-draw already used, so IsReLotAble
			// then returns false.
			m_command.m_relot_count = (list[0].Fixed == 1)?1:0;
			m_command.m_relot = false;
			
			m_data.m_lotable_count = 1;
			
			m_request.m_id = (int)list[0].GachaId;
			m_request.m_free = 0;
			m_request.m_friend_times = 0;
			m_request.m_btn_no = 1;
			
			foreach(LandeLor.Net.GachaRedisplay.Response.GachaResult obj in list)
			{
				CardData card = new CardData();
				card.ID = (int)obj.MonsterId;
				card.Lv = (int)obj.MonsterLevel;
				card.SetDefaultData(card.ID, card.Lv);
				
				m_result.Add(card);
			}
			
			Fixed = (list[0].Fixed)==0?false:true;
			Redisplay = true;
		}
		
		/// <summary>
		/// Returns 0 for select and 1 for any other type. Returns -1 and logs an error when no
		/// redisplay data was recovered.
		/// </summary>
		public int GetRedisplayType()
		{
			if(Redisplay==true)
			{
				if(m_command.m_select_type == eGachaType.eSelect_Gacha)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			UnityEngine.Debug.LogError("Not set Redisplay Data.....");
			return -1;
		}
	};
}
