/*
 * Holds the player's saved settings and progress flags: volumes, auth id, push token, invite code,
 * party choice, sort choices, plus several 32-bit words of bit flags for tutorials, map movies,
 * achievements and message display. Export packs every field into a fixed 300-byte buffer,
 * encrypts it, Base64-encodes it and writes the same string to both the keychain and PlayerPrefs.
 * Import and CopyFromKeychain run the reverse path through Decode and overwrite the fields in
 * place. CanTakeOver and CanDispTakeOverFromZaltevikId decode only the header of the keychain copy
 * and leave the fields untouched. SaveMessageFlag and CheckMessageFlag work on the global SaveData
 * instance rather than on this object.
 */
namespace LandeLor.Game
{
	//for Save Data
	public class clSaveData : LanbeTix.Singleton<clSaveData> , System.IDisposable
	{
		//パスは固定
		private const string SavePath = "uotnzuew-jp";

		//先頭に/をつけること
		private const string keyPath = "/.xoiena/nopgpain-jp";

		//m_param_00 のビット
		private const uint FIRST_BOOT_END_BIT = 1u;
		/// <summary>
		/// Each constant is a distinct single bit, from 1 up to 262144 (bit 18), so any mix of them
		/// can be ORed into m_param_00 without overlap. CanTakeOver and
		/// CanDispTakeOverFromZaltevikId test FIRST_BOOT_END_BIT and the two LOGIN bits directly
		/// against the stored word, so these values are part of the saved format and must not be
		/// renumbered.
		/// </summary>
		private const uint INVITE_CODE_INPUT_BIT = 2u;
		private const uint ZALTEVIK_ID_REGIST_BIT = 4u;
		private const uint ATTR_DISP_BIT = 8u;
		private const uint PUSH_NOTIFICATION_BIT = 16u;
		private const uint TOUR_PLAY_BIT = 32u;
		private const uint PROLOGUE_END_BIT = 64u;
		private const uint REVIEW_END_BIT = 128u;
		private const uint SUB_TUTO_END_1200_BIT = 256u;
		private const uint SUB_TUTO_END_1201_BIT = 512u;
		private const uint SUB_TUTO_END_1600_BIT = 1024u;
		private const uint SUB_TUTO_END_1601_BIT = 2048u;
		private const uint SUB_TUTO_END_1700_BIT = 4096u;
		private const uint SUB_TUTO_END_1701_BIT = 8192u;
		private const uint ADJUST_TAKE_OVER_BIT = 16384u;
		private const uint GAME_CENTER_LOGIN_BIT = 32768u;
		private const uint APPER_ISLAND_DRAMA_BIT = 65536u;
		private const uint LOGIN_WHEN_103_BIT = 131072u;
		private const uint LOGIN_WHEN_NOT_103_BIT = 262144u;

		/*****保存パラメータ*****/
		private uint m_param_00;		//ビット演算用フラグ
		private string m_auth_id;		//AuthID
		private uint m_tutorial;		//チュートリアル終了フラグ

		private int m_BGM_Volume;		//BGMボリューム
		private int m_SE_Volume;		//SEボリューム

		private short m_agreement_ver;	//使用許諾したバージョン
		private uint m_param_01;		//MAPムービー終了フラグです

		private string m_push_token;			//PUSH通知のトークン
		private uint m_param_02;		//報酬受け取りメッセージ表示フラグ
		private uint m_param_03;
		private uint m_param_04;
		private uint m_param_05;
		private uint m_param_06;
		/// <summary>
		/// The three words hold achievement ids 101–132, 201–232 and 301–332; the hundreds digit
		/// picks the word and the last two digits pick bit (n - 1).
		/// </summary>
		private uint	m_achievement_01;	//XX01〜XX32を格納
		private uint	m_achievement_02;	//XX01〜XX32を格納
		private uint	m_achievement_03;	//XX01〜XX32を格納

		private string m_invite_code;	//招待コード
		private int m_current_party_no;	//セーブ時選択していたパーティ
		private uint m_map_in_end;		//MAP開始演出終了フラグ
		/// <summary>
		/// Ten bytes, one per sort property below at indices 0–9; Encode writes and Decode reads
		/// exactly ten bytes, so the length must match those loops.
		/// </summary>
		private byte[] m_sort_type;		//ソートタイプ

		public clSaveData() : base()
		{
			//初期値
			m_param_00 = 0x00000018;		//属性表示,プッシュ通知ON
			m_auth_id = "";			//Auth
			m_tutorial = 0x00000000;		//チュートリアルフラグ
			m_BGM_Volume = 1;		//BGMボリューム
			m_SE_Volume = 1;		//SEボリューム
			m_agreement_ver = 0;	//使用許諾を納得したバージョン
			m_param_01 = 0x00000000;		//MAPムービー終了フラグ
			m_push_token = "";		//Push通知のトークン
			m_param_02 = 0x00000000;		//報酬受け取りメッセージ表示フラグ
			m_param_03 = 0x00000000;
			m_param_04 = 0x00000000;
			m_param_05 = 0x00000000;
			m_param_06 = 0x00000000;
			m_achievement_01 = 0x00000000;
			m_achievement_02 = 0x00000000;
			m_achievement_03 = 0x00000000;
			m_invite_code = "";		//招待コード
			m_current_party_no = 1;	//選択しているパーティ
			m_map_in_end = 0x00000000;		//MAP開始演出フラグ

			m_sort_type = new byte[ 10 ];
		}

		//************************************************************
		// 共通アプリ用(必要最低限必要なパラメータ制御
		//************************************************************
		public string AuthId
		{
			get { return m_auth_id; }
			set { m_auth_id = value; }
		}

		//BGM,SE Volume
		public int BgmVolume
		{
			get{ return m_BGM_Volume; }
			// Clamps to 0..4, e.g. 7 becomes 4 and -2 becomes 0. Encode stores only the low byte,
			// which this range always fits.
			set
			{
				if( value < 0 )
				{
					m_BGM_Volume = 0;
				}
				else if( value > 4 )
				{
					m_BGM_Volume = 4;
				}
				else
				{
					m_BGM_Volume = value;
				}
			}
		}

		public int SeVolume
		{
			get{ return m_SE_Volume; }
			// Same 0..4 clamp as BgmVolume.
			set
			{
				if( value < 0 )
				{
					m_SE_Volume = 0;
				}
				else if( value > 4 )
				{
					m_SE_Volume = 4;
				}
				else
				{
					m_SE_Volume = value;
				}
			}
		}

		//use version
		public short AgreementVersion
		{
			get{ return m_agreement_ver; }
			set{ m_agreement_ver = value; }
		}

		public string PushToken
		{
			get{ return m_push_token; }
			set{ m_push_token = value; }
		}

		/// <summary>
		/// Param02 through Param05 hold the message-display bits used by CheckMessageFlag and
		/// SaveMessageFlag: ids 0–31, 32–63, 64–95 and 96–99 respectively.
		/// </summary>
		public uint Param02
		{
			get{ return m_param_02; }
			set{ m_param_02 = value; }
		}

		public uint Param03
		{
			get{ return m_param_03; }
			set{ m_param_03 = value; }
		}

		public uint Param04
		{
			get{ return m_param_04; }
			set{ m_param_04 = value; }
		}

		public uint Param05
		{
			get{ return m_param_05; }
			set{ m_param_05 = value; }
		}

		/// <summary>
		/// Splits id into word number and bit number: 205 gives word 2 and bit 4 (mask 16) in
		/// m_achievement_02. Ids whose last two digits are 00 or above 32, or whose hundreds part
		/// is not 1–3 (e.g. 300, 433, 401), change nothing.
		/// </summary>
		public void SetAchievementID( int id )
		{
			int	iNo = id / 100;
			int	iNum = id % 100;
			
			if( iNum < 1 )		return;
			if( iNum > 32 )		return;
			
			// For iNum 32 the int shift yields the sign bit, and the unchecked cast turns it into
			// 0x80000000, so all 32 bits are reachable.
			uint unFlag = (uint)( 1 << ( iNum - 1 ) );

			switch( iNo ) 
			{
			case 1:
				m_achievement_01 |= unFlag;
				break;
				
			case 2:
				m_achievement_02 |= unFlag;
				break;
				
			case 3:
				m_achievement_03 |= unFlag;
				break;
			}
		}

		/// <summary>
		/// Uses the same id split as SetAchievementID but clears the bit; ids outside the accepted
		/// set change nothing.
		/// </summary>
		public void ClearAchievementID( int id )
		{
			int	iNo = id / 100;
			int	iNum = id % 100;
			
			if( iNum < 1 )		return;
			if( iNum > 32 )		return;
			
			uint unFlag = (uint)( 1 << ( iNum - 1 ) );
			
			switch( iNo ) 
			{
			case 1:
				m_achievement_01 &= ~unFlag;
				break;
				
			case 2:
				m_achievement_02 &= ~unFlag;
				break;
				
			case 3:
				m_achievement_03 &= ~unFlag;
				break;
			}
		}
		
		/// <summary>
		/// Scans word 1 then 2 then 3, each from bit 0 upward, and returns the first set bit as an
		/// id. For example, with word 1 empty and m_achievement_02 = 4, it returns 2*100 + 3 = 203.
		/// It returns -1 when no bit is set, and leaves the flag in place.
		/// </summary>
		public int GetAchievementID()
		{
			int	iRetNo = -1;
			uint[]	aunAchievements = new uint[]{ m_achievement_01, m_achievement_02, m_achievement_03 };
			
			for( int i = 0; i < aunAchievements.Length; i++ )
			{
				for( int j = 0; j < 32; j++ )
				{
					uint unFlag = (uint)( 1 << j );
					if( ( aunAchievements[ i ] & unFlag ) != 0 )
					{
						iRetNo	= ( i + 1 ) * 100 + ( j + 1 );
						return iRetNo;
					}
				}
			}
			
			return iRetNo;
		}
		
		/// <summary>
		/// Ids of 100 and above are first reduced mod 100, so 150 and 50 share a flag. After that
		/// every id lands in one of the four ranges: 50 becomes bit 18 of Param03, and 99 becomes
		/// bit 3 of Param05. m_param_06 is never consulted.
		/// </summary>
		public bool CheckMessageFlag( uint id )
		{
			//識別IDが3桁以上ならば100で割った余りにしておく
			if( id >= 100 )
			{
				id %= 100;
			}
			
			uint temp_flag = 0;
			uint return_param = 0;
			
			if( id < 32 )
			{
				temp_flag = (uint)(1 << (int)id);
				// Reads and writes through the BelratorGlobal SaveData instance, not this object's
				// fields.
				return_param = LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param02 & temp_flag;
			}
			else if( (id > 31) && (id < 64) )
			{
				id -= 32;
				temp_flag = (uint)(1 << (int)id);
				return_param = LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param03 & temp_flag;
			}
			else if( (id > 63) && (id < 96) )
			{
				id -= 64;
				temp_flag = (uint)(1 << (int)id);
				return_param = LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param04 & temp_flag;
			}
			else if( (id > 95) && (id < 100) )
			{
				id -= 96;
				temp_flag = (uint)(1 << (int)id);
				return_param = LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param05 & temp_flag;
			}
			
			// Any non-zero masked value means the bit is set; the mask itself is not returned.
			if( return_param == 0 )
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Maps ids to words and bits the same way as CheckMessageFlag, then sets or clears that
		/// bit on the global SaveData instance.
		/// </summary>
		public void SaveMessageFlag( uint id, bool flag )
		{
			if( id >= 100 )
			{
				id %= 100;
			}
			
			uint temp_flag = 0;
			
			if( id < 32 )
			{
				temp_flag = (uint)(1 << (int)id);
				if( flag )
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param02 |= temp_flag;
				}
				else
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param02 &= ~temp_flag;
				}
			}
			else if( (id > 31) && (id < 64) )
			{
				id -= 32;
				temp_flag = (uint)(1 << (int)id);
				if( flag )
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param03 |= temp_flag;
				}
				else
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param03 &= ~temp_flag;
				}
			}
			else if( (id > 63) && (id < 96) )
			{
				id -= 64;
				temp_flag = (uint)(1 << (int)id);
				if( flag )
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param04 |= temp_flag;
				}
				else
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param04 &= ~temp_flag;
				}
			}
			else if( (id > 95) && (id < 100) )
			{
				id -= 96;
				temp_flag = (uint)(1 << (int)id);
				if( flag )
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param05 |= temp_flag;
				}
				else
				{
					LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Param05 &= ~temp_flag;
				}
			}
			
			// Every call writes the whole save to keychain and PlayerPrefs at once, so toggling
			// many flags in a loop repeats a full encode and write each time.
			LanbeTix.Singleton<BelratorGlobal>.Instance.SaveData.Export();
		}
		
		//招待コード
		public string InviteCode
		{
			get{ return m_invite_code; }
			set{ m_invite_code = value; }
		}

		//選択しているパーティ
		public int CurrentPartyNo
		{
			get{ return m_current_party_no; }
			// Values outside 1..5 are reset to 1 rather than clamped, so both 0 and 6 become 1.
			// Decode assigns the field directly, so this rule applies only to values set through
			// this property.
			set
			{
				if( value < 1 )
				{
					m_current_party_no = 1; 
				}
				else if( value > 5 )
				{
					m_current_party_no = 1;
				}
				else
				{
					m_current_party_no = value;
				}
			}
		}


		//************************************************************
		// ビットフラグ操作
		//************************************************************
		private void OnParam00( uint param )
		{
			// OnParam00, OffParam00 and CheckParam00 perform the same OR, AND-NOT and non-zero
			// test that the earlier setters write out inline. Both styles act on m_param_00
			// identically.
			m_param_00 = m_param_00 | param;
		}
		private void OffParam00( uint param )
		{
			m_param_00 = m_param_00 & ~param;
		}
		private bool CheckParam00( uint param )
		{
			bool sign = false;
			if( (m_param_00 & param) != 0 )
			{
				sign = true;
			}
			return sign;
		}

		//--------------------------------------------------
		// 初回起動が行われたかどうか
		public void SetEndFirstBoot( bool flag )
		{
			if( flag )
			{
				// CanTakeOver tests this bit in the keychain copy, which changes only when Export
				// runs, so setting it here has no effect on take-over checks until the next
				// Export.
				m_param_00 = m_param_00 | FIRST_BOOT_END_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~FIRST_BOOT_END_BIT;
			}
		}
		public bool IsEndFirstBoot()
		{
			bool sign = false;
			if((m_param_00 & FIRST_BOOT_END_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}

		//--------------------------------------------------
		// 招待コードを入力したかどうか
		public void SetInviteCodeInput( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | INVITE_CODE_INPUT_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~INVITE_CODE_INPUT_BIT;
			}
		}
		public bool IsInviteCodeInput()
		{
			bool sign = false;
			if((m_param_00 & INVITE_CODE_INPUT_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}

		//--------------------------------------------------
		// Ateamに登録したかどうか
		public void SetZaltevikIdRegist( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | ZALTEVIK_ID_REGIST_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~ZALTEVIK_ID_REGIST_BIT;
			}
		}
		public bool IsZaltevikIdRegist()
		{
			bool sign = false;
			if((m_param_00 & ZALTEVIK_ID_REGIST_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}

		//--------------------------------------------------
		// 属性を表示するか
		public void SetAttrDisp( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | ATTR_DISP_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~ATTR_DISP_BIT;
			}
		}
		public bool IsAttrDisp()
		{
			bool sign = false;
			if((m_param_00 & ATTR_DISP_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}


		//--------------------------------------------------
		// プッシュ通知をオンオフステータス
		public void SetPushNotification( bool flag )
		{
			if( flag )
			{
				// Starts on, because the constructor's default word includes this bit.
				m_param_00 = m_param_00 | PUSH_NOTIFICATION_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~PUSH_NOTIFICATION_BIT;
			}
		}
		public bool IsPushNotification()
		{
			bool sign = false;
			if((m_param_00 & PUSH_NOTIFICATION_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}

		//--------------------------------------------------
		// Tour Play中かどうか(エラーチェック用)
		public void SetTourPlay( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | TOUR_PLAY_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~TOUR_PLAY_BIT;
			}
		}
		
		public bool IsTourPlay()
		{
			bool sign = false;
			if((m_param_00 & TOUR_PLAY_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}


		//--------------------------------------------------
		//2016/02/15 First Ap Start Event End Flag
		public void SetApperIslandDrama( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | APPER_ISLAND_DRAMA_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~APPER_ISLAND_DRAMA_BIT;
			}
		}
		public bool IsApperIslandDrama()
		{
			bool sign = false;
			if((m_param_00 & APPER_ISLAND_DRAMA_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}


		//--------------------------------------------------
		// 1.103以降でログインしたか
		public void SetLoginWhen103( bool flag )
		{
			if( flag )
			{
				// This bit and LOGIN_WHEN_NOT_103_BIT can both be set at once.
				// CanDispTakeOverFromZaltevikId gives this one precedence when both are set.
				m_param_00 = m_param_00 | LOGIN_WHEN_103_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~LOGIN_WHEN_103_BIT;
			}
		}
		public bool IsLoginWhen103()
		{
			bool sign = false;
			if((m_param_00 & LOGIN_WHEN_103_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}


		//--------------------------------------------------
		// 1.103より前にログインしたか
		public void SetLoginWhenNot103( bool flag )
		{
			if( flag )
			{
				m_param_00 = m_param_00 | LOGIN_WHEN_NOT_103_BIT;
			}
			else
			{
				m_param_00 = m_param_00 & ~LOGIN_WHEN_NOT_103_BIT;
			}
		}
		public bool IsLoginWhenNot103()
		{
			bool sign = false;
			if((m_param_00 & LOGIN_WHEN_NOT_103_BIT) != 0)
			{
				sign = true;
			}
			return sign;
		}
		

		//--------------------------------------------------
		// プロローグ演出終了
		public void SetPrologueEnd( bool flag )
		{
			if( flag )
			{
				OnParam00( PROLOGUE_END_BIT );
			}
			else
			{
				OffParam00( PROLOGUE_END_BIT );
			}
		}
		public bool IsPrologueEnd()
		{
			return CheckParam00( PROLOGUE_END_BIT );
		}


		//--------------------------------------------------
		// 2015/12/16 Review Dialog END
		public void SetReviewEnd( bool flag )
		{
			if( flag )
			{
				OnParam00( REVIEW_END_BIT );
			}
			else
			{
				OffParam00( REVIEW_END_BIT );
			}
		}
		public bool IsReviewEnd()
		{
			return CheckParam00( REVIEW_END_BIT );
		}


		//--------------------------------------------------
		// 2016/01/12 add Sub Tutorial 1 END
		public void SetSubTutoEnd1200( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1200_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1200_BIT );
			}
		}
		public bool IsSubTutoEnd1200()
		{
			return CheckParam00( SUB_TUTO_END_1200_BIT );
		}

		// 2016/01/12 add Sub Tutorial 2 END
		public void SetSubTutoEnd1201( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1201_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1201_BIT );
			}
		}
		public bool IsSubTutoEnd1201()
		{
			return CheckParam00( SUB_TUTO_END_1201_BIT );
		}


		// 2016/01/12 add Sub Tutorial 3 END
		public void SetSubTutoEnd1600( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1600_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1600_BIT );
			}
		}
		public bool IsSubTutoEnd1600()
		{
			return CheckParam00( SUB_TUTO_END_1600_BIT );
		}
		// 2016/01/12 add Sub Tutorial 4 END
		public void SetSubTutoEnd1601( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1601_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1601_BIT );
			}
		}
		public bool IsSubTutoEnd1601()
		{
			return CheckParam00( SUB_TUTO_END_1601_BIT );
		}
		// 2016/01/12 add Sub Tutorial 5 END
		public void SetSubTutoEnd1700( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1700_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1700_BIT );
			}
		}
		public bool IsSubTutoEnd1700()
		{
			return CheckParam00( SUB_TUTO_END_1700_BIT );
		}
		// 2016/01/12 add Sub Tutorial 6 END
		public void SetSubTutoEnd1701( bool flag )
		{
			if( flag )
			{
				OnParam00( SUB_TUTO_END_1701_BIT );
			}
			else
			{
				OffParam00( SUB_TUTO_END_1701_BIT );
			}
		}
		public bool IsSubTutoEnd1701()
		{
			return CheckParam00( SUB_TUTO_END_1701_BIT );
		}


		// 2016/01/20 Data Take Over on/off
		public void SetAdjustTakeOver( bool flag )
		{
			if( flag )
			{
				OnParam00( ADJUST_TAKE_OVER_BIT );
			}
			else
			{
				OffParam00( ADJUST_TAKE_OVER_BIT );
			}
		}
		public bool IsAdjustTakeOver()
		{
			return CheckParam00( ADJUST_TAKE_OVER_BIT );
		}


		// 2016/05/01 game center login on/off
		public void SetOptGameCenterLogin( bool flag )
		{
			if( flag )
			{
				OnParam00( GAME_CENTER_LOGIN_BIT );
			}
			else
			{
				OffParam00( GAME_CENTER_LOGIN_BIT );
			}
		}
		public bool IsOptGameCenterLogin()
		{
			return CheckParam00( GAME_CENTER_LOGIN_BIT );
		}



		//--------------------------------------------------
		// チュートリアル終了フラグ(1〜32)
		public void SetEndTutorial( int id )
		{
			if( id < 1 )		return;
			if( id > 32 )		return;
			
			// id 1..32 maps to bit id-1, so 5 sets 0x10. Ids outside that range are ignored, and
			// nothing here clears a bit; only SetTutorial, which replaces the whole word, can do
			// that.
			m_tutorial |= (uint)( 1 << ( id - 1 ) );
		}
		public bool IsEndTutorial( int id )
		{
			bool sign = false;
			// Out-of-range ids report false rather than failing.
			if( id < 1 )		return sign;
			if( id > 32 )		return sign;
			
			if( ( m_tutorial & ( 1 << ( id - 1 ) ) ) != 0 ){
				sign = true;
			}
			return sign;
		}

		public uint GetTutorial()
		{
			return m_tutorial;
		}

		public void SetTutorial( uint param )
		{
			// Replaces all 32 tutorial bits at once, including any set earlier through
			// SetEndTutorial.
			m_tutorial = param;
		}


		//--------------------------------------------------
		//2015/12/14 MAP曲振りのMovieをなんども見るのはつらいので
		public void SetMapAnimEnd( int id )
		{
			if( id < 1 )		return;
			if( id > 32 )		return;
			
			// Same 1..32 to bit (id-1) mapping as SetEndTutorial, stored in m_param_01. Bits are
			// only ever added.
			m_param_01 |= (uint)( 1 << ( id - 1 ) );
		}
		public bool IsMapAnimEnd( int id )
		{
			bool sign = false;
			if( id < 1 )		return sign;
			if( id > 32 )		return sign;
			
			if( ( m_param_01 & ( 1 << ( id - 1 ) ) ) != 0 ){
				sign = true;
			}
			return sign;
		}


		//--------------------------------------------------
		// MAP画面の開始演出終了フラグ
		public void SetMapInEnd( int id )
		{
			if( id < 1 )		return;
			if( id > 32 )		return;
			
			// Same mapping again, applied to m_map_in_end. Decode restores this word only when the
			// stored buffer is long enough to include it.
			m_map_in_end |= (uint)( 1 << ( id - 1 ) );
		}

		public bool IsMapInEnd( int id )
		{
			bool sign = false;
			if( id < 1 )		return sign;
			if( id > 32 )		return sign;
			
			if( ( m_map_in_end & ( 1 << ( id - 1 ) ) ) != 0 ){
				sign = true;
			}
			return sign;
		}

		//ソートタイプ
		public byte SupportSortSelectType
		{
			// Each Select/Type pair shares the array by fixed index, 0 through 9. Changing an
			// index changes which byte of the saved sort block the value goes to.
			get{ return m_sort_type[0]; }
			set{ m_sort_type[0] = value; }
		}
		public byte SupportSortType
		{
			get{ return m_sort_type[1]; }
			set{ m_sort_type[1] = value; }
		}
		public byte EditSortSelectType
		{
			get{ return m_sort_type[2]; }
			set{ m_sort_type[2] = value; }
		}
		public byte EditSortType
		{
			get{ return m_sort_type[3]; }
			set{ m_sort_type[3] = value; }
		}
		public byte EnhanceSortSelectType
		{
			get{ return m_sort_type[4]; }
			set{ m_sort_type[4] = value; }
		}
		public byte EnhanceSortType
		{
			get{ return m_sort_type[5]; }
			set{ m_sort_type[5] = value; }
		}
		public byte AdvanceSortSelectType
		{
			get{ return m_sort_type[6]; }
			set{ m_sort_type[6] = value; }
		}
		public byte AdvanceSortType
		{
			get{ return m_sort_type[7]; }
			set{ m_sort_type[7] = value; }
		}
		public byte SellSortSelectType
		{
			get{ return m_sort_type[8]; }
			set{ m_sort_type[8] = value; }
		}
		public byte SellSortType
		{
			get{ return m_sort_type[9]; }
			set{ m_sort_type[9] = value; }
		}


		//************************************************************
		// 共通アプリシステム
		//************************************************************
		//string データをバイナリにしてbase64でエンコードした文字列を返す
		private string Encode()
		{
			//1.マジックナンバー追加("SV00" byte)
			byte[] byte_m_number = new byte[]{(byte)'S', (byte)'V', (byte)'0', (byte)'0'};
			// len is the exact sum of the fields written below: 4 magic + 4 + 40 + 4 + 1 + 1 + 2 +
			// 4 + 150 + 20 + 12 + 40 + 4 + 4 + 10 = 300. Decode reads in this same order and
			// treats everything from offset 242 onward as optional, so a new field must be
			// appended after the sort bytes with len raised to match.
			int len = 300;
			byte[] array = new byte[len];
			int idx = 0;
			byte_m_number.CopyTo(array, idx);
			idx += byte_m_number.Length;

			//1-1 m_param_00　ビット操作で全て演算する方式
			byte[] temp_param00 = System.BitConverter.GetBytes(m_param_00);
			temp_param00.CopyTo(array, idx);
			// m_param_00 occupies offsets 4–7, right after the magic. CanTakeOver and
			// CanDispTakeOverFromZaltevikId read it from exactly there.
			idx += 4;
			
			//--------------------------------------------------------------
			//2.AuthIDは40byte固定。使ってない所は0で埋める
			var temp = m_auth_id;
			// A string over the field width is not written; the field is left as zeros and idx
			// still advances by its width. The byte count equals temp.Length only when every
			// character is ASCII.
			if( temp.Length <= 40 ){
				System.Text.Encoding.ASCII.GetBytes(temp).CopyTo(array, idx);
				idx += temp.Length;
				for( int j = 0; j < (40 - temp.Length); ++j ){
					array[idx] = 0x00;			//0で埋める
					idx++;
				}
			}
			else {
				idx += 40;
			}
			
			//3.m_tutorial
			byte[] temp_tutorial = System.BitConverter.GetBytes(m_tutorial);
			temp_tutorial.CopyTo(array, idx);
			idx += 4;

			//BGMのバイト変換
			byte[] temp_BGM = System.BitConverter.GetBytes(m_BGM_Volume);
			// Only the low byte of the int is kept, at offset 52. This is sufficient because the
			// setter keeps volumes in 0..4.
			array[idx] = temp_BGM[0];
			idx += 1;

			//SEのバイト変換
			byte[] temp_SE = System.BitConverter.GetBytes(m_SE_Volume);
			array[idx] = temp_SE[0];
			idx += 1;

			//使用許諾バージョン
			byte[] temp_agreement= System.BitConverter.GetBytes(m_agreement_ver);
			// The short takes two bytes, at offsets 54–55.
			temp_agreement.CopyTo(array, idx);
			idx += 2;

			//m_param_01
			byte[] temp_param01 = System.BitConverter.GetBytes(m_param_01);
			temp_param01.CopyTo(array, idx);
			idx += 4;

			//4.プッシュ通知のトークン(150byte固定)
			var temp_token = m_push_token;
			// Same fixed-width rule as the auth id, here 150 bytes starting at offset 60.
			if( temp_token.Length <= 150 ){
				System.Text.Encoding.ASCII.GetBytes(temp_token).CopyTo(array, idx);
				idx += temp_token.Length;
				for( int j = 0; j < (150 - temp_token.Length); ++j ){
					array[idx] = 0x00;
					idx++;
				}
			}
			else {
				idx += 150;
			}
			
			//5.m_param_02〜m_param_06(ビット演算用),実績
			byte[] temp_param02 = System.BitConverter.GetBytes(m_param_02);
			// The five param words fill offsets 210–229 and the three achievement words fill
			// 230–241, each written in the platform's BitConverter byte order.
			temp_param02.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_param03 = System.BitConverter.GetBytes(m_param_03);
			temp_param03.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_param04 = System.BitConverter.GetBytes(m_param_04);
			temp_param04.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_param05 = System.BitConverter.GetBytes(m_param_05);
			temp_param05.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_param06 = System.BitConverter.GetBytes(m_param_06);
			temp_param06.CopyTo(array, idx);
			idx += 4;

			byte[] temp_achievement_01 = System.BitConverter.GetBytes(m_achievement_01);
			temp_achievement_01.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_achievement_02 = System.BitConverter.GetBytes(m_achievement_02);
			temp_achievement_02.CopyTo(array, idx);
			idx += 4;
			
			byte[] temp_achievement_03 = System.BitConverter.GetBytes(m_achievement_03);
			temp_achievement_03.CopyTo(array, idx);
			idx += 4;

			//6. m_invite_code追加分
			temp = m_invite_code;
			// The invite code starts at offset 242, the first field that Decode treats as
			// optional.
			if( temp.Length <= 40 ){
				System.Text.Encoding.ASCII.GetBytes(temp).CopyTo(array, idx);
				idx += temp.Length;
				for( int j = 0; j < (40 - temp.Length); ++j ){
					array[idx] = 0x00;			//0で埋める
					idx++;
				}
			}
			else {
				idx += 40;
			}

			//7.最後に選択したパーティ
			byte[] temp_current_party_no = System.BitConverter.GetBytes(m_current_party_no);
			// The party number is a full 4-byte int at offset 282. The map-in word follows at 286.
			temp_current_party_no.CopyTo(array, idx);
			idx += 4;

			//8.MAP開始演出フラグ,ソートタイプ追加
			byte[] temp_map_in_end = System.BitConverter.GetBytes(m_map_in_end);
			temp_map_in_end.CopyTo(array, idx);
			idx += 4;

			// The sort bytes land at 290–299, ending exactly at len. The whole buffer, padding
			// included, is then encrypted with the key value that Decode and the two take-over
			// checks pass to Decrypt, so that value must stay the same in all four places.
			m_sort_type.CopyTo(array, idx);
			idx += 10;

			//暗号化
			DataObfuscation.Encrypt( 57848, ref array, 0, 0 );
			
			//Base64文字列に変換
			string ret_data = System.Convert.ToBase64String(array);
			
			return ret_data;
		}


		/// <summary>
		/// Returns false only on a short buffer or a wrong "SV00" magic. Fields are overwritten as
		/// they are read, so on a false return none have been changed yet. Malformed Base64 throws
		/// from FromBase64String; nothing here catches it.
		/// </summary>
		private bool Decode( string srcData )
		{
			//1.base64でエンコードされている情報をデコード
			byte[] data = System.Convert.FromBase64String(srcData);


			//暗号化されているので解除を行う
			DataObfuscation.Decrypt( 57848, ref data, 0, 0 );
		
			// Only the magic's length is checked. The fixed section up to the end of the
			// achievements (242 bytes) is then read without further length checks.
			if( data.Length < 4 ){
				return false;
			}

			//こちらはマジックナンバーのチェック
			if( (data[0] != 'S') || (data[1] != 'V') || (data[2] != '0') || (data[3] != '0') ){
				return false;
			}
			
			int idx = 4;

			//1-1 m_param_00
			var temp_param00 = System.BitConverter.ToUInt32(data, idx);
			m_param_00 = temp_param00;
			idx += 4;
			
			
			//2.AuthID
			byte[] bin_m_auth_id = new byte[ 40 ];
			for( int i = 0; i < 40; ++i ){
				bin_m_auth_id[ i ] = data[ idx ];
				idx++;
			}
			// Encode writes these bytes as ASCII, which is valid UTF-8, so the text round-trips;
			// TrimEnd then removes the zero padding.
			m_auth_id = System.Text.Encoding.UTF8.GetString( bin_m_auth_id );
			m_auth_id = m_auth_id.TrimEnd('\0');
		
			//3.m_tutorial
			var temp_tutorial = System.BitConverter.ToUInt32(data, idx);
			m_tutorial = temp_tutorial;
			idx += 4;
			
			//BGM
			var temp_BGM = data[ idx ];
			// The byte is widened straight into the field, bypassing the BgmVolume clamp.
			m_BGM_Volume = temp_BGM;
			idx += 1;

			//SE
			var temp_SE = data[ idx ];
			m_SE_Volume = temp_SE;
			idx += 1;

			//使用許諾バージョン
			var temp_agreement = System.BitConverter.ToInt16(data, idx);
			m_agreement_ver = temp_agreement;
			idx += 2;

			//m_param_01
			var temp_param01 = System.BitConverter.ToUInt32(data, idx);
			m_param_01 = temp_param01;
			idx += 4;

			//4.プッシュ通知のトークン
			byte[] bin_m_apns_token = new byte[ 150 ];
			for( int i = 0; i < 150; ++i ){
				bin_m_apns_token[ i ] = data[ idx ];
				idx++;
			}
			m_push_token = System.Text.Encoding.UTF8.GetString( bin_m_apns_token );
			m_push_token = m_push_token.TrimEnd('\0');
			
			
			//5.m_param_02〜m_param_06,実績
			var temp_param02 = System.BitConverter.ToUInt32(data, idx);
			m_param_02 = temp_param02;
			idx += 4;
			
			var temp_param03 = System.BitConverter.ToUInt32(data, idx);
			m_param_03 = temp_param03;
			idx += 4;
			
			var temp_param04 = System.BitConverter.ToUInt32(data, idx);
			m_param_04 = temp_param04;
			idx += 4;
			
			var temp_param05 = System.BitConverter.ToUInt32(data, idx);
			m_param_05 = temp_param05;
			idx += 4;
			
			var temp_param06 = System.BitConverter.ToUInt32(data, idx);
			m_param_06 = temp_param06;
			idx += 4;

			var temp_achievement_01 = System.BitConverter.ToUInt32(data, idx);
			m_achievement_01 = temp_achievement_01;
			idx += 4;
			
			var temp_achievement_02 = System.BitConverter.ToUInt32(data, idx);
			m_achievement_02 = temp_achievement_02;
			idx += 4;
			
			var temp_achievement_03 = System.BitConverter.ToUInt32(data, idx);
			m_achievement_03 = temp_achievement_03;
			idx += 4;

			//6.招待コード
			if( data.Length <= idx ){
				//to read 1.0.0
				return true;
			}
			// Each optional section from here on is guarded only by whether any byte remains at
			// idx. A buffer ending at 242 returns true and leaves the invite code, party, map-in
			// flags and sort types at their current values.
			byte[] temp_invite_code = new byte[ 40 ];
			for( int i = 0; i < 40; ++i ){
				temp_invite_code[ i ] = data[ idx ];
				idx++;
			}
			m_invite_code = System.Text.Encoding.UTF8.GetString( temp_invite_code );
			m_invite_code = m_invite_code.TrimEnd('\0');

			//7.選択したパーティ
			if( data.Length <= idx ){
				//chehck case
				return true;
			}
			// Assigned directly, so the CurrentPartyNo reset rule is not applied to stored values.
			var temp_current_party_no = System.BitConverter.ToInt32(data, idx);
			m_current_party_no = temp_current_party_no;
			idx += 4;

			//8.MAP開始演出フラグ
			if( data.Length <= idx ){
				//chehck case
				return true;
			}
			var temp_map_in_end = System.BitConverter.ToUInt32(data, idx);
			m_map_in_end = temp_map_in_end;
			idx += 4;

			//9.ソートタイプ
			if( data.Length <= idx ){
				//chehck case
				return true;
			}
			// Reads exactly ten bytes into the existing array, matching the ten Encode writes.
			for( int i = 0; i < 10; ++i ){
				m_sort_type[ i ] = data[ idx ];
				idx++;
			}

			return true;
		}
		
		public void Export()
		{
			// The same encoded string goes to the keychain first and then to PlayerPrefs.
			// PlayerPrefs.Save flushes it to storage immediately instead of waiting for the engine
			// to do so.
			string enc = Encode();
			WriteToKeychain( enc );
			
			// save V1
			UnityEngine.PlayerPrefs.SetString( SavePath, enc );
			UnityEngine.PlayerPrefs.Save();
		}

		public void Import()
		{
			// Reads only the PlayerPrefs copy. An empty or missing entry leaves every field at its
			// current value.
			string dec = UnityEngine.PlayerPrefs.GetString( SavePath, string.Empty );
			if( dec != string.Empty )
			{
				// Decode's false result is not acted on, so a rejected buffer also leaves the
				// fields unchanged.
				if( !Decode( dec ) )
				{
				}
			}
		}
		
		// keychain
		private void WriteToKeychain( string str )
		{
			// Writes under keyPath, the same key that ReadFromKeychain and DeleteInKeychain use.
			LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Write( str, keyPath );
		}
		
		private string ReadFromKeychain()
		{
			string read = LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Read( keyPath );
			// A null read is turned into an empty string so callers can test with a single
			// comparison against string.Empty.
			if( read == null )read = string.Empty;
			
			return read;
		}
		
		public void DeleteInKeychain()
		{
			LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Delete( keyPath );
		}
		
		/// <summary>
		/// Checks the keychain copy without changing any field. It returns true only when that copy
		/// decrypts, carries the "SV00" magic and has FIRST_BOOT_END_BIT set in its stored
		/// m_param_00. Any exception during Base64 decoding or reading gives false.
		/// </summary>
		public bool CanTakeOver()
		{
			bool can	= false;
			
			//Read Chaine data
			string read = ReadFromKeychain();
			if( read != string.Empty ){
				try{
					//base64 decord
					byte[] data = System.Convert.FromBase64String( read );
					
					//暗号化されているので解除を行う
					DataObfuscation.Decrypt( 57848, ref data, 0, 0 );
				
					if( data.Length < 4 ){
						return false;
					}
					
					//こちらはマジックナンバーのチェック
					if( (data[0] != 'S') || (data[1] != 'V') || (data[2] != '0') || (data[3] != '0') ){
						return false;
					}
					
					int idx = 4;
					// Only bytes 4–7 are needed here, so the rest of the buffer is never parsed.
					uint param = System.BitConverter.ToUInt32(data, idx);
					
					//初回起動終了済みかチェック
					if( (param & FIRST_BOOT_END_BIT) != 0 ){
						can	= true;
					}
				} catch { return false; }
			}
			
			return can;
		}
		
		/// <summary>
		/// Returns true only when the keychain copy has LOGIN_WHEN_NOT_103_BIT set and
		/// LOGIN_WHEN_103_BIT clear. Both bits set gives false, and so does an empty, malformed or
		/// wrong-magic copy.
		/// </summary>
		public bool CanDispTakeOverFromZaltevikId()
		{
			bool can	= false;
			
			//Read Chaine data
			string read = ReadFromKeychain();
			if( read != string.Empty ){
				try{
					//base64 decord
					byte[] data = System.Convert.FromBase64String( read );
					
					//暗号化されているので解除を行う
					DataObfuscation.Decrypt( 57848, ref data, 0, 0 );
					
					if( data.Length < 4 ){
						return false;
					}
					
					//こちらはマジックナンバーのチェック
					if( (data[0] != 'S') || (data[1] != 'V') || (data[2] != '0') || (data[3] != '0') ){
						return false;
					}
					
					int idx = 4;
					uint param = System.BitConverter.ToUInt32(data, idx);
					
					// 1.103よりも前の指定か
					if( (param & LOGIN_WHEN_NOT_103_BIT) != 0 ){
						can	= true;
					}
					
					// 1.103以降の指定か
					if( (param & LOGIN_WHEN_103_BIT) != 0 ){
						// Checked second, so it overrides the previous result.
						can	= false;
					}
				} catch { return false; }
			}
			
			return can;
		}

		/// <summary>
		/// Replaces the PlayerPrefs save with the keychain string and then loads it through Import.
		/// If the keychain is empty, an empty string is stored and Import leaves the fields as they
		/// are.
		/// </summary>
		public void CopyFromKeychain()
		{
			//keychain to savedata
			UnityEngine.PlayerPrefs.SetString( SavePath, ReadFromKeychain() );
			UnityEngine.PlayerPrefs.Save();
			
			Import();
		}

		public void Dispose()
		{
		}
	}
}
