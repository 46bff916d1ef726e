/*
 * Holds the state of one quest run: it asks the server to start a quest, turns the reply into a
 * party deck, a list of battle stages and ghost records, and can write all of that to a byte array
 * and read it back. A caller invokes Request, then polls Wait until it returns 1 for success or a
 * negative value for failure. On success, Setup fills the shared fields that the properties,
 * EncodeToBytes and the nested types read. DecodeFromBytes fills the same fields from saved bytes
 * instead of the network, so it must read fields in exactly the order EncodeToBytes writes them.
 * Nested classes carry per-battle enemy and treasure data, ghost answer timings, ranking data and
 * the quest's result tallies.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using LanbeTix;
using LandeLor.Net;
using LandeLor.Game.Common;

namespace LandeLor.Game
{
	/// <summary>
	/// One quest's data. Its fields are filled either by Setup from the server reply or by
	/// DecodeFromBytes from saved bytes, and the properties hand out the stored references
	/// directly.
	/// </summary>
	public class QuestData
	{
		/// <summary>
		/// Lifecycle of a QuestResult: it starts at NOT_ENTER and only moves when one of the
		/// SetQuestStatus methods or the Status setter is called.
		/// </summary>
		public enum eQuestStatus {
			NOT_ENTER,
			IN_PROGRESS,
			SUCCESS,
			FAILED
		}

		private string m_questName = "QuestName";                       
		private string m_areaName = "AreaName";                       

		/// <summary>
		/// Has no setter; only Request and DecodeFromBytes change it.
		/// </summary>
		private long m_questId;                       
		/// <summary>
		/// Defaults to 1; the value 3 is the only one that makes IsTournament true.
		/// </summary>
		private long m_questType = 1;                       
		private long m_eventType;                     		
		private long m_tournamentRank;					
		private long m_partyNo;

		/// <summary>
		/// Both helper ids start at -1 and are overwritten by Request or DecodeFromBytes.
		/// </summary>
		private long m_helperCharaId = -1;
		private long m_helperUserId = -1;
		private long m_helperFollowType;
		private string m_helperUserName = string.Empty;
		
		private int m_stageNo;                   		
		/// <summary>
		/// Stays null until Setup or DecodeFromBytes runs. NumPartyMember and EncodeToBytes
		/// dereference it, so they need one of those to have run first.
		/// </summary>
		private CardData[] m_partyDeckData;                       
		/// <summary>
		/// Same precondition as the deck: null until filled, and read without a null check by
		/// NumBattle and EncodeToBytes.
		/// </summary>
		private BattleData[] m_battleData;                   		
		private GhostData[] m_ghostData;                   		
		/// <summary>
		/// Setup stores the first ghost entry of the reply here and the remaining entries in
		/// m_ghostData.
		/// </summary>
		private GhostData m_myData;               		
		private QuestResult m_result;
		/// <summary>
		/// False after construction; DecodeFromBytes sets it to true once a saved quest has been
		/// read.
		/// </summary>
		private bool m_bResumed;
		private LandeLor.Net.QuestShow.Response.QuestInfo m_questInfo;
		private SubjugationInfoData m_subjugationInfo;

		/// <summary>
		/// Pending start request. It is non-null from Request until Wait sees a successful reply,
		/// at which point it is dropped.
		/// </summary>
		private LandeLor.Net.QuestStart m_req = null;
		/// <summary>
		/// 0 while the request runs, 1 after a successful Setup, -1 after a failed reply.
		/// </summary>
		private int m_status;

		/// <summary>
		/// Only stored and returned; EncodeToBytes does not include it in the byte layout.
		/// </summary>
		private QuestResumeData m_resumeData;

		/// <summary>
		/// Creates the QuestResult up front so Result is never null. The deck, battle and ghost
		/// arrays stay null until loaded.
		/// </summary>
		public QuestData( )
		{
			m_result = new QuestResult( );
			m_bResumed = false;
		}

		/// <summary>
		/// クエスト名
		/// </summary>
		public string QuestName {
			get {
				return this.m_questName;
			}
			set {
				this.m_questName = value;
			}
		}
		/// <summary>
		/// エリア名
		/// </summary>
		public string AreaName {
			get {
				return this.m_areaName;
			}
			set {
				this.m_areaName = value;
			}
		}

		/// <summary>
		/// クエスト情報
		/// </summary>
		public LandeLor.Net.QuestShow.Response.QuestInfo QuestInfo {
			get {
				return this.m_questInfo;
			}
			set {
				this.m_questInfo = value;
			}
		}

		/// <summary>
		/// クエストタイプ
		/// </summary>
		public long QuestType {
			get {
				return this.m_questType;
			}
			set {
				this.m_questType = value;
			}
		}

		/// <summary>
		/// イベントタイプ
		/// </summary>
		public long EventType {
			get {
				return this.m_eventType;
			}
			set {
				this.m_eventType = value;
			}
		}

		/// <summary>
		/// PartyNo
		/// </summary>
		public long PartyNo {
			get {
				return this.m_partyNo;
			}
			set {
				this.m_partyNo = value;
			}
		}

		/// <summary>
		/// 魔神クエストか？
		/// </summary>
		public bool IsTournament
		{
			get
			{
				// Only quest type 3 counts as this kind of quest; every other value gives false.
				return (this.m_questType == 3);
			}
		}

		/// <summary>
		/// 魔神ランク
		/// </summary>
		public long TournamentRank
		{
			get
			{
				return this.m_tournamentRank;
			}
			set
			{
				this.m_tournamentRank = value;
			}
		}

		/// <summary>
		/// ヘルパー破魔式ID
		/// </summary>
		public long HelperCharaID
		{
			get
			{
				return this.m_helperCharaId;
			}
			set
			{
				this.m_helperCharaId = value;
			}
		}

		/// <summary>
		/// ヘルパーユーザーID
		/// </summary>
		public long HelperUserID
		{
			get
			{
				return this.m_helperUserId;
			}
			set
			{
				this.m_helperUserId = value;
			}
		}

		/// <summary>
		/// ヘルパー連続戦闘種別
		/// </summary>
		public long HelperFollowType
		{
			get
			{
				return this.m_helperFollowType;
			}
			set
			{
				this.m_helperFollowType = value;
			}
		}

		/// <summary>
		/// ヘルパーユーザー名
		/// </summary>
		public string HelperUserName {
			get {
				return this.m_helperUserName;
			}
			set {
				this.m_helperUserName = value;
			}
		}

		/// <summary>
		/// Returns an array of numBattle null slots that the caller has to fill.
		/// </summary>
		public BattleData[] NewBattleDataArray (int numBattle) {
			return new BattleData[numBattle];
		}
		public BattleData NewBattleData () {
			return new BattleData();
		}
		public long ID {
			get {
				return this.m_questId;
			}
		}
		public int StageNo {
			get {
				return this.m_stageNo;
			}
			set {
				this.m_stageNo = value;
			}
		}
		/// <summary>
		/// Throws NullReferenceException if read before Setup or DecodeFromBytes has created the
		/// deck.
		/// </summary>
		public int NumPartyMember {
			get {
				return this.m_partyDeckData.Length;
			}
		}
		public CardData[] PartyDeckData {
			get {
				return this.m_partyDeckData;
			}
			set {
				this.m_partyDeckData = value;
			}
		}
		/// <summary>
		/// Needs m_battleData to exist, so it is only valid after Setup or DecodeFromBytes.
		/// </summary>
		public int NumBattle {
			get {
				return this.m_battleData.Length;
			}
		}
		public BattleData[] BattleDatas {
			get {
				return this.m_battleData;
			}
			set {
				this.m_battleData = value;
			}
		}
		public GhostData[] GhostDatas {
			get {
				return this.m_ghostData;
			}
			set {
				this.m_ghostData = value;
			}
		}
		public GhostData MyData {
			get {
				return this.m_myData;
			}
			set {
				this.m_myData = value;
			}
		}

		/// <summary>
		/// 討伐データ
		/// </summary>
		public SubjugationInfoData SubjugationInfo
		{
			get
			{
				return this.m_subjugationInfo;
			}
			set
			{
				this.m_subjugationInfo = value;
			}
		}
		public SubjugationInfoData NewSubjugationInfoData()
		{
			return new SubjugationInfoData();
		}

		/// <summary>
		/// The same QuestResult instance for the object's whole life; there is no setter to replace
		/// it.
		/// </summary>
		public QuestResult Result {
			get {
				return this.m_result;
			}
		}



		/// <summary>
		/// Records the quest and helper parameters locally, copies them into a new QuestStart
		/// request and sends it. Calling it again replaces any pending request, and a later Wait
		/// then reports on the new one.
		/// </summary>
		public void Request (long questId, long questType, long eventType, long partyNo, long helperCharaId, long helperUserId, long helperFollowType) {
			this.m_questType = questType;
			this.m_questId = questId;
			this.m_eventType = eventType;
			this.m_partyNo = partyNo;

			this.m_helperCharaId = helperCharaId;
			this.m_helperUserId = helperUserId;
			this.m_helperFollowType = helperFollowType;
			// Cleared to empty; no code in this class fills it from the reply.
			this.m_helperUserName = string.Empty;

            this.m_req = new LandeLor.Net.QuestStart();
            this.m_req.request_.QuestId = questId;
            this.m_req.request_.QuestType = questType;
            this.m_req.request_.EventId = eventType;
            this.m_req.request_.PartyNo = partyNo;

			this.m_req.request_.HelperUniqueId = helperCharaId;
			this.m_req.request_.HelperUserId = helperUserId;
			this.m_req.request_.HelperFollowKind = helperFollowType;

			// The status is reset after Send, so a following Wait call sees 0 and keeps polling
			// the new request.
			this.m_req.Send ();
			this.m_status = 0;
		}

		/// <summary>
		/// Polling step. It returns 1 once the reply has been applied, 0 while the request is still
		/// running, a negative value after a failure, and -1 if no request was ever sent. Status 1
		/// is checked before m_req because m_req is set to null after success; with the checks
		/// swapped, a finished load would report -1.
		/// </summary>
		public int Wait (
		) {
			if (this.m_status == 1) {
				return 1;
			}
			if (this.m_req == null) {
				return -1;
			}
			// Once a failure has been stored, it is returned without looking at the request again;
			// only a new Request resets it.
			if (this.m_status < 0) {
				return this.m_status;
			}
			// A response code of 0 is treated as success and any other code as failure. Setup runs
			// before the status becomes 1, so a caller that sees 1 can read the filled data
			// straight away.
			if (!this.m_req.IsRun ()) {
				if (this.m_req.GetResponseCode () == 0) {
					//読み込み成功
					this.Setup (this.m_req.response_);
					// Dropping the request makes later calls return through the first status
					// check.
					this.m_req = null;
					this.m_status = 1;
				} else {
					//読み込み失敗
					this.m_status = -1;
				}
			}
			return this.m_status;
		}

		// 戦闘情報を設定する
		BattleData SetupQuestInfo (
			LandeLor.Net.QuestStart.Response.QuestInfo questInfo
		) {
			// Maps one stage of the reply by its Type: 1 is an enemy battle (BOSS when Boss is
			// nonzero, otherwise NORMAL), 2 a treasure stage, 3 a story event. Any other type
			// returns null, which leaves a null slot in m_battleData that EncodeToBytes later
			// writes as an empty NORMAL battle.
			BattleData bd = new BattleData ();
			switch (questInfo.Type) {
				case 1:{
					// 敵情報
					if (questInfo.Boss == 0) {
						bd.BattleType = BattleData.eBattleType.NORMAL;
					} else {
						bd.BattleType = BattleData.eBattleType.BOSS;
					}
					int num = questInfo.EnemyList.Count;
					bd.EnemyInfoData = new EnemyInfo[num];
					for (int i = 0; i < num; i++) {
						// Each enemy keeps its position in the list as Index. The server's wide
						// values are cast down to int and stored field by field into the local
						// EnemyInfo.
						LandeLor.Net.QuestStart.Response.EnemyInfo ei = questInfo.EnemyList [i];
						EnemyInfo ei2 = new EnemyInfo ();
						ei2.Index = i;
						ei2.Id = (uint)ei.Id;
						ei2.HP = (int)ei.HP;
						ei2.STR = (int)ei.Atk;
						// Any nonzero attack-area value sets IsAll.
						ei2.IsAll = ei.AtkArea != 0;
						ei2.AttackTargetType = (int)ei.Target;
						ei2.FirstAttackTurn = (int)ei.ActCounter1;
						ei2.AttackInterval = (int)ei.ActCounter2;
						ei2.ChargeMagicID = (int)ei.SkilId;
						ei2.ChargeMagicFirstTurn = (int)ei.SkilCounter1;
						ei2.ChargeMagicInterval = (int)ei.SkilCounter2;
						// An item id of 0 is stored as -1, which is the same value EnemyInfo uses
						// by default for no treasure.
						ei2.Treasure = ei.ItemId != 0 ? (int)ei.ItemId : -1;
						ei2.TreasureNum = (int)ei.ItemNum;
						ei2.TreasureType = (int)ei.ItemKind;
						// Enemies built from the reply are marked enabled, unlike a freshly
						// constructed EnemyInfo.
						ei2.Enable = true;
						bd.EnemyInfoData[i] = ei2;
					}
				}break;
				case 2:{
					// 宝箱情報
					bd.BattleType = BattleData.eBattleType.TREASURE;
					int num = questInfo.treasureList.Count;
					bd.TreasureInfoData = new TreasureInfo[num];
					for (int i = 0; i < num; i++) {
						LandeLor.Net.QuestStart.Response.TreasureInfo ti = questInfo.treasureList [i];
						TreasureInfo ti2 = new TreasureInfo ();
						ti2.Treasure = (int)ti.Id;
						ti2.TreasureNum = (int)ti.Num;
						ti2.TreasureType = (int)ti.Kind;
						bd.TreasureInfoData [i] = ti2;
					}
				}break;
				case 3:{
					// 話(イベント)情報
					bd.BattleType = BattleData.eBattleType.EVENT;
					// Event stages carry only the story id. Their enemy and treasure arrays stay
					// null and are encoded with counts of 0.
					bd.EventId = (int)questInfo.StoryId;
				}break;
				default:
					return null;
			}
			return bd;
		}

		// ゴースト情報を設定する
		GhostData SetupGhostData (
			LandeLor.Net.QuestStart.Response.GhostInfo ghostInfo
		) {
			// Copies the profile fields, then unpacks the packed Data string with
			// GhostData.Decode. Decode's bool result is discarded, so a rejected string leaves the
			// clear-wave and answer-time arrays null. A string that is not valid Base64 makes
			// Convert.FromBase64String throw.
			GhostData gd = new GhostData ();
			gd.Name = ghostInfo.Name;
			gd.LV = (int)ghostInfo.Level;
			gd.ProfileText = ghostInfo.ProfileText;
			gd.CharaID = ghostInfo.CharaId;
			gd.CharaLV = ghostInfo.CharaLevel;
			gd.Decode (ghostInfo.Data);
			return gd;
		}

		// モンスターIDよりアビリティIDを取得する
		int GetAblityId (
			int monsterId
		) {
			// Returns -1 when the id is negative or the master data has no row for it; otherwise
			// it returns that row's slot-1 ability id. Setup only calls this with nonzero ids.
			int abilityId = -1;
			if (monsterId >= 0) {
                ExcelDataStructure.stMonsterList excelData = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(monsterId);
				if (excelData != null) {
					abilityId = (int)excelData.m_slot1_ability_id;
				}
			}
			return abilityId;
		}

		// データの設定
		void Setup (LandeLor.Net.QuestStart.Response res) {
			// バトルフィールドNo
			this.m_stageNo = (int)res.Battlefield;

			// パーティーモンスターのインデックスを抽出
			int[] pindex = new int[5];
			// Five slots map party positions 1 to 5 to indexes in the reply list; -1 marks an
			// empty position.
			for (int i = 0; i < pindex.Length; i++) {
				pindex[i] = -1;
			}
			int numParty = 0;
			int sumLV = 0;
			int numLV = 0;
			// Only entries with a positive MonsterId and a Pos from 1 to 5 count. When a position
			// repeats, the later entry wins and the position is counted once in numParty.
			// Positions 1 to 4 feed the level average; position 5 is left out of it.
			for (int i = 0; i < res.PartyMonsterList.Count; i++) {
				LandeLor.Net.QuestStart.Response.PartyMonsterInfo pmonst = res.PartyMonsterList [i];
				if (pmonst.MonsterId > 0 && pmonst.Pos >= 1 && pmonst.Pos <= 5) {
					if (pindex [pmonst.Pos - 1] < 0) {
						numParty ++;
					}
					pindex [pmonst.Pos - 1] = i;
					if (pmonst.Pos != 5) {
						sumLV += (int)pmonst.Lv;
						numLV ++;
					}
				}
			}
			// 助っ人LV
			int averageLV = -1;
			// The average is rounded up: levels 10, 11 and 13 give 34 / 3 = 11.33, so 12. With no
			// members at positions 1 to 4, the average stays -1 and position 5 is not capped.
			if (numLV > 0) {
				double averageLV_double = (double)sumLV / (double)numLV;
				averageLV = (int)System.Math.Ceiling (averageLV_double);
			}
			// パーティーデッキ
			this.m_partyDeckData = new CardData[numParty];
			numParty = 0;
			for (int i = 0; i < pindex.Length; i++) {
				if (pindex [i] >= 0) {
					LandeLor.Net.QuestStart.Response.PartyMonsterInfo pmonst = res.PartyMonsterList [pindex [i]];
					CardData cd = new CardData ();
					int lv = (int)pmonst.Lv;
					// Position 5 is capped at the party average. With an average of 12, level 20
					// becomes 12 and level 8 stays 8. That card keeps the HP and STR from
					// SetDefaultData, while the other cards take the server's Hp and Atc.
					if (pmonst.Pos == 5 && averageLV >= 0) {
						if (lv > averageLV) {
							lv = averageLV;
						}
						cd.SetDefaultData ((int)pmonst.MonsterId, lv);
					} else {
						cd.SetDefaultData ((int)pmonst.MonsterId, lv);
						cd.HP = (int)pmonst.Hp;
						cd.STR = (int)pmonst.Atc;
					}
					// A support monster id of 0 stores -1 for both the monster and ability ids. A
					// nonzero id is looked up, and GetAblityId can still return -1 for it.
					int saId = (int)pmonst.SupMonstId1;
					if (saId != 0) {
						cd.AddAbility [0].MonsterID = saId;
						cd.AddAbility [0].AbilityID = GetAblityId (saId);
					} else {
						cd.AddAbility [0].MonsterID = -1;
						cd.AddAbility [0].AbilityID = -1;
					}
					int saId2 = (int)pmonst.SupMonstId2;
					if (saId2 != 0) {
						cd.AddAbility [1].MonsterID = saId2;
						cd.AddAbility [1].AbilityID = GetAblityId (saId2);
					} else {
						cd.AddAbility [1].MonsterID = -1;
						cd.AddAbility [1].AbilityID = -1;
					}
					this.m_partyDeckData [numParty] = cd;
					numParty ++;
				}
			}
			// 戦闘情報
			this.m_battleData = new BattleData[res.QuestInfoList.Count];
			for (int i = 0; i < this.m_battleData.Length; i ++) {
				this.m_battleData
					[i] = SetupQuestInfo (res.QuestInfoList [i]);
			}
			// ゴーストデータ
			if (res.GhostInfoList.Count > 0) {
				LandeLor.Net.QuestStart.Response.GhostInfo myGhost = res.GhostInfoList [0];
				this.m_myData = new GhostData ();
				this.m_myData.Name = myGhost.Name;
				this.m_myData.LV = (int)myGhost.Level;
				this.m_myData.CharaID = myGhost.CharaId;
				this.m_myData.CharaLV = myGhost.CharaLevel;
				this.m_myData.ProfileText = myGhost.ProfileText;
				// Length is count minus one, so a reply with a single ghost entry gives an empty
				// array.
				this.m_ghostData = new GhostData[res.GhostInfoList.Count - 1];
				for (int i = 0; i < this.m_ghostData.Length; i ++) {
					this.m_ghostData[i] = SetupGhostData (res.GhostInfoList [i + 1]);
				}
			} else {
				this.m_ghostData = null;
			}
		}

		// 永続化用データ
		public QuestResumeData ResumeData {
			get {
				return this.m_resumeData;
			}
			set {
				this.m_resumeData = value;
			}
		}

		// クエストデータのバイト配列化
		public byte[] EncodeToBytes () {
			// Works in two passes: first it sums the exact size, then it writes every field into a
			// buffer of that size. A field added to one pass must be added to the other and to
			// DecodeFromBytes, otherwise CopyTo runs past the buffer or the decoder's offsets
			// shift. Numbers are written with BitConverter in host byte order; each string is an
			// int32 byte count followed by its UTF-8 bytes.
			int nbytes = 0;
			byte[] questName = System.Text.Encoding.UTF8.GetBytes (m_questName);
			nbytes += 4 + questName.Length;
			byte[] areaName = System.Text.Encoding.UTF8.GetBytes (m_areaName);
			nbytes += 4 + areaName.Length;
			// Quest type, quest id and event type as int64.
			nbytes += 8 + 8 + 8;
			// Party number as int64.
			nbytes += 8;
			// Helper chara id, helper user id and follow type as int64.
			nbytes += 8 + 8 + 8;
			byte[] helperUserName = System.Text.Encoding.UTF8.GetBytes(m_helperUserName);
			nbytes += 4 + helperUserName.Length;
			nbytes += 4;	// Battlefield
			// パーティーモンスターデータ
			int numParty = this.m_partyDeckData.Length;
			nbytes += 4;
			// Each card is written as 14 int32 values, 56 bytes.
			nbytes += numParty * (4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4);
			// バトル情報
			int numBattle = this.m_battleData.Length;
			nbytes += 4;
			for (int i = 0; i < numBattle; i++) {
				// A null stage is sized as an empty BattleData, and the write pass does the same,
				// so both passes agree.
				BattleData bd = this.m_battleData [i] ?? new BattleData ();
				int numTreasure = bd.TreasureInfoData != null ? bd.TreasureInfoData.Length : 0;
				int numEnemy = bd.EnemyInfoData != null ? bd.EnemyInfoData.Length : 0;
				nbytes += 4;	// BattleType
				nbytes += 4;	// EventId
				nbytes += 4;	// Num of EnemyInfo
				// Each enemy is 15 int32 values (60 bytes); each treasure is 3 values (12 bytes).
				nbytes += numEnemy * (4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4);
				nbytes += 4;	// Num of Treasureinfo
				nbytes += numTreasure * (4 + 4 + 4);
			}
			// クエスト情報
			if (this.m_questInfo != null) {
				// The quest-info block is an int32 id and an int32 size, then five 8-byte values:
				// 48 bytes, matching what EncodeQuestInfo writes.
				nbytes += 4 + 4 + 8 + 8 + 8 + 8 + 8;
			}
			// 討伐情報
			if (this.m_subjugationInfo != null) {
				// The subjugation block is an id, a size and two int64 ranks: 24 bytes, matching
				// EncodeSubjugationInfo.
				nbytes += 4 + 4 + 8 + 8;
			}
			// ターミネータ
			nbytes += 4;
			
			// バイナリにエンコードする
			byte[] buf = new byte[nbytes];
			// Example: with the default names (9 and 8 bytes), an empty helper name, one card, one
			// battle with two enemies and no optional blocks, the size is 25 + 24 + 8 + 24 + 4 + 4
			// + 4 + 56 + 4 + 136 + 4 = 293 bytes.
			int offset = 0;
			{
				byte[] nbytes_saved = System.BitConverter.GetBytes (questName.Length);
				nbytes_saved.CopyTo (buf, offset);
				offset += nbytes_saved.Length;
				questName.CopyTo (buf, offset);
				offset += questName.Length;
			}
			{
				byte[] nbytes_saved = System.BitConverter.GetBytes (areaName.Length);
				nbytes_saved.CopyTo (buf, offset);
				offset += nbytes_saved.Length;
				areaName.CopyTo (buf, offset);
				offset += areaName.Length;
			}
			// Quest type is written before quest id, and DecodeFromBytes reads them in that same
			// order.
			byte[] questType = System.BitConverter.GetBytes (m_questType);
			byte[] questId = System.BitConverter.GetBytes (m_questId);
			byte[] eventType = System.BitConverter.GetBytes (m_eventType);
			questType.CopyTo (buf, offset);
			offset += questType.Length;
			questId.CopyTo (buf, offset);
			offset += questId.Length;
			eventType.CopyTo (buf, offset);
			offset += eventType.Length;
			byte[] partyNo = System.BitConverter.GetBytes (m_partyNo);
			partyNo.CopyTo (buf, offset);
			offset += partyNo.Length;

			byte[] helperCharaId = System.BitConverter.GetBytes (m_helperCharaId);
			byte[] helperUserId = System.BitConverter.GetBytes (m_helperUserId);
			byte[] helperFollowType = System.BitConverter.GetBytes (m_helperFollowType);
			helperCharaId.CopyTo (buf, offset);
			offset += helperCharaId.Length;
			helperUserId.CopyTo (buf, offset);
			offset += helperUserId.Length;
			helperFollowType.CopyTo (buf, offset);
			offset += helperFollowType.Length;

			{
				byte[] nbytes_saved = System.BitConverter.GetBytes (helperUserName.Length);
				nbytes_saved.CopyTo (buf, offset);
				offset += nbytes_saved.Length;
				helperUserName.CopyTo (buf, offset);
				offset += helperUserName.Length;
			}

			byte[] bfield = System.BitConverter.GetBytes (this.m_stageNo);
			bfield.CopyTo (buf, offset);
			offset += bfield.Length;
			byte[] numPartyDeck = System.BitConverter.GetBytes (numParty);
			numPartyDeck.CopyTo (buf, offset);
			offset += numPartyDeck.Length;
			// パーティーモンスター
			for (int c = 0; c < numParty; c++) {
				CardData cd = this.m_partyDeckData [c];
				byte[] cardId = System.BitConverter.GetBytes (cd.ID);
				byte[] lv = System.BitConverter.GetBytes (cd.Lv);
				byte[] hp = System.BitConverter.GetBytes (cd.HP);
				byte[] str = System.BitConverter.GetBytes (cd.STR);
				byte[] abilitymId1 = System.BitConverter.GetBytes (cd.AddAbility [0].MonsterID);
				byte[] abilityId1 = System.BitConverter.GetBytes (cd.AddAbility [0].AbilityID);
				byte[] abilitymId2 = System.BitConverter.GetBytes (cd.AddAbility [1].MonsterID);
				byte[] abilityId2 = System.BitConverter.GetBytes (cd.AddAbility [1].AbilityID);
				// Attribute and AttackType are narrowed to a byte and then widened to int, so only
				// their low 8 bits are stored in the int32 slot; DecodeFromBytes casts the int
				// straight back to the enum.
				byte[] element = System.BitConverter.GetBytes ((int)(byte)cd.Attribute);
				byte[] attackType = System.BitConverter.GetBytes ((int)(byte)cd.AttackType);
				byte[] chargeMagicId = System.BitConverter.GetBytes (cd.ChargeMagicID);
				byte[] quickMagicId = System.BitConverter.GetBytes (cd.QuickMagicID);
				byte[] abilityId = System.BitConverter.GetBytes (cd.AbilityID);
				byte[] abilityLV = System.BitConverter.GetBytes (cd.AbilityLv);
				// This write order is the order of the 14 reads in the card loop of
				// DecodeFromBytes.
				cardId.CopyTo (buf, offset);
				offset += cardId.Length;
				lv.CopyTo (buf, offset);
				offset += lv.Length;
				hp.CopyTo (buf, offset);
				offset += hp.Length;
				str.CopyTo (buf, offset);
				offset += str.Length;
				abilitymId1.CopyTo(buf, offset);
				offset += abilitymId1.Length;
				abilityId1.CopyTo (buf, offset);
				offset += abilityId1.Length;
				abilitymId2.CopyTo(buf, offset);
				offset += abilitymId2.Length;
				abilityId2.CopyTo (buf, offset);
				offset += abilityId2.Length;
				element.CopyTo (buf, offset);
				offset += element.Length;
				attackType.CopyTo (buf, offset);
				offset += attackType.Length;
				chargeMagicId.CopyTo (buf, offset);
				offset += chargeMagicId.Length;
				quickMagicId.CopyTo (buf, offset);
				offset += quickMagicId.Length;
				abilityId.CopyTo (buf, offset);
				offset += abilityId.Length;
				abilityLV.CopyTo (buf, offset);
				offset += abilityLV.Length;
			}
			// バトル情報
			byte[] numBattleData = System.BitConverter.GetBytes (numBattle);
			numBattleData.CopyTo (buf, offset);
			offset += numBattleData.Length;
			for (int i = 0; i < numBattle; i++) {
				// Substitutes an empty battle for a null slot, as the sizing pass did.
				BattleData bd = this.m_battleData [i] ?? new BattleData ();
				// バトルタイプ・話ID
				byte[] battleType = System.BitConverter.GetBytes ((int)bd.BattleType);
				battleType.CopyTo (buf, offset);
				offset += battleType.Length;
				byte[] eventId = System.BitConverter.GetBytes (bd.EventId);
				eventId.CopyTo (buf, offset);
				offset += eventId.Length;
				// 敵
				int numEnemy = bd.EnemyInfoData != null ? bd.EnemyInfoData.Length : 0;
				byte[] nenemy = System.BitConverter.GetBytes (numEnemy);
				nenemy.CopyTo (buf, offset);
				offset += nenemy.Length;
				for (int c = 0; c < numEnemy; c++) {
					EnemyInfo ei = bd.EnemyInfoData [c];
					byte[] index = System.BitConverter.GetBytes (ei.Index);
					byte[] id = System.BitConverter.GetBytes (ei.Id);
					byte[] hp = System.BitConverter.GetBytes (ei.HP);
					byte[] str = System.BitConverter.GetBytes (ei.STR);
					// Booleans are stored as int32 1 or 0 and read back with a nonzero test.
					byte[] all = System.BitConverter.GetBytes (ei.IsAll ? 1 : 0);
					byte[] targetType = System.BitConverter.GetBytes (ei.AttackTargetType);
					byte[] firstAttackTurn = System.BitConverter.GetBytes (ei.FirstAttackTurn);
					byte[] attackInterval = System.BitConverter.GetBytes (ei.AttackInterval);
					byte[] chargeMagicId = System.BitConverter.GetBytes (ei.ChargeMagicID);
					byte[] chargeMagicFirstTurn = System.BitConverter.GetBytes (ei.ChargeMagicFirstTurn);
					byte[] chargeMagicInterval = System.BitConverter.GetBytes (ei.ChargeMagicInterval);
					byte[] treasure = System.BitConverter.GetBytes (ei.Treasure);
					byte[] treasureNum = System.BitConverter.GetBytes (ei.TreasureNum);
					byte[] treasureType = System.BitConverter.GetBytes (ei.TreasureType);
					byte[] enable = System.BitConverter.GetBytes (ei.Enable ? 1 : 0);
					index.CopyTo (buf, offset);
					offset += index.Length;
					id.CopyTo (buf, offset);
					offset += id.Length;
					hp.CopyTo (buf, offset);
					offset += hp.Length;
					str.CopyTo (buf, offset);
					offset += str.Length;
					all.CopyTo (buf, offset);
					offset += all.Length;
					targetType.CopyTo (buf, offset);
					offset += targetType.Length;
					firstAttackTurn.CopyTo (buf, offset);
					offset += firstAttackTurn.Length;
					attackInterval.CopyTo (buf, offset);
					offset += attackInterval.Length;
					chargeMagicId.CopyTo (buf, offset);
					offset += chargeMagicId.Length;
					chargeMagicFirstTurn.CopyTo (buf, offset);
					offset += chargeMagicFirstTurn.Length;
					chargeMagicInterval.CopyTo (buf, offset);
					offset += chargeMagicInterval.Length;
					treasure.CopyTo (buf, offset);
					offset += treasure.Length;
					treasureNum.CopyTo (buf, offset);
					offset += treasureNum.Length;
					treasureType.CopyTo (buf, offset);
					offset += treasureType.Length;
					enable.CopyTo (buf, offset);
					offset += enable.Length;
				}
				// 宝箱
				int numTreasure = bd.TreasureInfoData != null ? bd.TreasureInfoData.Length : 0;
				byte[] ntreasure = System.BitConverter.GetBytes (numTreasure);
				ntreasure.CopyTo (buf, offset);
				offset += ntreasure.Length;
				for (int t = 0; t < numTreasure; t++) {
					TreasureInfo ti = bd.TreasureInfoData [t];
					byte[] id = System.BitConverter.GetBytes (ti.Treasure);
					byte[] num = System.BitConverter.GetBytes (ti.TreasureNum);
					byte[] type = System.BitConverter.GetBytes (ti.TreasureType);
					id.CopyTo (buf, offset);
					offset += id.Length;
					num.CopyTo (buf, offset);
					offset += num.Length;
					type.CopyTo (buf, offset);
					offset += type.Length;
				}
			}
			// クエスト情報
			if (this.m_questInfo != null) {
				offset = EncodeQuestInfo (buf, offset);
			}
			// 討伐情報
			if (this.m_subjugationInfo != null) {
				offset = EncodeSubjugationInfo (buf, offset);
			}
			{
				// The -1 terminator is what ends the block scan in DecodeFromBytes.
				int terminator = -1;
				byte[] data = System.BitConverter.GetBytes (terminator);
				data.CopyTo (buf, offset);
				offset += data.Length;
			}

			return buf;
		}

		// クエストデータのデコード
		public int DecodeFromBytes (
			int version,
			byte[] buf,
			int offset
		) {
			// Reads data in EncodeToBytes' layout starting at offset and returns the offset just
			// past it, so a caller can keep reading after this data. Lengths and counts are not
			// checked against the buffer, so short or corrupt input makes Array.Copy or
			// BitConverter throw.
			int nbytes = System.BitConverter.ToInt32 (buf, offset);
			offset += 4;
			byte[] dstbytes = new byte[nbytes];
			Array.Copy (buf, offset, dstbytes, 0, nbytes);
			offset += nbytes;
			this.m_questName = System.Text.Encoding.UTF8.GetString (dstbytes);
			int nbytesArea = System.BitConverter.ToInt32(buf, offset);
			offset += 4;
			byte[] dstbytesArea = new byte[nbytesArea];
			Array.Copy (buf, offset, dstbytesArea, 0, nbytesArea);
			offset += nbytesArea;
			this.m_areaName = System.Text.Encoding.UTF8.GetString (dstbytesArea);
			this.m_questType = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_questId = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_eventType = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			// Saves with a version below 104 have no party number, and m_partyNo keeps whatever
			// value it already had.
			if (version >= 104) {
				this.m_partyNo = System.BitConverter.ToInt64 (buf, offset);
				offset += 8;
			}

			this.m_helperCharaId = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_helperUserId = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_helperFollowType = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			nbytes = System.BitConverter.ToInt32 (buf, offset);
			offset += 4;
			dstbytes = new byte[nbytes];
			Array.Copy (buf, offset, dstbytes, 0, nbytes);
			offset += nbytes;
			this.m_helperUserName = System.Text.Encoding.UTF8.GetString (dstbytes);

			this.m_stageNo = System.BitConverter.ToInt32 (buf, offset);
			offset += 4;
			int numPartyDeck = System.BitConverter.ToInt32 (buf, offset);
			offset += 4;
			// SetDefaultData runs first, then the saved HP, STR, abilities and magic overwrite its
			// defaults, so the saved values win.
			this.m_partyDeckData = new CardData[numPartyDeck];
			for (int i = 0; i < numPartyDeck; i++) {
				CardData cd = new CardData ();
				// カードID
				int cardId = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// LV
				int lv = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// デフォルトデータの設定
				cd.SetDefaultData (cardId, lv);
				// HP
				cd.HP = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// ATC
				cd.STR = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 追加アビリティ1/2
				cd.AddAbility[0].MonsterID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				cd.AddAbility[0].AbilityID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				cd.AddAbility[1].MonsterID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				cd.AddAbility[1].AbilityID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 属性
				cd.Attribute = (BelratorGlobal.emElement)System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 攻撃タイプ
				cd.AttackType = (BelratorGlobal.emAttackType)System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// チャージ魔法ID
				cd.ChargeMagicID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// クイック魔法ID
				cd.QuickMagicID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 特性ID
				cd.AbilityID = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 特性LV
				cd.AbilityLv = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 設定
				this.m_partyDeckData[i] = cd;
			}
			// The stage count read here must match the count written by EncodeToBytes for the
			// offsets that follow to line up.
			int numBattle = System.BitConverter.ToInt32 (buf, offset);
			offset += 4;
			this.m_battleData = new BattleData[numBattle];
			for (int i = 0; i < numBattle; i++) {
				BattleData bd = new BattleData ();
				// バトルタイプ・話ID
				bd.BattleType = (BattleData.eBattleType)System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				bd.EventId = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// 敵
				int numEnemy = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				// Arrays are always created, even for a count of 0, so decoded battles have empty
				// arrays rather than null ones.
				bd.EnemyInfoData = new EnemyInfo[numEnemy];
				for (int c = 0; c < numEnemy; c++) {
					EnemyInfo ei = new EnemyInfo ();
					ei.Index = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.Id = System.BitConverter.ToUInt32 (buf, offset);
					offset += 4;
					ei.HP = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.STR = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.IsAll = System.BitConverter.ToInt32 (buf, offset) != 0;
					offset += 4;
					ei.AttackTargetType = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.FirstAttackTurn = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.AttackInterval = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.ChargeMagicID = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.ChargeMagicFirstTurn = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.ChargeMagicInterval = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.Treasure = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.TreasureNum = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.TreasureType = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ei.Enable = System.BitConverter.ToInt32 (buf, offset) != 0;
					offset += 4;
					bd.EnemyInfoData [c] = ei;
				}
				// 宝箱
				int numTreasure = System.BitConverter.ToInt32 (buf, offset);
				offset += 4;
				bd.TreasureInfoData = new TreasureInfo[numTreasure];
				for (int t = 0; t < numTreasure; t++) {
					TreasureInfo ti = new TreasureInfo ();
					ti.Treasure = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ti.TreasureNum = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					ti.TreasureType = System.BitConverter.ToInt32 (buf, offset);
					offset += 4;
					bd.TreasureInfoData [t] = ti;
				}
				this.m_battleData [i] = bd;
			}

			// バージョン3+データ
			if (version >= 103) {
				// Peeks at a block id without moving past it, because each block decoder skips its
				// own id and size. Id 1 is quest info and id 2 is subjugation. Any id of 0 or
				// less, such as the -1 terminator, or an unknown id ends the loop. Versions below
				// 103 have neither the blocks nor the terminator.
				int headerId = System.BitConverter.ToInt32 (buf, offset);
				while (headerId > 0) {
					bool bDefault = false;
					switch (headerId) {
					case 1:
						offset = DecodeQuestInfo (buf, offset);
						break;
					case 2:
						offset = DecodeSubjugationInfo (buf, offset);
						break;
					default:
						bDefault = true;
						break;
					}
					if (!bDefault) {
						headerId = System.BitConverter.ToInt32 (buf, offset);
					} else {
						headerId = -1;
					}
				}
				// Skips the 4-byte terminator; after an unknown id it skips only that id, not the
				// body of the block.
				offset += 4;	// data terminator
			}
			// Marks the object as restored from saved data.
			this.m_bResumed = true;
			return offset;
		}

		// クエスト情報を出力
		int EncodeQuestInfo (
			byte[] buf,
			int offset
		) {
			// Writes block 1: the id, the size value, then DispNo, UseMP, State, QuestRemainTime
			// and OpenKeyType as 8-byte values that the decoder reads back as int64. The decoder
			// steps over the stored size without reading it.
			int fid = 1;	// File ID
			int fsize = 8 + 8 + 8 + 8 + 8 + 8;	// ファイルサイズ
			// IDとサイズ
			byte[] header = System.BitConverter.GetBytes (fid);
			byte[] hsize = System.BitConverter.GetBytes (fsize);
			header.CopyTo (buf, offset);
			offset += header.Length;
			hsize.CopyTo (buf, offset);
			offset += hsize.Length;
			// クエスト表示番号/MP/状態/残り時間/開放方法
			byte[] dispNo = System.BitConverter.GetBytes (this.m_questInfo.DispNo);
			byte[] useMp = System.BitConverter.GetBytes (this.m_questInfo.UseMP);
			byte[] state = System.BitConverter.GetBytes (this.m_questInfo.State);
			byte[] remain = System.BitConverter.GetBytes (this.m_questInfo.QuestRemainTime);
			byte[] openType = System.BitConverter.GetBytes (this.m_questInfo.OpenKeyType);
			dispNo.CopyTo (buf, offset);
			offset += dispNo.Length;
			useMp.CopyTo (buf, offset);
			offset += useMp.Length;
			state.CopyTo (buf, offset);
			offset += state.Length;
			remain.CopyTo (buf, offset);
			offset += remain.Length;
			openType.CopyTo (buf, offset);
			offset += openType.Length;
			return offset;
		}

		// クエスト情報を解析
		int DecodeQuestInfo (
			byte[] buf,
			int offset
		) {
            // Replaces any existing quest info. QuestId, type, event type and name are copied from
            // fields that DecodeFromBytes has already read, so this must run after that header has
            // been read. Text is set to empty because it is not saved.
            this.m_questInfo = new LandeLor.Net.QuestShow.Response.QuestInfo();
			offset += 4;	// FID
			offset += 4;	// ファイルサイズ
			// クエスト表示番号/MP/状態/残り時間/開放方法
			this.m_questInfo.DispNo = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_questInfo.QuestId = m_questId;
			this.m_questInfo.QuestType = m_questType;
			this.m_questInfo.EventType = m_eventType;
			this.m_questInfo.QuestName = m_questName;
			this.m_questInfo.Text = string.Empty;

			this.m_questInfo.UseMP = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_questInfo.State = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_questInfo.QuestRemainTime = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_questInfo.OpenKeyType = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			return offset;
		}

		// 討伐情報を出力
		int EncodeSubjugationInfo (
			byte[] buf,
			int offset
		) {
			// Writes block 2 with only the daily and total ranks; the nested Result is not saved.
			int fid = 2;	// File ID
			int fsize = 4 + 4 + 8 + 8;	// ファイルサイズ
			// IDとサイズ
			byte[] header = System.BitConverter.GetBytes (fid);
			byte[] hsize = System.BitConverter.GetBytes (fsize);
			header.CopyTo (buf, offset);
			offset += header.Length;
			hsize.CopyTo (buf, offset);
			offset += hsize.Length;
			// DailyRank/TotalRank
			byte[] dailyRank = System.BitConverter.GetBytes (this.m_subjugationInfo.DailyRank);
			byte[] totalRank = System.BitConverter.GetBytes (this.m_subjugationInfo.TotalRank);
			dailyRank.CopyTo (buf, offset);
			offset += dailyRank.Length;
			totalRank.CopyTo (buf, offset);
			offset += totalRank.Length;
			return offset;
		}

		// 討伐情報を解析
		int DecodeSubjugationInfo (
			byte[] buf,
			int offset
		) {
			// Creates a new object whose Result stays null, because only the two ranks are
			// restored.
			this.m_subjugationInfo = new QuestData.SubjugationInfoData();
			offset += 4;	// FID
			offset += 4;	// ファイルサイズ
			// DailyRank/TotalRank
			this.m_subjugationInfo.DailyRank = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			this.m_subjugationInfo.TotalRank = System.BitConverter.ToInt64 (buf, offset);
			offset += 8;
			return offset;
		}
		
		// 戦闘情報
		public class BattleData
		{
			/// <summary>
			/// Values are stored as int32 in the saved bytes, so reordering members changes the
			/// meaning of existing saves. NUM_BATTLE_TYPE serves as the loop bound in
			/// SetBattleType.
			/// </summary>
			public enum eBattleType {
				NORMAL,
				BOSS,
				TREASURE,
				EVENT,
				NUM_BATTLE_TYPE
			};
			private eBattleType m_battleType;
			
			private EnemyInfo[] m_enemyInfo;
			private TreasureInfo[] m_treasureInfo;

			private int m_eventId;

			/// <summary>
			/// Clear statistics exist only in memory; EncodeToBytes does not write them.
			/// </summary>
			private int m_clearTurn;
			private int m_clearAnsNum;
			private float m_clearTime;
			private bool m_bSuccess;

			public BattleData () {
			}

			public bool Success {
				get {
					return this.m_bSuccess;
				}
				set {
					this.m_bSuccess = value;
				}
			}
			
			public int ClearTurn {
				get {
					return this.m_clearTurn;
				}
				set {
					this.m_clearTurn = value;
				}
			}
			public int ClearAnswerNum {
				get {
					return this.m_clearAnsNum;
				}
				set {
					this.m_clearAnsNum = value;
				}
			}

			public float ClearTime {
				get {
					return this.m_clearTime;
				}
				set {
					this.m_clearTime = value;
				}
			}

			/// <summary>
			/// クリアターン数を記録する
			/// </summary>
			/// <param name="turn">
			/// 何ターン使った？
			/// </param>
			/// <param name="ansNum">
			/// 解答数
			/// </param>
			public void RecordClearTurn (
				int turn,
				int ansNum
			) {
				// Sets the turn count and the answer count together; ClearTime and Success are
				// left unchanged.
				this.m_clearTurn = turn;
				this.m_clearAnsNum = ansNum;
			}
			public EnemyInfo[] EnemyInfoData {
				get {
					return this.m_enemyInfo;
				}
				set {
					this.m_enemyInfo = value;
				}
			}
			public TreasureInfo[] TreasureInfoData {
				get {
					return this.m_treasureInfo;
				}
				set {
					this.m_treasureInfo = value;
				}
			}
			public int EventId {
				get {
					return this.m_eventId;
				}
				set {
					this.m_eventId = value;
				}
			}
			// バトルタイプ
			public eBattleType BattleType {
				get {
					return this.m_battleType;
				}
				set {
					this.m_battleType = value;
				}
			}
			/// <summary>
			/// Compares the name with each enum member's name, case-sensitively, and falls back to
			/// NORMAL when nothing matches: "BOSS" gives BOSS, while "boss" gives NORMAL. A null
			/// name throws.
			/// </summary>
			public void SetBattleType (string name) {
				this.m_battleType = eBattleType.NORMAL;
				for (int i = 0; i < (int)eBattleType.NUM_BATTLE_TYPE; i++) {
					if (name.CompareTo (((eBattleType)i).ToString ()) == 0) {
						this.m_battleType = (eBattleType)i;
						break;
					}
				}
			}
			public EnemyInfo[] NewEnemyInfoArray (int numEnemy) {
				return new EnemyInfo[numEnemy];
			}
			public EnemyInfo NewEnemyInfo () {
				return new EnemyInfo ();
			}
		}

		/// <summary>
		/// Per-enemy settings for one battle. The constructor assigns every field again, so its
		/// values win over the field initializers; for example HP starts at 100, not -1.
		/// </summary>
		public class EnemyInfo
		{
			/// <summary>
			/// Not part of the saved bytes and never set by Setup.
			/// </summary>
			private EnemyData m_data;

			private int m_index = -1;	// 位置
			private uint m_id;			// ID
			/// <summary>
			/// Neither Setup nor the byte encoding sets the level, so it stays 1 after loading.
			/// </summary>
			private int m_lv = 1;		// LV
			private int m_hp = -1;		// HP
			private int m_str = -1;		// ATK
			private int m_treasure = -1;	// 宝箱アイテムID
			private int m_treasureType = 0;	// コモン・レア
			private int m_treasureNum = 0;	// コモン・レア

			private int m_firstAttackTurn = 1;
			private int m_attackInterval = 1;

			private int m_chargeMagicId = -1;
			private int m_chargeMagicFirstTurn = 4;
			private int m_chargeMagicInterval = 4;

			private int m_attackTargetType = 0;
			private bool m_isAll = false;

			private bool m_enable = false;

			public EnemyInfo () {
				this.m_data = null;
				this.m_index = -1;
				this.m_id = 0;
				this.m_lv = 1;
				this.m_hp = 100;
				this.m_str = 10;
				this.m_treasure = -1;
				this.m_treasureType = 0;
				this.m_treasureNum = 0;
				this.m_firstAttackTurn = 1;
				this.m_attackInterval = 1;
				this.m_chargeMagicId = -1;
				this.m_chargeMagicFirstTurn = 4;
				this.m_chargeMagicInterval = 4;
				this.m_attackTargetType = 0;
				this.m_isAll = false;
				this.m_enable = false;
			}

			// ID
			public uint Id {
				get {
					return this.m_id;
				}
				set {
					this.m_id = value;
				}
			}
			// モンスターNo
			public int MonsterNo {
				get {
					// Keeps the last four decimal digits of Id: 1230045 gives 45.
					return (int)(this.m_id % 10000);
				}
			}
			// Enable
			public bool Enable {
				get {
					return this.m_enable;
				}
				set {
					this.m_enable = value;
				}
			}
			// 位置
			public int Index {
				get {
					return this.m_index;
				}
				set {
					this.m_index = value;
				}
			}
			public int LV {
				get {
					return this.m_lv;
				}
				set {
					this.m_lv = value;
				}
			}
			public int HP {
				get {
					return this.m_hp;
				}
				set {
					this.m_hp = value;
				}
			}
			public int STR {
				get {
					return this.m_str;
				}
				set {
					this.m_str = value;
				}
			}
			public bool IsAll {
				get {
					return this.m_isAll;
				}
				set {
					this.m_isAll = value;
				}
			}
			public int AttackTargetType {
				get {
					return this.m_attackTargetType;
				}
				set {
					this.m_attackTargetType = value;
				}
			}
			public int FirstAttackTurn {
				get {
					return this.m_firstAttackTurn;
				}
				set {
					this.m_firstAttackTurn = value;
				}
			}
			public int AttackInterval {
				get {
					return this.m_attackInterval;
				}
				set {
					this.m_attackInterval = value;
				}
			}
			// チャージ魔法のID
			public int ChargeMagicID {
				get {
					return this.m_chargeMagicId;
				}
				set {
					this.m_chargeMagicId = value;
				}
			}
			public int ChargeMagicFirstTurn {
				get {
					return this.m_chargeMagicFirstTurn;
				}
				set {
					this.m_chargeMagicFirstTurn = value;
				}
			}
			public int ChargeMagicInterval {
				get {
					return this.m_chargeMagicInterval;
				}
				set {
					this.m_chargeMagicInterval = value;
				}
			}
			public int Treasure {
				get {
					return this.m_treasure;
				}
				set {
					this.m_treasure = value;
				}
			}
			public int TreasureType {
				get {
					return this.m_treasureType;
				}
				set {
					this.m_treasureType = value;
				}
			}
			public int TreasureNum {
				get {
					return this.m_treasureNum;
				}
				set {
					this.m_treasureNum = value;
				}
			}
			public EnemyData Data {
				get {
					return this.m_data;
				}
				set {
					this.m_data = value;
				}
			}
		}
		public class TreasureInfo
		{
			/// <summary>
			/// The default constructor gives type 3, id 3 and count 1. A rank of -1 means the rank
			/// has not been looked up yet.
			/// </summary>
			private int m_treasure = 3;
			private int m_treasureType = 3;
			private int m_treasureNum = 1;
			private int m_rank = -1;

			public TreasureInfo () {
				this.m_treasureType = 3;
				this.m_treasure = 3;
				this.m_treasureNum = 1;
				this.m_rank = -1;
			}
			/// <summary>
			/// Arguments are type, id, count, which is a different order from the property list.
			/// </summary>
			public TreasureInfo (int type, int id, int num = 1) {
				this.m_treasureType = type;
				this.m_treasure = id;
				this.m_treasureNum = num;
				this.m_rank = -1;
			}

			public int TreasureType {
				get {
					return this.m_treasureType;
				}
				set {
					this.m_treasureType = value;
				}
			}
			public int Treasure {
				get {
					return this.m_treasure;
				}
				set {
					this.m_treasure = value;
				}
			}
			public int TreasureNum {
				get {
					return this.m_treasureNum;
				}
				set {
					this.m_treasureNum = value;
				}
			}
			public int Rank {
				get {
					// Looks the rank up lazily from the item's type and id. The result is cached
					// only when it is positive, so a result of 0 or less is looked up again on the
					// next read.
					if (this.m_rank <= 0) {
						this.m_rank = LanbeTix.Singleton<BelratorGlobal>.Instance.GetItemRarity (this.m_treasureType, this.m_treasure);
					}
					return this.m_rank;
				}
			}
		}
		public class GhostData
		{
			private string m_name;                       	// 名前
			private int m_lv;                     		// LV
			private string m_profileText;
			private long m_charaId;
			private long m_charaLv;
			/// <summary>
			/// Both arrays are null under the default constructor. Encode, GetClearWave,
			/// SetClearWave, GetAnswerTime and SetAnswerTime need them to have been created by the
			/// two-argument constructor or by Decode.
			/// </summary>
			private int[] m_clearWave;					// モンスター何匹目で倒した？
			private float[] m_answerTime;				// クエスト進入から何秒で解答したか
			private int m_rank;							// 連続正解数ランキング
			private int m_prevRank;						// ひとつ前の順位

			public GhostData () {
				this.m_name = "ghost_name";
				this.m_lv = 1;
				this.m_profileText = "ghost_profile";
				this.m_charaId = 1;
				this.m_charaLv = 1;
				this.m_clearWave = null;
				this.m_answerTime = null;
				this.m_rank = 0;
				this.m_prevRank = 0;
			}

			/// <summary>
			/// Sets only the two arrays; the name, profile and levels keep their type defaults
			/// (null and 0) rather than the placeholders the default constructor uses.
			/// </summary>
			public GhostData (int numWave, int numAnswer) {
				this.m_clearWave = new int[numWave];
				this.m_answerTime = new float[numAnswer];
			}

			// 名前
			public string Name {
				get {
					return this.m_name;
				}
				set {
					this.m_name = value;
				}
			}
			public int LV {
				get {
					return this.m_lv;
				}
				set {
					this.m_lv = value;
				}
			}
			// ●ゴーストユーザ一言
			public string ProfileText {
				get {
					return this.m_profileText;
				}
				set {
					this.m_profileText = value;
				}
			}
			// ○ゴーストユーザ破魔式ID
			public long CharaID {
				get {
					return this.m_charaId;
				}
				set {
					this.m_charaId = value;
				}
			}
			// ○ゴーストユーザ破魔式LV
			public long CharaLV {
				get {
					return this.m_charaLv;
				}
				set {
					this.m_charaLv = value;
				}
			}
			// ○連続正解数ランキング順位
			public int Rank {
				get {
					return this.m_rank;
				}
				set {
					this.m_rank = value;
				}
			}
			// ●ひとつ前の順位
			public int PrevRank {
				get {
					return this.m_prevRank;
				}
				set {
					this.m_prevRank = value;
				}
			}

			public int GetNumWave () {
				// Returns 0 when the array has never been created.
				return this.m_clearWave != null ? this.m_clearWave.Length : 0;
			}

			// ○モンスターを倒したときの回答数
			public int GetClearWave (
				int waveIndex
			) {
				// An index past the end is clamped to the last element: with 3 waves, index 5
				// reads index 2. Negative indexes are not clamped, and an empty array gives index
				// -1, which throws.
				int index = waveIndex < this.m_clearWave.Length ? waveIndex : this.m_clearWave.Length - 1;
				return this.m_clearWave [index];
			}

			// ○モンスターを倒したときの回答数を設定
			public void SetClearWave (
				int waveIndex,
				int numAnswer
			) {
				int index = waveIndex < this.m_clearWave.Length ? waveIndex : this.m_clearWave.Length - 1;
				this.m_clearWave [index] = numAnswer;
			}

			public int GetNumAnswerTime () {
				return this.m_answerTime != null ? this.m_answerTime.Length : 0;
			}

			// ○クエスト開始から解答までの時間
			public float GetAnswerTime (
				int questionIndex
			) {
				int index = questionIndex < this.m_answerTime.Length ? questionIndex : this.m_answerTime.Length - 1;
				return this.m_answerTime [index];
			}

			// ○解答時間を記録
			public void SetAnswerTime (
				int questionIndex,
				bool isCorrect,
				float ansTime
			) {
				// A time of zero or less becomes 0.0001 so the sign can still carry correctness. A
				// correct 2.5 is stored as 2.5, a wrong 2.5 as -2.5, and a wrong 0 as -0.0001.
				// Indexes are clamped as in GetAnswerTime.
				if (ansTime <= 0.0f) {
					ansTime = 0.0001f;
				}
				ansTime = isCorrect ? ansTime : -ansTime;
				int index = questionIndex < this.m_answerTime.Length ? questionIndex : this.m_answerTime.Length - 1;
				this.m_answerTime [index] = ansTime;
			}

			// エンコード
			public string Encode () {
				// Packs the header, two int32 counts, the clear-wave ints and the answer-time
				// floats, then Base64-encodes the result. With 3 waves and 10 answers that is 4 +
				// 4 + 4 + 12 + 40 = 64 bytes, or 88 Base64 characters.
				byte[] header = new byte[]{ 0x47, 0x53, 0x30, 0x30 };	// GS00
				byte[] size0 = System.BitConverter.GetBytes (this.m_clearWave.Length);
				byte[] size1 = System.BitConverter.GetBytes (this.m_answerTime.Length);
				int len = header.Length + 4 + 4 + 4 * this.m_clearWave.Length + 4 * this.m_answerTime.Length;
				byte[] work = new byte[len];
				int wptr = 0;
				header.CopyTo (work, wptr);
				wptr += header.Length;
				size0.CopyTo (work, wptr);
				wptr += size0.Length;
				size1.CopyTo (work, wptr);
				wptr += size1.Length;
				for (int i = 0; i < this.m_clearWave.Length; i++) {
					byte[] data = System.BitConverter.GetBytes (this.m_clearWave [i]);
					data.CopyTo (work, wptr);
					wptr += 4;
				}
				for (int i = 0; i < this.m_answerTime.Length; i++) {
					byte[] data = System.BitConverter.GetBytes (this.m_answerTime[i]);
					data.CopyTo (work, wptr);
					wptr += 4;
				}
				string dstData = System.Convert.ToBase64String (work);
				return dstData;
			}

			// デコード
			public bool Decode (
				string srcData
			) {
				// データ
				byte[] bytes = System.Convert.FromBase64String(srcData);
				// Returns false for fewer than 12 bytes, a wrong header, or a length that does not
				// match the counts; on false the existing arrays are left unchanged. Text that is
				// not Base64 throws a FormatException instead of returning false.
				if (bytes.Length < 4 + 4 + 4) {
					return false;
				}
				// ヘッダ
				if (bytes [0] != 0x47 || bytes [1] != 0x53 || bytes [2] != 0x30 || bytes [3] != 0x30) {
					return false;
				}
				// サイズ
				int rptr = 4;
				int size0 = System.BitConverter.ToInt32(bytes, rptr);
				rptr += 4;
				int size1 = System.BitConverter.ToInt32(bytes, rptr);
				rptr += 4;
				// The length must match exactly: counts of 3 and 10 require exactly 64 bytes.
				if (bytes.Length != 4 + 4 + 4 + 4 * size0 + 4 * size1) {
					return false;
				}
				this.m_clearWave = new int[size0];
				for (int i = 0; i < size0; i++) {
					int data = System.BitConverter.ToInt32 (bytes, rptr);
					this.m_clearWave [i] = data;
					rptr += 4;
				}
				this.m_answerTime = new float[size1];
				for (int i = 0; i < size1; i++) {
					float data = System.BitConverter.ToSingle (bytes, rptr);
					this.m_answerTime [i] = data;
					rptr += 4;
				}
				return true;
			}
		}

		public class SubjugationInfoData
		{
			private long m_dailyRank;	// 本日の順位
			private long m_totalRank;	// 過去最高の順位

			/// <summary>
			/// Stored only in memory; the byte encoding covers just the two ranks.
			/// </summary>
			private SubjugationResult m_result;

			public SubjugationInfoData()
			{
			}

			// 本日の順位
			public long DailyRank
			{
				get
				{
					return this.m_dailyRank;
				}
				set
				{
					this.m_dailyRank = value;
				}
			}

			// 過去最高の順位
			public long TotalRank
			{
				get
				{
					return this.m_totalRank;
				}
				set
				{
					this.m_totalRank = value;
				}
			}

			public SubjugationResult Result
			{
				get
				{
					return this.m_result;
				}
				set
				{
					this.m_result = value;
				}
			}

			public class SubjugationResult
			{
				private long m_clearNum;			// 倒した数
				private List<TreasureInfo> m_rewardList;	// 報酬リスト
				private long m_rankingFlag;			// ランキングフラグ
				private long m_dailyRank;			// 本日の順位
				private long m_totalRank;			// 過去最高の順位
				private long m_remainTime;			// 残り時間
				private long m_getTime;				// 取得した日時

				public SubjugationResult()
				{
				}

				// 倒した数
				public long ClearNum
				{
					get
					{
						return this.m_clearNum;
					}
					set
					{
						this.m_clearNum = value;
					}
				}

				//報酬リスト
				public List<TreasureInfo> RewardList
				{
					get
					{
						return this.m_rewardList;
					}
					set
					{
						this.m_rewardList = value;
					}
				}

				//報酬リスト数
				public int NumReward
				{
					get
					{
						// Returns 0 until a reward list has been assigned.
						return this.m_rewardList != null ? this.m_rewardList.Count : 0;
					}
				}

				//報酬
				public TreasureInfo GetReward (
					int index
				) {
					// No bounds or null check: RewardList must have been set and the index must be
					// in range.
					return this.m_rewardList [index];
				}

				// ランキングフラグ
				public long RankingFlag
				{
					set
					{
						this.m_rankingFlag = value;
					}
					get
					{
						return this.m_rankingFlag;
					}
				}

				// 本日の順位
				public long DailyRank
				{
					set
					{
						this.m_dailyRank = value;
					}
					get
					{
						return this.m_dailyRank;
					}
				}

				// 過去最高の順位
				public long TotalRank
				{
					set
					{
						this.m_totalRank = value;
					}
					get
					{
						return this.m_totalRank;
					}
				}

				// 残り時間
				public long RemainTime
				{
					set
					{
						this.m_remainTime = value;
					}
					get
					{
						return this.m_remainTime;
					}
				}

				// 今の残り時間
				public long CurrentRemainTime
				{
					get
					{
						// Adds the remaining time to the moment it was fetched and subtracts the
						// current Unix time. A fetch at 1000 with 600 remaining, read at 1300,
						// gives 300. The result goes negative once the time has run out. GetTime
						// must be set first, otherwise the count runs from 0.
						long current = LanbeTix.Utility.GetCurrentUnixTime();
						long remain = this.m_getTime + this.m_remainTime - current;
						return remain;
					}
				}

				// 残り時間を取得した時刻
				public long GetTime
				{
					set
					{
						this.m_getTime = value;
					}
				}
			}
		}

		public class QuestResult
		{
			/// <summary>
			/// One answered question. Correct is stored as an int as passed in, not as a bool.
			/// </summary>
			public class QuizResult {
				private int m_quizId;
				private int m_genreNo;
				private int m_correct;
				private float m_answerTime;

				public QuizResult () {}

				public int ID {
					get {
						return this.m_quizId;
					}
					set {
						this.m_quizId = value;
					}
				}
				public int GenreNo {
					get {
						return this.m_genreNo;
					}
					set {
						this.m_genreNo = value;
					}
				}
				public int Correct {
					get {
						return this.m_correct;
					}
					set {
						this.m_correct = value;
					}
				}
				public float AnswerTime {
					get {
						return this.m_answerTime;
					}
					set {
						this.m_answerTime = value;
					}
				}
			}

			/// <summary>
			/// The constructor creates all four lists, so the count and get methods never see null.
			/// </summary>
			private eQuestStatus m_status;
			private List<TreasureInfo> m_treasureList;
			private List<TreasureInfo> m_rewardList;
			private long m_getTime;
			private long m_nextQuestId;
			private long m_scoreId;
			private List<QuizResult> m_quizResult4;
			private List<QuizResult> m_quizResult2;

			public QuestResult () {
				this.m_treasureList = new List<TreasureInfo> ();
				this.m_rewardList = new List<TreasureInfo> ();
				this.m_quizResult4 = new List<QuizResult> ();
				this.m_quizResult2 = new List<QuizResult> ();
				this.m_status = eQuestStatus.NOT_ENTER;
				this.m_nextQuestId = 0;
				this.m_scoreId = 0;
			}

			// 残り時間を取得した時刻
			public long GetTime {
				set {
					this.m_getTime = value;
				}
				get {
					return this.m_getTime;
				}
			}
			// 状態種別
			public eQuestStatus Status {
				get {
					return this.m_status;
				}
				set {
					this.m_status = value;
				}
			}
			/// <summary>
			/// No ordering is enforced; any status can follow any other.
			/// </summary>
			public void SetQuestStatusStart () {
				this.m_status = eQuestStatus.IN_PROGRESS;
			}
			public void SetQuestStatusSuccess () {
				this.m_status = eQuestStatus.SUCCESS;
			}
			public void SetQuestStatusFailed () {
				this.m_status = eQuestStatus.FAILED;
			}
			public bool IsSuccess () {
				return this.m_status == eQuestStatus.SUCCESS;
			}
			// 次のクエスト
			public long NextQuestID {
				get {
					return this.m_nextQuestId;
				}
				set {
					this.m_nextQuestId = value;
				}
			}
			public long ScoreID {
				get {
					return this.m_scoreId;
				}
				set {
					this.m_scoreId = value;
				}
			}
			// 宝箱リスト
			public int NumTreasure {
				get {
					return this.m_treasureList.Count;
				}
			}
			public TreasureInfo GetTreasure (int index) {
				// An index at or past the end returns null; a negative index throws from the List
				// indexer.
				return index < this.m_treasureList.Count ? this.m_treasureList [index] : null;
			}
			/// <summary>
			/// Builds a new TreasureInfo whose rank is looked up later. The overload below stores
			/// the passed instance itself, so later changes to it show up in the list.
			/// </summary>
			public void AddTreasure (int treasureId, int type, int num) {
				TreasureInfo ti = new TreasureInfo ();
				ti.Treasure = treasureId;
				ti.TreasureType = type;
				ti.TreasureNum = num;
				this.m_treasureList.Add (ti);
			}
			public void AddTreasure (TreasureInfo treasure) {
				this.m_treasureList.Add (treasure);
			}
			public void ClearTreasure () {
				this.m_treasureList.Clear ();
			}

			//報酬リスト
			public int NumReward {
				get {
					return this.m_rewardList.Count;
				}
			}
			public TreasureInfo GetReward (int index) {
				return index < this.m_rewardList.Count ? this.m_rewardList [index] : null;
			}
			public void AddReward (int treasureId, int type, int num) {
				TreasureInfo ti = new TreasureInfo ();
				ti.Treasure = treasureId;
				ti.TreasureType = type;
				ti.TreasureNum = num;
				this.m_rewardList.Add (ti);
			}
			public void AddReward (TreasureInfo treasure) {
				this.m_rewardList.Add (treasure);
			}
			public void ClearReward () {
				this.m_rewardList.Clear ();
			}

			// 4択成績
			public int NumQuizResult4 () {
				return this.m_quizResult4.Count;
			}
			public QuizResult GetQuizResult4 (int index) {
				return index < this.m_quizResult4.Count ? this.m_quizResult4[index] : null;
			}

			// 2択成績
			public int NumQuizResult2 () {
				return this.m_quizResult2.Count;
			}
			public QuizResult GetQuizResult2 (int index) {
				return index < this.m_quizResult2.Count ? this.m_quizResult2[index] : null;
			}

			// 4択成績の登録
			public void AddQuizResult4 (int id, int genre, int correct, float answerTime) {
				QuizResult qr = new QuizResult ();
				qr.ID = id;
				qr.GenreNo = genre;
				qr.Correct = correct;
				qr.AnswerTime = answerTime;
				this.m_quizResult4.Add (qr);
			}

			// 2択成績の登録
			public void AddQuizResult2 (int id, int genre, int correct, float answerTime) {
				QuizResult qr = new QuizResult ();
				qr.ID = id;
				qr.GenreNo = genre;
				qr.Correct = correct;
				qr.AnswerTime = answerTime;
				this.m_quizResult2.Add (qr);
			}

			// 4択・2択の消去
			public void ClearQuizResult () {
				// Clears both quiz lists; the treasure and reward lists have their own clear
				// methods.
				this.m_quizResult4.Clear ();
				this.m_quizResult2.Clear ();
			}
		}
	}
}
