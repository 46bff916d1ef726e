/*
 * Holds game-wide state reached through LanbeTix.Singleton: version numbers, player, card and
 * friend info objects, quest hand-off data and the static data tables parsed from an asset bundle.
 * After login, LoadDataAfterLogin starts Lua script and table requests on one shared
 * AssetBundleRequests object, TableDataLoadCB parses each named TextAsset through its Set method,
 * and IsReadyLuaScript is polled until every request on that object has finished. The stat helpers
 * read the monster table and the five grow-up tables, so they can only run once those tables are
 * loaded. Persistent UI is also kept here and torn down together by ToErrScene, Dispose and
 * OnCacheClear: the main menu, popups, talk frame and camera, the character icon pool and two
 * preloaded character models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Net;
using LandeLor;
using LandeLor.Core;
using LandeLor.Net;
using LandeLor.GameMain;
using LandeLor.GameCommon;

namespace LandeLor.Game
{
	/// <summary>
	/// Dispose and OnCacheClear run the same teardown steps, and each step checks for null first,
	/// so either can run more than once.
	/// </summary>
	public class BelratorGlobal : LanbeTix.Singleton<BelratorGlobal> , System.IDisposable
	{
#region ENUM
		/// <summary>
		/// NUM_ATTACK_TYPE comes last, so its value of 5 equals the number of members before it.
		/// </summary>
		public enum emAttackType : byte
		{
			NORMAL = 0,
			SLASH,
			BITE,
			STAB,
			MAGIC,
			NUM_ATTACK_TYPE
		}
		/// <summary>
		/// NUM_ELEMENT is 5, the number of members before it, UNKONWN included.
		/// </summary>
		public enum emElement : byte
		{
			UNKONWN = 0,
			FIRE,
			WATER,
			TREE,
			NONE,
			NUM_ELEMENT
		}
		/// <summary>
		/// NUM_RACE is 9, the number of members before it, UNKNOWN included.
		/// </summary>
		public enum emRace : int
		{
			UNKNOWN = 0,
			DEMIHUMAN,
			EIDOLON,
			BEAST,
			RICH,
			GOD,
			GEINI,
			ASMODIAN,
			DRAGON,
			NUM_RACE
		}
		/// <summary>
		/// GetNeadToDoMapAnimId and GetNeadToDoMapChange switch on these ids, and MAP_COUNT matches
		/// their number.
		/// </summary>
		public const int MAP_ID_KINGDOM			= 1;
		public const int MAP_ID_UNDER_GROUND	= 2;
		public const int MAP_ID_FLOAT_ISLAND	= 3;
		public const int MAP_COUNT				= 3;

		/// <summary>
		/// GetNeadToDoMapAnimId returns these values, and they are also the keys passed to
		/// clSaveData.IsMapAnimEnd; m_map_anim_info lists its six entries in the same order.
		/// </summary>
		public const int MAP_ANIM_ID_01_00		= 1;
		public const int MAP_ANIM_ID_01_01		= 2;
		public const int MAP_ANIM_ID_03_00		= 3;
		public const int MAP_ANIM_ID_03_01		= 4;
		public const int MAP_ANIM_ID_03_02		= 5;
		public const int MAP_ANIM_ID_3b_00		= 6;

		/// <summary>
		/// The map change codes start at 1000, so they can never collide with the animation ids 1
		/// to 6 or with -1, which means nothing to do.
		/// </summary>
		public const int MAP_CHANGE_KINGDOM_TO_UNDER	= 1000;
		public const int MAP_CHANGE_UNDER_TO_KINGDOM	= 1001;
		public const int MAP_CHANGE_KINGDOM_TO_FLOAT	= 1002;

		/// <summary>
		/// Values of MapAreaInfo.AreaState; this class only ever tests for AREA_STATE_CLEAR.
		/// </summary>
		public const int AREA_STATE_LOCK		= 1;
		public const int AREA_STATE_UNLOCK		= 2;
		public const int AREA_STATE_CLEAR		= 3;

		/// <summary>
		/// Unity layer indices must lie in 0 to 31, and every value here is inside that range.
		/// </summary>
		public static class Layer
		{
			public const int Character = 20;
			public const int Effect = 21;
			public const int DemoCamera = 22;
			public const int TopCamera = 23;
			public const int HudEffect = 25;
			public const int TalkCharacter = 26;
			public const int HideLayer = 30;
		}

		/// <summary>
		/// An immutable map, sub-map and animation index triple; the private parameterless
		/// constructor forces callers to supply all three.
		/// </summary>
		public class MapAnimInfo
		{
			private MapAnimInfo() {}

			public MapAnimInfo( int id, int sub, int anim_idx )
			{
				m_map_id		= id;
				m_map_sub_id	= sub;
				m_anim_idx		= anim_idx;
			}
			public int MapId	{ get { return m_map_id; } }
			public int MapSubId	{ get { return m_map_sub_id; } }
			public int AnimIdx	{ get { return m_anim_idx; } }

			private int m_map_id;
			private int m_map_sub_id;
			private int m_anim_idx;
		}

#endregion// ENUM

		/// <summary>
		/// The version fields are seeded from AppEnvAlt when the singleton is built, and the
		/// setters below may overwrite them.
		/// </summary>
		private int m_app_ver = AppEnvAlt.AppVer;
		private int m_protocol_ver = AppEnvAlt.ProtoVer;
		private int m_data_ver = AppEnvAlt.DataVer;
		/// <summary>
		/// LoadPowerOnData builds its message resource path from this value, so it must be set
		/// before that call.
		/// </summary>
		private string m_setting_language = "JP";

		public int AppVer
		{
			get { return m_app_ver; }
			set{ m_app_ver = value; }
		}

		public int ProtocolVer
		{
			get { return m_protocol_ver; }
			set{ m_protocol_ver = value; }
		}

		public int DataVer
		{
			get { return m_data_ver; }
			set{ m_data_ver = value; }
		}

		public string SettingLanguage
		{
			get { return m_setting_language; }
			set { m_setting_language = value; }
		}

		private bool m_code103 = false;
		/// <summary>
		/// Chooses which base URL InformationUrl builds from.
		/// </summary>
		public bool Code103
		{
			get { return m_code103; }
			set { m_code103 = value; }
		}

		bool m_code_opt_receive_btn = false;
		public bool Code_Opt_Receive
		{
			get { return m_code_opt_receive_btn; }
			set { m_code_opt_receive_btn = value; }
		}

		public bool m_smartbeat_valid = false;

		private bool NetEmulation_ = false;
		/// <summary>
		/// The setter copies the value into UrlRequestManager.Instance.Emulation so the two stay in
		/// step; the getter only returns the local copy.
		/// </summary>
		public bool NetEmulation
		{
			get {return NetEmulation_;}
			set {
					NetEmulation_ = value;
					LanbeTix.Net.UrlRequestManager.Instance.Emulation = value;
				}
		}

		public int SuspendZaltevikId;
		public string SuspendZaltevikCode;

		/// <summary>
		/// Returns the first animation whose trigger holds and that save data does not yet mark as
		/// ended, or -1. Kingdom and float island sub 0 read mapAreaInfoList at fixed positions up
		/// to 5, so the list needs at least six entries there, or the indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public int GetNeadToDoMapAnimId(int mapId, int subId, List<LandeLor.Net.QuestMap.Response.MapAreaInfo> mapAreaInfoList)
		{

			switch (mapId)
			{
				case BelratorGlobal.MAP_ID_KINGDOM:
					// Example: if kingdom area 5 is clear and animation 1 has not ended, this
					// returns 1; once save data marks animation 1 ended, the next call falls
					// through to the island drama check.
					if (( mapAreaInfoList[ 5 ].AreaState == BelratorGlobal.AREA_STATE_CLEAR )&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_01_00)))
					{
						return BelratorGlobal.MAP_ANIM_ID_01_00;
					}
					else if ((LanbeTix.Singleton<clSaveData>.Instance.IsApperIslandDrama())&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_01_01)))
					{
						return BelratorGlobal.MAP_ANIM_ID_01_01;
					}
					break;
				// The underground map has no animations, so it always reaches -1.
				case BelratorGlobal.MAP_ID_UNDER_GROUND:
					break;
				case BelratorGlobal.MAP_ID_FLOAT_ISLAND:
					// Areas 3, 4 and 5 are tested in order, so one call yields at most the
					// earliest unplayed animation. Example: areas 3 and 4 clear, animation 3 ended
					// and animation 4 not ended gives 4.
					if (subId == 0)
					{
						if (( mapAreaInfoList[ 3 ].AreaState == BelratorGlobal.AREA_STATE_CLEAR )&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_03_00)))
						{
							return BelratorGlobal.MAP_ANIM_ID_03_00;
						}
						else if (( mapAreaInfoList[ 4 ].AreaState == BelratorGlobal.AREA_STATE_CLEAR )&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_03_01)))
						{
							return BelratorGlobal.MAP_ANIM_ID_03_01;
						}
						else if (( mapAreaInfoList[ 5 ].AreaState == BelratorGlobal.AREA_STATE_CLEAR )&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_03_02)))
						{
							return BelratorGlobal.MAP_ANIM_ID_03_02;
						}
					}
					else
					{
						// Any non-zero subId shares the single animation MAP_ANIM_ID_3b_00.
						if (!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_3b_00))
						{
							return BelratorGlobal.MAP_ANIM_ID_3b_00;
						}
					}
					break;
				default:
					break;
			}

			return -1;
		}

		/// <summary>
		/// Returns the map change to run, or -1. The "all areas clear" test passes for an empty
		/// list as well, because allClear starts true.
		/// </summary>
		public int GetNeadToDoMapChange(int mapId, int subId, List<LandeLor.Net.QuestMap.Response.MapAreaInfo> mapAreaInfoList)
		{

			// Starts true and is only ever cleared inside the loops, so a mapId without a loop
			// never reads it.
			bool allClear = true;

			switch (mapId)
			{
				case BelratorGlobal.MAP_ID_KINGDOM:
					// The loop runs to the end with no break; one area that is not CLEAR is enough
					// to make allClear false.
					for(int i = 0; i < mapAreaInfoList.Count; i++)
					{
						if (mapAreaInfoList[i].AreaState != BelratorGlobal.AREA_STATE_CLEAR)
							allClear = false;
					}

					// Kingdom goes to underground only until save data records the underground as
					// entered. After that the float island route applies, and it needs animation
					// 01_01 ended, which GetNeadToDoMapAnimId offers once the island drama flag is
					// set.
					if((allClear)&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapInEnd(BelratorGlobal.MAP_ID_UNDER_GROUND)))
					{
						return BelratorGlobal.MAP_CHANGE_KINGDOM_TO_UNDER;
					}
					else if((LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_01_01))&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapInEnd(BelratorGlobal.MAP_ID_FLOAT_ISLAND)))
					{
						return BelratorGlobal.MAP_CHANGE_KINGDOM_TO_FLOAT;
					}
					break;
				case BelratorGlobal.MAP_ID_UNDER_GROUND:
					for(int i = 0; i < mapAreaInfoList.Count; i++)
					{
						if (mapAreaInfoList[i].AreaState != BelratorGlobal.AREA_STATE_CLEAR)
							allClear = false;
					}

					// Clearing the whole underground before animation 01_01 has played sets the
					// island drama flag and exports save data before returning. The next kingdom
					// visit can then make GetNeadToDoMapAnimId return MAP_ANIM_ID_01_01.
					if((allClear)&&(!LanbeTix.Singleton<clSaveData>.Instance.IsMapAnimEnd(BelratorGlobal.MAP_ANIM_ID_01_01)))
					{
						LanbeTix.Singleton<clSaveData>.Instance.SetApperIslandDrama(true);
						LanbeTix.Singleton<clSaveData>.Instance.Export();
						return BelratorGlobal.MAP_CHANGE_UNDER_TO_KINGDOM;
					}
					else if(LanbeTix.Singleton<clSaveData>.Instance.IsApperIslandDrama())
					{
						// Once the drama flag is set, every later underground call returns this
						// change, whatever the area states are.
						return BelratorGlobal.MAP_CHANGE_UNDER_TO_KINGDOM;
					}

					break;
				default:
					break;
			}

			return -1;
		}

		/// <summary>
		/// Entries are (map id, sub id, animation index), in the same order as the MAP_ANIM_ID
		/// constants.
		/// </summary>
		public BelratorGlobal.MapAnimInfo[] m_map_anim_info = new MapAnimInfo[]{
			new MapAnimInfo( BelratorGlobal.MAP_ID_KINGDOM, 0, 0 ),
			new MapAnimInfo( BelratorGlobal.MAP_ID_KINGDOM, 0, 1 ),
			new MapAnimInfo( BelratorGlobal.MAP_ID_FLOAT_ISLAND, 0, 0 ),
			new MapAnimInfo( BelratorGlobal.MAP_ID_FLOAT_ISLAND, 0, 1 ),
			new MapAnimInfo( BelratorGlobal.MAP_ID_FLOAT_ISLAND, 0, 2 ),
			new MapAnimInfo( BelratorGlobal.MAP_ID_FLOAT_ISLAND, 1, 0 )
		};

		/// <summary>
		/// The getter always returns 0 and the setter ignores its value.
		/// </summary>
		public int DebugMode
		{
			get { return 0; }
			set { }
		}

		public clDefineInfo Define
		{
			get { return m_define_info; }
		}
		public clRuleInfo Rule
		{
			get { return m_rule_info; }
		}

		public clPlayerInfo PlayerInfo
		{
			get{ return m_player_info; }
		}

		public CardBox CardBox
		{
			get{	return m_card_box;	}
		}

		public clFriendInfo FriendInfo
		{
			get{ return m_friend_info; }
		}

		public clInStatusSceneInfo InStatusSceneInfo
		{
			get { return m_in_status_scene_info; }
		}

		private CardData m_infomation_card;
		public CardData InfomationCard
		{
			get { return m_infomation_card; }
			set { m_infomation_card = value; }
		}

		public CardData PowerUpCard { get; set; }

		public List<CardData> PowerUpMaterials { get; set; }

		public CardData EvolCard { get; set; }

		public List<CardData> SaleCard { get; set; }
#region ENVIRONMENT

		/// <summary>
		/// Example: id 30025 gives index 25. In C# a negative id gives a negative remainder, and
		/// the bounds checks in GetExcelMonsterData and GetMonsterRarityMax treat that as a miss.
		/// </summary>
		const int MONSTER_IDX_ADJ = 10000;	//!< idを10000で割(%10000)ることでExcelで扱われるmonster_idになるから

		/// <summary>
		/// These info objects are built together with the singleton and no member reassigns them,
		/// so callers may keep the references.
		/// </summary>
		private   clDefineInfo	m_define_info  = new clDefineInfo();
		private   clRuleInfo	m_rule_info  = new clRuleInfo();
		private   clPlayerInfo	m_player_info = new clPlayerInfo();
		private   CardBox		m_card_box = new CardBox();
		private   clFriendInfo	m_friend_info = new clFriendInfo();
		private   clInStatusSceneInfo m_in_status_scene_info = new clInStatusSceneInfo();
		public List<LoginBonusScene.LoginBonusInfo>  m_dailyLoginBonuslist = new List<LoginBonusScene.LoginBonusInfo>();
		public List<LoginBonusScene.LoginBonusInfo>  m_accumLoginBonuslist = new List<LoginBonusScene.LoginBonusInfo>();

		public int m_current_map_id = -1;
		private   clSummonInfo m_summon_info = new clSummonInfo();

		public bool m_saw_info_hp_in_map;
		public long m_login_info_page_no;

		/// <summary>
		/// The URL is rebuilt on every read from m_login_info_page_no. Example: page 12 without
		/// Code103 gives InformationBaseUrl followed by "12.html"; with Code103 the staging base
		/// plus "/info/12.html" is used.
		/// </summary>
		public string InformationUrl
		{
			get {
					string url = string.Empty;
					if(Code103)
					{
						url = AppEnvAlt.ResBaseUrl_Staging_jp + "/info/" + m_login_info_page_no.ToString() + ".html";
					}
					else
					{
						url = AppEnvAlt.InformationBaseUrl+ m_login_info_page_no.ToString() + ".html";
					}
					return url;
				}
		}

		public long m_new_official_mes_num = 0;
#endregion

#region MONSTERTABLE
		/**
		 * @brief CSV変換したモンスターデータテーブル
		 */

		/**
		 * モンスターデータ
		 */
		private ExcelDataStructure.stMonsterList[] m_monsterDataTable;

		/**
		 * 各モンスターの最大レアリティ情報
		 */
		public class stMonsterListSecond
		{
			public int m_max_rarity; // !< 最大レアリティ
		}

		public ExcelDataStructure.stMonsterList[] MonsterTable
		{
			get { return m_monsterDataTable; }
		}
		private stMonsterListSecond[] m_monsterDataSecondTable;
		public stMonsterListSecond[] MonsterSecondTable
		{
			get { return m_monsterDataSecondTable; }
		}
		/// <summary>
		/// Returns -1 when the table is not loaded or the reduced index is out of range; otherwise
		/// it returns the value SetMonsterList worked out in advance.
		/// </summary>
		public int GetMonsterRarityMax(int monster_id)
		{
			int idx = monster_id % BelratorGlobal.MONSTER_IDX_ADJ;
			if(m_monsterDataSecondTable == null || idx < 0 || idx >= m_monsterDataSecondTable.Length){
				return -1;
			}
			return m_monsterDataSecondTable[idx].m_max_rarity;
		}

		/**
		 * @brief モンスターテーブルをロードして作成する
		 * @param textasset モンスターテーブル
		 */
		private bool SetMonsterList(TextAsset textasset)
		{
			// Returns false only when textasset is null. For each monster it follows
			// m_ahead_evolve_id, reduced modulo 10000, until it reaches 0, and keeps the highest
			// rarity on the chain. Example: rarity 2 evolving to 10007 (rarity 3), which evolves
			// to 20012 (rarity 5) with next id 0, stores 5. Every id on a chain must index the
			// table, and every chain must end at 0.
			bool bRet = false;
			if( textasset != null ){
				m_monsterDataTable =  ExcelDataStructure.stMonsterList.Create( textasset.bytes );

				m_monsterDataSecondTable = new stMonsterListSecond[ m_monsterDataTable.Length ];/**< 各モンスターの最大レアリティ */
				for(int i=0;i< m_monsterDataTable.Length ;i++)
				{
					// 進化先をたどって最大レアリティを格納する
					m_monsterDataSecondTable[i] = new stMonsterListSecond();
					int rality = m_monsterDataTable[i].m_rarity;	// 現状のレアリティ
					uint id = m_monsterDataTable[i].m_ahead_evolve_id % MONSTER_IDX_ADJ;
					while(id != 0){
						if(rality < m_monsterDataTable[id].m_rarity){
							rality = m_monsterDataTable[id].m_rarity;
						}
						id = m_monsterDataTable[id].m_ahead_evolve_id % MONSTER_IDX_ADJ;
					}
					// これは最大値
					m_monsterDataSecondTable[i].m_max_rarity = rality;

				}
				bRet = true;
			}
			return bRet;
		}

		/**
		 * @brief モンスターテーブルを取得する
		 */
		public ExcelDataStructure.stMonsterList GetExcelMonsterData( int monster_id )
		{
			// Returns null instead of throwing when the table is not loaded or the index is out of
			// range; GetItemRarity and GetItemName check for that null.
			int idx = monster_id % BelratorGlobal.MONSTER_IDX_ADJ;
			if( m_monsterDataTable == null || idx < 0 || idx >= m_monsterDataTable.Length ){
				return null;
			}
			return m_monsterDataTable[idx];
		}

		/**
		 * @brief モンスターテーブルの要素数を取得する
		 */
		public int GetExcelMonsterDataNum()
		{
			// Reads Length directly, so calling this before the monster table is loaded throws
			// NullReferenceException.
			return m_monsterDataTable.Length;
		}

#endregion
#region	ABILITYTABLE

		private ExcelDataStructure.stAbility[] m_AbilityTable;
		public ExcelDataStructure.stAbility[] AbilityTable
		{
			get { return m_AbilityTable; }
		}
		/// <summary>
		/// Like every Set method below, this returns false only for a null TextAsset, and
		/// TableDataLoadCB logs that case by table name.
		/// </summary>
		private bool SetAbilityTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_AbilityTable =  ExcelDataStructure.stAbility.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// A linear scan that returns the first row with a matching m_id, or null; AbilityTable
		/// must already be loaded.
		/// </summary>
		public ExcelDataStructure.stAbility FindAbility(int ability_id)
		{
			for(int i=0; i < this.AbilityTable.Length; i++)
			{
				if (this.AbilityTable[i].m_id == ability_id) { return this.AbilityTable[i]; }
			}
			return null;
		}

#endregion ABILITYTABLE

#region	QUICKMAGICTABLE

		private ExcelDataStructure.stQuickMagicTable[] m_QuickMagicTable;
		public ExcelDataStructure.stQuickMagicTable[] QuickMagicTable
		{
			get { return m_QuickMagicTable; }
		}
		private bool SetQuickMagicTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_QuickMagicTable =  ExcelDataStructure.stQuickMagicTable.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion QUICKMAGICTABLE

#region CHARGEMAGICPCTABLE

		private ExcelDataStructure.stChargeMagicPcTable[] m_ChargeMagicTablePlayer;
		public ExcelDataStructure.stChargeMagicPcTable[] ChargeMagicTablePlayer
		{
			get { return m_ChargeMagicTablePlayer; }
		}
		private bool SetChargeMagicPcTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_ChargeMagicTablePlayer =  ExcelDataStructure.stChargeMagicPcTable.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion CHARGEMAGICPCTABLE

#region CHARGEMAGICENTABLE

		private ExcelDataStructure.stChargeMagicEnTable[] m_ChargeMagicTableEnemy;
		public ExcelDataStructure.stChargeMagicEnTable[] ChargeMagicTableEnemy
		{
			get { return m_ChargeMagicTableEnemy; }
		}
		private bool SetChargeMagicEnTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_ChargeMagicTableEnemy =  ExcelDataStructure.stChargeMagicEnTable.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion CHARGEMAGICENTABLE

#region	MONSTRATIONOFFSETTABLE

		// モンスター立ち絵のオフセット値を保持するテーブル
		private ExcelDataStructure.stMonstDispOffset[] m_MonstDispOffsetTable = null;
		public ExcelDataStructure.stMonstDispOffset[] MonstDispOffset
		{
			get { return m_MonstDispOffsetTable;}
		}
		// キャラ立ち絵のオフセット値を保持するテーブル
		private ExcelDataStructure.stCharaDispOffset[] m_CharaDispOffsetTable;
		public ExcelDataStructure.stCharaDispOffset[] CharaDispOffset
		{
			get { return m_CharaDispOffsetTable;}
		}
		// モンスター立ち絵のオフセット値をロードして格納する
		private bool SetMonstDispOffsetTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_MonstDispOffsetTable =  ExcelDataStructure.stMonstDispOffset.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}
		// キャラ立ち絵のオフセット値をロードして格納する
		private bool SetCharaDispOffsetTable(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_CharaDispOffsetTable =  ExcelDataStructure.stCharaDispOffset.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion MONSTRATIONOFFSETTABLE

#region GROWUPLISTTABLE

		/// <summary>
		/// One table per rarity, 1 to 5. CalcMonsterHp, CalcMonsterAtk and CheckLevel pick a table
		/// by the monster's m_rarity, and row level-1 holds the rates for that level.
		/// </summary>
		private ExcelDataStructure.stgrowupList[] m_growupListTableR1;
		private ExcelDataStructure.stgrowupList[] m_growupListTableR2;
		private ExcelDataStructure.stgrowupList[] m_growupListTableR3;
		private ExcelDataStructure.stgrowupList[] m_growupListTableR4;
		private ExcelDataStructure.stgrowupList[] m_growupListTableR5;

		private bool SetGrowupListTableR1(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_growupListTableR1 =  ExcelDataStructure.stgrowupList.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}
		private bool SetGrowupListTableR2(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_growupListTableR2 =  ExcelDataStructure.stgrowupList.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}
		private bool SetGrowupListTableR3(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_growupListTableR3 =  ExcelDataStructure.stgrowupList.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}
		private bool SetGrowupListTableR4(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_growupListTableR4 =  ExcelDataStructure.stgrowupList.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}
		private bool SetGrowupListTableR5(TextAsset textasset)
		{
			bool bRet = false;
			if( textasset != null ){
				m_growupListTableR5 =  ExcelDataStructure.stgrowupList.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion GROWUPLISTTABLE

#region RARITYRATELIST

		// レアリティごとの成長率を格納する
		private ExcelDataStructure.stRarityRate[] m_RarityRateList;
		public ExcelDataStructure.stRarityRate[] RarityList
		{
			get { return m_RarityRateList;}
		}
		private bool SetRarityRateList(TextAsset textasset)
		{
			// レアリティごとの成長率を格納する
			bool bRet = false;
			if( textasset != null ){
				m_RarityRateList =  ExcelDataStructure.stRarityRate.Create( textasset.bytes );
				bRet = true;
			}
			return bRet;
		}

#endregion RARITYRATELIST

		// HPを算出
		public int CalcMonsterHp(int monster_id, int level)
		{
			// CheckLevel runs first, so for rarities 1 to 5 the level lies within the chosen
			// table. The rarity then picks a table, the grow-up type picks a rate column, and
			// rate/10000 blends linearly from the Lv1 value to the LvMax value.
			if(!CheckLevel(monster_id, level)){
				return 0;
			}

			int moster_idx = monster_id % BelratorGlobal.MONSTER_IDX_ADJ;

			// モンスターのレアリティによってテーブルを変更する
			ExcelDataStructure.stgrowupList[] growupList = null;
			switch(m_monsterDataTable[moster_idx].m_rarity)
			{
				case 1:
					growupList = m_growupListTableR1;
					break;
				case 2:
					growupList = m_growupListTableR2;
					break;
				case 3:
					growupList = m_growupListTableR3;
					break;
				case 4:
					growupList = m_growupListTableR4;
					break;
				case 5:
					growupList = m_growupListTableR5;
					break;
				default:
					break;
			}

			int rate = 0;

			// A rarity outside 1 to 5 passes CheckLevel, which only checks level > 0 for it, and
			// is turned into 0 here.
			if(growupList == null){
				return 0;
			}

			if(level -1 >= growupList.Length) {

			}

			// モンスターの成長タイプによって成長曲線を変更する
			// モンスターのレベルは1だから-1して配列の要素数と合わせる(0～が配列、1～がレベル)
			switch(m_monsterDataTable[moster_idx].m_grow_up_type_no){
			// A grow-up type outside 1 to 3 leaves rate at 0, so the result equals the Lv1 value.
			case 1:
				rate = growupList[level -1].m_rate_1;
				break;
			case 2:
				rate = growupList[level -1].m_rate_2;
				break;
			case 3:
				rate = growupList[level -1].m_rate_3;
				break;
			default:
				break;
			}

			// Xは成長率 0~1.0 の値はy=1-x ｙは反比例の値、
			float fx = rate / 10000.0f;
			// Example: Lv1_HP 1000, LvMax_HP 3000 and rate 2500 give fx 0.25 and 750 + 750 = 1500.
			// The int cast truncates toward zero.
			float Hp = (m_monsterDataTable[moster_idx].m_Lv1_HP * (1.0f - fx)) + (m_monsterDataTable[moster_idx].m_LvMax_HP * (fx));

			return (int)Hp;

		}
		// 攻撃力を算出
		public int CalcMonsterAtk(int monster_id, int level)
		{

			// Follows the same steps as CalcMonsterHp on the Atk columns, so a change to one
			// should be mirrored in the other. Example: Lv1_Atk 200, LvMax_Atk 800 and rate 10000
			// give 800.
			if(!CheckLevel(monster_id, level)){
				return 0;
			}

			int moster_idx = monster_id % BelratorGlobal.MONSTER_IDX_ADJ;

			// モンスターのレアリティによってテーブルを変更する
			ExcelDataStructure.stgrowupList[] growupList = null;
			switch(m_monsterDataTable[moster_idx].m_rarity)
			{
				case 1:
					growupList = m_growupListTableR1;
					break;
				case 2:
					growupList = m_growupListTableR2;
					break;
				case 3:
					growupList = m_growupListTableR3;
					break;
				case 4:
					growupList = m_growupListTableR4;
					break;
				case 5:
					growupList = m_growupListTableR5;
					break;
				default:
					break;
			}

			int rate = 0;
			if(growupList == null){
				return 0;
			}
			if(level -1 >= growupList.Length) {
			}

			// モンスターの成長タイプによって成長曲線を変更する
			// モンスターのレベルは1だから-1して配列の要素数と合わせる(0～が配列、1～がレベル)
			switch(m_monsterDataTable[moster_idx].m_grow_up_type_no){
			case 1:
				rate = growupList[level -1].m_rate_1;
				break;
			case 2:
				rate = growupList[level -1].m_rate_2;
				break;
			case 3:
				rate = growupList[level -1].m_rate_3;
				break;
			default:
				break;
			}

			// Xは成長率 0~1.0 の値はy=1-x ｙは反比例の値、
			float fx = rate / 10000.0f;
			float Atk = (m_monsterDataTable[moster_idx].m_Lv1_Atk * (1.0f - fx)) + (m_monsterDataTable[moster_idx].m_LvMax_Atk * (fx));

			return (int)Atk;

		}

		/// <summary>
		/// True when level is at least 1 and no more than the row count of the table for the
		/// monster's rarity; for other rarities only level &gt; 0 is checked. monster_id must
		/// reduce to a valid index of the loaded monster table, and the table for that rarity must
		/// be loaded. Example: a 30-row rarity 3 table accepts 30 and rejects 31 and 0.
		/// </summary>
		public bool CheckLevel(int monster_id, int level)
		{

			// 指定のキャラ
			bool bFlag = true;
			int moster_idx = monster_id % MONSTER_IDX_ADJ;

			switch(m_monsterDataTable[moster_idx].m_rarity){
			case 1:

				if(level > m_growupListTableR1.Length){
					bFlag = false;
				}


				break;
			case 2:

				if(level > m_growupListTableR2.Length){
					bFlag = false;
				}

				break;
			case 3:

				if(level > m_growupListTableR3.Length){
					bFlag = false;
				}
				break;
			case 4:

				if(level > m_growupListTableR4.Length){
					bFlag = false;
				}
				break;
			case 5:

				if(level > m_growupListTableR5.Length){
					bFlag = false;
				}
				break;
			default:
				break;
			}

			if(level <= 0){
				bFlag = false;
			}

			if(!bFlag){

			}

			return bFlag;

		}

		/**
		 * @brief Rarityごとの最大レベルを取得
		 */
		public int GetMaxLevel(int rarity)
		{
			// This is a fixed mapping, separate from the lengths of the grow-up tables. Example:
			// rarity 4 gives 50; rarity 6 and any unlisted value give 99.
			int level = 0;
			switch(rarity)
			{
				case 1:
					level = 10;
					break;
				case 2:
					level = 20;
					break;
				case 3:
					level = 30;
					break;
				case 4:
					level = 50;
					break;
				case 5:
					level = 90;
					break;
				case 6:
					level = 99;
					break;
				default:
					level = 99;
					break;
			}
			return level;
		}

		public int Rarity2FrameType(int rality)
		{
			// Any value with no case, such as a negative one or 10 and above, keeps this initial
			// 0.
			int frameType = 0;
			switch( rality )
			{
				case 0:	// 未実装キャラ用にemptyを作っているが、これがレアリティになるとここに入る
				case 1:
				case 2:
					frameType = 0;	// 白枠
					break;
				case 3:
				case 4:
					frameType = 1;	// 金枠
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					frameType = 2;	// 紫枠
					break;
			}
			return frameType;
		}

		/**
		 * アイテムのレアリティを返す
		 * @param [in] itemType アイテムの種類
		 * @param [in] itemId   アイテムのId
		 */
		public int GetItemRarity(int itemType, int itemId)
		{
			// Only itemType 1 is looked up, as a monster id; other types and unknown monsters give
			// 0.
			int itemRarity = 0;

			switch(itemType)
			{
				case 1:
				{
					ExcelDataStructure.stMonsterList monster = GetExcelMonsterData(itemId);
					if( monster != null ){
						itemRarity = monster.m_rarity;
					}
				}
				break;
			}
			return itemRarity;
		}
		/**
		 * アイテムの名前を返す
		 * @param [in] itemType アイテムの種類
		 * @param [in] itemId   アイテムのId
		 * @param [out] アイテムの名前
		 */
		public string GetItemName(int itemType, int itemId)
		{
			// Type 1 reads the monster's name key from the table; types 2 and 3 build the key from
			// the type and id, so type 3 with id 15 looks up "item_3_15" in the "Item_name" bank.
			// Other types get a fixed placeholder.
			string name;
			switch(itemType)
			{
				case 1:
				{
					ExcelDataStructure.stMonsterList monster = GetExcelMonsterData(itemId);
					if( monster != null ){
						string msgId = System.Text.Encoding.UTF8.GetString(monster.m_name_msg_id);
						// The name key comes from a byte field, and the trailing NULs are stripped
						// so the decoded string matches the message key.
						msgId = msgId.TrimEnd('\0');
						name = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Monster_name", msgId);
					}else{
						name = "(Unknown Character)";
					}
				}
				break;
				case 2:
					name = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_2_" + itemId.ToString());
					break;
				case 3:
					name = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_3_" + itemId.ToString());
					break;
				default:
					name = "(Unknown Item)";
					break;
			}

			return name;
		}

		/// <summary>
		/// Scans the player charge magic table for the first row with a matching m_id, fetches
		/// "cm_com_" plus its comment id from "Cm_comment", and fills the text with the row's five
		/// params through TextReplace.Num. With no match it returns "not found : " plus the id. The
		/// quick magic and ability versions below follow the same steps on their own tables and
		/// banks.
		/// </summary>
		public string CreateChargeMagicComment(int id)
		{
			ExcelDataStructure.stChargeMagicPcTable[] table = LanbeTix.Singleton<BelratorGlobal>.Instance.ChargeMagicTablePlayer;
			for(int i=0; i < table.Length; i++)
			{
				if(table[i].m_id == id)
				{
					string comment = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Cm_comment", "cm_com_" + table[i].m_comment_id);
					return LanbeTix.Singleton<TextReplace>.Instance.Num(comment, table[i].m_param_1, table[i].m_param_2, table[i].m_param_3, table[i].m_param_4, table[i].m_param_5);
				}
			}
			return "not found : " + id;
		}

		public string CreateQuickMagicComment(int id)
		{
			ExcelDataStructure.stQuickMagicTable[] table = LanbeTix.Singleton<BelratorGlobal>.Instance.QuickMagicTable;
			for(int i = 0; i < table.Length; i++)
			{
				if(table[i].m_id == id)
				{
					string comment = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Qm_comment", "qm_com_" + table[i].m_comment_id);
					return LanbeTix.Singleton<TextReplace>.Instance.Num(comment, table[i].m_param_1, table[i].m_param_2, table[i].m_param_3, table[i].m_param_4, table[i].m_param_5);
				}
			}
			return "not found : " + id;
		}

		public string CreateAbilityComment(int id)
		{
			ExcelDataStructure.stAbility[] table = LanbeTix.Singleton<BelratorGlobal>.Instance.AbilityTable;
			for(int i=0;i<table.Length;i++)
			{
				if(table[i].m_id == id)
				{
					string comment = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Ab_comment", "ab_com_" + table[i].m_comment_id);
					return LanbeTix.Singleton<TextReplace>.Instance.Num(comment, table[i].m_param_1, table[i].m_param_2, table[i].m_param_3, table[i].m_param_4, table[i].m_param_5);
				}
			}
			return "not found : " + id;
		}

		public IconTextureManager GetIconTextureManager(){
			return LanbeTix.Singleton<IconTextureManager>.Instance;
		}

		// 現在のシーンを取得.
		public GameSceneBase CurrentScene
		{
			get{ return m_current_scene;	}
			set{ m_current_scene = value;	}
		}

		private GameSceneBase m_current_scene;

		public clSummonInfo SummonInfo
		{
			get{ return m_summon_info;	}
		}

		private clQGuiMainMenu m_main_menu;
		public clQGuiMainMenu MainMenu
		{
			get { return m_main_menu;}
		}

		public class BunnerAccessData
		{
			public int _type = 0;
			public long _id = 0;
		}

		public BunnerAccessData BunnerData
		{
			get { return m_bunnerData;}
		}
		private BunnerAccessData m_bunnerData = new BunnerAccessData();


		/// <summary>
		/// Returns true only when it builds the menu. A later call just rebinds the button callback
		/// to the current scene and returns false, so it is also the way to re-point the menu after
		/// a scene change.
		/// </summary>
		public bool CreateMainMenu()
		{
			if( m_main_menu != null )
			{
				//コールバックをつけかえる
				SetCurrentCallback(m_current_scene);
				return false;
			}
			m_main_menu = new clQGuiMainMenu(PostRenderManager.emGuiLayer.MAIN_MENU);
			m_main_menu.ManagerCanDestroy = false;
			m_main_menu.Load();

			SetCurrentCallback(m_current_scene);
			return true;
		}

		/// <summary>
		/// Does nothing while no menu exists.
		/// </summary>
		public void SetMainMenuEnableTouchCheck(bool flag)
		{
			if( m_main_menu == null )
			{
				return;
			}
			m_main_menu.EnableTouchCheck(flag, true);
		}

		/// <summary>
		/// Each player property is assigned its own current value, so its setter runs again with
		/// that value.
		/// </summary>
		public void UpdateMainMenu()
		{
			if( m_main_menu == null )
			{
				return;
			}

			m_player_info.Level = m_player_info.Level;
			m_player_info.Exp = m_player_info.Exp;
			m_player_info.Coin =  m_player_info.Coin;
			m_player_info.MpNow = m_player_info.MpNow;
			m_player_info.MpRecvTime = m_player_info.MpRecvTime;
			m_player_info.Jems = m_player_info.Jems;
			m_player_info.FriendPoints = m_player_info.FriendPoints;
		}

		public void DeleteMainMenu()
		{
			if( m_main_menu != null )
			{
				m_main_menu.Delete();
				m_main_menu = null;
			}
		}

		/// <summary>
		/// Sends main menu button releases to the "MenuButtonCallback" common function of the bound
		/// scene.
		/// </summary>
		protected internal class MenuButtonCallback : InputDelegate
		{
			
			public MenuButtonCallback(LandeLor.Core.MainSceneBase parent) : base( parent )
			{
			}
			
			/// <summary>
			/// Always returns false. param[0] must be text that int.Parse accepts, or the parse
			/// throws. The enter sound plays only when the scene provides the function.
			/// </summary>
			public override bool OffEdgeFunc (params object[] param)
			{
				GameSceneBase scene = ((GameSceneBase)ParentScene);
				if (scene != null && param.Length >= 1)
				{
					int index = int.Parse(param[0].ToString());
					
					var caller = scene.GetCommonFunction("MenuButtonCallback");
					if(caller != null)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
						
						caller.Call(index);
					}
				}
				
				return false;
			}
		}
		
		
		/// <summary>
		/// m_main_menu must exist, or this throws NullReferenceException. A new callback object is
		/// made on every call.
		/// </summary>
		public void SetCurrentCallback(GameSceneBase current)
		{
			m_main_menu.SetDelegate(new MenuButtonCallback(current));
		}

		/// <summary>
		/// Needs an existing main menu, like SetCurrentCallback.
		/// </summary>
		public bool GetMainMenuEnableTouchCheckState()
		{
			return m_main_menu.GetSettingEnableTouchCheck();
		}

		/// <summary>
		/// Create builds a fixed set of layouts and caches their XML, IsReady polls them, and
		/// Delete releases them. Delete reads m_list, so it needs a prior Create.
		/// </summary>
		public class PreLoadLayout
		{
			public PreLoadLayout()
			{
			}

			public void Create()
			{
				m_list = new List<clQGuiBase>();

				// サモン画面
				m_list.Add(new clQGuiSummonMenu());
				m_list.Add(new clQGuiSummonMenuButton_S());
				m_list.Add(new clQGuiSummonMenuButton_M());
				m_list.Add(new clQGuiSummonMenuButton_L());
				// トロフィー
				m_list.Add(new clQGuiTorophy());
				m_list.Add(new clQGuiTorophyList());
				// ログインボーナス
				m_list.Add(new clQGuiLoginBonus(PostRenderManager.emGuiLayer.POPUP4));
				// プレゼントボックス
				m_list.Add(new clQGuiGiftBox(PostRenderManager.emGuiLayer.POPUP4));
				m_list.Add(new clQGuiListPanel_Gift());
				// スキップボタン
				m_list.Add(new clQGuiTalkSkipButton());
				// チュートリアルアニメ
				m_list.Add(new clQGuiTutorialArrowDown());
				m_list.Add(new clQGuiTutorialArrowUp());
				m_list.Add(new clQGuiTutorialFingerDown(false));
				m_list.Add(new clQGuiTutorialFingerUp(false));

				// チュートリアルカテゴリ
				m_list.Add(new clQGuiTutorialCategory());

				// キャラアイコン
				m_list.Add(new clQGuiCharacter());

				for(int i=0; i < m_list.Count; i++)
				{
					m_list[i].CacheXml();
				}
			}

			public bool IsReady()
			{
				if( m_list == null ){
					// A list that was never created, or was deleted, counts as ready, so
					// IsReadyStaticLayout is not blocked by it.
					return true;
				}
				for(int i = 0; i < m_list.Count; i++ ){
					if( m_list[i].IsReady() == false ){
						return false;
					}
				}
				return true;
			}

			public void Delete()
			{
				for( int i=0; i < m_list.Count; i++ ){
					m_list[i].Delete();
				}
				m_list.Clear();
				m_list = null;
			}

			List<clQGuiBase> m_list;
		}

		public BelratorGlobal.PreLoadLayout PreLoad
		{
			get {	return m_pre_load;	}
		}

		private PreLoadLayout m_pre_load = new PreLoadLayout();

		/// <summary>
		/// LoadLuaScript, LoadTableData and CreateStaticModel share this object and create it on
		/// demand; IsReadyLuaScript drops it once nothing is still trying.
		/// </summary>
		private AssetBundleRequests m_assetBundleRequests;
		/// <summary>
		/// The keys are a directory path built from the bundle name plus the asset name; the values
		/// are TextAssets.
		/// </summary>
		private Hashtable m_luaScript = new Hashtable();

		/// <summary>
		/// Registers the request with AssetBundleProgress. The callback turns the bundle name into
		/// a directory. Example: "Lua_MyMenu_Forum.xab" splits to "Lua_MyMenu_Forum", and the
		/// underscore replace gives "Lua/MyMenu/Forum/"; "Lua_common" maps to "Lua/".
		/// </summary>
		public void LoadLuaScript(string[] luaFiles)
		{
			if (m_assetBundleRequests == null)
			{
				m_assetBundleRequests = new AssetBundleRequests(150);
			}
			
			LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Add
			(
				m_assetBundleRequests.Request(luaFiles, (req) => 
				{
					string[] fileName = req.Request.Name.Split('.');
					string dirName = string.Empty;
					if (fileName[0] == "Lua_common") {
						dirName = "Lua" + "/";
					} else {
						dirName = fileName[0].Replace("_", "/") + "/";
					}
					for (var i = 0; i < req.Response.Objects.Count; i++) {
						TextAsset obj = req.Response.Objects[i] as TextAsset;
						if (obj != null) {
							string key = dirName + obj.name;
							// The indexer overwrites an existing key, so when two assets produce
							// the same key the last one loaded wins.
							m_luaScript[key] = obj;
						}
					}
				}, true)
			);
		}

		private void LoadLuaScript()
		{
			string[] luaFiles = { "Lua_common.xab", "Lua_Event.xab", "Lua_Map.xab", "Lua_MyMenu.xab", "Lua_MyMenu_Forum.xab", "Lua_MyMenu_Friend.xab", "Lua_Party.xab", "Lua_Quest.xab", "Lua_Shop.xab", "Lua_Summon.xab", "Lua_Test.xab", "Lua_Tournament.xab" };
			LoadLuaScript(luaFiles);
		}

		/// <summary>
		/// The key must carry the directory prefix built in LoadLuaScript. Hashtable yields null
		/// for a missing key, so this returns null rather than throwing.
		/// </summary>
		public TextAsset GetLuaScript(string abFileName)
		{
			return (TextAsset)m_luaScript[abFileName];
		}

		/// <summary>
		/// The signature of every Set method, so TableDataLoadCB can drive them from one list.
		/// </summary>
		public delegate bool SetTableCallBack( TextAsset textasset );
		public class TableDataInfo
		{
			public TableDataInfo( string name, SetTableCallBack cb ){
				Name = name;
				CallBack = cb;
			}
			public string Name;
			public SetTableCallBack CallBack;
		}
		/// <summary>
		/// The request object is shared, so this also waits for the table and character model
		/// requests. On the first true it discards the requests and marks the loaded models
		/// DontDestroyOnLoad.
		/// </summary>
		public bool IsReadyLuaScript()
		{
			if (m_assetBundleRequests != null && m_assetBundleRequests.IsTrying())
			{
				return false;
			}
			m_assetBundleRequests = null;
			DontDestroyOnLoadStaticModel();
			return true;
		}

		private void LoadTableData()
		{
			if (m_assetBundleRequests == null)
			{
				m_assetBundleRequests = new AssetBundleRequests(150);
			}

			// TableDataLoadCB receives the result.
			m_assetBundleRequests.Request("Table.xab", TableDataLoadCB, true);
		}

		/// <summary>
		/// On success, each named asset is looked up and handed to its Set method. A missing or
		/// non-TextAsset entry becomes null through the as-cast, and that Set returns false and is
		/// logged. On a request error no table changes. The stat helpers need at least MonsterList
		/// and the five MonstGrowUpRate tables.
		/// </summary>
		public void TableDataLoadCB(AssetBundleRequest req)
		{
			TableDataInfo[] infoList = new TableDataInfo[]
			{
				new TableDataInfo(
				"MonsterList",
				SetMonsterList
				),
				new TableDataInfo(
				"Ability",
				SetAbilityTable
				),
				new TableDataInfo(
				"QuickMagicTable",
				SetQuickMagicTable
				),
				new TableDataInfo(
				"ChargeMagicPcTable",
				SetChargeMagicPcTable
				),
				new TableDataInfo(
				"ChargeMagicEnTable",
				SetChargeMagicEnTable
				),
				new TableDataInfo(
				"MonstDispOffset",
				SetMonstDispOffsetTable
				),
				new TableDataInfo(
				"CharaDispOffset",
				SetCharaDispOffsetTable
				),
				new TableDataInfo(
				"MonstGrowUpRate1",
				SetGrowupListTableR1
				),
				new TableDataInfo(
				"MonstGrowUpRate2",
				SetGrowupListTableR2
				),
				new TableDataInfo(
				"MonstGrowUpRate3",
				SetGrowupListTableR3
				),
				new TableDataInfo(
				"MonstGrowUpRate4",
				SetGrowupListTableR4
				),
				new TableDataInfo(
				"MonstGrowUpRate5",
				SetGrowupListTableR5
				),
				new TableDataInfo(
				"RarityRate",
				SetRarityRateList
				)
			};

			if (!req.HasError())
			{
				AssetObjects objs = req.Response.Objects;

				for( int i = 0 ; i < infoList.Length ; ++i ){
					TextAsset textAsset = objs[infoList[i].Name] as TextAsset;
					if( !infoList[i].CallBack(textAsset) ){
						// コールバックで Set関数に通知してる
						Debug.LogError("SetTableData : ERROR.  " + infoList[i].Name);
					}
				}
			}else{
			}
		}

		/// <summary>
		/// AddCache keeps the first object stored under a name and ignores later ones; ClearCache
		/// empties the dictionary.
		/// </summary>
		private Dictionary<string, AssetObjects> AssetCache = new Dictionary<string, AssetObjects>();

		public void AddCache(string name, AssetObjects obj)
		{
			AssetObjects cache;

			if(!AssetCache.TryGetValue(name, out cache))
			{
				AssetCache[name] = obj;
			}
		}
		public void ClearCache()
		{
			AssetCache.Clear();
		}


		/// <summary>
		/// Runs once: later calls return false without work. Message banks come from Resources
		/// under the current language, and a missing resource is skipped without error. It then
		/// creates the four download and icon manager singletons.
		/// </summary>
		public bool LoadPowerOnData()
		{
			if(m_powon_data_load)
				return false;

			string[] msgCategoryId =
			{
				"InApp"
			};

			string resPath = string.Empty;
			foreach(string id in msgCategoryId)
			{
				// Example: language "JP" and id "InApp" give "Message/JP/msg_InApp".
				resPath = "Message/" + m_setting_language + "/msg_"+id;
				TextAsset data = (TextAsset)Resources.Load(resPath);
				if(null != data)
				{
					LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.RegisterBank(id, data.bytes);
				}
				else
				{
				}
			}

			LanbeTix.Singleton<IconTextureManager>.Create();
			LanbeTix.Singleton<DlTextureManager>.Create();
			LanbeTix.Singleton<DlMessageManager>.Create();
			LanbeTix.Singleton<DlTalkManager>.Create();

			m_powon_data_load = true;
			return true;
		}

		private bool m_powon_data_load = false;

		public bool IsLoadDataAfterLogin { get { return m_load_data_after_login; } }

		/// <summary>
		/// Runs once after login. In order it starts the Lua bundle requests, registers two texture
		/// bundle infos before LoadAssetBundleData, and then requests the tables; IsReadyLuaScript
		/// reports when the bundle requests are done.
		/// </summary>
		public bool LoadDataAfterLogin()
		{
			// すでにロードしている
			if(m_load_data_after_login)
				return false;

			LoadLuaScript();
			// アイテム画像の画像その一ここから
			DlTextureManager.AssetBundleFileInfo AssetBundleItemPack1 = new DlTextureManager.AssetBundleFileInfo();
			AssetBundleItemPack1.bundle = "Dl_Tex_Item";
			AssetBundleItemPack1.pack_list.Add("dl_item_pack");
			LanbeTix.Singleton<DlTextureManager>.Instance.AddBundleFileInfo(AssetBundleItemPack1);

			DlTextureManager.AssetBundleFileInfo layout_common = new DlTextureManager.AssetBundleFileInfo();
			layout_common.bundle = "Layout_common";
			LanbeTix.Singleton<DlTextureManager>.Instance.AddBundleFileInfo(layout_common);

			LanbeTix.Singleton<DlTextureManager>.Instance.LoadAssetBundleData();
			LoadTableData();

			m_load_data_after_login = true;
			LanbeTix.InputManager.Instance.LoadEffect();
			return true;
		}

		private bool m_load_data_after_login = false;

		/// <summary>
		/// Returns the clSaveData singleton itself, the same instance the map helpers query.
		/// </summary>
		public clSaveData SaveData
		{
			get{ return Singleton<clSaveData>.Instance;	}
		}
		public bool IsMap1Clear
		{
			get;
			set;
		}
		public bool IsGachaTutorial
		{
			get;
			set;
		}

#region QUEST
		private QuestData m_questData;
		private CardData[] m_partyDeckData;
		private string m_prevSceneName;
		private QuestResumeData m_questResumeData;
		private int m_resume_flag;

		public QuestData QuestData
		{
			get { return m_questData; }
			set { m_questData = value; }
		}

		public CardData[] PartyDeckData
		{
			get { return m_partyDeckData; }
			set { m_partyDeckData = value; }
		}

		public string PrevSceneName
		{
			get { return m_prevSceneName; }
			set { m_prevSceneName = value; }
		}

		public QuestResumeData QuestResumeData
		{
			get { return m_questResumeData; }
			set { m_questResumeData = value; }
		}

		public int ResumeFlag
		{
			get { return m_resume_flag; }
			set { m_resume_flag = value; }
		}

#endregion //QUEST
		public bool GachaPending
		{
			get {return m_gacha_pending;}
			set {m_gacha_pending = value;}
		}

		// 魔術師トーナメント受付用
		private int m_magician_tour;
		public int Sagelympics{
			get { return m_magician_tour;}
			set { m_magician_tour = value;}
		}

		public NetBase LastNetErrProto
		{
			get;
			private set;
		}

		/// <summary>
		/// Records the failed protocol, then deletes all managed GUI and each persistent object
		/// this class owns before handing control to the current scene. CreateMainMenu,
		/// CreateStaticLayout and CreateStaticModel must run again to rebuild them.
		/// </summary>
		public void ToErrScene(NetBase proto)
		{
			LastNetErrProto = proto;
			GameManager.Instance.QguiManager.DeleteAll(true); 

			DeleteMainMenu();			// QGUIの破棄は ModelManager の シーン遷移時の処理で　管理外のLayoutを破棄
			DeleteStaticLayout();		// QGUIの破棄は ModelManager の シーン遷移時の処理で　管理外のLayoutを破棄
			DeleteStaticModel();
			DisposeCharaPanelList();

			if (CurrentScene != null)
				CurrentScene.ToErrScene();
		}

		private clCharaModel m_chara_model_10001;
		private clCharaModel m_chara_model_10002;

		public clCharaModel Model_10001
		{
			get
			{
				return m_chara_model_10001;
			}
		}
		public clCharaModel Model_10002
		{
			get
			{
				return m_chara_model_10002;
			}
		}

		/// <summary>
		/// Does nothing on devices GameManager reports as cheap. Each model is built once and loads
		/// through the shared requests, which IsReadyLuaScript waits on.
		/// </summary>
		public void CreateStaticModel()
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				// 低スペック端末ではモデルの生成をしない！
				return;
			}

			// モデル表示するのに時間がかかるのでここで読み込んでおく
			if (m_assetBundleRequests == null)
			{
				m_assetBundleRequests = new AssetBundleRequests(150);
			}

			if( m_chara_model_10001 == null ){
				m_chara_model_10001 = new clCharaModel(10001, 1);
				m_chara_model_10001.LoadModel(m_assetBundleRequests);
			}
			if( m_chara_model_10002 == null ){
				m_chara_model_10002 = new clCharaModel(10002, 1);
				m_chara_model_10002.LoadModel(m_assetBundleRequests);
			}

		}

		/// <summary>
		/// Called from IsReadyLuaScript after loading finishes, so the models survive scene loads.
		/// </summary>
		private void DontDestroyOnLoadStaticModel()
		{
			if( m_chara_model_10001 != null){
				m_chara_model_10001.DontDestroyOnLoad();
			}
			if( m_chara_model_10002 != null){
				m_chara_model_10002.DontDestroyOnLoad();
			}			
		}

		/// <summary>
		/// Fields are nulled after Release so CreateStaticModel can build fresh models.
		/// </summary>
		public void DeleteStaticModel()
		{
			if( m_chara_model_10001 != null){
				m_chara_model_10001.Release();
				m_chara_model_10001 = null;
			}
			if( m_chara_model_10002 != null){
				m_chara_model_10002.Release();
				m_chara_model_10002 = null;
			}
		}

		public clQGuiPopWin01 PopWin1
		{
			get{ return m_qgui_pop_win_1; }
		}
		public clQGuiPopWin02 PopWin2
		{
			get{ return m_qgui_pop_win_2; }
		}

		public clQGuiBackGroundOverlay Overlay
		{
			get{ return m_qgui_overlay; }
		}

		public clQGuiMenuCaption Caption
		{
			get{ return m_qgui_caption; }
		}

		public clQGuiBackGround BackGround
		{
			get{ return m_qgui_background; }
		}

		public clQGuiTalk TalkFrame
		{
			get { return m_gui_talk_frame; }
		}

		public GameObject TalkCamera
		{
			get { return m_talk_cam_01; }
		}

		private bool m_gacha_pending;

		/// <summary>
		/// Each layout is created only while its field is null, so repeated calls only fill gaps;
		/// m_pre_load.Create runs on every call and builds a new list each time.
		/// </summary>
		public void CreateStaticLayout()
		{
			if (m_qgui_overlay == null)
			{
				m_qgui_overlay = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP3);
				m_qgui_overlay.ManagerCanDestroy = false;
				m_qgui_overlay.Load();
			}
			if (m_qgui_caption == null)
			{
				m_qgui_caption = new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
				m_qgui_caption.ManagerCanDestroy = false;
				m_qgui_caption.Load();
			}

			//poupwinを_2と_1に分ける
			if (m_qgui_pop_win_1 == null)
			{
				m_qgui_pop_win_1 = new clQGuiPopWin01(PostRenderManager.emGuiLayer.POPUP5);
				m_qgui_pop_win_1.SetOffsetPos(270,480);// YES NO を押す時
				m_qgui_pop_win_1.ManagerCanDestroy = false;
				m_qgui_pop_win_1.Load();
			}
			if (m_qgui_pop_win_2 == null)
			{
				m_qgui_pop_win_2 = new clQGuiPopWin02(PostRenderManager.emGuiLayer.POPUP5);
				m_qgui_pop_win_2.SetOffsetPos(270,480);//OK を押す時
				m_qgui_pop_win_2.ManagerCanDestroy = false;
				m_qgui_pop_win_2.Load();

			}

			if (m_gui_talk_frame == null)
			{
				m_gui_talk_frame = new clQGuiTalk(PostRenderManager.emGuiLayer.POPUP5);
				m_gui_talk_frame.ManagerCanDestroy = false;
				m_gui_talk_frame.Load();
			}

			if (m_talk_cam_01 == null)
			{
				// The camera is created inactive and marked DontDestroyOnLoad, so it outlives
				// scene loads until DeleteStaticLayout destroys it.
				GameObject csv = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Camera/Prefabs/TalkCamera"));
				csv.name = "TalkCamera01";
				m_talk_cam_01 = csv;

				m_talk_cam_01.SetActive(false);
				GameObject.DontDestroyOnLoad(csv);
			}

			if (m_qgui_background == null)
			{
				m_qgui_background = new clQGuiBackGround(PostRenderManager.emGuiLayer.BACKGROUND);
				m_qgui_background.ManagerCanDestroy = false;
				m_qgui_background.Load();
			}

			m_pre_load.Create();
		}

		/// <summary>
		/// Null layouts count as ready, and it returns at the first one still loading. The talk
		/// camera is not checked. Only when everything, the preload list included, is ready does it
		/// set m_init_static_layouts.
		/// </summary>
		public bool IsReadyStaticLayout()
		{
			// Load完了していない場合はここで おわる
			if(m_qgui_overlay != null )
			{
				if(m_qgui_overlay.IsReady() == false)
				{
					return false;
				}
			}
			if(m_qgui_caption != null )
			{
				if(m_qgui_caption.IsReady() == false)
				{
					return false;
				}
			}
			if(m_qgui_background != null )
			{
				if(m_qgui_background.IsReady() == false)
				{
					return false;
				}
			}
			if(m_qgui_pop_win_1 != null )
			{
				if(m_qgui_pop_win_1.IsReady() == false)
				{
					return false;
				}
			}
			if(m_qgui_pop_win_2 != null )
			{
				if(m_qgui_pop_win_2.IsReady() == false)
				{
					return false;
				}
			}
			if(m_gui_talk_frame != null )
			{
				if(m_gui_talk_frame.IsReady() == false )
				{
					return false;
				}
			}
			if( m_pre_load.IsReady() == false ){
				return false;
			}

			m_init_static_layouts = true;
			return true;
		}

		/// <summary>
		/// m_pre_load is left alone here and keeps its own list.
		/// </summary>
		public void DeleteStaticLayout()
		{
			if (m_qgui_overlay != null)
			{
				m_qgui_overlay.Delete();
				m_qgui_overlay = null;
			}
			if (m_qgui_caption != null)
			{
				m_qgui_caption.Delete();
				m_qgui_caption = null;
			}
			if (m_qgui_background != null)
			{
				m_qgui_background.Delete();
				m_qgui_background = null;
			}
			if (m_qgui_pop_win_1 != null)
			{
				m_qgui_pop_win_1.Delete();
				m_qgui_pop_win_1 = null;
			}
			if (m_qgui_pop_win_2 != null)
			{
				m_qgui_pop_win_2.Delete();
				m_qgui_pop_win_2 = null;
			}
			if (m_gui_talk_frame != null)
			{
				m_gui_talk_frame.Delete();
				m_gui_talk_frame = null;
			}
			// The Unity object bool test is false for a destroyed camera as well as for null.
			if (m_talk_cam_01)
			{
				GameObject.Destroy(m_talk_cam_01);
				m_talk_cam_01 = null;
			}

			m_init_static_layouts = false;
		}

		private bool m_init_static_layouts = false;

		private GameObject m_talk_cam_01;
		private clQGuiPopWin01 m_qgui_pop_win_1;
		private clQGuiPopWin02 m_qgui_pop_win_2;
		private clQGuiBackGroundOverlay m_qgui_overlay;
		private clQGuiMenuCaption m_qgui_caption;
		private clQGuiBackGround m_qgui_background;
		private clQGuiTalk m_gui_talk_frame;
		public int m_laps = 0;
		public int m_dailyLoginBonusIndex;
		public int m_AccumulationLoginTimes;

		/** カードプール */
		private System.Collections.Generic.List<PossessionData> m_possession_list;
		public System.Collections.Generic.List<PossessionData> PossessionList
		{
			get { return m_possession_list; }
		}
		private System.Collections.Generic.List<clQGuiCharacter> m_chara_list; //!< カード
		public System.Collections.Generic.List<clQGuiCharacter> CharaIconList
		{
			get { return m_chara_list; }
		}

		/// <summary>
		/// Does nothing on cheap devices. It builds RULE_HOLDER_MAX dummy possession entries, each
		/// with an empty CardData, and the same number of icons, so index i pairs the two. The icon
		/// methods below loop to RULE_HOLDER_MAX and need this to have run first.
		/// </summary>
		public void InitCharaPanelList()
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				return;
			}

			m_possession_list = new System.Collections.Generic.List<PossessionData>(LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX);
			m_chara_list = new System.Collections.Generic.List<clQGuiCharacter>(LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX);

			for( int i = 0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX; i++ )
			{
				// Qブックの処理でNULLをするので、ダミーで再生成しておく
				PossessionData dat = new PossessionData();
				dat._info = new LandeLor.Game.CardData();
				m_possession_list.Add(dat);

				clQGuiCharacter chara = new clQGuiCharacter();
				m_chara_list.Add(chara);
			}
		}

		/// <summary>
		/// Skipped on cheap devices, and needs InitCharaPanelList to have filled m_chara_list.
		/// </summary>
		public void LoadCharaIconData()
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				return;
			}

			for(int i=0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX ; i++ )
			{
				m_chara_list[i].Load();
			}
		}

		/// <summary>
		/// Returns false at the first icon not yet ready; icons before it are already marked
		/// InhibiteDelete. When all are ready, the icons are removed from QguiManager, and
		/// SetCharaIconDataPoolWait(false) adds them back.
		/// </summary>
		public bool IsReadyCharaIconData()
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				return true;
			}

			for(int i=0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX ; i++ )
			{
				if( m_chara_list[i].IsReady() == false  )
				{
					return false;
				}
				m_chara_list[i].InhibiteDelete = true;
			}

			// 内部で復帰する
			SetCharaIconDataPoolWait(true); // 文字盤が表示されない対策のため、アニメプールから外しておく
			return true;
		}

		/// <summary>
		/// true removes every icon from QguiManager and false adds them all back.
		/// </summary>
		public void SetCharaIconDataPoolWait(bool flag)
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				return;
			}

			for(int i=0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX ; i++ )
			{
				if(flag)
				{
					GameManager.Instance.QguiManager.Remove(m_chara_list[i]);
				}else{
					GameManager.Instance.QguiManager.Add(m_chara_list[i]);
				}
			}
		}

		/// <summary>
		/// Stops at the first icon not yet ready, so the icons before it have already begun their
		/// children.
		/// </summary>
		public void BeginCharaIconData()
		{
			if(GameManager.Instance.IsCheapDevice())
			{
				return;
			}

			for(int i=0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX ; i++ )
			{
				if( m_chara_list[i].IsReady() == false  )
				{
					return;
				}
				m_chara_list[i].BeginChilds();
			}
		}

		/// <summary>
		/// Only the possession list is cleared; m_chara_list stays in place. The loop bound assumes
		/// the list still holds RULE_HOLDER_MAX entries from InitCharaPanelList.
		/// </summary>
		public void DisposeCharaPanelList()
		{
			if( m_possession_list == null ){
				return;
			}
			for( int i = 0; i < LanbeTix.Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX; i++ ){
				m_possession_list[i] = null;
			}
			m_possession_list = null;
		}

		/// <summary>
		/// Dispose this instance.
		/// アプリ終了時
		/// </summary>
		public void Dispose()
		{
			ClearCache();
			DeleteMainMenu();
			DeleteStaticLayout();
			DeleteStaticModel();
			DisposeCharaPanelList();
		}

		/// <summary>
		/// Dispose this instance.
		/// ストレージキャッシュクリア時
		/// </summary>
		public void OnCacheClear()
		{
			// Runs the same teardown as Dispose.
			ClearCache();
			DeleteMainMenu();
			DeleteStaticLayout();
			DeleteStaticModel();
			DisposeCharaPanelList();
		}



	}

}
