/*
 * Holds game rule values with their defaults. Each value is exposed as a property, and all are
 * settable except the initial holder value and the user name length. clPlayerInfo.Init reads
 * MpRecvTime as a count of seconds to build its MP recovery interval.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class clRuleInfo
	{
		//-------------------
		private int m_mp_recv_time = 300;	//MP回復時間（秒）
		/// <summary>
		/// clPlayerInfo.Init copies this value once, so a change made after Init does not alter the
		/// interval already in use.
		/// </summary>
		public int MpRecvTime
		{
			get
			{
				return m_mp_recv_time;
			}
			set
			{
				m_mp_recv_time = value;
			}
		}

		public int m_mp_recv_value = 1;
		public int MpRecvValue
		{
			get
			{
				return m_mp_recv_value;
			}
			set
			{
				m_mp_recv_value = value;
			}
		}

		public int m_mp_up_per_follow = 1;
		public int MpUpPerFollow
		{
			get
			{
				return m_mp_up_per_follow;
			}
			set
			{
				m_mp_up_per_follow = value;
			}
		}

		public int m_holderup_jems = 10;
		public int HolderUpJems
		{
			get
			{
				return m_holderup_jems;
			}
			set
			{
				m_holderup_jems = value;
			}
		}

		private int m_init_holder_value = 50;
		public int InitHolderValue
		{
			get
			{
				return m_init_holder_value;
			}
		}

		private int m_holderup_value = 10;
		public int HolderUpValue
		{
			get
			{
				return m_holderup_value;
			}
			set
			{
				m_holderup_value = value;
			}
		}

		//-------------------
		private float m_fade_time = 0.2f;
		public float FadeTime
		{
			get
			{
				return m_fade_time;
			}
			set
			{
				m_fade_time = value;
			}
		}

		//----------------------
		private int m_usename_length = 10;
		public int UserNameLength
		{
			get
			{
				return m_usename_length;
			}
		}
	}
}
