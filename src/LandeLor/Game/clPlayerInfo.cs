/*
 * Keeps the player's profile, currencies and MP, and pushes each change made through a property
 * setter to the main menu display. MP regeneration runs on a timer. Init sets the recovery
 * interval from the rule settings. Each Update call then shows the countdown, adds MP once the
 * timer value goes negative, and restarts or stops the timer. Writing a field directly skips the
 * menu refresh.
 */
using UnityEngine;
using System;
using LanbeTix;
using LandeLor.Game.Menu;

namespace LandeLor.Game
{
	public class clPlayerInfo
	{
		public string UserName
		{
			get {return m_user_name;}
			set {m_user_name = value;}
		}

		public long m_user_id;

		public int Level
		{
			get
			{
				return m_level;
			}
			set
			{
				m_level = value;

				// Each setter stores the value first and refreshes the menu only if a menu exists,
				// so a value set before the menu is created is kept but not shown.
				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeLevel(m_level);
			}
		}

		public int Exp
		{
			get
			{
				return m_exp;
			}
			set
			{
				m_exp = value;

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeExpGauge(m_exp,m_next_lv_exp);
			}
		}
		public int NextLvExp
		{
			get
			{
				return m_next_lv_exp;
			}
			set
			{
				m_next_lv_exp = value;

				// Exp and NextLvExp both send the current pair to the gauge, so once both are set
				// the gauge shows the final values whichever is set first.
				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeExpGauge(m_exp,m_next_lv_exp);
			}
		}

		public int Coin
		{
			get
			{
				return m_coin;
			}
			set
			{
				m_coin = value;

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeCoinNum(m_coin);
			}
		}

		public int FriendPoints
		{
			get
			{
				return m_friend_pts;
			}
			set
			{
				m_friend_pts = value;

				// The summon count is the number of paid summons affordable plus the free ones.
				// For example, 250 points at a price of 100 with 1 free gives 2 + 1 = 3. A zero
				// price skips the division and reports 0, and the free ones are not added either.
				int num = 0;
				if(m_friend_gacha_price != 0)
				{
					num = (m_friend_pts / m_friend_gacha_price) + m_free_friend_gacha_num;
				}
				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.SetSummonNum(num);
			}
		}

		public int MpNow
		{
			get
			{
				return m_mp_now;
			}
			set
			{
				// Only the upper bound is applied. Setting MpMax does not clamp the stored value
				// again, so when both change, set MpMax first.
				m_mp_now = (value > m_mp_max) ? m_mp_max : value;

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeMagicPoint(MpNow,MpMax);
			}
		}
		public int MpMax
		{
			get
			{
				return m_mp_max;
			}
			set
			{
				m_mp_max = value;

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeMagicPoint(MpNow,MpMax);
			}
		}

		public int HolderMax
		{
			get
			{
				return m_holder_max;
			}
			set
			{
				m_holder_max = value;
			}
		}

		public TimeSpan MpRecvTime
		{
			get
			{
				return m_mp_recv_time;
			}
			set
			{
				m_mp_recv_time = value;
				// One second is added before display, so MpTimeStop (-1 s) shows as 0:00. Only the
				// Minutes and Seconds components are passed on.
				TimeSpan timeSpan = value.Add(new TimeSpan(0, 0, 0, 1));

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeRecoverTime(timeSpan.Minutes,timeSpan.Seconds);
			}
		}

		public int FreeJems
		{
			get
			{
				return m_free_gems;
			}
			set
			{
				m_free_gems = value;
			}
		}

		public int ChargeJems
		{
			get
			{
				return m_charge_gems;
			}
			set
			{
				m_charge_gems = value;

			}
		}

		public int Jems
		{
			get
			{
				return m_jems;
			}
			set
			{
				m_jems = value;

				if(LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu != null) LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.ChangeGemNum(m_jems);
			}
		}

		public int CostMax
		{
			get {return m_deck_cost_max;}
			set {m_deck_cost_max=value;}
		}

		//--------------------
		public bool IsMpFull()
		{
			return ((m_mp_now >= m_mp_max) ? true : false);
		}

		public bool HaveJems(int num)
		{
			return ((Jems >= num) ? true : false);
		}

		/// <summary>
		/// Goes through the Jems setter, so the menu gem count refreshes too.
		/// </summary>
		public void AddJems(int num)
		{
			Jems = Jems + num;
		}

		public void SpendJems(int num)
		{
			Jems = Jems - num;
		}

		public bool IsHolderRuleMax()
		{
			return ((m_holder_max >= LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX) ? true : false);
		}

		public void MpTimerStart(System.TimeSpan life)
		{
			m_mp_timer.Start(life);
		}

		//--------------------
		public LanbeTix.DateTimeTimer m_mp_timer = new LanbeTix.DateTimeTimer();

		public void Update()
		{
			if(m_mp_timer.IsRun())
			{
				if(IsMpFull())
				{
					m_mp_timer.Stop();
					MpRecvTime = MpTimeStop;
				}
				else
				{
					TimeSpan timeSpan = m_mp_timer.GetPassTime();
					// A non-negative value is only shown as the countdown, and MP does not change.
					if(timeSpan.Ticks >= 0)
					{
						MpRecvTime = timeSpan;
					}
					else
					{
						TimeSpan interval = RuleMpRecvTime;
						if(Math.Abs(timeSpan.Ticks) < interval.Ticks)
						{
							MpNow = m_mp_now + 1;
						}
						else
						{
							// The timer is overdue by at least one interval. Division truncates
							// toward zero, so subtracting the negative quotient adds the whole
							// intervals. With a 300 s interval and -650 s, -650/300 = -2 gives +3
							// MP, and the remainder keeps its sign as -50 s.
							MpNow = m_mp_now + 1 - (int)(timeSpan.Ticks / interval.Ticks);
							timeSpan = new TimeSpan(timeSpan.Ticks % interval.Ticks);
						}

						if(IsMpFull())
						{
							m_mp_timer.Stop();
							MpRecvTime = MpTimeStop;
						}
						else
						{
							// The overdue remainder shortens the next wait, so 300 s + (-50 s)
							// restarts the timer at 250 s.
							interval = interval.Add(timeSpan);
							m_mp_timer.Start(interval);
						}
					}
				}
			}
			else
			{
				// With the timer stopped, MP below max starts a full new interval.
				if(IsMpFull())
				{
					MpRecvTime = MpTimeStop;
				}
				else
				{
					m_mp_timer.Start(RuleMpRecvTime);
				}
			}
		}

		public void Init()
		{
			// Update divides by this interval's ticks, so Init must run before Update, with a
			// positive Rule.MpRecvTime.
			RuleMpRecvTime = new TimeSpan(0,0,0,LanbeTix.Singleton<BelratorGlobal>.Instance.Rule.MpRecvTime);

			if(LanbeTix.Singleton<BelratorGlobal>.Instance.NetEmulation)
			{
				// Emulation writes the fields directly, so the menu is not refreshed here.
				m_user_id = 10;
				m_user_name = "EMU BELLETRA";
				m_level = 1;
				m_exp = 22;
				m_next_lv_exp = 56;
				m_tour_rank = 1;
				m_tour_point = 0;
				m_mp_now = 7;
				m_mp_max = 10;
				m_deck_cost_max = 40;
				m_holder_max = 9;

				m_coin = 12345;
				m_friend_pts = 0;
				m_jems = 100;

				if(IsMpFull())
				{
					MpRecvTime = MpTimeStop;
				}
				else
				{
					m_mp_timer.Start(RuleMpRecvTime);
				}
			}
		}

		private bool main_menu_init = false;
		public void MainMenuInit()
		{
		}
		//--------------------
		private TimeSpan MpTimeStop = new TimeSpan(0,0,0,-1);

		//--------------------
		private int m_level;
		private int m_exp;
		private int m_next_lv_exp;

		public int m_tour_rank;
		public int m_tour_point;

		public string m_user_name = string.Empty;

		private int m_mp_now;
		private int m_mp_max;

		private TimeSpan m_mp_recv_time;
		public int m_deck_cost_max;
		private int m_holder_max;

		private int m_free_gems;
		private int m_charge_gems;
		private int m_jems;
		private int m_coin;
		private int m_friend_pts;

		public int m_ticket_00;
		public int m_ticket_01;
		public int m_ticket_02;
		public int m_ticket_03;
		public int m_ticket_04;
		public int m_ticket_05;


		public int m_key_01;
		public int m_key_02;
		private int m_gift_num;

		public int m_friend_gacha_price;
		public int m_free_friend_gacha_num;

		private TimeSpan RuleMpRecvTime;
	}
}
