/*
 * Runs one party card in battle as a Unity component. Create builds the object, copies stats from
 * CardData, picks the attack UI size from the monster table, and creates the abilities, charge
 * magic and quick magic. Each frame, Update pins the model under its card UI and steps a small
 * appear, attack and retract state machine that AttackToEnemy starts. Damage lowers real HP at
 * once, while DamageEffect lowers the displayed HP and handles death; DirectDamage, Heal, Death
 * and Raise change both. Every buff-list change ends in UpdateStatus, which rebuilds the temporary
 * ratios from the card base and the remaining statuses.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;

//-----------------------------------------------------------------
// パーティメンバー
//-----------------------------------------------------------------
namespace LandeLor.Game
{
	/// <summary>
	/// m_model, which Create assigns and the position and effect code use, comes from ModelBase.
	/// </summary>
	public class PartyMember : ModelBase
	{
        /// <summary>
        /// NONE is idle. AppearEffect sets IN, and AttackUpdate then moves through ATTACK, WAIT and
        /// OUT back to NONE.
        /// </summary>
        private enum eAPPEAR_STEP
        {
            NONE,
            IN,
            ATTACK,
            WAIT,
            OUT
        };

        //-------------------------------------------------------------
        // メンバー変数
        //-------------------------------------------------------------
        private Lua m_lua = null;
        /// <summary>
        /// Set by SetupLua. While it is null, CalcDamage returns 0.
        /// </summary>
        private LuaFunction m_luaCalcDamageFunc = null;

        private int m_no = 0;                       // パーティ番号
        private ChargeMagic	m_chargeMagic = null;		// チャージマジック
        private QuickMagic	m_quickMagic = null;		// クイックマジック

        /// <summary>
        /// Slot 0 holds the main ability and slots 1 and 2 hold added abilities in the order Create
        /// finds them. Null slots are skipped by UpdateAbility and ResetAbility.
        /// </summary>
        private Ability[] m_ability = new Ability[3];	// アビリティ
        /// <summary>
        /// Kept null when empty. DelStatus, ClearStatus and AddStatus switch between null and a
        /// list, so the StatusOn loops recheck it after each callback.
        /// </summary>
        private List<LandeLor.Game.BuffStatus>	m_statusList = null;		// ステータスリスト

        /// <summary>
        /// Null until Start creates two effects. Launches alternate between them through
        /// m_attackEffectIndex.
        /// </summary>
        private AttackEffect[] m_attackEffect = null;	// 攻撃エフェクト
        /// <summary>
        /// A null target makes AttackLaunch use the untargeted Launch overload.
        /// </summary>
        private Enemy	m_attackTargetEnemy = null;	// 攻撃対象者
        /// <summary>
        /// Set back to 1 by InitializeForBattle, TurnStart and IncreaseTurn. AttackCheck reports
        /// ready only while it is above 0, and AttackUpdate waits for it to reach 0 before
        /// retracting the attack UI.
        /// </summary>
        private int		m_attackNum = 1;			// 攻撃回数
        /// <summary>
        /// AttackToEnemy clamps it to at least 0.1 before passing it to each Launch.
        /// </summary>
        private float	m_attackSpeed = 1.0f;		// 攻撃速度
        private bool	m_bAttackFirst = true;
        private int		m_seal = 0;
        /// <summary>
        /// Advanced modulo the effect count after every launch: 0, 1, 0 and so on with two effects.
        /// </summary>
        private int		m_attackEffectIndex = 0;
        private bool	m_attackAttributeEnable = false;
        private bool    m_bAttackAll = false;
        private bool    m_bSeal = false;
        private bool    m_invincible = false;
        private string  m_customHitEffect = null;
        /// <summary>
        /// A negative value means no override. It is reset to -1.0 with the other per-hit fields.
        /// </summary>
        private float   m_customDamage = -1.0f;
        /// <summary>
        /// 0 targets one enemy. Any other value makes AttackToEnemy hit every enemy, and 1 also
        /// splits the attack ratio among the living ones.
        /// </summary>
        private int     m_allAttackType = 0;
        private int     m_helperType = 0;

        private CardData	m_card = null;
        private clQGuiBattleCard m_cardUI = null;
        private clQGuiBtlCardAttack m_attackUI = null;
        private eAPPEAR_STEP	m_appearStep = eAPPEAR_STEP.NONE;

        // Status
        private int		m_hpMax;
        private int		m_hp;
        /// <summary>
        /// The HP the card bar shows. It can lag m_hp, because Damage lowers only m_hp and
        /// DamageEffect lowers this later.
        /// </summary>
        private int		m_hpView;
        private int		m_str;	                                		// 基礎攻撃力
        private BelratorGlobal.emRace		m_race = BelratorGlobal.emRace.DEMIHUMAN;
        private BelratorGlobal.emElement	m_attribute = BelratorGlobal.emElement.FIRE;
        private BelratorGlobal.emAttackType	m_attackType;
        
        
        private float		m_attackRatioBase = 1.0f;				// バフ、デバフによる攻撃力の修正パラメータ（持続）
        private float		m_damageRatioBase = 1.0f;				// バフ、デバフによる防御力の修正パラメータ（持続）
        private float		m_attackRatio = 1.0f;					// バフ、デバフによる攻撃力の修正パラメータ （一時的）
        private float		m_damageRatio = 1.0f;					// バフ、デバフによる防御力の修正パラメータ（一時的）
        private float		m_hpSuctionRatio = 0.0f;			    // ＨＰ吸収パラメータ（0.0-1.0）
        private bool		m_brunt = false;

        /// <summary>
        /// Indexed by (int)emElement, so an attribute must be below NUM_ELEMENT. Reset and
        /// UpdateStatus refill every entry with 1.0.
        /// </summary>
        private float[]		m_attributeAttackRatio = new float[(int)BelratorGlobal.emElement.NUM_ELEMENT];		// 属性攻撃力の修正パラメータ （一時的）
        private float[]		m_attributeDamageRatio = new float[(int)BelratorGlobal.emElement.NUM_ELEMENT];     // 属性防御力の修正パラメータ（一時的）

        // Flag
        private bool	m_abilityStatusReq = true;

        // Effect
        private EffectModel m_quickMagicEffect = null;

        //-------------------------------------------------------------
        // プロパティ
        //-------------------------------------------------------------
        public int No
        {
            get { return m_no; }
            set { m_no = value; }
        }
        public Ability[] Ability
        {
            get { return m_ability; }
        }
        public ChargeMagic ChargeMagic
        {
            get { return m_chargeMagic; }
        }
        public QuickMagic QuickMagic
        {
            get { return m_quickMagic; }
        }

        public bool Invincible
        {
            get { return m_invincible; }
            set { m_invincible = value; }
        }
        public string CustomHitEffect
        {
            get { return m_customHitEffect; }
            set { m_customHitEffect = value; }
        }
        public float CustomDamage
        {
            get { return m_customDamage; }
            set { m_customDamage = value; }
        }

        public int AllAttack
        {
            get { return m_allAttackType; }
            set { m_allAttackType = value; }
        }

        public int HelperType
        {
            get { return m_helperType; }
            set { m_helperType = value; }
        }

        public clQGuiBattleCard CardUI
        {
            get { return m_cardUI; }
        }

        public int HPMAX
        {
            get { return m_hpMax; }
            set { m_hpMax = value; }
        }
        public int HP
        {
            get { return m_hp; }
            // Writing HP also syncs the displayed value, so the bar jumps straight to it with no
            // damage delay.
            set { m_hp = value; m_hpView = m_hp; }
        }
        public int STR
        {
            get { return m_str; }
            set { m_str = value; }
        }
        public BelratorGlobal.emRace Race
        {
            get { return m_race; }
        }
        public BelratorGlobal.emElement Attribute
        {
            get { return m_attribute; }
            set { m_attribute = value; }
        }
        public BelratorGlobal.emAttackType AttackType
        {
            get { return m_attackType; }
            set { m_attackType = value; }
        }

        // Property
        public CardData CardData
        {
            get { return m_card; }
        }
        public bool IsBrunt
        {
            get { return m_brunt; }
            set { m_brunt = value; }
        }

        public float AttackRatio
        {
            get { return m_attackRatio; }
            set { m_attackRatio = value; }
        }
        public float AttackRatioBase
        {
            get { return m_attackRatioBase; }
            set { m_attackRatioBase = value; }
        }
        public float GetAttributeAttackRatio(BelratorGlobal.emElement attribute)
        {
            return m_attributeAttackRatio[(int)attribute];
        }
        public void SetAttributeAttackRatio(BelratorGlobal.emElement attribute, float ratio)
        {
            m_attributeAttackRatio[(int)attribute] = ratio;
        }

        public float DamageRatio
        {
            get { return m_damageRatio; }
            set { m_damageRatio = value; }
        }
        public float DamageRatioBase
        {
            get { return m_damageRatioBase; }
            set { m_damageRatioBase = value; }
        }
        public float GetAttributeDamageRatio(BelratorGlobal.emElement attribute)
        {
            return m_attributeDamageRatio[(int)attribute];
        }
        public void SetAttributeDamageRatio(BelratorGlobal.emElement attribute, float ratio)
        {
            m_attributeDamageRatio[(int)attribute] = ratio;
        }
  
        public float HPSuctionRatio
        {
            get { return m_hpSuctionRatio; }
            set { m_hpSuctionRatio = value; }
        }
        public bool IsAlive
        {
            // Any HP of 0 or below counts as dead. Damage, DirectDamage and Death clamp HP at 0.
            get { return (m_hp > 0); }
        }
        public bool IsSeal
        {
            get { return m_bSeal; }
            set { m_bSeal = value; }
        }
        public int Seal
        {
            get { return m_seal; }
            set { m_seal = value; }
        }
        public bool AttackAttributeEnable
        {
            get { return m_attackAttributeEnable; }
            set { m_attackAttributeEnable = value; }
        }
        public bool IsAttackAll
        {
            get { return m_bAttackAll; }
            set { m_bAttackAll = value; }
        }
        public int AttackNum
        {
            get { return m_attackNum; }
            set { m_attackNum = value; }
        }
        public bool IsAttackFirst
        {
            get { return m_bAttackFirst; }
            set { m_bAttackFirst = false; }
        }

        //-------------------------------------------------------------
        // 生成
        //-------------------------------------------------------------
        public static PartyMember Create(int no, CardData data)
        {
            // モデル生成
            GameObject obj = new GameObject();
            if (null != obj)
            {
                // The object is named from the slot number, for example "PartyMember2".
                obj.name = "PartyMember" + no.ToString();

                // Component追加
                PartyMember member = obj.AddComponent<PartyMember>();
                member.m_model = obj;
                member.m_no = no;
                member.m_card = data;
                member.m_cardUI = null;

                // Parented under the scene object named "Party" if one exists. Otherwise it stays
                // at the scene root.
                GameObject baseObj = GameObject.Find("Party");
                if (null != baseObj)
                {
                    obj.transform.parent = baseObj.transform;
                }

                member.m_attackTargetEnemy = null;
                member.m_attackSpeed = 1.0f;
                // At this point the card UI is unset and every ability slot, the charge magic and
                // the quick magic are empty. Reset therefore only sets HP, resets the ratios and
                // clears statuses.
                member.Initialize(data);

                // UI Set
                int cid = data.ID % 10000;
                char parsChr = (char)LanbeTix.Singleton<BelratorGlobal>.Instance.MonsterTable[cid].m_size[0];
                char parsChr2 = (char)LanbeTix.Singleton<BelratorGlobal>.Instance.MonsterTable[cid].m_size[1];

                int sizeTbl;

                // The first two size characters pick the table. 'S' gives S, 'M' gives M, "LL"
                // gives LL and any other 'L' gives L, so "LM" gives L. Every other first character
                // falls back to M.
                switch (parsChr)
                {
                    case 'S':
                        sizeTbl = (int)MonsterEffectEntryData.eSIZE.S;
                        break;
                    case 'M':
                        sizeTbl = (int)MonsterEffectEntryData.eSIZE.M;
                        break;
                    case 'L':
                        if ( parsChr2 == 'L' )
                        {
                            sizeTbl = (int)MonsterEffectEntryData.eSIZE.LL;
                        }
                        else
                        {
                            sizeTbl = (int)MonsterEffectEntryData.eSIZE.L;
                        }
                        break;
                    default:
                        sizeTbl = (int)MonsterEffectEntryData.eSIZE.M;
                        break;
                }

                // The size picks the attack UI variant. Load starts loading it, and IsReady
                // reports when it has finished.
                member.m_attackUI = new clQGuiBtlCardAttack(sizeTbl);
                member.m_attackUI.Load();

                // アビリティ
                for (int i = 0; i < member.m_ability.Length; ++i)
                {
                    member.m_ability[i] = null;
                }

                // The main ability is created only when it has a positive ID and the card level
                // has reached its unlock level.
                if (data.AbilityID > 0 && data.Lv >= data.AbilityLv)
                {
                    member.m_ability[0] = LandeLor.Game.Ability.CreateAbility(data.AbilityID, member);
                }

                // Added abilities fill slots from 1 upward in list order, skipping null, locked or
                // zero-ID entries, and stop once the slots are full. For example, at Lv 20 with
                // open levels 10, 30 and 15, the first and third entries land in slots 1 and 2.
                int abilityNum = 1;
                if (data.AddAbility != null)
                {
                    for (int i = 0; abilityNum < member.m_ability.Length && i < data.AddAbility.Length; ++i)
                    {
                        if (data.AddAbility[i] != null && data.Lv >= data.AddAbility[i].OpenLevel && data.AddAbility[i].AbilityID > 0)
                        {
                            member.m_ability[abilityNum] = LandeLor.Game.Ability.CreateAbility(data.AddAbility[i].AbilityID, member);
                            ++abilityNum;
                        }
                    }
                }

                // チャージスキル
                if (data.ChargeMagicID > 0)
                {
                    member.m_chargeMagic = LandeLor.Game.ChargeMagic.CreateChargeMagic(data.ChargeMagicID, member);
                }
                else
                {
                    member.m_chargeMagic = null;
                }

                // クイックマジック
                if (data.QuickMagicID > 0)
                {
                    member.m_quickMagic = LandeLor.Game.QuickMagic.CreateQuickMagic(data.QuickMagicID, member);
                }
                else
                {
                    member.m_quickMagic = null;
                }

                return member;
            }

            return null;
        }

        /// <summary>
        /// A null lua clears m_lua but keeps any function fetched earlier.
        /// </summary>
        public void SetupLua(Lua lua)
        {
            m_lua = lua;

            if (null != m_lua)
            {
                m_luaCalcDamageFunc = m_lua.GetFunction("CalcDamage");
            }
        }

        /// <summary>
        /// Unity's bool conversion treats a destroyed component like null, so already-destroyed
        /// members are skipped. The card UI reference is only dropped here, not deleted.
        /// </summary>
        public static void DestroyFromScene(PartyMember obj)
        {
            if (obj)
            {
                // 攻撃エフェクトを破棄
				if ( obj.m_attackEffect != null)
				{
                    for (int i = 0; i < obj.m_attackEffect.Length; ++i)
                    {
                        // Each effect is released before its GameObject is destroyed.
                        obj.m_attackEffect[i].Release();
                        Object.Destroy(obj.m_attackEffect[i].gameObject);
                        obj.m_attackEffect[i] = null;
                    }
					obj.m_attackEffect = null;
				}

                if (obj.m_attackUI != null)
                {
                    obj.m_attackUI.Delete();
                    obj.m_attackUI = null;
                }
                obj.m_cardUI = null;

                // モデルを破棄
                Object.Destroy(obj.m_model);
                obj.m_model = null;
            }
        }

        /// <summary>
        /// リソース状態の取得
        /// </summary>
        public bool IsReady()
        {
			// 攻撃ＵＩ
			if ( m_attackUI != null )
			{
				// With no attack UI, the member counts as ready.
				if ( !m_attackUI.IsReady() )
				{
					return false;
				}                         
			}

            return true;
        }

        //-------------------------------------------------------------
        // 外部操作
        //-------------------------------------------------------------
        public void Initialize(CardData data)
        {
            // Only the stats from the card are copied here. Reset(false) then brings HP to full
            // and clears the battle state.
            m_hpMax = data.HP;
            m_str = data.STR;
            m_attribute = data.Attribute;
            m_attackType = data.AttackType;
            m_race = data.RaceType;

            m_helperType = 0;
            m_abilityStatusReq = true;
            m_invincible = false;

            Reset(false);
        }
        public void Reset(bool bContinue, float hpRatio = 1.0f)
        {
            // HP is hpRatio of the maximum, rounded half up, and never below 1. For example, 1000
            // × 0.25 gives 250, and 3 × 0.1 = 0.3 rounds to 0 and is raised to 1.
            float hp = m_hpMax * hpRatio;
            m_hp = (int)(hp + 0.5f);
            if (m_hp <= 0)
            {
                m_hp = 1;
            }
            m_hpView = m_hp;

            if (m_cardUI != null)
            {
                m_cardUI.SetElement(m_attribute);
                // The guard keeps a 0 maximum from dividing by zero and shows an empty bar
                // instead.
                m_cardUI.SetHp((m_hpMax > 0) ? ((float)m_hpView / (float)m_hpMax) : 0.0f);
                if (!m_cardUI.IsAlive())
                {
                    // A card UI still in its dead state is revived so that it matches the restored
                    // HP.
                    m_cardUI.Raise();
                }
            }

            if (m_chargeMagic != null)
            {
                m_chargeMagic.Reset(bContinue);
            }

            ResetAbility(bContinue);

            // Both the persistent and the temporary ratios go back to neutral. InitializeForBattle
            // then calls UpdateStatus, which reapplies the statuses that survived.
            m_attackRatioBase = 1.0f;
            m_damageRatioBase = 1.0f;
            m_attackRatio = 1.0f;
            m_damageRatio = 1.0f;
            m_hpSuctionRatio = 0.0f;
            m_brunt = false;
            for (int i = 0; i < (int)BelratorGlobal.emElement.NUM_ELEMENT; ++i)
            {
                m_attributeAttackRatio[i] = 1.0f;
                m_attributeDamageRatio[i] = 1.0f;
            }

            InitializeForBattle();
        }
        public void InitializeForBattle()
        {
            // Ends any running attack sequence. The attack UI is retracted only if it is still
            // showing.
            m_appearStep = eAPPEAR_STEP.NONE;
			if ((m_attackUI != null) && !m_attackUI.IsOff())
			{
                m_attackUI.Out();
                if (m_cardUI != null)
                {
                    m_cardUI.Attack(false);
                }
			}

            // true removes only statuses whose BattleResetFlag is set.
            ClearStatus(true);

            m_bAttackFirst = true;
            m_attackNum = 1;
            m_attackEffectIndex = 0;
            m_customHitEffect = null;
            m_customDamage = -1.0f;
            m_allAttackType = 0;
        }

        //-------------------------------------------------------------
        // Event
        //-------------------------------------------------------------
        void Awake()
        {
        }

        /// <summary>
        /// Unity calls Start before the first Update, once Create has set the model, attribute and
        /// attack type. AttackToEnemy and AttackLaunch index m_attackEffect directly, so they need
        /// Start to have run.
        /// </summary>
        void Start()
        {
            m_attackEffect = new AttackEffect[2];
            for (int i = 0; i < m_attackEffect.Length; ++i)
            {
                m_attackEffect[i] = AttackEffect.Create(m_model, m_attribute, m_attackType);
            }
        }


        void Update()
        {
            // ＵＩ座標取得
            Vector2 screenPos = Vector2.zero;

            // Without a card UI, screenPos stays at (0, 0), and the HP bar, attack UI and charge
            // UI are not touched.
            if (m_cardUI != null)
            {
                m_cardUI.SetHp((m_hpMax > 0) ? ((float)m_hpView / (float)m_hpMax) : 0.0f);
                Rect rect = m_cardUI.GetCharaRect();
                screenPos.x = rect.xMin;
                // The attack UI sits one card height above the card's top edge. The y axis grows
                // downward in these base-screen coordinates.
                screenPos.y = rect.yMin - rect.height;

                if (m_attackUI != null)
                {
                    m_attackUI.SetOffsetPos(screenPos.x, screenPos.y);
                }

                UpdateChargeUI();
            }

            // ２Ｄ座標計算
            Camera mainCamera = QuestScene.Instance.MainCamera;
            if (mainCamera)
            {
                m_model.transform.position = ScreenToWorldPosition(mainCamera, screenPos.x, screenPos.y);
            }

            // 攻撃更新
            if (m_appearStep != eAPPEAR_STEP.NONE)
            {
                // AttackUpdate runs only while an appear sequence is active.
                AttackUpdate();
            }
        }

        /// <summary>
        /// Maps a point in base-screen coordinates (origin top-left) onto the real screen. The base
        /// screen is scaled to fit while keeping its aspect, centred with margins, and y is flipped
        /// for Unity's bottom-left origin. For example, base 640x960 on a 1280x1440 screen gives
        /// slope 0.889 ≥ 0.667, ratio 1.5 and xOffset 160, so (100, 200) maps to (310, 1140).
        /// </summary>
        private Vector3 ScreenToWorldPosition(Camera camera, float x, float y)
        {
            Vector2 baseScreenSize = LanbeTix.SystemManager.BaseScreenSize;
            // A zero screen size is treated as 1 to avoid dividing by zero.
            float screenWidth = (Screen.width > 0) ? (float)Screen.width : 1f;
            float screenHeight = (Screen.height > 0) ? (float)Screen.height : 1f;

            float baseSlope = baseScreenSize.x / baseScreenSize.y;
            float currentSlope = screenWidth / screenHeight;

            float ratio = 1.0f;
            float xOffset = 0f;
            float yOffset = 0f;
            if (currentSlope >= baseSlope)
            {
                ratio = screenHeight / baseScreenSize.y;
                xOffset = (screenWidth - baseScreenSize.x * ratio) * 0.5f;
            }
            else
            {
                ratio = screenWidth / baseScreenSize.x;
                yOffset = (screenHeight - baseScreenSize.y * ratio) * 0.5f;
            }

            // The depth sits just past the near clip plane, so the model stays in front of the
            // camera.
            Vector3 place = new Vector3(x * ratio + xOffset, (baseScreenSize.y - y) * ratio + yOffset, camera.nearClipPlane + 0.01f);
            return camera.ScreenToWorldPoint(place);
        }

        private void AttackUpdate()
        {
			if ( m_attackUI != null )
			{
				switch (m_appearStep)
				{
				// Once the slide-in animation ends, the attack pose starts and the first hit
				// launches.
				case eAPPEAR_STEP.IN:
					if ( !m_attackUI.IsAnim() )
                    {
                        m_attackUI.Go(0);
						m_appearStep = eAPPEAR_STEP.ATTACK;
                        AttackLaunch();
					}
					break;
					
				case eAPPEAR_STEP.ATTACK:
                    // If no attacks remain, the UI retracts after the current animation. Otherwise
                    // the member waits in WAIT, where further AttackToEnemy calls launch at once
                    // through AttackPlay.
                    if (m_attackNum == 0)
					{
                        if (!m_attackUI.IsAnim())
						{
                            m_attackUI.Out();
                            if (m_cardUI != null)
                            {
                                m_cardUI.Attack(false);
                            }
							m_appearStep = eAPPEAR_STEP.OUT;
						}
					}
					else
					{
						m_appearStep = eAPPEAR_STEP.WAIT;
					}
					break;

				case eAPPEAR_STEP.WAIT:
					if ( m_attackNum == 0 )
					{
						if ( !m_attackUI.IsAnim() )
						{
							m_attackUI.Out();
                            if (m_cardUI != null)
                            {
                                m_cardUI.Attack(false);
                            }
							m_appearStep = eAPPEAR_STEP.OUT;
						}
					}
					break;

				case eAPPEAR_STEP.OUT:
					// Both the attack UI and the card animations must finish before the member
					// counts as idle again.
					if ( !m_attackUI.IsAnim() && !m_cardUI.IsAnim() )
					{
						m_appearStep = eAPPEAR_STEP.NONE;
					}
					break;
				}
			}
			else
			{
                // With no attack UI there is nothing to animate, so the hit launches immediately
                // and the sequence ends.
                AttackLaunch();
                m_appearStep = eAPPEAR_STEP.NONE;
			}
        }

        // 攻撃発射
        private void AttackLaunch()
        {
            if (m_attackTargetEnemy == null)
            {
                // A null target means an all-enemy hit. The untargeted overload flies from this
                // member's position.
                m_attackEffect[m_attackEffectIndex].Launch(transform.position, 0.5f, m_attackSpeed, true);
            }
            else
            {
                m_attackEffect[m_attackEffectIndex].Launch(transform.position, m_attackTargetEnemy, 0.5f, m_attackSpeed);
            }
            m_attackEffectIndex = (m_attackEffectIndex + 1) % m_attackEffect.Length;
        }

        public void SetCardUI(clQGuiBattleCard cardUI)
        {
            m_cardUI = cardUI;
            if (cardUI != null)
            {
                // The card's ID must be set here, since it feeds the textures.
                m_cardUI.SetCharaTexture(m_card.ID);

                float hp = (m_hpMax > 0) ? ((float)m_hpView / (float)m_hpMax) : 0.0f;
                m_cardUI.SetHp(hp);
                m_cardUI.SetElement(m_attribute);
                // A 0 ratio, including a 0 maximum, shows the card as dead.
                if (hp <= 0.0f)
                {
                    m_cardUI.Death();
                }
            }
			if ( m_attackUI != null )
			{
				m_attackUI.SetCharaTexture(m_card.ID);
			}
        }
        public void UpdateCardIcon()
        {
            if (m_cardUI != null && m_card != null)
            {
                m_cardUI.SetCharaTexture(m_card.ID);
            }
        }

        public Enemy GetTargetEnemy()
        {
            return QuestScene.Instance.GetTargetEnemy(this);
        }

        /// <summary>
        /// Returns 0 when the member is dead, sealed or out of attacks, and 1 when it can attack.
        /// It returns 2 while busy, meaning the sequence is in IN, ATTACK or OUT, or the current
        /// effect is still in flight. WAIT counts as not busy, so more hits can follow in the same
        /// sequence.
        /// </summary>
        public int AttackCheck()
        {
            int flag = 0;

            if (IsAlive)
            {
                if (m_appearStep != eAPPEAR_STEP.NONE && m_appearStep != eAPPEAR_STEP.WAIT)
                {
                    flag = 2;
                }
                else if (m_attackEffect != null && m_attackEffect[m_attackEffectIndex].IsLaunch())
                {
                    flag = 2;
                }
                else if (!m_bSeal && m_attackNum > 0)
                {
                    flag = 1;
                }
            }

            return flag;
        }

        private void AppearEffect()
        {
            if (m_attackUI != null)
            {
                // Slides in the attack UI and puts the card in its attack pose.
                m_attackUI.In();
                if (m_cardUI != null)
                {
                    m_cardUI.Attack(true);
                }
            }

            // Only FIRE, TREE, WATER and NONE have an appear effect and sound. Other elements just
            // start the sequence.
            bool bEffect = false;
            QuestDataManager.eEffectID effectID = QuestDataManager.eEffectID.APPEAR_PLAYER_NONE;
            switch (m_attribute)
            {
                case BelratorGlobal.emElement.FIRE:
                    effectID = QuestDataManager.eEffectID.APPEAR_PLAYER_FIRE;
                    bEffect = true;
                    break;
                case BelratorGlobal.emElement.TREE:
                    effectID = QuestDataManager.eEffectID.APPEAR_PLAYER_TREE;
                    bEffect = true;
                    break;
                case BelratorGlobal.emElement.WATER:
                    effectID = QuestDataManager.eEffectID.APPEAR_PLAYER_WATER;
                    bEffect = true;
                    break;
                case BelratorGlobal.emElement.NONE:
                    effectID = QuestDataManager.eEffectID.APPEAR_PLAYER_NONE;
                    bEffect = true;
                    break;
            }
            if ( bEffect ) 
            {
                GameObject effectPrefab = QuestDataManager.Instance.EffectPrefabTable[(int)effectID];
                EffectModel effect = EffectManager.Instance.CreateEffect(effectPrefab, GetIconPosition(), Quaternion.identity, 1.0f, true);
                if (effect != null)
                {
                    // Parented to the model so that the effect follows it, and drawn on the HUD
                    // effect layer.
                    effect.transform.parent = m_model.transform;
                    effect.SetLayer(QuestScene.Instance.CameraScript.HudEffectLayer);
                }

                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_PARTY_APPEAR);
            }

            m_appearStep = eAPPEAR_STEP.IN;
        }

        /// <summary>
        /// Damage is computed and applied to the enemies here, at the time of the call. The result
        /// is stored on the current attack effect, and then the visual launch is played or queued.
        /// </summary>
        public void AttackToEnemy(Enemy target, float speed, float damageRatio)
        {
            if (speed < 0.1f)
            {
                speed = 0.1f;
            }

            m_attackSpeed = speed;

            if (m_allAttackType != 0)
            {
                target = null;
            }

            // For example, with three enemies and all-attack type 1, each enemy's Damage call sees
            // m_attackRatioBase divided by the living count.
            int damage = 0;

            if ( target == null )
            {
                int num = 0;
                float ratioBase = m_attackRatioBase;

                if (m_allAttackType == 1)
                {
                    int aliveNum = 0;
                    // Counts only living enemies, so dead enemies don't dilute the split.
                    for (int i = 0; i < QuestScene.Instance.GetNumEnemys(); ++i)
                    {
                        if (QuestScene.Instance.GetEnemy(i).IsAlive)
                        {
                            ++aliveNum;
                        }
                    }

                    if (aliveNum > 0)
                    {
                        // Divides the persistent attack ratio among the living enemies for
                        // these hits; for example, 1.0 shared by 3 living enemies becomes about
                        // 0.333 each. It is put back after them, so a later hit splits it again
                        // from the same value.
                        m_attackRatioBase = m_attackRatioBase / (float)aliveNum;
                    }
                }

				// Every enemy, living or dead, gets a Damage call. DamageArray[i] matches enemy
				// index i, so the effect's array must hold at least as many entries as there are
				// enemies.
				num = QuestScene.Instance.GetNumEnemys();
                for (int i = 0; i < num; ++i)
                {
                    Enemy enemy = QuestScene.Instance.GetEnemy(i);
                    damage = enemy.Damage(this, false, damageRatio);
                    m_attackEffect[m_attackEffectIndex].DamageArray[i] = damage;
                }
                m_attackRatioBase = ratioBase;
                // The single-target Damage field is zeroed. All-enemy hits carry their numbers in
                // DamageArray.
                m_attackEffect[m_attackEffectIndex].Damage = 0;
            }
            else
            {
                damage = target.Damage(this, false, damageRatio);
                m_attackEffect[m_attackEffectIndex].Damage = damage;
            }
            m_attackTargetEnemy = target;

            AttackPlay();
        }
        /// <summary>
        /// The first hit of a sequence plays the appear animation. Hits made while the sequence is
        /// still running launch straight away.
        /// </summary>
        private void AttackPlay()
        {
            if (m_appearStep == eAPPEAR_STEP.NONE)
            {
                AppearEffect();
            }
            else
            {
                AttackLaunch();
            }
        }

        public int Damage(Enemy owner, bool effectEnable = true)
        {
            int damage = 0;

            // An enemy CustomDamage of 0 or more overrides the Lua formula and is truncated, so
            // 12.9 becomes 12.
            if (owner.CustomDamage < 0)
            {
                damage = CalcDamage(owner);
            }
            else
            {
                damage = (int)owner.CustomDamage;
            }

            if (m_invincible)
            {
                damage = 0;
            }

            // Only real HP changes here. The bar, the death animation and Dead wait for
            // DamageEffect, so with effectEnable false the display stays behind.
            m_hp -= damage;
            if (m_hp <= 0)
            {
                m_hp = 0;
            }

            if (effectEnable)
            {
                DamageEffect(owner, damage);
            }

            return damage;
        }
        /// <summary>
        /// Unlike Damage, this changes both real and displayed HP and handles death at once,
        /// whether or not a card UI exists.
        /// </summary>
        public int DirectDamage(int damage, bool effectEnable = true)
        {
            if (m_invincible)
            {
                damage = 0;
            }

            int hpOld = m_hp;
            m_hp -= damage;

            // Death is handled when HP drops below 0, or when damage takes a living member exactly
            // to 0.
            if (m_hp < 0 || (m_hp == 0 && hpOld > 0))
            {
                m_hp = 0;
                ClearStatus(false);
                QuestScene.Instance.Dead(this);
                if (m_chargeMagic != null)
                {
					m_chargeMagic.Charge = 0;
                }
            }
            // Returns the HP actually lost. For example, 30 HP hit for 50 returns 30.
            damage = hpOld - m_hp;
            m_hpView = m_hp;

            if (effectEnable && m_cardUI != null)
            {
                m_cardUI.DamageAnim();
                m_cardUI.SetDmgNum(damage, false);
                m_cardUI.PlayDmgNum();
                if (m_hpView <= 0)
                {
                    m_cardUI.Death();
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_PARTY_DIE);
                }
            }

            return damage;
        }

        /// <summary>
        /// Heals with no alive check and clamps at the maximum. It returns the amount gained, so
        /// 80/100 healed by 50 returns 20.
        /// </summary>
        public int Heal(int hp, bool effectEnable = true)
        {
            int hpOld = m_hp;
            m_hp += hp;
            if (m_hp > m_hpMax)
            {
                m_hp = m_hpMax;
            }
            int heal = m_hp - hpOld;
            m_hpView = m_hp;

            if (effectEnable && m_cardUI != null)
            {
                m_cardUI.DamageAnim();
                m_cardUI.SetDmgNum(heal, true);
                m_cardUI.PlayDmgNum();
            }

            return heal;
        }

        public void DamageEffect(Enemy owner, int damage)
        {
            // Once the displayed HP is 0, later calls do nothing, so death is handled only once.
            if (m_hpView <= 0)
            {
                return;
            }
            BelratorGlobal.emElement attribute = owner.Attribute;
            BelratorGlobal.emAttackType attackType = owner.AttackType;

            // The displayed HP catches up with the damage Damage already applied to real HP.
            m_hpView -= damage;
            if (m_hpView < 0)
            {
                m_hpView = 0;
            }

            QuestDataManager.eEffectID effectID = QuestDataManager.eEffectID.UNKNOWN;
            if (owner.CustomHitEffect != null)
            {
                effectID = QuestDataManager.Instance.GetEffectIdByName(owner.CustomHitEffect);
            }
            // A missing or unknown custom effect name falls back to the attribute and attack-type
            // table.
            if (effectID == QuestDataManager.eEffectID.UNKNOWN)
            {
                effectID = QuestDataManager.Instance.GetHitEffectId(attribute, attackType);
            }
            Vector3 pos = GetIconPosition();
            EffectModel effect = EffectManager.Instance.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)effectID], pos, Quaternion.identity, 0.1f, true);
            if (effect != null)
            {
                effect.transform.parent = m_model.transform;
                effect.SetLayer(QuestScene.Instance.CameraScript.HudEffectLayer);
            }

            SoundManager.eSoundID soundId = SoundManager.eSoundID.SE_HIT_BLOW;
            // Attack types not listed, including any added later, play the breath hit sound.
            switch (attackType)
            {
                case BelratorGlobal.emAttackType.NORMAL:
                    soundId = SoundManager.eSoundID.SE_HIT_BLOW;
                    break;
                case BelratorGlobal.emAttackType.SLASH:
                    soundId = SoundManager.eSoundID.SE_HIT_SLASH;
                    break;
                case BelratorGlobal.emAttackType.BITE:
                    soundId = SoundManager.eSoundID.SE_HIT_BITE;
                    break;
                case BelratorGlobal.emAttackType.STAB:
                    soundId = SoundManager.eSoundID.SE_HIT_STAB;
                    break;
                case BelratorGlobal.emAttackType.MAGIC:
                    soundId = SoundManager.eSoundID.SE_HIT_MAGIC;
                    break;
                default:
                    soundId = SoundManager.eSoundID.SE_HIT_BREATH;
                    break;
            }
            GameManager.Instance.SoundManager.PlaySE(soundId);


            if (m_cardUI != null)
            {
                m_cardUI.DamageAnim();
                m_cardUI.SetDmgNum(damage, false);
                m_cardUI.PlayDmgNum();
                // Dead is called only when a card UI exists. Without one, this path never reports
                // the death to the scene.
                if (m_hpView <= 0)
                {
                    m_cardUI.Death();
                    Dead(owner);
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_PARTY_DIE);
                }
            }
        }

        /// <summary>
        /// Calls the Lua CalcDamage with (member, enemy, ratio) and converts the first return value
        /// to int. It returns 0 when no function has been set.
        /// </summary>
        public int CalcDamage(Enemy owner, float ratio = 1.0f)
        {
            int damage = 0;

            if (m_luaCalcDamageFunc != null)
            {
                damage = System.Convert.ToInt32(m_luaCalcDamageFunc.Call(this, owner, ratio)[0]);
            }

            return damage;
        }

        /// <summary>
        /// A forced kill. The damage number shows the HP the member had, and all statuses are
        /// cleared and the charge emptied before the scene is told.
        /// </summary>
        public void Death(bool damegeEffect = true)
        {
            int heal = m_hp;
            m_hp = 0;
            m_hpView = m_hp;
            if (m_cardUI != null)
            {
                if ( damegeEffect )
                {
                    m_cardUI.DamageAnim();
                    m_cardUI.SetDmgNum(heal, false);
                    m_cardUI.PlayDmgNum();
                }
                m_cardUI.Death();
            }

			ClearStatus(false);
            if (m_chargeMagic != null)
            {
                m_chargeMagic.Charge = 0;
            }
            QuestScene.Instance.Dead(this);
        }

        /// <summary>
        /// The same death cleanup as Death, without touching HP or the card UI.
        /// </summary>
        public void Dead(Enemy owner)
        {
			ClearStatus(false);
            if (m_chargeMagic != null)
            {
                m_chargeMagic.Charge = 0;
            }
            QuestScene.Instance.Dead(this);
        }
        public void Raise(float hpRatio = 1.0f)
        {
            int hpOld = m_hp;
            // Reset restores HP at hpRatio and also resets the charge magic, abilities and ratios,
            // and clears battle statuses.
            Reset(false, hpRatio);

            GameObject prefab = QuestDataManager.Instance.EffectPrefabTable[(int)QuestDataManager.eEffectID.RAISE];
            EffectModel effect = EffectManager.Instance.CreateEffect(prefab, m_model.transform.position, UnityEngine.Quaternion.identity);
            if (effect != null)
            {
                effect.transform.parent = m_model.transform;
                effect.SetLayer(QuestScene.Instance.CameraScript.HudEffectLayer);
            }

            if (m_cardUI != null)
            {
                // The heal number is the HP gained. For example, a dead member with 500 max HP
                // raised at 0.5 shows 250.
                int heal = m_hp - hpOld;
                m_cardUI.DamageAnim();
                m_cardUI.SetDmgNum(heal, true);
                m_cardUI.PlayDmgNum();
            }
        }
        /// <summary>
        /// Adds to the charge, clamped to the cost. A dead member's charge is set to 0 instead.
        /// </summary>
        public void Charge(int num, bool effect)
        {
            if (m_chargeMagic != null)
            {
                if (IsAlive)
                {
                    m_chargeMagic.Charge = m_chargeMagic.Charge + num;
                    if (m_chargeMagic.Charge > m_chargeMagic.Cost)
                    {
                        m_chargeMagic.Charge = m_chargeMagic.Cost;
                    }

                    if (effect && m_cardUI != null)
                    {
                        m_cardUI.PlayChargeMagicStep();
                    }
                }
                else
                {
                    m_chargeMagic.Charge = 0;
                }
            }
        }

        /// <summary>
        /// Only reached from Update while a card UI exists. The button is active once the charge
        /// reaches the cost.
        /// </summary>
        private void UpdateChargeUI()
        {
            if (m_chargeMagic != null)
            {
                if (m_chargeMagic.Charge >= m_chargeMagic.Cost)
                {
                    m_cardUI.SetChargeMagicActive(true);
                }
                else
                {
                    m_cardUI.SetChargeMagicActive(false);
                }
            }
            else
            {
                m_cardUI.SetChargeMagicActive(false);
            }
        }

        /// <summary>
        /// Checks run in order: -100 for no charge magic, -5 for dead, -4 for sealed. Otherwise the
        /// charge magic's own Check decides.
        /// </summary>
        public int CheckChargeMagic()
        {
            if (m_chargeMagic == null)
            {
                return -100;
            }
            if (!IsAlive)
            {
                return -5;
            }
            if (IsSeal)
            {
                return -4;
            }

            return m_chargeMagic.Check();

        }


		public ChargeMagic ExecuteChargeMagic()
        {
            bool fail = true;
			if (m_chargeMagic != null)
			{
                // Execute's return is treated as a failure flag. The method returns null when
                // there is no magic or it failed.
                fail = m_chargeMagic.Execute();
			}

            return (fail) ? null : m_chargeMagic;
        }

		/// <summary>
		/// The checks run in a different order from CheckChargeMagic: dead (-5), sealed (-4) and
		/// attribute disabled (-3) come before the missing-magic -100. A dead member without quick
		/// magic therefore gets -5.
		/// </summary>
		public int CheckQuickMagic()
        {
            if (!IsAlive)
            {
                return -5;
            }
            if (IsSeal)
            {
                return -4;
            }
            if (!AttackAttributeEnable )
			{
				return -3;
			}
            if (m_quickMagic != null)
            {
				return m_quickMagic.Check();
            }

            return -100;
        }
        
		public QuickMagic ExecuteQuickMagic()
        {
            bool fail = true;
            if (m_quickMagic != null)
			{
                fail = m_quickMagic.Execute();
			}

            return (fail) ? null : m_quickMagic;
        }

        /// <summary>
        /// An execFlag of 0 marks the caster: it gets the lasting element effect, Appear and the
        /// active animation. Any other value plays only the answer animation. Dead, sealed or
        /// attribute-disabled members do nothing.
        /// </summary>
        public void AppearQuickMagic(int execFlag)
        {
            if (m_quickMagic != null)
			{
				if (!IsAlive )
				{
					return;
				}
	            if (IsSeal)
	            {
					return;
	            }
	            if (!AttackAttributeEnable )
				{
					return;
				}
                // Elements other than FIRE, WATER and TREE use the common action effect.
                QuestDataManager.eEffectID effectID = QuestDataManager.eEffectID.QM_ACTION_COMMON;
                switch (m_attribute)
                {
                case BelratorGlobal.emElement.FIRE:
                    effectID = QuestDataManager.eEffectID.QM_ACTION_FIRE;
                    break;
                case BelratorGlobal.emElement.WATER:
                    effectID = QuestDataManager.eEffectID.QM_ACTION_WATER;
                    break;
                case BelratorGlobal.emElement.TREE:
                    effectID = QuestDataManager.eEffectID.QM_ACTION_TREE;
                    break;
		        }

                if (execFlag == 0)
                {
				    Vector3 pos = GetIconPosition();
                    // Auto-destruct is off, so the effect lasts until DisappearQuickMagic destroys
                    // it.
                    m_quickMagicEffect = EffectManager.Instance.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)effectID], pos, Quaternion.identity, 1.0f, false);
					if (m_quickMagicEffect != null)
					{
                        m_quickMagicEffect.transform.parent = transform;
                        m_quickMagicEffect.SetLayer(QuestScene.Instance.CameraScript.HudEffectLayer);
					}
                }

                if (execFlag == 0)
                {
					m_quickMagic.Appear();
                }

                if (m_cardUI != null)
                {
                    if (execFlag == 0)
                    {
                        m_cardUI.PlayQuickMagicActive();
                    }
                    else
                    {
                        m_cardUI.PlayQuickMagicAnswer();
                    }
                }
            }
        }
        public void QuickMagicIconStatus(int type, int effect, BelratorGlobal.emElement attribute)
        {
            if (m_cardUI != null)
            {
                m_cardUI.SetQuickMagicStatus(type, effect, attribute);
            }
        }

        public void DisappearQuickMagic()
        {
            if (m_quickMagicEffect != null)
            {
                EffectManager.Instance.DestroyEffect(m_quickMagicEffect);
                m_quickMagicEffect = null;
            }
        }

        /// <summary>
        /// Besides the per-hit reset in IncreaseTurn, this also resets the persistent ratios. It
        /// forgets the quick magic effect without destroying it.
        /// </summary>
        public void TurnStart()
        {
            m_attackRatioBase = 1.0f;
            m_damageRatioBase = 1.0f;
            m_quickMagicEffect = null;
            m_attackNum = 1;
            m_allAttackType = 0;
            m_bAttackFirst = true;
            m_customDamage = -1.0f;
            m_customHitEffect = null;
        }
        /// <summary>
        /// Resets only the per-hit fields. The persistent ratios are kept, unlike TurnStart.
        /// </summary>
        public void IncreaseTurn()
        {
            m_attackNum = 1;
            m_allAttackType = 0;
            m_bAttackFirst = true;
            m_customDamage = -1.0f;
            m_customHitEffect = null;
        }

        public int GetNumStatus()
        {
            return (m_statusList != null)? m_statusList.Count : 0;
        }
        /// <summary>
        /// Returns null when the list is empty or the index is out of range.
        /// </summary>
        public LandeLor.Game.BuffStatus GetStatus(int index)
        {
            if (m_statusList == null)
            {
                return null;
            }
            if ( index < 0 || index >= m_statusList.Count )
            {
                return null;
            }
            return m_statusList[index];
        }
        public LandeLor.Game.BuffStatus FindStatusByCmType(int cmType)
        {
			if (m_statusList == null)
			{
				return null;
			}
			// Returns the first status whose charge-magic instance exists and has this type, or
			// null.
			LandeLor.Game.BuffStatus status = m_statusList.Find(st => { return ((st.CMInstance != null) && (st.CMInstance.Type == cmType)); });
			return status;
        }
        
		public LandeLor.Game.BuffStatus AddStatus(int id, bool forceSingle)
        {
            if (m_statusList == null)
            {
                m_statusList = new List<LandeLor.Game.BuffStatus>();
            }

            LandeLor.Game.BuffStatus buffStatus = null;
            if (m_statusList != null)
			{
				// With forceSingle, an existing status with the same ID is returned unchanged
				// instead of adding a second copy.
				if( forceSingle )
				{
					LandeLor.Game.BuffStatus status = m_statusList.Find(st => { return (id == st.ID); });
					if (status != null)
					{
						buffStatus = status;
					}
				}
				
				if (buffStatus == null)
				{
					LandeLor.Game.BuffStatus status = new LandeLor.Game.BuffStatus(id, this );
					if (status != null)
					{
						// Each new status runs on the scene's shared status Lua.
						status.SetupLua(QuestScene.Instance.StatusBuffLua);
						m_statusList.Add(status);
						buffStatus = status;
					}
				}
			}

            // Rebuilds the ratios so that the new status applies at once.
            UpdateStatus();

            return buffStatus;
        }

        public void DelStatus(LandeLor.Game.BuffStatus status)
        {
            if (m_statusList != null)
            {
                // The status is released only while a list exists. When the last one goes, the
                // list goes back to null.
                status.Release();
                m_statusList.Remove(status);
                if (m_statusList.Count <= 0)
                {
                    m_statusList = null;
                }
            }

            UpdateStatus();
        }
        public void ClearStatus(bool forBattle)
        {
            if (m_statusList != null)
            {
                // Iterates backwards so that removals don't shift entries not yet visited.
                // forBattle false removes every status, and true only those flagged for battle
                // reset.
                for (int i = m_statusList.Count - 1; i >= 0; --i)
                {
                    LandeLor.Game.BuffStatus status = m_statusList[i];
                    if (!forBattle || status.BattleResetFlag)
                    {
                        status.Release();
                        m_statusList.Remove(status);
                    }
                }
                if (m_statusList.Count == 0)
                {
                    m_statusList = null;
                }
            }

            

            UpdateStatus();
        }

        //-------------------------------------------------------------
        // 行動処理
        //-------------------------------------------------------------     
        public void UpdateStatus()
        {
            // パラメータの初期化
            m_hpMax = this.CardData.HP;
            m_str = this.CardData.STR;
            m_attackRatio = 1.0f;
            m_damageRatio = 1.0f;
            m_hpSuctionRatio = 0.0f;
            m_brunt = false;
            m_bSeal = false;
            for (int i = 0; i < (int)BelratorGlobal.emElement.NUM_ELEMENT; ++i)
            {
                m_attributeAttackRatio[i] = 1.0f;
                m_attributeDamageRatio[i] = 1.0f;
            }
            if (m_cardUI != null)
            {
                m_cardUI.ClearStatus();
            }

            // ステータス
            if (m_statusList != null)
            {
                for (int i = m_statusList.Count - 1; i >= 0; --i)
                {
                    // Statuses with exactly 0 turns left are released and dropped. The backward
                    // loop keeps the removals from skipping entries.
                    if (m_statusList[i].RemainTurn == 0)
                    {
                        m_statusList[i].Release();
                        m_statusList.Remove(m_statusList[i]);
                    }
                    else
                    {
                        m_statusList[i].UpdateStatus();
                    }
                }
            }

			// Any change to the statuses asks the abilities to refresh.
			m_abilityStatusReq = true;
        }

        public void StatusOnTurnStart()
        {
            if (m_statusList != null)
            {
                // A callback can empty the list and set it to null, for example by killing the
                // member. The loop stops then, and UpdateStatus prunes expired entries afterwards.
                for (int i = 0; i < m_statusList.Count; ++i)
                {
                    // ステータスリストが終了したら戻る
                    m_statusList[i].ExecuteTurnStart();
                    if (m_statusList == null)
                        break;
                }
            }
            UpdateStatus();
        }
        public void StatusOnTurnEnd()
        {
            if (m_statusList != null)
            {
                for (int i = 0; i < m_statusList.Count; ++i)
                {
                    // ステータスリストが終了したら戻る
                    m_statusList[i].ExecuteTurnEnd();
                    if (m_statusList != null)
                    {
                        // Turn counts advance only if the list survived the turn-end callback.
                        // Statuses that expire are removed by the UpdateStatus below.
                        m_statusList[i].IncreaseTurn();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            UpdateStatus();
        }
        public void StatusOnAttack()
        {
            if (m_statusList != null)
            {
                for (int i = 0; i < m_statusList.Count; ++i)
                {
                    // ステータスリストが終了したら戻る
                    m_statusList[i].ExecuteAttack();
                    if (m_statusList == null)
                        break;
                }
            }
            UpdateStatus();
        }
        public void StatusOnDamage()
        {
            if (m_statusList != null)
            {
                for (int i = 0; i < m_statusList.Count; ++i)
                {
                    // ステータスリストが終了したら戻る
                    m_statusList[i].ExecuteDamage();
                    if (m_statusList == null)
                        break;
                }
            }
            UpdateStatus();
        }
		
		public bool AbilityStatusReq
		{
			get
			{
				return m_abilityStatusReq;
			}
			set
			{
				m_abilityStatusReq = value;
			}
		}

		public bool UpdateAbility(string name)
        {
            bool exec = false;
            for (int i = 0; i < m_ability.Length; ++i)
            {
                if (m_ability[i] != null)
                {
                    // |= runs every ability's Execute, with no short-circuit, and reports true if
                    // any returned true.
                    exec |= m_ability[i].Execute(name);
                }
            }

            return exec;
        }

        public void ResetAbility(bool bContinue)
        {
            for (int i = 0; i < m_ability.Length; ++i)
            {
                if (m_ability[i] != null)
                {
                    m_ability[i].Reset(bContinue);
                }
            }
        }

        //-------------------------------------------------------------
        // エフェクト作成
        //-------------------------------------------------------------
        public Vector3 GetEffectPosition()
        {
            return m_model.transform.position;
        }

        /// <summary>
        /// Starts at the card's top-left plus the given offset in base-screen coordinates, then
        /// maps it to world space. The card UI must be set, and the model position is used when
        /// there is no main camera.
        /// </summary>
        public Vector3 GetIconPositionOffset(float x, float y)
        {
            // ３Ｄ座標取得
            Vector3 pos = m_model.transform.position;

            // ＵＩ座標取得
			Vector2 screenPos = new Vector2(0.0f, 0.0f);
            Rect rect = m_cardUI.GetCharaRect();
            screenPos.x = rect.xMin;
            screenPos.y = rect.yMin;
			
			screenPos.x += x;
			screenPos.y += y;
			
            // ２Ｄ座標計算
            Camera mainCamera = QuestScene.Instance.MainCamera;
            if (mainCamera)
            {
                pos = ScreenToWorldPosition(mainCamera, screenPos.x, screenPos.y);
            }
         
			return pos;
        }
        /// <summary>
        /// The same as GetIconPositionOffset with no offset. Update places the model one card
        /// height above this point.
        /// </summary>
        public Vector3 GetIconPosition()
        {
            Vector3 pos = m_model.transform.position;

            // ＵＩ座標取得
			Vector2 screenPos = new Vector2(0.0f, 0.0f);
            Rect rect = m_cardUI.GetCharaRect();
            screenPos.x = rect.xMin;
            screenPos.y = rect.yMin;

            // ２Ｄ座標計算
            Camera mainCamera = QuestScene.Instance.MainCamera;
            if (mainCamera)
            {
                pos = ScreenToWorldPosition(mainCamera, screenPos.x, screenPos.y);
            }

            return pos;
        }


        // エフェクトを作成する
        public EffectModel CreateEffect(GameObject prefab, float scale = 1.0f, bool autoDestruct = true)
        {
			// Created at the icon position and parented to this component's transform.
			EffectModel effect = EffectManager.Instance.CreateEffect(prefab, GetIconPosition(), Quaternion.identity, scale, autoDestruct);
            if (effect != null)
			{
                effect.transform.parent = transform; 
            }
			return effect;
        }
        
	}
}
