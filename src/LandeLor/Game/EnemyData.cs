/*
 * Builds one battle enemy's data from a monster table row and a quest's per-enemy settings, and
 * loads its model prefab from an asset bundle. The constructor sets every value once: HP, STR and
 * turn timing come from the quest info, while size, element, hit type and the model name come from
 * the table row. LoadModel must run before Prefab is useful, because the prefab is filled in by
 * the load callback, and UnloadModel only drops the reference. Turn, charge-magic and treasure
 * settings stay writable after construction.
 */
using ExcelDataStructure;
using LanbeTix;
using UnityEngine;

namespace LandeLor.Game
{
    public class EnemyData
    {
			/// <summary>
			/// Size class read from the first one or two characters of the table's size string; M
			/// is also the fallback for any unrecognised letter.
			/// </summary>
			public enum eEnemySize
			{
				S,
				M,
				L,
				LL
			}
			
        /// <summary>
        /// m_lv is always 1 here, whatever the quest info holds. Every field initializer below is
        /// replaced by this constructor, so those defaults never survive.
        /// </summary>
        public EnemyData(stMonsterList listData, QuestData.EnemyInfo info)
            {
                m_monsterData = listData;
                m_prefab = null;
                // Model name is the monster number zero-padded to four digits, e.g. m_no 12 gives
                // "M0012"; EnemyModelLoadCB accepts only objects with exactly this name.
                m_resourcePath = "M" + m_monsterData.m_no.ToString("D4");
                m_lv = 1;
                m_hp = info.HP;
                m_str = info.STR;

                // Only the first character picks the class, except that an L followed by a second
                // L gives LL, e.g. "LL" gives LL and "S" gives S.
                switch((char)m_monsterData.m_size[0])
                {
                case 'S':
                    m_size = eEnemySize.S;
                    break;
                case 'M':
                    m_size = eEnemySize.M;
                    break;
                case 'L':
                    if (m_monsterData.m_size[1] == 'L')
                    {
                        m_size = eEnemySize.LL;
                    }
                    else
                    {
                        m_size = eEnemySize.L;
                    }
                    break;
                default:
                    m_size = eEnemySize.M;
                    break;
                }

                // Element numbers below 5 are cast straight to the enum; 5 and above fall back to
                // NONE.
                if ((int)(m_monsterData.m_element_no) < 5)
                {
                    m_attribute = (BelratorGlobal.emElement)m_monsterData.m_element_no;
                }
                else
                {
                    m_attribute = BelratorGlobal.emElement.NONE;
                }

                // The hit effect number indexes this table: 0 and 1 give NORMAL, 2 SLASH, 3 BITE,
                // 4 STAB, 5 MAGIC, e.g. 3 gives BITE; 6 and above give NORMAL.
                if ((int)(m_monsterData.m_hit_effect_no) < 6)
                {
                    BelratorGlobal.emAttackType[] ATTACK_TYPE = {
                                                     BelratorGlobal.emAttackType.NORMAL,
                                                     BelratorGlobal.emAttackType.NORMAL,
                                                     BelratorGlobal.emAttackType.SLASH,
                                                     BelratorGlobal.emAttackType.BITE,
                                                     BelratorGlobal.emAttackType.STAB,
                                                     BelratorGlobal.emAttackType.MAGIC
                                                 };
                    m_attackType = ATTACK_TYPE[(int)(m_monsterData.m_hit_effect_no)];
                }
                else
                {
                    m_attackType = BelratorGlobal.emAttackType.NORMAL;
                }
                m_firstAttackTurn = info.FirstAttackTurn;
                m_attackInterval = info.AttackInterval;
                m_attackTargetType = info.AttackTargetType;
                m_bAttackAll = info.IsAll;

                m_chargeMagicId = info.ChargeMagicID;
                m_chargeMagicFirstTurn = info.ChargeMagicFirstTurn;
                m_chargeMagicInterval = info.ChargeMagicInterval;

                // A negative Treasure value leaves Treasure null, meaning no drop; zero or more
                // builds a new TreasureInfo from the three treasure fields.
                if (info.Treasure >= 0)
                {
                    m_treasure = new QuestData.TreasureInfo();
                    m_treasure.Treasure = info.Treasure;
                    m_treasure.TreasureType = info.TreasureType;
                    m_treasure.TreasureNum = info.TreasureNum;
                }
                else
                {
                    m_treasure = null;
                }
            }
            /// <summary>
            /// Null until EnemyModelLoadCB finds a matching object; the setter lets callers replace
            /// it directly.
            /// </summary>
            public GameObject Prefab
            {
                get { return m_prefab; }
                set { m_prefab = value; }
            }
            public string ResourcePath
            {
                get { return m_resourcePath; }
            }
            public eEnemySize Size
            {
                get { return m_size; }
            }
            public int LV
            {
                get { return m_lv; }
            }
            public int HP
            {
                get { return m_hp; }
            }
            public int STR
            {
                get { return m_str; }
            }
            public BelratorGlobal.emElement Attribute
            {
                get { return m_attribute; }
            }
            public BelratorGlobal.emAttackType AttackType
            {
                get { return m_attackType; }
            }
            public int AttackTargetType
            {
                get { return m_attackTargetType; }
            }
            public int FirstAttackTurn
            {
                get { return m_firstAttackTurn; }
                set { m_firstAttackTurn = value; }
            }
            public int AttackInterval
            {
                get { return m_attackInterval; }
                set { m_attackInterval = value; }
            }
            public bool IsAttackAll
            {
                get { return m_bAttackAll; }
                set { m_bAttackAll = value; }
            }
            public int ChargeMagicID
            {
                get { return m_chargeMagicId; }
                set { m_chargeMagicId = value; }
            }
            public int ChargeMagicFirstTurn
            {
                get { return m_chargeMagicFirstTurn; }
                set { m_chargeMagicFirstTurn = value; }
            }
            public int ChargeMagicInterval
            {
                get { return m_chargeMagicInterval; }
                set { m_chargeMagicInterval = value; }
            }
            public QuestData.TreasureInfo Treasure
            {
                get { return m_treasure; }
                set { m_treasure = value; }
            }

            /// <summary>
            /// Requests the bundle "Mdl" + ResourcePath + ".xab", e.g. "MdlM0012.xab", with
            /// EnemyModelLoadCB as the callback; Prefab is not set until that callback runs. The
            /// null check rebuilds the name the same way the constructor does.
            /// </summary>
            public void LoadModel(AssetBundleRequests assetBundleRequests)
            {
                if (m_resourcePath == null)
                {
                    m_resourcePath = "M" + m_monsterData.m_no.ToString("D4");
                }

                assetBundleRequests.Request("Mdl" + m_resourcePath + ".xab",
                                            this.EnemyModelLoadCB,
                                            true);
            }

            /// <summary>
            /// Only GameObjects whose name equals m_resourcePath count. The first match is taken; a
            /// later match replaces it only if it has a CapsuleCollider, and the loop stops at the
            /// first match that has one. E.g. [M0012 without collider, M0012 with collider] ends
            /// with the second. On an error response m_prefab is left unchanged.
            /// </summary>
            public void EnemyModelLoadCB(AssetBundleRequest req)
            {
                if (req.HasError() == false)
                {
                    for (int i = 0; i < req.Response.Objects.Count; i++)
                    {
                        GameObject objData = req.Response.Objects[i] as GameObject;

                        if ((objData != null) && (objData.name == m_resourcePath))
                        {
                            bool bHasCapsuleCollider = objData.GetComponent<CapsuleCollider>() ? true : false;
                            // A prefab already set, by an earlier object in this loop or by an
                            // earlier load, can only be overwritten by a match that has a
                            // collider.
                            if (m_prefab != null)
                            {
                                //CapsuleColliderのついているprefabを優先とする
                                if (bHasCapsuleCollider)
                                {
                                    m_prefab = objData;
                                }
                            }
                            else
                            {
                                m_prefab = objData;
                            }

                            if (bHasCapsuleCollider)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Only clears this reference; LoadModel can be called again to fill it.
            /// </summary>
            public void UnloadModel()
            {
                m_prefab = null;
            }

        private eEnemySize m_size = eEnemySize.M;
        private BelratorGlobal.emElement m_attribute = BelratorGlobal.emElement.FIRE;
        private int m_firstAttackTurn = 1;
        private int m_attackInterval = 1;
        private int m_chargeMagicId = -1;
        private int m_lv = 1;
        private int m_hp = 100;
        private int m_str = 10;
        ExcelDataStructure.stMonsterList m_monsterData = null;
        GameObject m_prefab = null;
        string m_resourcePath = null;
        BelratorGlobal.emAttackType m_attackType = BelratorGlobal.emAttackType.NORMAL;
        int m_chargeMagicFirstTurn = 0;
        int m_chargeMagicInterval = 0;
        int m_attackTargetType = 0;
        QuestData.TreasureInfo m_treasure = null;
        private bool m_bAttackAll = false;
    }
}
