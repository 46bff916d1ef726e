/*
 * Handles the network calls made when a quest ends and the local save used to resume an
 * interrupted quest. QuestFollowRequest and QuestResultRequest each wrap one Net request: a send
 * method starts it and Wait is polled, returning 0 while it runs, 1 on success and a nonzero code
 * on failure. When the result is accepted, QuestResultRequest deletes the stored resume record,
 * copies rewards and ranking info into the QuestData it sent, and may unlock tournament play.
 * QuestResumeData builds a byte buffer from a header, the encoded QuestData, and wave, quiz, party
 * and enemy sections. It stores that buffer as Base64 text in the keychain and reads the sections
 * back in the same order.
 */
namespace LandeLor.Game
{
    // ----------------------------------------------------------------
    //
    //   Quest系の通信・リジューム用クラス
    //
    // ----------------------------------------------------------------

	//----------------------------------------------------
	// フレンドフォロー通信
	//
	public class QuestFollowRequest
	{
		public QuestFollowRequest()
		{
		}

		/// <summary>
		/// Starts a follow request for userId and resets m_status to 0, replacing any earlier
		/// request object; Wait must then be polled until it returns nonzero.
		/// </summary>
		public void Request(long userId)
		{
			m_req = new LandeLor.Net.FriendFollow();
			if (m_req != null)
			{
				m_req.request_.UserId		= userId;

				m_req.Send();
				m_status	= 0;
			}
		}

		/// <summary>
		/// Polling result: 1 once the request ended with response code 0, 0 while it is still
		/// running, -1 if Request was never called, otherwise the nonzero response code. Success is
		/// checked before the null test because m_req is dropped on success, so later calls keep
		/// returning 1.
		/// </summary>
		public long Wait()
		{
			if (m_status == 1)
				return 1;

			if (m_req == null)
				return -1;

			if (m_status < 0)
				return m_status;

			if (!m_req.IsRun())
			{
				if (m_req.GetResponseCode() == 0)
				{
					m_req	= null;
					m_status = 1;
					return 1;
				}
				// A failing code is kept. A negative one is returned at once on later calls, while
				// a positive one is read again from the finished request.
				m_status	= (long)m_req.GetResponseCode();
				return m_status;
			}
			return 0;
		}

		// ----------------------------------------

		private LandeLor.Net.FriendFollow		m_req		= null;
		/// <summary>
		/// 0 while pending, 1 after success, otherwise the response code of the failed request.
		/// </summary>
		private long						m_status	= 0;
	}

    //----------------------------------------------------
    // クエスト終了通信
    //
    public class QuestResultRequest
    {
		public QuestResultRequest()
		{
		}
		
		/// <summary>
		/// Sends the result of the quest currently held by QuestDataManager.
		/// </summary>
		public void SendQuestResult()
		{
			SendQuestResult(QuestDataManager.Instance.QuestData);
		}
		
		/// <summary>
		/// Fills the result request from questData, sends it and sets m_status to 1 so that Wait
		/// starts checking the request. If questData is null nothing is sent and m_status is left
		/// unchanged. The last wave's clear turn and clear time are sent as the quest totals, so
		/// BattleDatas must hold at least one wave.
		/// </summary>
		public void SendQuestResult(QuestData questData)
		{
			m_questData = questData;
			m_reqResult = new LandeLor.Net.QuestResult();
			if (m_questData != null && m_reqResult != null)
			{
				m_reqResult.request_.QuestId   = questData.ID;
				m_reqResult.request_.QuestType = questData.QuestType;
				m_reqResult.request_.EventType = questData.EventType;

				// 戦闘結果
				long bit = 0;
				// Bit i is set when wave i succeeded; for example, waves 0 and 2 cleared with wave
				// 1 failed gives 0b101, which is 5.
				for (int i=0; i<questData.BattleDatas.Length; i++)
				{
					if (questData.BattleDatas[i].Success)
						bit |= (1<<i);
				}
				m_reqResult.request_.ResultBit = bit;
				m_reqResult.request_.TurnNum   = questData.BattleDatas[questData.BattleDatas.Length-1].ClearTurn;	// 総ターン数
				// Seconds are scaled to hundredths and truncated, so 12.345 seconds is sent as
				// 1234.
				m_reqResult.request_.TotalTime = (long)(questData.BattleDatas[questData.BattleDatas.Length-1].ClearTime*100);		// 0.01秒単位

				// 4択クイズ結果
				for (int i=0; i<questData.Result.NumQuizResult4(); i++)
				{
					QuestData.QuestResult.QuizResult	quizResult4	= questData.Result.GetQuizResult4(i);
					LandeLor.Net.QuestResult.Request.QuizResult	result	= new LandeLor.Net.QuestResult.Request.QuizResult();
					result.ID				= quizResult4.ID;
					result.Category			= quizResult4.GenreNo;
					// The request's flag is the inverse of the stored one: a stored Correct of 0
					// is sent as 1, and any other value is sent as 0.
					result.correct			= quizResult4.Correct == 0 ? 1 : 0;
					m_reqResult.request_.Result_4.Add(result);
				}

				// 2択クイズ結果
				for (int i=0; i<questData.Result.NumQuizResult2(); i++)
				{
					QuestData.QuestResult.QuizResult	quizResult2	= questData.Result.GetQuizResult2(i);
					LandeLor.Net.QuestResult.Request.QuizResult	result	= new LandeLor.Net.QuestResult.Request.QuizResult();
					result.ID				= quizResult2.ID;
					result.Category			= quizResult2.GenreNo;
					result.correct			= quizResult2.Correct == 0 ? 1 : 0;
					m_reqResult.request_.Result_2.Add(result);
				}
	
				// トーナメント：マルチプレイ結果を送信します
				if (questData.IsTournament && QuestScene.Instance != null)
				{
					// Tournament runs also send a ghost record: the clear turn of each wave plus
					// one answer per turn up to the final wave's clear turn, encoded and paired
					// with the rank from QuestScene.
					int numWave = questData.BattleDatas.Length;			// ウェーブ数
					int lastTurn = questData.BattleDatas[questData.BattleDatas.Length-1].ClearTurn; // 最終ターン数

		            QuestData.GhostData ghostData = new QuestData.GhostData(numWave, lastTurn); // ゴーストデータを作成
					for(int j = 0; j < numWave; j++)
					{
						ghostData.SetClearWave(j, questData.BattleDatas[j].ClearTurn); // ウェーブの状態を記録
					}

		            int num4 = questData.Result.NumQuizResult4();					// 出題問題数
					for (int i=0; i<lastTurn; i++)
					{
						// Turns beyond the number of 4-choice results reuse the last one; with
						// lastTurn 5 and three results, turns 3 and 4 both read index 2.
						int ans = i<num4 ? i : num4-1;						// ターン数が出題問題数より多い場合は最後の問題が残っているはず.
						QuestData.QuestResult.QuizResult	quizResult4	= questData.Result.GetQuizResult4(ans);
						ghostData.SetAnswerTime(i, quizResult4.Correct == 0, quizResult4.AnswerTime);
					}
					LandeLor.Net.QuestResult.Request.GhostData data = new LandeLor.Net.QuestResult.Request.GhostData();
					data.rank = QuestScene.Instance.Rank;
					data.ghostData = ghostData.Encode();
					m_reqResult.request_.GhostList.Add(data);
				}

				m_reqResult.Send();
				m_status	= 1;
			}
		}	

		/// <summary>
		/// Sends a result with zero turns, zero time and no wave or quiz results for the given ids.
		/// m_questData is not touched, so Wait's reward handling runs only if an earlier call
		/// stored a QuestData.
		/// </summary>
		public void SendQuestResult(long questId, long questType, long eventType)
		{
			m_reqResult = new LandeLor.Net.QuestResult();
			if (m_reqResult != null)
			{
				m_reqResult.request_.QuestId   = questId;
				m_reqResult.request_.QuestType = questType;
				m_reqResult.request_.EventType = eventType;
				
				// 戦闘結果
				m_reqResult.request_.ResultBit = 0;
				m_reqResult.request_.TurnNum   = 0;		// 総ターン数
				m_reqResult.request_.TotalTime = 0;		// 0.01秒単位
				
				m_reqResult.Send();
				m_status	= 1;
			}
		}	
		
        /// <summary>
        /// Polling result: 0 before a send or while the request runs, 1 after a successful response
        /// has been applied, and -1 after a failing response code. The response is applied only
        /// once, because m_status moves from 1 to 2 or -1 and this block runs only while it is 1.
        /// </summary>
        public int Wait()
        {
            if (m_status == 1 && m_reqResult != null && !m_reqResult.IsRun())
            {
                if (m_reqResult.GetResponseCode() == 0)
                {
					// クエスト中断フラグを解除
                    QuestResumeData.DeleteFromProfile();
                    // Together with the delete just above, this clears both the keychain resume
                    // entry and the global ResumeFlag as soon as the server accepts the result,
                    // before any reward data is copied.
                    LanbeTix.Singleton<BelratorGlobal>.Instance.ResumeFlag = 0;

                    if (m_questData != null)
                    {
                        QuestData.QuestResult	result	= m_questData.Result;

                        // 取得時間を保存
                        result.GetTime	= LanbeTix.Utility.GetCurrentUnixTime();
                        
                        // クエスト報酬を取得
                        result.ClearReward();
                        // Rewards are replaced, not appended: ClearReward empties the list, and
                        // then each server reward is converted from the response's item id, kind
                        // and count.
                        for (int i=0; i<m_reqResult.response_.ClearRewardList.Count; i++)
                        {
                            QuestData.TreasureInfo	info	= new QuestData.TreasureInfo();
                            info.Treasure     = (int)m_reqResult.response_.ClearRewardList[i].ItemID;
                            info.TreasureType = (int)m_reqResult.response_.ClearRewardList[i].ItemKind;
                            info.TreasureNum  = (int)m_reqResult.response_.ClearRewardList[i].ItemNum;
                            result.AddReward(info);
                        }
						
						// 賞金首情報
                        if (m_reqResult.response_.SuppressionInfoList.Count > 0)
                        {
                        	// Only the first suppression entry is used. Its ranking fields and
                        	// reward list are copied into a new result object that replaces
                        	// SubjugationInfo.Result and uses the same GetTime as the quest
                        	// result.
                        	QuestData.SubjugationInfoData	subjugationInfo	= m_questData.SubjugationInfo;
							LandeLor.Net.QuestResult.Response.SuppressionInfo src	= m_reqResult.response_.SuppressionInfoList[0];
							
							QuestData.SubjugationInfoData.SubjugationResult	dst	= new QuestData.SubjugationInfoData.SubjugationResult();
							dst.GetTime 	= result.GetTime;
							dst.ClearNum	= src.ClearNum;			// 賞金首クリア総数
							dst.DailyRank	= src.DailyRank;		// 本日の賞金首達成ランキング
							dst.TotalRank	= src.AllRank;			// 賞金首総合ランキング
							dst.RankingFlag	= src.RankFlag;			// 新記録フラグ
							dst.RemainTime  = src.EventRemainTime;	// 残り開催時間

							// dst.RewardList is created only when the entry has rewards; with none
							// it keeps the value a new SubjugationResult starts with.
							if (src.RewardList.Count > 0) {
								dst.RewardList = new System.Collections.Generic.List<QuestData.TreasureInfo>();
								for (int i=0; i<src.RewardList.Count; i++)
								{
									QuestData.TreasureInfo	info	= new QuestData.TreasureInfo();
									info.Treasure     = (int)src.RewardList[i].ItemID;
									info.TreasureType = (int)src.RewardList[i].ItemKind;
									info.TreasureNum  = (int)src.RewardList[i].ItemNum;
									dst.RewardList.Add(info);
								}
							}

							subjugationInfo.Result = dst;
						}

						// トーナメントのクエストに成功した場合は、トーナメント開放.
						// 複数回、呼ばれても気にしない
						if (m_questData.IsTournament)
						{
							// Unlocks tournament play and exports the save data only after a
							// successful tournament quest while play is not yet unlocked, so
							// repeated calls do not export again.
							if (m_questData.Result.IsSuccess() && !LanbeTix.Singleton<clSaveData>.Instance.IsTourPlay()) {
								LanbeTix.Singleton<clSaveData>.Instance.SetTourPlay(true);
								LanbeTix.Singleton<clSaveData>.Instance.Export();
							}
						}
                    }
                    m_status = 2;
        
                } else {
					// 終了通信に失敗
					m_status = -1;
				}
            }
            // Maps status 2 to 1 and any negative status to itself; 0 or 1 becomes 0, meaning
            // still waiting.
            return m_status == 2 ? 1 : m_status < 0 ? m_status : 0;
        }
        
        /// <summary>
        /// The response accessors read m_reqResult directly, so a SendQuestResult call must have
        /// created it first or they throw NullReferenceException.
        /// </summary>
        public long					Exp()
        {
            return m_reqResult.response_.Exp;
        }

		public int					NumExpInfo()
		{
			return m_reqResult.response_.ExpInfoList.Count;
		}

		/// <summary>
		/// index is passed straight to the list indexer, so it must be below NumExpInfo().
		/// </summary>
		public LandeLor.Net.QuestResult.Response.ExpInfo	ExpInfo(int index)
		{
			return m_reqResult.response_.ExpInfoList[index];
		}
        
        public long					MPUp()
        {
            return m_reqResult.response_.MpUp;
        }

        public long					DeckUp()
        {
            return m_reqResult.response_.DeckUp;
        }

        public long					FollowUp()
        {
            return m_reqResult.response_.FollowUp;
        }
        
        //----------------
        private LandeLor.Net.QuestResult        m_reqResult   = null;
        /// <summary>
        /// 0 before sending, 1 while the sent request is awaited, 2 after a successful response has
        /// been applied, -1 after a failing one.
        /// </summary>
        private int                     	 m_status      = 0;
        /// <summary>
        /// The QuestData passed to SendQuestResult; Wait writes the rewards and subjugation results
        /// into it.
        /// </summary>
        private QuestData                	 m_questData   = null;
    }

    // クエストのリジューム情報
    public class QuestResumeData
    {
        /// <summary>
        /// Format version written into every header. ResumeHeader reads the stored version into
        /// m_version, which decides which optional header fields are read and is passed on to
        /// QuestData.DecodeFromBytes.
        /// </summary>
        static private int m_resumeDataVersion = 107;
        private int        m_version           = 0;

        /// <summary>
        /// Keychain key under which the single resume record is written, read and deleted.
        /// </summary>
        private const string resumeDataKey = "/xoiena/gjy8ruy";

        /// <summary>
        /// SaveBeforeWaveData stores -1 here, which makes ResumeWave stop after the wave section
        /// and return -1.
        /// </summary>
        private int   m_continueFlag     = 0;    // 1 : 続きから, 0 : 最初から
        private int   m_continueNum      = 0;    // 続きから開始した回数
        private int   m_battleNumOffset  = 0;    // ウェーブ番号オフセット
        private int   m_clearTurnOffset  = 0;	 // ターン数オフセット
        private float m_clearTimeOffset  = 0f;	 // クリアタイムオフセット

        private bool                    m_enable        = false;    // データが有効か
        private PartyMemberResumeData[] m_partyData     = null;     // パーティーメンバー情報
        private EnemyResumeData[]       m_enemyData     = null;     // 敵情報
        private byte[]                  m_questData     = null;     // クエストデータ
        /// <summary>
        /// Plain byte layout: header, encoded quest data, then the wave, quiz, party and enemy
        /// sections. Encode transforms a copy of it, and Decode fills it with the restored plain
        /// bytes.
        /// </summary>
        private byte[]                  m_buf           = null;     // 保存データ
        /// <summary>
        /// Advanced by each section reader in turn. GetQuestData moves it past the quest data, so
        /// ResumeWave can start at the wave section.
        /// </summary>
        private int                     m_bufReadOffset = 0;        // 読み込み位置
    
        private long        m_questId   = -1;       // クエストID
        private long        m_questType = -1;       // クエストタイプ
        private long        m_eventType = -1;       // イベント種別        
        /// <summary>
        /// Number of wave records stored. SaveBegin sets it to the wave index, so only the waves
        /// before the current one are written.
        /// </summary>
        private int         m_numWave   = -1;       // ウェーブ番号
        private bool        m_isProvisional   = true;   // 仮保存データフラグ
        /// <summary>
        /// Start of the quest data in m_buf, just after the header; -1 once GetQuestData has
        /// consumed it or when no data was read.
        /// </summary>
        private int         m_questDataOffset = -1;     // クエストデータの読み込み位置
        /// <summary>
        /// When false, SaveProvisionalData, SaveBegin and SaveEnd return without doing anything.
        /// </summary>
        private bool        m_saveFlag  = true;     // リジュームデータ保存可否フラグ
        
        QuestResumeData()
        {
        }

        /// <summary>
        /// Used only for provisional saves, which hold a header without quest data.
        /// </summary>
        QuestResumeData(long questId, long questType, long eventType)
        {
            m_version          = m_resumeDataVersion;
            m_questId          = questId;
            m_questType        = questType;
            m_eventType        = eventType;
            m_isProvisional    = true;
            m_continueNum      = 0;
            m_battleNumOffset  = 0;
            m_clearTurnOffset  = 0;
            m_clearTimeOffset  = 0;
            m_questData        = null;
            m_questDataOffset  = -1;
            m_enable           = false;
            m_saveFlag         = true;
        }

        /// <summary>
        /// Starts a full resume record for questData, encoding the quest once here so that every
        /// SaveEnd can reuse those bytes.
        /// </summary>
        public QuestResumeData(QuestData questData)
        {
            m_version         = m_resumeDataVersion;
            m_questId         = questData.ID;
            m_questType       = questData.QuestType;
            m_eventType       = questData.EventType;
            m_isProvisional   = false;
            m_continueNum     = 0;
            m_battleNumOffset = 0;
            m_clearTurnOffset = 0;
            m_clearTimeOffset = 0;
            m_questData       = questData.EncodeToBytes();
            m_questDataOffset = -1;
            m_enable          = false;
            m_saveFlag        = true;
        }
        
        /// <summary>
        /// Rebuilds a record from a stored string: decodes it and parses the header, leaving
        /// m_bufReadOffset and m_questDataOffset at the first byte after the header. IsEnable
        /// reports whether the header parsed; text that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        public QuestResumeData(string saveString)
        {
            Decode(saveString);

            m_bufReadOffset   = 0;
            m_bufReadOffset   = ResumeHeader(m_buf, m_bufReadOffset);
            m_questDataOffset = m_bufReadOffset;
            // ResumeHeader returns -1 for a short buffer or a wrong magic and a positive offset
            // otherwise.
            m_enable          = m_bufReadOffset > 0;
            m_saveFlag        = true;
        }
    
        public bool SaveFlag
        {
            get { return m_saveFlag;   }
            set { m_saveFlag = value; }
        }

        // 仮保存データか
        public bool IsProvisional
        {
            get { return m_isProvisional; }
        }

        // プレイ中のクエストID
        public long QuestId
        {
            get { return m_questId; }
        }
        
        // プレイ中のクエストタイプ
        public long QuestType
        {
            get { return m_questType; }
        }
        
        // プレイ中のイベント種別
        public long EventType
        {
            get { return m_eventType; }
        }
        
        // 続きから開始した回数を取得
        public int GetContinueNum() { return m_continueNum; }

        // 続きから開始した回数を設定
        public void SetContinueNum(int num) { m_continueNum = num; }
    
        // ウェーブ番号のオフセットを取得
        public int GetBattleNumOffset() { return m_battleNumOffset; }

        // ウェーブ番号持ち越しを設定
        public void SetBattleNumOffset(int num) { m_battleNumOffset = num; }
        
        // ターン数のオフセットを取得
        public int GetClearTurnOffset() { return m_clearTurnOffset; }

        // ターン番号持ち越しを設定
        public void SetClearTurnOffset(int turn) { m_clearTurnOffset = turn; }

        // クリア時間のオフセットを取得
        public float GetClearTimeOffset() { return m_clearTimeOffset; }

        // クリア時間持ち越しを設定
        public void SetClearTimeOffset(float clearTime) { m_clearTimeOffset = clearTime; }
        
        // データは書かれているか
        public bool IsEnable() { return m_enable; }
        
        //------------------------------------------------------------
        //  Helper Function
        //------------------------------------------------------------

        private byte[] CreateHeader(long questId, long questType, long eventType, int continueNum, int battleNumOffset, int clearTurnOffset, float clearTimeOffset, bool isProvisional)
        {
            // Only bit 0x01 of the flag word is used, and ResumeHeader tests only that bit.
            int  flagKeepAlive  = isProvisional ? 0x01 : 0x00;

            byte[] h1 = new byte[4]{ (byte)'R', (byte)'S', (byte)'0', (byte)'0' };
            byte[] h2 = System.BitConverter.GetBytes(m_resumeDataVersion);
            byte[] h3 = System.BitConverter.GetBytes(questId);
            byte[] h4 = System.BitConverter.GetBytes(questType);
            byte[] h5 = System.BitConverter.GetBytes(eventType);
            byte[] h6 = System.BitConverter.GetBytes(continueNum);
            byte[] h7 = System.BitConverter.GetBytes(battleNumOffset);
            byte[] h8 = System.BitConverter.GetBytes(clearTurnOffset);
            byte[] h9 = System.BitConverter.GetBytes(clearTimeOffset);
            byte[] h10= System.BitConverter.GetBytes(flagKeepAlive);

            // For the current layout this is 4 magic + 4 version + 3 × 8 ids + 4 × 4 ints + 4
            // float = 52 bytes. BitConverter uses the machine's byte order, and ResumeHeader reads
            // the values back the same way.
            int header_size = h1.Length+h2.Length+h3.Length+h4.Length+h5.Length+h6.Length+h7.Length+h8.Length+h9.Length+h10.Length;            
            byte[] headerData = new byte[header_size];
            int offset = 0;
            h1.CopyTo(headerData, offset); offset += h1.Length;
            h2.CopyTo(headerData, offset); offset += h2.Length;
            h3.CopyTo(headerData, offset); offset += h3.Length;
            h4.CopyTo(headerData, offset); offset += h4.Length;
            h5.CopyTo(headerData, offset); offset += h5.Length;
            h6.CopyTo(headerData, offset); offset += h6.Length;
            h7.CopyTo(headerData, offset); offset += h7.Length;
            h8.CopyTo(headerData, offset); offset += h8.Length;
            h9.CopyTo(headerData, offset); offset += h9.Length;
            h10.CopyTo(headerData, offset); offset+= h10.Length;

            return headerData;
        }
        
        private int ResumeHeader(byte[] buf, int offset)
        {
            // 36 bytes is the smallest header: magic, version, three 8-byte ids and the flag word.
            // Version 102 and later add the 4-byte continue count, hence the 40-byte check below.
            if (buf.Length < 36)
            {
                return -1;
            }
            
            int readOffset = -1;

            if( buf[offset++] == (byte)'R' &&
                buf[offset++] == (byte)'S' &&
                buf[offset++] == (byte)'0' &&
                buf[offset++] == (byte)'0' )
            {
                int version = System.BitConverter.ToInt32(buf, offset); offset += 4;
                m_version = version;
                if( version >= 102 && buf.Length < 40 )
                {
                    return -1;
                }
                m_questId  = System.BitConverter.ToInt64(buf, offset); offset += 8;
                m_questType= System.BitConverter.ToInt64(buf, offset); offset += 8;
                m_eventType= System.BitConverter.ToInt64(buf, offset); offset += 8;
                // Fields added in later versions are read only when the stored version has them,
                // so records from older versions keep the field initial values of 0.
                if( version >= 102 )
                {
                    m_continueNum = System.BitConverter.ToInt32(buf, offset); offset += 4;
                }
                if( version >= 105 )
                {
                    m_battleNumOffset = System.BitConverter.ToInt32(buf, offset); offset += 4;
                }
                if (version >= 106)
                {
                    m_clearTurnOffset = System.BitConverter.ToInt32(buf, offset); offset += 4;
                    m_clearTimeOffset = System.BitConverter.ToSingle(buf, offset); offset += 4;
                }
                // The flag word is always last, so readOffset ends just past it.
                int flag = System.BitConverter.ToInt32(buf, offset); offset += 4;
                m_isProvisional = ((flag & 0x01) != 0);
                
                readOffset = offset;
            }
            return readOffset;
        }
        
        /// <summary>
        /// Decodes the quest data only once: the offset is reset to -1, so a second call returns
        /// null. m_bufReadOffset is moved to where QuestData stopped reading, and ResumeWave relies
        /// on that position.
        /// </summary>
        public QuestData GetQuestData()
        {
            if (m_questDataOffset >= 0)
            {
                QuestData questData = new QuestData();
                m_bufReadOffset = questData.DecodeFromBytes(m_version, m_buf, m_questDataOffset);
                m_questDataOffset = -1;
                return questData;
            }
            else
            {
                return null;
            }
        }
        
        //------------------------------------------------------------
        //  バトル結果
        //
        //  フォーマット
        //    4  : ウェーブ数
        //    4  : 続きからフラグ
        //    ウェーブ毎に
        //      4  : ターン数
        //      4  : クリア時間
        //      4  : 成功フラグ
        //
        
        private byte[] CreateWaveData()
        {
            int numWave = m_numWave;
            QuestData questData = QuestDataManager.Instance.QuestData;
            // 8 bytes for the wave count and continue flag, plus 12 per wave; three waves give 44
            // bytes.
            int dataSize = 8 + 12 * numWave;
            byte[] waveData = new byte[dataSize];
            int offset = 0;

            byte[] h1 = System.BitConverter.GetBytes(m_numWave);
            byte[] h2 = System.BitConverter.GetBytes(m_continueFlag);

            h1.CopyTo(waveData, offset); offset += h1.Length;
            h2.CopyTo(waveData, offset); offset += h2.Length;
            
            for (int i=0; i<numWave; i++)
            {
                QuestData.BattleData  battleData = questData.BattleDatas[i];
                byte[] b1 = System.BitConverter.GetBytes(battleData.ClearTurn);
                byte[] b2 = System.BitConverter.GetBytes(battleData.ClearTime);
                byte[] b3 = System.BitConverter.GetBytes(battleData.Success ? 1 : 0);

                b1.CopyTo(waveData, offset); offset += b1.Length;
                b2.CopyTo(waveData, offset); offset += b2.Length;
                b3.CopyTo(waveData, offset); offset += b3.Length;
            }
            
            return waveData;
        }
        
        /// <summary>
        /// Reads the wave section back into the BattleDatas of QuestDataManager's current quest, in
        /// the order CreateWaveData wrote it, and returns the offset after the section.
        /// </summary>
        private int ResumeWaveData(byte[] buf, int offset)
        {
            QuestData questData = QuestDataManager.Instance.QuestData;

            m_numWave       = System.BitConverter.ToInt32(buf, offset); offset += 4;
            m_continueFlag  = System.BitConverter.ToInt32(buf, offset); offset += 4;

            int numWave = m_numWave;
            for (int i=0; i<numWave; i++)
            {
                QuestData.BattleData battleData = questData.BattleDatas[i];
                battleData.ClearTurn = System.BitConverter.ToInt32(buf, offset); offset += 4;
                battleData.ClearTime = System.BitConverter.ToSingle(buf, offset); offset += 4;
                battleData.Success   = System.BitConverter.ToInt32(buf, offset) == 0 ? false : true; offset += 4;
            }

            return offset;
        }

        //------------------------------------------------------------
        //  クイズ結果
        //
        //  フォーマット
        //    4  : 4択クイズの数
        //    4択クイズ毎に 16 : ID / ジャンル / 正誤 / 回答時間
        //    4  : 2択クイズの数
        //    2択クイズ毎に 16 : ID / ジャンル / 正誤 / 回答時間

        private byte[] CreateQuizStatData()
        {
            QuestData questData = QuestDataManager.Instance.QuestData;
            
            int num4 = questData.Result.NumQuizResult4();
            int num2 = questData.Result.NumQuizResult2();

            // Each result takes 16 bytes. ResumeQuizStat reads ID, GenreNo and Correct as Int32
            // and AnswerTime as Single, so these members must stay 4 bytes wide. Two 4-choice
            // results and one 2-choice result give 4 + 32 + 4 + 16 = 56 bytes.
            int dataSize = 4 + num4 * 16 + 4 + num2 * 16;
            byte[] quizStatData = new byte[dataSize];
            int offset = 0;

            byte[] h1 = System.BitConverter.GetBytes(num4);
            h1.CopyTo(quizStatData, offset); offset += h1.Length;
                
            for (int i=0; i<num4; i++)
            {
                byte[] q1 = System.BitConverter.GetBytes(questData.Result.GetQuizResult4(i).ID);
                byte[] q2 = System.BitConverter.GetBytes(questData.Result.GetQuizResult4(i).GenreNo);
                byte[] q3 = System.BitConverter.GetBytes(questData.Result.GetQuizResult4(i).Correct);
                byte[] q4 = System.BitConverter.GetBytes(questData.Result.GetQuizResult4(i).AnswerTime);

                q1.CopyTo(quizStatData, offset); offset += q1.Length;
                q2.CopyTo(quizStatData, offset); offset += q2.Length;
                q3.CopyTo(quizStatData, offset); offset += q3.Length;
                q4.CopyTo(quizStatData, offset); offset += q4.Length;
            }

            byte[] h2 = System.BitConverter.GetBytes(num2);
            h2.CopyTo(quizStatData, offset); offset += h2.Length;

            for (int i=0; i<num2; i++)
            {
                byte[] q1 = System.BitConverter.GetBytes(questData.Result.GetQuizResult2(i).ID);
                byte[] q2 = System.BitConverter.GetBytes(questData.Result.GetQuizResult2(i).GenreNo);
                byte[] q3 = System.BitConverter.GetBytes(questData.Result.GetQuizResult2(i).Correct);
                byte[] q4 = System.BitConverter.GetBytes(questData.Result.GetQuizResult2(i).AnswerTime);

                q1.CopyTo(quizStatData, offset); offset += q1.Length;
                q2.CopyTo(quizStatData, offset); offset += q2.Length;
                q3.CopyTo(quizStatData, offset); offset += q3.Length;
                q4.CopyTo(quizStatData, offset); offset += q4.Length;
            }

            return quizStatData;
        }
        
        /// <summary>
        /// Appends the saved quiz results, in written order, to the current quest's result through
        /// AddQuizResult4 and AddQuizResult2.
        /// </summary>
        private int ResumeQuizStat(byte[] buf, int offset)
        {
            QuestData questData = QuestDataManager.Instance.QuestData;
            
            int num4 = System.BitConverter.ToInt32(buf, offset); offset += 4;
            for (int i=0; i<num4; i++)
            {
                int id      = System.BitConverter.ToInt32(buf, offset); offset += 4;
                int genreNo = System.BitConverter.ToInt32(buf, offset); offset += 4;
                int correct = System.BitConverter.ToInt32(buf, offset); offset += 4;
                float answerTime= System.BitConverter.ToSingle(buf, offset); offset += 4;
                questData.Result.AddQuizResult4(id, genreNo, correct, answerTime);
            }
            int num2 = System.BitConverter.ToInt32(buf, offset); offset += 4;
            for (int i=0; i<num2; i++)
            {
                int id      = System.BitConverter.ToInt32(buf, offset); offset += 4;
                int genreNo = System.BitConverter.ToInt32(buf, offset); offset += 4;
                int correct = System.BitConverter.ToInt32(buf, offset); offset += 4;
                float answerTime= System.BitConverter.ToSingle(buf, offset); offset += 4;
                questData.Result.AddQuizResult2(id, genreNo, correct, answerTime);
            }
            return offset;
        }

        //------------------------------------------------------------
        //  パーティー情報
        //
        //  フォーマット
        //    4  : パーティーメンバー数
        //    4  : メンバー毎の現在HP
        //    4  : メンバー毎の現在HP
        //    ・・・

        private byte[] CreatePartyData()
        {
            // Only the current HP is kept for each slot, and m_partyData must already have been
            // sized by SaveBegin.
            int numMember = m_partyData.Length;
            int dataSize  = 4 + numMember * 4;
            byte[] d1 = new byte[dataSize];

            int offset = 0;
            
            byte[] h1 = System.BitConverter.GetBytes(numMember);
            h1.CopyTo(d1, offset); offset += h1.Length;

            for (int i=0; i<numMember; i++)
            {
                PartyMemberResumeData pmr = m_partyData[i];
                byte[] h2 = System.BitConverter.GetBytes(pmr.m_currentHp);
                h2.CopyTo(d1, offset); offset += h2.Length;
            }
            return d1;
        }

        /// <summary>
        /// Replaces m_partyData with one entry per saved member, so ResumePartyMember can read them
        /// by index.
        /// </summary>
        private int ResumePartyData(byte[] buf, int offset)
        {            
            int numMember = System.BitConverter.ToInt32(buf, offset); offset += 4;
            m_partyData = new PartyMemberResumeData[numMember];
            for (int i=0; i<numMember; i++)
            {
                m_partyData[i] = new PartyMemberResumeData();
                m_partyData[i].m_currentHp  = System.BitConverter.ToInt32(buf, offset); offset += 4;
            }
            return offset;
        }

        private class PartyMemberResumeData
        {
            public int   m_currentHp;
        }

        //------------------------------------------------------------
        //  エネミー情報
        //
        //  フォーマット
        //    4  : 敵数
        //    4  : 敵毎の現在HP
        //    4  : 敵毎の現在HP
        //    ・・・

        private byte[] CreateEnemyData()
        {
            int numEnemy = m_enemyData.Length;
            int dataSize  = 4 + numEnemy * 4;
            byte[] d1 = new byte[dataSize];

            int offset = 0;
            
            byte[] h1 = System.BitConverter.GetBytes(numEnemy);
            h1.CopyTo(d1, offset); offset += h1.Length;

            for (int i=0; i<numEnemy; i++)
            {
                EnemyResumeData er = m_enemyData[i];
                byte[] h2 = System.BitConverter.GetBytes(er.m_currentHp);
                h2.CopyTo(d1, offset); offset += h2.Length;
            }
            return d1;
        }

        /// <summary>
        /// Mirrors ResumePartyData for enemies and supplies the values ResumeEnemy reads.
        /// </summary>
        private int ResumeEnemyData(byte[] buf, int offset)
        {            
            int numEnemy = System.BitConverter.ToInt32(buf, offset); offset += 4;
            m_enemyData = new EnemyResumeData[numEnemy];
            for (int i=0; i<numEnemy; i++)
            {
                m_enemyData[i] = new EnemyResumeData();
                m_enemyData[i].m_currentHp  = System.BitConverter.ToInt32(buf, offset); offset += 4;
            }
            return offset;
        }
        
        private class EnemyResumeData
        {
            public int   m_currentHp;
        }
        
        // データエンコード
        private string Encode() {
            // Works on a copy, so m_buf keeps the plain bytes while the transformed copy is turned
            // into Base64 text.
            byte[] buf = new byte[m_buf.Length];
            m_buf.CopyTo(buf, 0);
            DataObfuscation.Encrypt((int)4400333, ref buf, 0, 0);
            string saveString = System.Convert.ToBase64String(buf);
            return saveString;
        }

        // データデコード
        private void Decode(string saveString)
        {
            // Reverses Encode: turns the Base64 text back into bytes, then applies the matching
            // keyed Decrypt in place, leaving plain bytes in m_buf.
            m_buf = System.Convert.FromBase64String(saveString);
            DataObfuscation.Decrypt((int)4400333, ref m_buf, 0, 0);
        }
        
        // プロファイルに保存
        static void SaveToProfile(string saveString)
        {
            // Overwrites the single keychain entry, so only the latest save is kept.
            LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Write(saveString, resumeDataKey);
        }

        // プロファイルから読み込み
        static public string LoadFromProfile()
        {
            // A missing entry is returned as an empty string rather than null.
            string keyChainStr = LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Read(resumeDataKey);
            if (keyChainStr == null)                   {	keyChainStr = "";	}
			return keyChainStr;
        }
        
        // プロファイルをクリア
        static public void DeleteFromProfile()
        {
            LanbeTix.Singleton<NativePlugin.clKeyChain>.Instance.Delete(resumeDataKey);
        }

        // 実行中クエスト情報保存(通信中、中断セーブ用)
        static public void SaveProvisionalDataToProfile(long questId, long questType, long eventType, int battleNumOffset, int clearTurnOffset, float clearTimeOffset)
        {
            // Builds a header-only record with the given offsets, the provisional flag set and a
            // continue count of 0, and writes it through SaveProvisionalData.
            QuestResumeData resumeData = new QuestResumeData(questId, questType, eventType);
            resumeData.m_battleNumOffset = battleNumOffset;
            resumeData.m_clearTurnOffset = clearTurnOffset;
            resumeData.m_clearTimeOffset = clearTimeOffset;
            resumeData.SaveProvisionalData();
        }

        /// <summary>
        /// Writes a header-only buffer, so a record loaded from it has no quest data after the
        /// header.
        /// </summary>
        void SaveProvisionalData()
        {
            if (!m_saveFlag) { return; }

            m_isProvisional = true;
            
            m_buf = CreateHeader(m_questId, m_questType, m_eventType, 0, m_battleNumOffset, m_clearTurnOffset, m_clearTimeOffset, m_isProvisional);

            string saveString = Encode();

            SaveToProfile(saveString);
        }

        // ウェーブ開始時、終了時関数
        public void SaveBeforeWaveData()
        {
            // Saves a record with no waves, continue flag -1 and no party or enemy slots. When it
            // is resumed, ResumeWave reads that flag and returns -1.
            SaveBegin(0, -1, 0, 0);
            SaveEnd();
        }
        
        /// <summary>
        /// First half of a save: sets the wave count and continue flag, increments the continue
        /// count when continueFlag is 1, and allocates empty HP slots. SavePartyMember and
        /// SaveEnemy fill those slots before SaveEnd writes them.
        /// </summary>
        public void SaveBegin(int waveIndex, int continueFlag, int numPartyMember, int numEnemy)
        {
            if (!m_saveFlag) { return; }
            
            m_numWave  = waveIndex;
            m_continueFlag = continueFlag;
            if (continueFlag == 1)
            {
                m_continueNum++;
            }
            m_partyData = new PartyMemberResumeData[numPartyMember];
            for (int i=0; i<numPartyMember; i++)
            {
                m_partyData[i] = new PartyMemberResumeData();
            }
            m_enemyData = new EnemyResumeData[numEnemy];
            for (int i=0; i<numEnemy; i++)
            {
                m_enemyData[i] = new EnemyResumeData();
            }
        }
        
        /// <summary>
        /// Second half of a save: assembles the header, quest bytes and four sections in the order
        /// the resume readers expect, stores the result and drops the HP slots, so SaveBegin is
        /// needed again before the next SaveEnd. Returns false only when saving is disabled.
        /// </summary>
        public bool SaveEnd()
        {
            if (!m_saveFlag) { return false; }

            QuestData questData = QuestDataManager.Instance.QuestData;
            
            m_isProvisional = false;
            byte[] headerData    = CreateHeader(m_questId, m_questType, m_eventType, m_continueNum, m_battleNumOffset, m_clearTurnOffset, m_clearTimeOffset, m_isProvisional);
            byte[] waveData      = CreateWaveData();
            byte[] quizStatData  = CreateQuizStatData();
            byte[] partyData     = CreatePartyData();
            byte[] enemyData     = CreateEnemyData();

            int offset = 0;
            int bufLen = headerData.Length + m_questData.Length + waveData.Length + quizStatData.Length + partyData.Length + enemyData.Length;
            m_buf = new byte[bufLen];
            headerData.CopyTo(m_buf, offset); offset += headerData.Length;
            m_questData.CopyTo(m_buf, offset); offset += m_questData.Length;
            waveData.CopyTo(m_buf, offset); offset += waveData.Length;
            quizStatData.CopyTo(m_buf, offset); offset += quizStatData.Length;
            partyData.CopyTo(m_buf, offset); offset += partyData.Length;
            enemyData.CopyTo(m_buf, offset); offset += enemyData.Length;

            string saveString = Encode();

            SaveToProfile(saveString);
            
            // クエスト状態保存終了
            m_partyData = null;
            m_enemyData = null;
            
            return true;
        }

        // パーティメンバー保存
        public void SavePartyMember(int index, PartyMember member)
        {
            // Calls made before SaveBegin, or with an index beyond its slots, are ignored.
            if (m_partyData == null) { return; }
            if (index >= m_partyData.Length) { return; }
            PartyMemberResumeData data = m_partyData[index];
            data.m_currentHp   = member.HP;
        }

        // パーティメンバー復元
        public void ResumePartyMember(int index, PartyMember member)
        {
            if (m_partyData == null) { return; }
            if (index >= m_partyData.Length) { return; }
            // Continue flag 0 restores the saved HP; any other value refills the member to HPMAX.
            if (m_continueFlag == 0)
            {
                member.HP   = m_partyData[index].m_currentHp;
            }
            else
            {
                member.HP   = member.HPMAX;
            }
        }
        
        public void SaveEnemy(int index, Enemy enemy)
        {
            if (m_enemyData == null) { return; }
            if (index >= m_enemyData.Length) { return; }
            m_enemyData[index].m_currentHp   = enemy.HP;
        }

        /// <summary>
        /// Restores the saved HP and, if the enemy is no longer alive at that value, reports it to
        /// QuestScene as dead.
        /// </summary>
        public void ResumeEnemy(int index, Enemy enemy)
        {
            if (m_enemyData == null) { return; }
            if (index >= m_enemyData.Length) { return; }
            enemy.HP   = m_enemyData[index].m_currentHp;
            if (!enemy.IsAlive)
            {
                QuestScene.Instance.Dead(enemy);
            }
        }

        /// <summary>
        /// Reads the sections that follow the quest data, so GetQuestData must run first to set
        /// m_bufReadOffset. Returns the number of waves restored, or -1 for a record saved with a
        /// negative continue flag or when a read raises ArgumentOutOfRangeException.
        /// </summary>
        public int ResumeWave()
        {
            try
            {
                m_bufReadOffset = ResumeWaveData(m_buf, m_bufReadOffset);
                if (m_continueFlag < 0)
                {
                    return -1;
                }

                // Quiz, party and enemy data are read in the order SaveEnd wrote them, and each
                // reader returns the offset for the next one.
                m_bufReadOffset = ResumeQuizStat(m_buf, m_bufReadOffset);                
                m_bufReadOffset = ResumePartyData(m_buf, m_bufReadOffset);
                m_bufReadOffset = ResumeEnemyData(m_buf, m_bufReadOffset);

                // クリア済みウェーブから、ドロップアイテムを復元
                QuestData questData = QuestDataManager.Instance.QuestData;

                // Treasure from the successfully cleared earlier waves is added to the result
                // again: first enemy drops with a Treasure of 0 or more, then each wave's treasure
                // list. With m_numWave 2 and only wave 0 cleared, only wave 0's items are added.
                for (int i=0; i<m_numWave; i++)
                {
                    QuestData.BattleData battleData = questData.BattleDatas[i];
                    if (battleData.Success)
                    {
                        if (battleData.EnemyInfoData != null)
                        {
                            for (int j=0; j<battleData.EnemyInfoData.Length; j++)
                            {
                                QuestData.EnemyInfo enemyInfoData = battleData.EnemyInfoData[j];
                                if (enemyInfoData.Treasure >= 0)
                                {
                                    questData.Result.AddTreasure(enemyInfoData.Treasure, enemyInfoData.TreasureType, enemyInfoData.TreasureNum);
                                }
                            }
                        }
                        if (battleData.TreasureInfoData != null)
                        {
                            for (int j=0; j<battleData.TreasureInfoData.Length; j++)
                            {
                                questData.Result.AddTreasure(battleData.TreasureInfoData[j]);
                            }
                        }
                    }
                }

                return m_numWave;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return -1;
            }
        }

        public void ResumeWaveState() {
        }
    }
}
