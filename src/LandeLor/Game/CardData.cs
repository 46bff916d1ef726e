/*
 * Describes one card's stats and model. SetDefaultData fills level-scaled HP and attack, element,
 * attack type, race, costs, skills and evolution items from the monster table held by the
 * BelratorGlobal singleton, while Copy transfers most fields from another record. LoadModel builds
 * an asset-bundle name from the resource path, or from the card number when none is set, and
 * PlayerModelLoadCB stores the matching prefab when the request completes. ReleaseModel drops both
 * the path and the prefab, so the next load starts from the card number again. Until one of these
 * methods runs, fields keep their fixed defaults.
 */
using UnityEngine;

namespace LandeLor.Game
{
	//-------------------------------------------------------------------------
	//!アビリティクラス.
	//-------------------------------------------------------------------------
	public class AbilityData
	{
		public int	AbilityID;
		public int	MonsterID;
		public int	OpenLevel;
	};

	//-------------------------------------------------------------------------
	//!カードクラス.
	//-------------------------------------------------------------------------
	public class CardData
	{
		GameObject	m_prefab;
		/// <summary>
		/// Null means LoadModel derives the name from m_id.
		/// </summary>
		string		m_resourcePath = null;
		int			m_id;
		long		m_uid;
		int			m_favorite;
		int			m_powerup_exp;
		int			m_ability_cost;

		int			m_pre_evolve_id;
		int			m_ahead_evolve_id;

		/// <summary>
		/// Default stats for a record not yet filled by SetDefaultData or Copy.
		/// </summary>
		int			m_hp = 100;
		int			m_str = 10;

		int			m_lv = 1;
		int			m_exp = 100;
		int			m_maxlv = 99;
		int			m_nextexp = 1000;
		int			m_maxexp = 999999;
		int			m_evolPrice = 100;
		/// <summary>
		/// Evolution materials as item ID and count pairs, rebuilt by SetDefaultData and Copy.
		/// </summary>
		System.Collections.Generic.List< clItemInfo > m_evolitem = new System.Collections.Generic.List<clItemInfo>();
		
		int			m_rarity = 1;
		int			m_cost = 1;
		int			m_capacity = 20;
		/// <summary>
		/// -1 marks no skill or ability; SetDefaultData turns table zeros into -1.
		/// </summary>
		int			m_chargeMagicID = -1;
		int			m_quickMagicID = -1;
		int			m_abilityID = -1;
		int			m_ability_Lv = -1;
		/// <summary>
		/// Two extra ability slots, each starting with ability and monster IDs of -1. Copy writes
		/// into these entries in place, so this array must be at least as long as the source's.
		/// </summary>
		AbilityData[] m_add_ability = new AbilityData[2]{new AbilityData{AbilityID = -1,MonsterID = -1}, new AbilityData{AbilityID = -1,MonsterID = -1}};
		BelratorGlobal.emElement m_attribute = BelratorGlobal.emElement.FIRE;
		BelratorGlobal.emAttackType m_attackType;
		BelratorGlobal.emRace m_race = BelratorGlobal.emRace.DEMIHUMAN;

		//-------------------------------------------------------------------------
		//!プレハブの設定.
		//-------------------------------------------------------------------------
		public GameObject Prefab
		{
			get
			{
				return m_prefab;
			}
			set
			{
				m_prefab = value;
			}
		}

		public CardData()
		{
		}

		//-------------------------------------------------------------------------
		//!リソースパスの設定.
		//-------------------------------------------------------------------------
		public string ResourcePath
		{
			get
			{
				return m_resourcePath;
			}
			set
			{
				m_resourcePath = value;
			}
		}

		//-------------------------------------------------------------------------
		//!カード番号の設定.
		//-------------------------------------------------------------------------
		public int ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		//-------------------------------------------------------------------------
		//!HPの設定.
		//-------------------------------------------------------------------------
		public int HP
		{
			get
			{
				return m_hp;
			}
			set
			{
				m_hp = value;
			}
		}

		//-------------------------------------------------------------------------
		//!STRの設定.
		//-------------------------------------------------------------------------
		public int STR
		{
			get
			{
				return m_str;
			}
			set
			{
				m_str = value;
			}
		}

		//-------------------------------------------------------------------------
		//!属性の設定.
		//-------------------------------------------------------------------------
		public BelratorGlobal.emElement Attribute
		{
			get
			{
				return m_attribute;
			}
			set
			{
				m_attribute = value;
			}
		}

		//-------------------------------------------------------------------------
		//!攻撃タイプの設定.
		//-------------------------------------------------------------------------
		public BelratorGlobal.emAttackType AttackType
		{
			get
			{
				return m_attackType;
			}
			set
			{
				m_attackType = value;
			}
		}
		//-------------------------------------------------------------------------
		//!種族の設定.
		//-------------------------------------------------------------------------
		public BelratorGlobal.emRace RaceType
		{
			get
			{
				return m_race;
			}
			set
			{
				m_race = value;
			}
		}

		//-------------------------------------------------------------------------
		//!必殺技IDの設定.
		//-------------------------------------------------------------------------
		public int ChargeMagicID
		{
			get
			{
				return m_chargeMagicID;
			}
			set
			{
				m_chargeMagicID = value;
			}
		}

		//-------------------------------------------------------------------------
		//!アンサーIDの設定.
		//-------------------------------------------------------------------------
		public int QuickMagicID
		{
			get
			{
				return m_quickMagicID;
			}
			set
			{
				m_quickMagicID = value;
			}
		}

		//-------------------------------------------------------------------------
		//!アビリティIDの設定.
		//-------------------------------------------------------------------------
		public int AbilityID
		{
			get
			{
				return m_abilityID;
			}
			set
			{
				m_abilityID = value;
			}
		}

		//-------------------------------------------------------------------------
		//!アビリティコストの設定.
		//-------------------------------------------------------------------------
		public int AbilityCost
		{
			get
			{
				return m_ability_cost;
			}
			set
			{
				m_ability_cost = value;
			}
		}

		//-------------------------------------------------------------------------
		//!アビリティLVの設定.
		//-------------------------------------------------------------------------
		public int AbilityLv
		{
			get
			{
				return m_ability_Lv;
			}
			set
			{
				m_ability_Lv = value;
			}
		}

		//-------------------------------------------------------------------------
		//!アビリティ容量の設定.
		//-------------------------------------------------------------------------
		public int Capacity
		{
			get
			{
				return m_capacity;
			}
			set
			{
				m_capacity = value;
			}
		}

		//-------------------------------------------------------------------------
		//!追加アビリティの設定.
		//-------------------------------------------------------------------------
		public AbilityData[] AddAbility
		{
			get
			{
				return m_add_ability;
			}
			set
			{
				m_add_ability = value;
			}
		}

		public long UniqueID
		{
			get
			{
				return m_uid;
			}
			set
			{
				m_uid = value;
			}
		}

		//-------------------------------------------------------------------------
		//!レア度の設定.
		//-------------------------------------------------------------------------
		public int Rarity
		{
			get
			{
				return m_rarity;
			}
			set
			{
				m_rarity = value;
			}
		}

		//-------------------------------------------------------------------------
		//!クエスト準備時のコストの設定.
		//-------------------------------------------------------------------------
		public int Cost
		{
			get
			{
				return m_cost;
			}
			set
			{
				m_cost = value;
			}
		}
		//-------------------------------------------------------------------------
		//!Lv
		//-------------------------------------------------------------------------
		public int Lv
		{
			get
			{
				return m_lv;
			}
			set
			{
				m_lv = value;
			}
		}
		//-------------------------------------------------------------------------
		//!Lv最大値
		//-------------------------------------------------------------------------
		public int MaxLv
		{
			get
			{
				return m_maxlv;
			}
			set
			{
				m_maxlv = value;
			}
		}

		//-------------------------------------------------------------------------
		//!EXP
		//-------------------------------------------------------------------------
		public int Exp
		{
			get
			{
				return m_exp;
			}
			set
			{
				m_exp = value;
			}
		}

		//-------------------------------------------------------------------------
		//!LvUp必要Exp
		//-------------------------------------------------------------------------
		public int NextExp
		{
			get
			{
				return m_nextexp;
			}
			set
			{
				m_nextexp = value;
			}
		}

		//-------------------------------------------------------------------------
		//!EXP最大値
		//-------------------------------------------------------------------------
		public int MaxExp
		{
			get
			{
				return m_maxexp;
			}
			set
			{
				m_maxexp = value;
			}
		}


		//-------------------------------------------------------------------------
		//!お気に入り
		//-------------------------------------------------------------------------
		public int Favorite
		{
			get
			{
				return m_favorite;
			}
			set
			{
				m_favorite = value;
			}
		}

		//-------------------------------------------------------------------------
		//!進化データ
		//-------------------------------------------------------------------------
		public System.Collections.Generic.List< clItemInfo > EvolItem
		{
			get
			{
				return m_evolitem;
			}
			set
			{
				m_evolitem = value;
			}
		}

		//-------------------------------------------------------------------------
		//!進化売却価格
		//-------------------------------------------------------------------------
		public int EvolPrice
		{
			get
			{
				return m_evolPrice;
			}
			set
			{
				m_evolPrice = value;
			}
		}
		//-------------------------------------------------------------------------
		//!前進化データ
		//-------------------------------------------------------------------------
		public int PreEvolveID
		{
			get
			{
				return m_pre_evolve_id;
			}
			set
			{
				m_pre_evolve_id = value;
			}
		}
		//-------------------------------------------------------------------------
		//!後進化データ
		//-------------------------------------------------------------------------
		public int AheadEvolveID
		{
			get
			{
				return m_ahead_evolve_id;
			}
			set
			{
				m_ahead_evolve_id = value;
			}
		}

		public int PowerUpExp
		{
			get
			{
				return m_powerup_exp;
			}
			set
			{
				m_powerup_exp = value;
			}
		}



		//-------------------------------------------------------------------------
		//!プレイヤーのモデルをロードします.
		//-------------------------------------------------------------------------
		public void LoadModel(AssetBundleRequests assetBundleRequests)
		{
			// With no explicit path the name is M plus the card number padded to four digits; for
			// example, m_id 7 gives M0007 and a request for MdlM0007.xab.
			if (null == m_resourcePath)
			{
				m_resourcePath =  "M" + m_id.ToString("D4");
			}
			// The callback compares object names with m_resourcePath when it runs, so ReleaseModel
			// before completion leaves Prefab unset.
			assetBundleRequests.Request( "Mdl" + m_resourcePath + ".xab",  new AssetBundleRequest.CallBack(PlayerModelLoadCB), true );
		}

		//-------------------------------------------------------------------------
		//!プレイヤーのモデルをリリースします.
		//-------------------------------------------------------------------------
		public void ReleaseModel()
		{
			// Clearing the path makes the next LoadModel rebuild the name from the card number.
			m_resourcePath = null;
			this.Prefab = null;
		}

		//-------------------------------------------------------------------------
		//!プレイヤーのモデルロードコールバック.
		//-------------------------------------------------------------------------
		public void PlayerModelLoadCB(AssetBundleRequest req)
		{
			// On an error Prefab keeps whatever it held before.
			if (false == req.HasError())
			{
				for (int i = 0; i < req.Response.Objects.Count; ++i)
				{
					GameObject gameObj = (System.Object)req.Response.Objects[i] as GameObject;
					// Picks the first GameObject named exactly like the resource path that also
					// has a CapsuleCollider; other assets in the bundle are skipped.
					if (gameObj != null && gameObj.name == m_resourcePath && gameObj.GetComponent<CapsuleCollider>() != null)
					{
						this.Prefab = gameObj;
						break;
					}
				}
			}
		}

		//-------------------------------------------------------------------------
		//!カードのパラメータを設定する
		//-------------------------------------------------------------------------
		public void SetDefaultData(int monster_id, int level = 1)
		{
			// Overwrites the table-driven fields for monster_id at the given level. Unique ID,
			// favorite, Exp, NextExp, MaxExp, the model fields and the extra abilities' IDs are
			// left as they were.
			ExcelDataStructure.stMonsterList monsterData = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(monster_id);
			// ID comes from the table row, not from the argument.
			m_id = monsterData.m_no;
			m_lv = level;
			// HP and attack come from the global helpers for this level rather than straight from
			// the row.
			m_hp = LanbeTix.Singleton<BelratorGlobal>.Instance.CalcMonsterHp(monster_id,level);
			m_str = LanbeTix.Singleton<BelratorGlobal>.Instance.CalcMonsterAtk(monster_id,level);
			m_rarity = monsterData.m_rarity;
			m_maxlv = (int)monsterData.m_max_Lv;
			m_evolPrice = (int)monsterData.m_evolve_price;
			m_powerup_exp = (int)monsterData.m_evolve_exp;

			// Element codes 1, 2, 3 and 8 map to an element; 0 and 4 to 7 keep the previous
			// attribute, which is FIRE on a fresh record.
			switch (monsterData.m_element_no)
			{
			case 0:
				break;
			case 1:
				m_attribute = BelratorGlobal.emElement.FIRE;
				break;
			case 2:
				m_attribute = BelratorGlobal.emElement.WATER;
				break;
			case 3:
				m_attribute = BelratorGlobal.emElement.TREE;
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				break;
			case 7:
				break;
			case 8:
				m_attribute = BelratorGlobal.emElement.NONE;
				break;
			}
			// Codes 1 to 5 pick an attack type; any other code keeps the current one.
			switch (monsterData.m_hit_effect_no)
			{
			case 0:
				break;
			case 1:
				m_attackType = BelratorGlobal.emAttackType.NORMAL;
				break;
			case 2:
				m_attackType = BelratorGlobal.emAttackType.SLASH;
				break;
			case 3:
				m_attackType = BelratorGlobal.emAttackType.BITE;
				break;
			case 4:
				m_attackType = BelratorGlobal.emAttackType.STAB;
				break;
			case 5:
				m_attackType = BelratorGlobal.emAttackType.MAGIC;
				break;
			}
			// Race codes 1 to 8 pick a race; 0 or an unknown code keeps the current one, DEMIHUMAN
			// on a fresh record.
			switch (monsterData.m_race_no)
			{
			case 0:
				break;
			case 1:
				m_race = BelratorGlobal.emRace.DEMIHUMAN;
				break;
			case 2:
				m_race = BelratorGlobal.emRace.EIDOLON;
				break;
			case 3:
				m_race = BelratorGlobal.emRace.BEAST;
				break;
			case 4:
				m_race = BelratorGlobal.emRace.RICH;
				break;
			case 5:
				m_race = BelratorGlobal.emRace.GOD;
				break;
			case 6:
				m_race = BelratorGlobal.emRace.GEINI;
				break;
			case 7:
				m_race = BelratorGlobal.emRace.ASMODIAN;
				break;
			case 8:
				m_race = BelratorGlobal.emRace.DRAGON;
				break;
			}
			m_cost = monsterData.m_cost;
			m_capacity = monsterData.m_ability_cost_capacity;

			// The list is rebuilt with up to five items in slot order. A slot is skipped when its
			// item ID is zero or less; for example, IDs 12, 0, 5, 0, 0 give two entries.
			m_evolitem.Clear();
			if(monsterData.m_evolve_item01_id > 0)
			{
				clItemInfo Item01 = new clItemInfo();
				Item01.ItemID = (int)monsterData.m_evolve_item01_id;
				Item01.Num = monsterData.m_evolve_item01_num;
				m_evolitem.Add(Item01);
			}
			if(monsterData.m_evolve_item02_id > 0)
			{
				clItemInfo Item02 = new clItemInfo();
				Item02.ItemID = (int)monsterData.m_evolve_item02_id;
				Item02.Num = monsterData.m_evolve_item02_num;
				m_evolitem.Add(Item02);
			}
			if(monsterData.m_evolve_item03_id > 0)
			{
				clItemInfo Item03 = new clItemInfo();
				Item03.ItemID = (int)monsterData.m_evolve_item03_id;
				Item03.Num = monsterData.m_evolve_item03_num;
				m_evolitem.Add(Item03);
			}
			if(monsterData.m_evolve_item04_id > 0)
			{
				clItemInfo Item04 = new clItemInfo();
				Item04.ItemID = (int)monsterData.m_evolve_item04_id;
				Item04.Num = monsterData.m_evolve_item04_num;
				m_evolitem.Add(Item04);
			}
			if(monsterData.m_evolve_item05_id > 0)
			{
				clItemInfo Item05 = new clItemInfo();
				Item05.ItemID = (int)monsterData.m_evolve_item05_id;
				Item05.Num = monsterData.m_evolve_item05_num;
				m_evolitem.Add(Item05);
			}

			// A table zero means no skill, stored as -1.
			m_quickMagicID = -1;
			if (monsterData.m_ans_skil_id != 0)
			{
				m_quickMagicID = (int)monsterData.m_ans_skil_id;
			}
			m_chargeMagicID = -1;
			if (monsterData.m_special_skil_id != 0)
			{
				m_chargeMagicID = (int)monsterData.m_special_skil_id;
			}
			m_abilityID = -1;
			if (monsterData.m_slot1_ability_id != 0)
			{
				m_abilityID = (int)monsterData.m_slot1_ability_id;
			}
			// Unlock level of the base ability; the two extra slots get their unlock levels below.
			m_ability_Lv = (int)monsterData.m_slot_Lv1;
			// Ability cost is taken from the card cost, not from a separate column.
			m_ability_cost = m_cost;

			m_add_ability[0].OpenLevel = (int)monsterData.m_slot_Lv2;
			m_add_ability[1].OpenLevel = (int)monsterData.m_slot_Lv3;
			m_pre_evolve_id = (int)monsterData.m_pre_evolve_id;
			m_ahead_evolve_id = (int)monsterData.m_ahead_evolve_id;

		}
		//-------------------------------------------------------------------------
		//!カードのデータをコピー
		//-------------------------------------------------------------------------
		public void Copy(CardData data)
		{
			// Copies stats, identity and level data from data. Prefab, ResourcePath, AbilityCost,
			// AbilityLv, MaxExp, EvolPrice, PowerUpExp and both evolve IDs are not copied.
			ID = data.ID;
			HP = data.HP;
			STR = data.STR;
			Attribute = data.Attribute;
			AttackType = data.AttackType;
			RaceType = data.RaceType;
			ChargeMagicID = data.ChargeMagicID;
			QuickMagicID = data.QuickMagicID;
			AbilityID = data.AbilityID;
			UniqueID = data.UniqueID;
			Rarity = data.Rarity;
			Cost = data.Cost;
			Capacity = data.Capacity;
			Lv = data.Lv;
			MaxLv = data.MaxLv;
			Exp = data.Exp;
			NextExp = data.NextExp;
			Favorite = data.Favorite;
			// Items are rebuilt as new clItemInfo objects, so the two records never share list
			// entries.
			EvolItem.Clear();
			for (int i = 0; i < data.EvolItem.Count; i++)
			{
				clItemInfo obj = new clItemInfo();
				obj.Copy(data.EvolItem[i]);
				EvolItem.Add(obj);
			}
			// Entries are updated field by field, so this record keeps its own AbilityData
			// objects.
			for (int i = 0; i < data.AddAbility.Length; i++)
			{
				AddAbility[i].AbilityID = data.AddAbility[i].AbilityID;
				AddAbility[i].MonsterID = data.AddAbility[i].MonsterID;
				AddAbility[i].OpenLevel = data.AddAbility[i].OpenLevel;
			}
		}
	}   //class CardData

}   //namespace LandeLor.Game
