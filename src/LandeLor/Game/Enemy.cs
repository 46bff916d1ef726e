/*
 * Runs one enemy in battle. Create instantiates the prefab, attaches this component and calls
 * Initialize, which sets stats from EnemyData and builds the shadow, the HP/turn panel and the
 * damage-number widgets. Unity's Start then finds the effect nodes and sets the first attack turn,
 * and Update drives the hit shake, the panel and the idle motion each frame. Damage and
 * DirectDamage lower the logical m_hp at once, while DamageEffect lowers the displayed m_hpView
 * and triggers death when that reaches zero. Buff statuses in m_statusList are reapplied by
 * UpdateStatus after every status event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LandeLor.Game
{
	public class Enemy : ModelBase
	{

		EnemyData					m_enemyData;
		LuaInterface.Lua			m_lua;
		LuaInterface.LuaFunction	m_luaCalcDamageFunc;
		/// <summary>
		/// Rest position of the model; the hit shake offsets from it and Update puts the model back
		/// on it once the shake ends.
		/// </summary>
		Vector3						m_position		 = new Vector3(0,0,0);
		GameObject					m_shadowModel;
		/// <summary>
		/// Offset from the model root to the shadow anchor, so the shadow follows the model every
		/// frame.
		/// </summary>
		Vector3						m_shadowOffset;
		GameObject					m_camera;
		/// <summary>
		/// Seconds of shake remaining; the second counter gathers time until the next 1/30 s shake
		/// step.
		/// </summary>
		float						m_damageRumbleCounter;
		float						m_damageRumbleCounter2;
		bool						m_rumbleDir		 = true;
		clQGuiBtlEnemyInfo			m_infoUI;
		/// <summary>
		/// Five damage-number widgets used round robin, so several hits in a row can show numbers
		/// at the same time.
		/// </summary>
		clQGuiBtlDmgNum[]			m_damageUI;
		int							m_damageUICounter;
		bool						m_infoUIEnable;
		/// <summary>
		/// Delays the panel's In() by one frame: the first visible UpdateInfoUI only sets this and
		/// positions the panel, the next one calls In(). Hiding through SetActive clears it again.
		/// </summary>
		bool						m_infoUIEnable2;
		Vector3						m_infoUIOffset	 = Vector3.zero;
		// モーション名テーブル
		string[]					m_motionNameTable;
		// ノード
		Transform					m_effNode;
		Transform					m_skillNode;
		Transform					m_infoNode;
		// アニメーションCB用スクリプト
		AnimationCallback			m_callbackScript;
		// 攻撃エフェクト
		AttackEffect[]				m_attackEffect;
		// 攻撃対象
		PartyMember					m_attackTarget;
		// ターゲット番号
		int							m_attackTargetNo = -1;
		// 攻撃ターン数
		int							m_attackTurnCount;
		/// <summary>
		/// -1 means no override; 0 or more is shown on the panel instead of the real turn count.
		/// UpdateStatus resets it, so statuses must set it again on each reapply.
		/// </summary>
		int							m_customAttackTurnCount = -1;
		// 封印
		int							m_seal;
		// 全体攻撃
		bool						m_bAttackAll;
		// 攻撃回数
		int							m_attackNum		 = 1;
		// ターン内初めてか？
		bool						m_bAttackFirst	 = true;
		// 攻撃スキップ
		bool						m_bAttackSkip;
		// 行動中？
		bool						m_bInAttack;
		// 封印中？
		bool						m_bSeal;
		// ボス？
		bool						m_isBoss		 = false;
		// 影表示
		bool						m_bShadowEnable	 = true;
		// 被ダメージ無効
		bool						m_invincible;
		// 攻撃エフェクト演出
		float						m_attackSpeed	 = 1.0f;
		// カスタム攻撃エフェクト
		string						m_customHitEffect;
		// ダメージ上書き
		float						m_customDamage	 = -1.0f;
		// アクション
		Ability[]					m_ability		 = new Ability[3];
		// チャージ魔法
		ChargeMagic					m_chargeMagic;
		// 状態異常(バフみたいなもの)
		List<BuffStatus>			m_statusList;
		/// <summary>
		/// Base ratios are reset to 1 by TurnStart; the plain and per-element ratios are reset to 1
		/// by UpdateStatus, then the active statuses apply their changes again.
		/// </summary>
		float						m_attackRatioBase = 1.0f;					// 攻撃ダメージ割合（基礎）
		float						m_damageRatioBase = 1.0f;					// 被ダメージ割合（基礎）
		float						m_attackRatio = 1.0f;						// 攻撃ダメージ割合
		float						m_damageRatio = 1.0f;						// 被ダメージ割合
		float[]						m_attributeAttackRatio = new float[5];		// 属性攻撃ダメージ割合
		float[]						m_attributeDamageRatio = new float[5];		// 属性被ダメージ割合
		// 敵戦闘ステータス
		int							m_no;
		/// <summary>
		/// m_hp is the logical HP used by IsAlive and damage math; m_hpView is the HP shown and
		/// used to trigger death, and it only catches up in DamageEffect, Heal, the HP setter or
		/// DirectDamage without effects.
		/// </summary>
		int							m_hp;
		int							m_hpMax;
		int							m_hpView;
		int							m_str;
		/// <summary>
		/// Any incoming damage less than or equal to this becomes 0 and plays the reflect sound.
		/// With a shell of 50, a 40-point hit is cancelled. At the default 0, a 0-point hit also
		/// plays the sound.
		/// </summary>
		float						m_antiDamageShell;
		// 被ダメージ無効化
		public bool					Invincible {
			get { return m_invincible; }
			set { m_invincible = value; }
		}
		// ヒットエフェクト演出
		public string				CustomHitEffect {
			get { return m_customHitEffect; }
			set { m_customHitEffect = value; }
		}
		// ダメージ強制値
		public float				CustomDamage {
			get { return m_customDamage; }
			set { m_customDamage = value; }
		}
		// アクション
		public Ability[]			Ability {
			get { return m_ability; }
		}
		// チャージ魔法
		public ChargeMagic			ChargeMagic	{
			get { return m_chargeMagic; }
		}
		// 敵No
		public int					No {
			get { return m_no; }
			set { m_no = value; }
		}
		// ダメージ反射
		public float				AntiDamageShell {
			get { return m_antiDamageShell; }
			set { m_antiDamageShell = value; }
		}
		// ステータス
		public int					HPMAX {
			get { return m_hpMax; }
			set { m_hpMax = value; }
		}
		public int					HP {
			get { return m_hp; }
			// Setting HP also syncs the displayed value, so no draining shows on the panel.
			set { m_hp = value; m_hpView = m_hp; }
		}
		public int					STR {
			get { return m_str; }
			set { m_str = value; }
		}
		// 攻撃ダメージ割合
		public float				AttackRatio {
			get { return m_attackRatio; }
			set { m_attackRatio = value; }
		}
		public float				AttackRatioBase {
			get { return m_attackRatioBase; }
			set { m_attackRatioBase = value; }
		}
		/// <summary>
		/// The element enum value is used directly as the index into the per-element array.
		/// </summary>
		public float				GetAttributeAttackRatio(BelratorGlobal.emElement attribute) {
			return m_attributeAttackRatio[(int)attribute];
		}
		public void					SetAttributeAttackRatio(BelratorGlobal.emElement attribute, float ratio) {
			m_attributeAttackRatio[(int)attribute] = ratio;
		}
		// 被ダメージ割合
		public float				DamageRatio {
			get { return m_damageRatio; }
			set { m_damageRatio = value; }
		}
		public float				DamageRatioBase {
			get { return m_damageRatioBase; }
			set { m_damageRatioBase = value; }
		}
		public float				GetAttributeDamageRatio(BelratorGlobal.emElement attribute) {
			return m_attributeDamageRatio[(int)attribute];
		}
		public void					SetAttributeDamageRatio(BelratorGlobal.emElement attribute, float ratio) {
			m_attributeDamageRatio[(int)attribute] = ratio;
		}
		// 敵基本データ
		public EnemyData			EnemyData {
			get { return m_enemyData; }
		}

		public EnemyData.eEnemySize	Size {
			get { return m_enemyData.Size; }
		}
		public BelratorGlobal.emElement	Attribute {
			get { return m_enemyData.Attribute; }
		}
		public BelratorGlobal.emAttackType	AttackType {
			get { return m_enemyData.AttackType; }
		}
		public int					AttackTargetType {
			get { return m_enemyData.AttackTargetType; }
		}
		// ボス?
		public bool					IsBoss {
			get { return m_isBoss; }
			set { m_isBoss = value; }
		}
		// 攻撃ターン
		public int					AttackTurnRemain {
			get { return m_attackTurnCount; }
			set { m_attackTurnCount = value; }
		}
		public int					CustomAttackTurnCount {
			get { return m_customAttackTurnCount; }
			set { m_customAttackTurnCount = value; }
		}
		public int					AttackTargetNo {
			get { return m_attackTargetNo; }
			set { m_attackTargetNo = value; }
		}
		// 攻撃全体？
		public bool					IsAttackAll {
			get { return m_bAttackAll; }
			set { m_bAttackAll = value; }
		}
		// 攻撃回数
		public int					AttackNum {
			get { return m_attackNum; }
			set { m_attackNum = value; }
		}
		// ターン内初めてか？
		public bool					IsAttackFirst {
			get { return m_bAttackFirst; }
			// Whatever value is assigned, the setter stores false; only Initialize and
			// IncreaseTurn set the flag back to true.
			set { m_bAttackFirst = false; }
		}
		// 攻撃スキップ
		public bool					IsAttackSkip {
			get { return m_bAttackSkip; }
			set { m_bAttackSkip = value; }
		}
		// 封印
		public bool					IsSeal {
			get { return m_bSeal; }
			set { m_bSeal = value; }
		}
		public int					Seal {
			get { return m_seal; }
			set { m_seal = value; }
		}
		// 生存
		public bool					IsAlive {
			// Uses the logical HP, so an enemy can already count as dead while its displayed HP
			// and death effect are still pending.
			get { return (m_hp > 0); }
		}

		/// <summary>
		/// Does nothing if the model is gone. Hiding sends the panel out and clears the one-frame
		/// delay flag. Showing only calls In() at once if that flag was still set. The shadow is
		/// shown only when both the shadow flag and the new state are true.
		/// </summary>
		public override void SetActive(bool enable)
		{
			if (m_model) {
				m_model.SetActive(enable);
				m_infoUIEnable = enable;
				if (m_infoUI != null && m_infoUI.IsReady()) {
					if (enable) {
						if (m_infoUIEnable2) {
							m_infoUI.In();
						}
					} else {
						m_infoUIEnable2 = false;
						m_infoUI.Out();
					}
				}

				if (m_shadowModel != null) {
					m_shadowModel.SetActive(m_bShadowEnable&enable);
				}
			}
		}
		public bool	InfoUIEnable {
			get { return m_infoUIEnable; }
			set { m_infoUIEnable = value; }
		}
		public void SetInfoUIOffset(float x,float y,float z)
		{
			m_infoUIOffset.x	= x;
			m_infoUIOffset.y	= y;
			m_infoUIOffset.z	= z;
		}
		/// <summary>
		/// Updates the flag, and the shadow at once, keeping it hidden while the model itself is
		/// inactive.
		/// </summary>
		public void SetShadowEnable(bool enable)
		{
			m_bShadowEnable	= enable;
			if (m_shadowModel != null) {
				m_shadowModel.SetActive(m_bShadowEnable&&m_model.activeSelf);
			}
		}

		/// <summary>
		/// Initialize runs right after AddComponent, so EnemyData and the motion table are ready
		/// before Unity calls Start. Returns null if the prefab instance is null.
		/// </summary>
		public static Enemy Create(int no,EnemyData data,Vector3 pos,Quaternion rot)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(data.Prefab,pos,rot);
			if (obj != null) {
				Enemy script;
				script = obj.AddComponent<Enemy>();
				script.Initialize(no,data);
				return script;
			}
			return null;
		}
		/// <summary>
		/// Sets the named color on every material of the object's skinned and plain mesh renderers,
		/// then repeats for each child. Children deeper than 128 levels are not visited.
		/// </summary>
		private void SetShaderColor(GameObject obj,string name,Color color,int nest = 0)
		{
			{
				SkinnedMeshRenderer r=obj.GetComponent<SkinnedMeshRenderer>();

				if (r) {
					int mno;
					for (mno = 0;mno < r.materials.Length;mno++) {
						r.materials[mno].SetColor(name, color);
					}
				}
			}
			{
				MeshRenderer r=obj.GetComponent<MeshRenderer>();

				if (r) {
					int mno;
					for (mno = 0;mno < r.materials.Length; mno++) {
						r.materials[mno].SetColor(name, color);
					}
				}
			}
			if (nest < 128) {
				int i=0;
				for (i = 0;i < obj.transform.childCount;i++) {
					if (obj.transform.GetChild(i).gameObject) {
						SetShaderColor(obj.transform.GetChild(i).gameObject,name,color,nest+1);
					}
				}
			}
		}
		/// <summary>
		/// Expects m_enemyData to be set before the motion table is built, because CreateMotionName
		/// reads the prefab name from it.
		/// </summary>
		void Initialize(int no,EnemyData data)
		{
			m_position		 = this.transform.position;
			m_enemyData		 = data;
			m_model			 = gameObject;
			m_no			 = no;
			m_callbackScript = m_model.GetComponent<AnimationCallback>();
			SetLayer(20);
			m_infoUI		 = new clQGuiBtlEnemyInfo(LanbeTix.Gfx.PostRenderManager.emGuiLayer.BACKGROUND);
			m_infoUI.Load();
			m_damageUICounter	 = 0;
			m_damageUI			 = new clQGuiBtlDmgNum[5];
			{
				int i;
				for (i = 0;i < m_damageUI.Length; ++i) {
					m_damageUI[i]	 = new clQGuiBtlDmgNum();
					m_damageUI[i].Load();
				}
			}
			// 被ダメージ演出用カウンタ
			m_damageRumbleCounter = 0;
			m_damageRumbleCounter2= 0;
			// 影
			m_shadowOffset		 = Vector3.zero;
			{
				Transform t;
				// When the model has a bn_shadow node, the shadow sits at that node's offset;
				// otherwise it sits at the model root.
				t	 = FindNode("bn_shadow");
				if (t != null) {
					m_shadowOffset = t.position - m_model.transform.position;
				}
			}
			{
				GameObject obj;
				obj	 = (GameObject)GameObject.Instantiate(QuestDataManager.Instance.ShadowPrefab,m_model.transform.position+m_shadowOffset,m_model.transform.rotation);
				if (obj != null) {
					// Shadow scale by enemy size: S 3, M 4, L 6, LL 8, any other size 2.
					float scale = 2.0f;
					m_shadowModel			 = obj;
					switch (data.Size) {
						case EnemyData.eEnemySize.S:
							scale		 = 3;
							break;
						case EnemyData.eEnemySize.M:
							scale		 = 4;
							break;
						case EnemyData.eEnemySize.L:
							scale		 = 6;
							break;
						case EnemyData.eEnemySize.LL:
							scale		 = 8;
							break;
						default:
							scale		 = 2;
							break;
					}
					obj.transform.localScale = new Vector3(scale,scale,scale);
				}
			}
			// モーション
			m_motionNameTable	 = new string[(int)eMotion.NUM_MOTION];
			{
				int i;
				for (i = 0;i < (int)eMotion.NUM_MOTION;i++) {
					m_motionNameTable[i]	 = CreateMotionName((eMotion)i);
				}
			}
			// ステータス
			m_hpMax					 = data.HP;
			m_hp					 = m_hpMax;
			m_hpView				 = m_hpMax;
			m_str					 = data.STR;
			m_bAttackAll			 = data.IsAttackAll;
			m_antiDamageShell		 = 0.0f;
			m_invincible			 = false;
			// アクション
			{
				int i;
				for (i = 0;i < m_ability.Length;i++) {
					m_ability[i]	 = null;
				}
			}
			// チャージ魔法
			if (data.ChargeMagicID > 0) {
				m_chargeMagic		 = ChargeMagic.CreateChargeMagic(data.ChargeMagicID,data.ChargeMagicFirstTurn,data.ChargeMagicInterval,this);
			} else {
				m_chargeMagic		 = null;
			}
			// その他
			m_isBoss				 = false;
			m_attackNum				 = 1;
			m_bAttackFirst			 = true;
			m_bAttackSkip			 = false;
			m_bInAttack				 = false;
			m_attackSpeed			 = 1.0f;
			m_customHitEffect		 = null;
			m_customDamage			 = -1;
		}
		/// <summary>
		/// Caches the script's CalcDamage function; until this is called with a non-null Lua state,
		/// CalcDamage returns 0.
		/// </summary>
		public void SetupLua(LuaInterface.Lua lua)
		{
			m_lua					 = lua;
			if (m_lua!=null) {
				m_luaCalcDamageFunc	 = m_lua.GetFunction("CalcDamage");
			}
		}
		/// <summary>
		/// Releases and destroys the attack effects, deletes the panel and damage widgets, then
		/// destroys the shadow and finally the model. Each reference is set to null, so later
		/// checks see the enemy as torn down.
		/// </summary>
		public static void DestroyFromScene(Enemy obj)
		{
			if (obj) {
				if (obj.m_attackEffect != null) {
					int i;
					for (i = 0;i < obj.m_attackEffect.Length;i++) {
						obj.m_attackEffect[i].Release();
						UnityEngine.Object.Destroy(obj.m_attackEffect[i].gameObject);
					}
				}
				if (obj.m_infoUI != null) {
					obj.m_infoUI.Delete();
					obj.m_infoUI	 = null;
				}
				if (obj.m_damageUI != null) {
					int i;
					for (i = 0;i < obj.m_damageUI.Length;i++) {
						if (obj.m_damageUI[i] != null) {
							obj.m_damageUI[i].Delete();
							obj.m_damageUI[i]	 = null;
						}
					}
				}
				if (obj.m_shadowModel != null) {
					UnityEngine.Object.Destroy(obj.m_shadowModel);
					obj.m_shadowModel		 = null;
				}
				Debug.Log("Destroy Enemy("+obj.name+")");
				if (obj.m_model != null) {
					UnityEngine.Object.Destroy(obj.m_model);
					obj.m_model	 = null;
				}
			}
		}
		void Awake()
		{
		}
		// Use this for initialization
		void Start()
		{
			// Looks up the main camera and the effect, skill and HP bar anchor nodes. Any node
			// that is missing falls back to the model root position or the panel offset.
			m_camera			 = GameObject.Find("Main Camera");
			m_effNode			 = FindNode("eff_00");
			m_skillNode			 = FindNode("skill_00");
			m_infoNode			 = FindNode("hpbar_pos00");
			// 攻撃エフェクト
			{
				int i;
				// Only one attack effect is created; AttackToPlayer and LaunchAttackEffect always
				// use index 0.
				m_attackEffect	 = new AttackEffect[1];
				for (i = 0;i < m_attackEffect.Length;i++) {
					m_attackEffect[i]	 = AttackEffect.Create(m_model,m_enemyData.Attribute,m_enemyData.AttackType);
				}
			}
			m_attackTurnCount= m_enemyData.FirstAttackTurn;
			bool isSuccess	 = SetMotion(eMotion.WAIT);
			if (isSuccess) {
				AnimationState acs=m_model.GetComponent<Animation>()[m_motionNameTable[(int)eMotion.WAIT]];
				if (acs !=null) {
					// Starts the idle clip at a random time so enemies of the same type do not
					// idle in step.
					acs.time=UnityEngine.Random.Range(0.0f,acs.length);//ランダム開始
				}
			}
		}
		// Update is called once per frame
		void Update()
		{
			if (m_model == null) {
				return;
			}

			// DamageEffect sets both counters to 0.5, so the first step runs at once. The offset
			// is the remaining time times 0.03, capped at 0.01: 0.5 s gives 0.01, 0.2 s gives
			// 0.006. The sign flips each step, so the model shakes left and right while the shake
			// fades.
			if (m_damageRumbleCounter > 0) {
				m_damageRumbleCounter	-= Time.deltaTime;
				m_damageRumbleCounter2	+= Time.deltaTime;
				if (m_damageRumbleCounter2 >= (1.0f/30)) {
					float offset		 = m_damageRumbleCounter*0.03f;
					if (offset > 0.01f) {
						offset	 = 0.01f;
					}
					if (m_rumbleDir) {
						m_rumbleDir	 = false;
					} else {
						offset		*= -1;
						m_rumbleDir	 = true;
					}
					m_model.transform.position	 = m_position+new Vector3(offset,0,0);
					m_damageRumbleCounter2		 = 0;
				}
			} else {
				// When the shake ends, the counters and direction are reset and the model snaps
				// back to its rest position.
				m_damageRumbleCounter	 = 0;
				m_damageRumbleCounter2	 = 0;
				m_rumbleDir				 = true;
				m_model.transform.position=m_position;
			}
			UpdateInfoUI();
			if (m_shadowModel) {
				m_shadowModel.transform.position	 = m_model.transform.position+m_shadowOffset;
				// Rotation is held at identity, so the shadow does not turn with the model.
				m_shadowModel.transform.rotation	 = Quaternion.identity;
			}
			//待機モーション
			if (m_hpView > 0 && m_model.GetComponent<Animation>() && !m_model.GetComponent<Animation>().isPlaying) {
				WaitNormal();
			}
		}
		/// <summary>
		/// Shown only while the panel is enabled and the main camera is on. The anchor is the HP
		/// bar node, or else the root plus the offset. It is projected to screen space and scaled
		/// to the base screen size. The panel shows displayed HP as a percentage of max, the
		/// element, and the custom turn count when one is set.
		/// </summary>
		void UpdateInfoUI()
		{
			if (m_infoUI != null && m_infoUI.IsReady()) {
				// イン
				if (m_infoUIEnable && QuestScene.Instance.MainCamera.enabled) {
					Camera	camera		   = QuestScene.Instance.MainCamera;
					Vector3 wpos;
					if (m_infoNode != null) {
						wpos				 = m_infoNode.position;
					} else {
						wpos				 = m_model.transform.position+m_infoUIOffset;
					}
					wpos                   = camera.WorldToScreenPoint(wpos);
					Vector2 pos;
					pos                    = QuestScene.BaseScalePos(wpos.x,wpos.y,LanbeTix.SystemManager.BaseScreenSize.x,LanbeTix.SystemManager.BaseScreenSize.y,LanbeTix.SystemManager.ScreenSize.x,LanbeTix.SystemManager.ScreenSize.y);
					m_infoUI.SetOffsetPos(pos.x,pos.y);
					m_infoUI.SetHpPercent((float)m_hpView/(float)m_hpMax*100.0f,0);
					m_infoUI.SetElement(m_enemyData.Attribute);
					if (m_customAttackTurnCount < 0) {
						m_infoUI.SetTurnNum(m_attackTurnCount);
					} else {
						m_infoUI.SetTurnNum(m_customAttackTurnCount);
					}
					if (m_infoUIEnable2) {
						m_infoUI.In();
					} else {
						m_infoUIEnable2	 = true;
					}
				} else {
					m_infoUI.Out();
				}
			}
		}
		/// <summary>
		/// Returns 0 when dead or not ready, 2 while the attack clip plays or an attack effect is
		/// launched, and 1 when able to attack: not sealed, not skipped, attacks left and the turn
		/// counter at 0 or below. A state of 2 wins over 1.
		/// </summary>
		public int AttackCheck()
		{
			int state	 = 0;
			if (IsAlive) {
				if (m_model.GetComponent<Animation>() != null && m_model.GetComponent<Animation>().IsPlaying(m_motionNameTable[(int)eMotion.ATTACK])) {
					state=2;
				} else if (m_attackEffect != null) {
					int i;
					for (i=0;i<m_attackEffect.Length;i++) {
						if (m_attackEffect[i] != null && m_attackEffect[i].IsLaunch()) {
							state=2;
						}
					}
				}
				if (state!=2) {
					if (!m_bSeal && !m_bAttackSkip && m_attackNum > 0 && m_attackTurnCount <= 0) {
						state=1;
					}
				}
			}
			return (state);
		}
		public void AttackToPlayer(PartyMember target,float speed)
		{
			// Speed is at least 0.1; a value of 0 would become 0.1.
			if (speed < 0.1f) {
				speed	 = 0.1f;
			}
			m_attackSpeed	 = speed;
			m_bInAttack		 = true;
			m_attackTarget	= target;
			int damage		 = 0;
			// A null target means an attack on the whole party: damage for each member is computed
			// now, with effects off, and stored by member index for the effect to show later. A
			// single target stores one value.
			if (target == null) {
				int j;
				for (j = 0; j < QuestScene.Instance.GetNumPartyMembers(); j++) {
					PartyMember member = QuestScene.Instance.GetPartyMember(j);
					damage				   = member.Damage(this,false);
					m_attackEffect[0].DamageArray[j]	 = damage;
				}
			} else {
				damage			 = target.Damage(this,false);
				m_attackEffect[0].Damage			 = damage;
			}
			AttackPlay();
		}
		/// <summary>
		/// Restarts the countdown from the enemy's attack interval; IncreaseTurn then counts it
		/// down to 0.
		/// </summary>
		public void AttackCounterReset()
		{
			m_attackTurnCount	 = m_enemyData.AttackInterval;
		}
		/// <summary>
		/// When the attack clip plays and a callback script exists, the effect is not launched
		/// here, so LaunchAttackEffect has to be called later from outside.
		/// </summary>
		void AttackPlay()
		{
			bool playMotion		 = SetMotion(eMotion.ATTACK);
			GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ATTACK_ENEMY,false);
			// callbackが無い、または登録されていない時はAnimationからの呼び出しが無い
			if (playMotion == false || m_callbackScript == null) {
				LaunchAttackEffect();
			}
		}
		public void LaunchAttackEffect()
		{
			// m_bInAttack is set by AttackToPlayer and cleared only in IncreaseTurn, so a launch
			// is only allowed during this turn's attack.
			if (!m_bInAttack) {
				return;
			}
			if (m_attackTarget == null) {
				m_attackEffect[0].Launch(GetEffectPosition(),0.5f,m_attackSpeed,false);
			} else {
				m_attackEffect[0].Launch(GetEffectPosition(),m_attackTarget,0.5f,m_attackSpeed);
			}
		}
		/// <summary>
		/// A CustomDamage of 0 or more on the attacker replaces the Lua formula and is scaled by
		/// ratio: 100 with ratio 1.5 gives 150. The shell and invincibility can then cancel it, and
		/// HP stops at 0. Displayed HP only changes when effectEnable is true.
		/// </summary>
		public int Damage(PartyMember owner,bool effectEnable,float ratio)
		{
			int damage	 = 0;
			if (owner.CustomDamage < 0) {
				damage		 = CalcDamage(owner, ratio);
			} else {
				damage		 = (int)(owner.CustomDamage * ratio);
			}
			if (damage <= m_antiDamageShell) {
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_COUNTER_REFLECT,false);
				damage		 = 0;
			}
			// ダメージ無効
			if (m_invincible) {
				damage		 = 0;
			}
			m_hp			 = m_hp-damage;
			if (m_hp <= 0) {
				m_hp		 = 0;
			}
			if (effectEnable) {
				DamageEffect(owner,damage);
			}
			return (damage);
		}
		/// <summary>
		/// Skips the formula and applies the given amount with the same shell and invincibility
		/// rules. Returns the HP actually lost: with 30 HP, a 50-point hit returns 30. Without
		/// effects, displayed HP syncs and Dead is called directly, without the death effect.
		/// </summary>
		public int DirectDamage(int damage,PartyMember owner,bool effectEnable,bool noHitEffect = false)
		{
			int old = m_hp;
			// 反射
			if (damage <= m_antiDamageShell) {
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_COUNTER_REFLECT,false);
				damage		 = 0;
			}
			// ダメージ無効
			if (m_invincible) {
				damage		 = 0;
			}
			m_hp			 = m_hp-damage;
			if (m_hp <= 0) {
				m_hp		 = 0;
			}
			if (effectEnable) {
				DamageEffect(owner,damage,noHitEffect);
			} else {
				m_hpView			 = m_hp;
				if (m_hpView <= 0) {
					Dead(owner);
				}
			}
			return (old-m_hp);
		}
		/// <summary>
		/// Clamps to max HP and returns the amount actually healed: 90 of 100 HP healed by 20
		/// returns 10. Displayed HP syncs at once.
		/// </summary>
		public int Heal(int hp,bool effectEnable = true)
		{
			int old	 = m_hp;
			m_hp		+= hp;
			if (m_hp > m_hpMax) {
				m_hp	 = m_hpMax;
			}		
			hp	 = m_hp-old;
			m_hpView	 = m_hp;
			return (hp);
		}
		public void DamageEffect(PartyMember owner,int damage,bool noHitEffect = false)
		{
			// Once displayed HP is 0, later calls do nothing, so Dead and DeadEffect run only once
			// even if hits stack.
			if (m_hpView <= 0) {
				return;
			}
			float	drain;
			drain					 = m_hpView;
			// 体力を減らす
			m_hpView					-= (damage);
			if (m_hpView < 0) {
				m_hpView				 = 0;
			}
			// drain is how much displayed HP actually dropped: 30 HP hit for 50 drains 30. Drain
			// with a suction ratio of 0.1 heals the attacker 3, and at least 1 whenever the ratio
			// is positive.
			drain					-= m_hpView;
			// 吸収
			if (owner.HPSuctionRatio > 0) {
				int c				 = (int)(drain*owner.HPSuctionRatio);		// 割合
				if (c <= 0) {
					c				 = 1;
				}
				owner.Heal(c,true);
				owner.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)QuestDataManager.eEffectID.SUCTION],1,true);
				CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)QuestDataManager.eEffectID.SUCTION_HIT],1,true);
			}
			// ヒットエフェクト
			if (!noHitEffect) {
				BelratorGlobal.emElement atr	 = owner.Attribute;
				BelratorGlobal.emAttackType atp	 = owner.AttackType;
				Vector3 wpos=GetEffectPosition();
				SoundManager.eSoundID se=SoundManager.eSoundID.SE_HIT_BLOW;
				switch (atp) {
					case BelratorGlobal.emAttackType.NORMAL:
						se=SoundManager.eSoundID.SE_HIT_BLOW;
						break;
					case BelratorGlobal.emAttackType.SLASH:
						se=SoundManager.eSoundID.SE_HIT_SLASH;
						break;
					case BelratorGlobal.emAttackType.BITE:
						se=SoundManager.eSoundID.SE_HIT_BITE;
						break;
					case BelratorGlobal.emAttackType.STAB:
						se=SoundManager.eSoundID.SE_HIT_STAB;
						break;
					case BelratorGlobal.emAttackType.MAGIC:
						se=SoundManager.eSoundID.SE_HIT_MAGIC;
						// Magic hits are placed at the model root instead of the effect node.
						wpos=m_model.transform.position;
						break;
					default:
						se=SoundManager.eSoundID.SE_HIT_BREATH;
						break;
				}
				QuestDataManager.eEffectID eid=QuestDataManager.eEffectID.UNKNOWN;
				// 優先: カスタムエフェクト
				if (owner.CustomHitEffect!=null) {
					eid=QuestDataManager.Instance.GetEffectIdByName(owner.CustomHitEffect);
				}
				// 通常エフェクト
				if (eid==QuestDataManager.eEffectID.UNKNOWN) {
					eid=QuestDataManager.Instance.GetHitEffectId(atr,atp);
				}
				EffectManager.Instance.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)eid],wpos,Quaternion.identity,1,true);
				GameManager.Instance.SoundManager.PlaySE(se,false);
			}
			// パペット振動
			m_damageRumbleCounter	 = 0.5f;
			m_damageRumbleCounter2	 = 0.5f;
			// ダメージ
			if (m_damageUI != null) {
				// If the current widget is not ready, the counter does not move and no number is
				// shown for this hit. Screen coordinates are scaled to the base size and y is
				// flipped for the widget.
				clQGuiBtlDmgNum ui=m_damageUI[m_damageUICounter];
				if (ui.IsReady()) {
					Camera	camera		   = QuestScene.Instance.MainCamera;
					Vector3 wpos           = GetEffectPosition();
					// ベースサイズからスクリーンサイズへの変換
					wpos                   = camera.WorldToScreenPoint(wpos);
					Vector2 s=LanbeTix.SystemManager.BaseScreenSize;
					wpos.x=wpos.x*s.x/Screen.width;
					wpos.y=wpos.y*s.y/Screen.height;
					ui.SetOffsetPos(wpos.x,s.y-(wpos.y));
					ui.SetDmgNum(damage,false);
					ui.PlayDamage();
					m_damageUICounter		 =(m_damageUICounter+1)%m_damageUI.Length;
				}
			}
			// Death is based on the displayed HP, so it follows the damage number.
			if (m_hpView <= 0) {
				Dead(owner);
				DeadEffect(owner);
			}
		}
		/// <summary>
		/// Calls the Lua CalcDamage with this enemy, the attacker and the ratio, and converts its
		/// first return value to int.
		/// </summary>
		public int CalcDamage(PartyMember owner,float ratio = 1.0f)
		{
			int damage		 = 0;
			if (m_luaCalcDamageFunc != null) {
				damage		 = System.Convert.ToInt32(m_luaCalcDamageFunc.Call(this,owner,ratio)[0]);
			}
			return damage;
		}
		/// <summary>
		/// Clears all statuses and reports the death to the quest scene. The visual part is in
		/// DeadEffect.
		/// </summary>
		public void Dead(PartyMember owner)
		{
			ClearStatus(false);
			QuestScene.Instance.Dead(this);
		}
		/// <summary>
		/// Stops the animation, hides the model, shadow and panel, then plays the normal or boss
		/// death effect and sound at the effect position.
		/// </summary>
		public void DeadEffect(PartyMember owner)
		{
			if (m_model.GetComponent<Animation>()) {
				m_model.GetComponent<Animation>().Stop();;
			}
			SetActive(false);
			QuestDataManager.eEffectID eid=QuestDataManager.eEffectID.DEATH;

			if (m_isBoss) {
				eid	 = QuestDataManager.eEffectID.DEATH_BOSS;
			}
			EffectManager.Instance.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)eid],GetEffectPosition(),Quaternion.identity,1,true);
			if (m_isBoss) {
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_BOSS_DISAPPEAR,false);
			} else {
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENEMY_DISAPPEAR,false);
			}
		}
		public void WaitNormal()
		{
			SetMotion(eMotion.WAIT);
		}
		/// <summary>
		/// Returns false when the model, the Animation component or the clip is missing, so callers
		/// can fall back, as AttackPlay does.
		/// </summary>
		bool SetMotion(eMotion motion)
		{
			if (m_model == null) {
				return (false);
			}
			Animation anim=m_model.GetComponent<Animation>();
			if (anim == null) {
				return (false);
			}
			AnimationClip clip	 = anim.GetClip(m_motionNameTable[(int)motion]);
			if (clip!=null) {
				return (anim.Play(m_motionNameTable[(int)motion]));
			}
			return (false);
		}
		// アニメーション名の生成
		string CreateMotionName(eMotion motion)
		{
			string name	 = m_enemyData.Prefab.name;
			switch (motion) {
				case eMotion.WAIT:
					name	 = m_enemyData.Prefab.name+"_00";	// １つ目はWAIT
					break;
				case eMotion.ATTACK:
					name	 = m_enemyData.Prefab.name+"_01";	// ２つ目はATTACK
					break;
			}
			return (name);
		}
		/// <summary>
		/// Per-turn reset: the base ratios go back to 1, and the forced damage and hit effect set
		/// by gimmicks are cleared.
		/// </summary>
		public void TurnStart()
		{
			m_attackRatioBase	 = 1.0f;
			m_damageRatioBase	 = 1.0f;
			m_customDamage		 = -1;
			m_customHitEffect	 = null;
		}
		/// <summary>
		/// Counts the attack countdown down, stopping at 0, and resets the per-turn attack flags.
		/// Charge magic gains one charge, capped at its cost.
		/// </summary>
		public void IncreaseTurn()
		{
			if (m_attackTurnCount > 0) {
				m_attackTurnCount--;
			}
			m_attackNum			 = 1;
			m_bAttackFirst		 = true;
			m_bAttackSkip		 = false;
			m_bInAttack			 = false;
			if (m_chargeMagic != null) {
				m_chargeMagic.Charge++;
				if (m_chargeMagic.Charge > m_chargeMagic.Cost) {
					// オーバーフロー
					m_chargeMagic.Charge = m_chargeMagic.Cost;
				}
			}
		}
		/// <summary>
		/// Adds the given turns with no clamp, so a negative value brings the attack forward.
		/// </summary>
		public void TurnDelay(int turn)
		{
			m_attackTurnCount	+= turn;
		}
		/// <summary>
		/// -100 means no charge magic, -5 dead, -4 sealed; otherwise the charge magic's own check
		/// result is returned.
		/// </summary>
		public int CheckChargeMagic()
		{
			if (m_chargeMagic == null) {
				return -100;
			}
			if (!IsAlive) {
				return -5;
			}
			if (IsSeal) {
				return -4;
			}
			return m_chargeMagic.Check();
		}
		/// <summary>
		/// Returns null when there is no charge magic or its Execute reports done, and returns the
		/// charge magic while it is still running.
		/// </summary>
		public ChargeMagic ExecuteChargeMagic()
		{
			bool done = true;
			if (m_chargeMagic != null) {
				done = m_chargeMagic.Execute();
			}
			return (done == true) ? null : m_chargeMagic;
		}
		// 状態異常(BuffStatus)
		public int GetNumStatus()
		{
			return (m_statusList != null) ? m_statusList.Count : 0;
		}
		public BuffStatus GetStatus(int index)
		{
			if (m_statusList == null) {
				return null;
			}
			if (index<0 || index>=m_statusList.Count) {
				return null;
			}
			return m_statusList[index];
		}
		public BuffStatus FindStatusByCmType(int cmType)
		{
			if (m_statusList == null) {
				return null;
			}
			BuffStatus bs=m_statusList.Find(delegate(BuffStatus st) { return (st.CMInstance!=null && st.CMInstance.Type==cmType) ; });
			return bs;
		}
		/// <summary>
		/// With forceSingle, an existing status with the same ID is returned and no second one is
		/// added. A new status gets the scene's buff Lua. UpdateStatus is not called here.
		/// </summary>
		public BuffStatus AddStatus(int id,bool forceSingle)
		{
			if (m_statusList==null) {
				m_statusList	 = new List<BuffStatus>();
			}
			if (m_statusList != null) {
				if (forceSingle) {
					BuffStatus bs=m_statusList.Find(delegate(BuffStatus st) { return (id == st.ID) ; });
					if (bs!=null) {
						return bs;
					}
				}
				BuffStatus status;
				status			 = new BuffStatus(id,this);
				if (status != null) {
					status.SetupLua(QuestScene.Instance.StatusBuffLua);
					m_statusList.Add(status);
					return status;
				}
			}
			return null;
		}
		/// <summary>
		/// The list is set to null once empty; the status loops check for null after each handler,
		/// because a handler can empty the list this way.
		/// </summary>
		public void DelStatus(BuffStatus status)
		{
			if (m_statusList != null) {
				status.Release();
				m_statusList.Remove(status);
				if (m_statusList.Count <= 0) {
					m_statusList = null;
				}
				UpdateStatus();
			}
		}
		/// <summary>
		/// Releases every status and then recomputes the derived values back to their defaults.
		/// </summary>
		public void ClearStatus(bool forBattle)
		{
			if (m_statusList != null) {
				int i;
				for (i = 0;i < m_statusList.Count;i++) {
					m_statusList[i].Release();
				}
				m_statusList.Clear();
				m_statusList = null;
			}
			UpdateStatus();
		}
		/// <summary>
		/// True only if every status allows the reflect, and true when there are no statuses. The
		/// loop stops early if a status handler clears the list.
		/// </summary>
		public bool	CheckReflect(PartyMember owner)
		{
			bool	reflect = true;
			if (m_statusList != null) {
				int i;
				for (i=0;i<m_statusList.Count;i++) {
					reflect		&= m_statusList[i].ExecuteReflect(owner);
					if (m_statusList == null) {
						// もう居ない
						break;
					}
				}
			}
			UpdateStatus();
			return (reflect);
		}
		/// <summary>
		/// The order matters: every derived value goes back to its default first, then each
		/// remaining status applies its change again. Walking backwards lets expired statuses,
		/// those with RemainTurn 0, be removed without skipping the next one.
		/// </summary>
		void UpdateStatus()
		{
			// ステータス異常を適応
			m_attackRatio			 = 1.0f;
			m_damageRatio			 = 1.0f;
			m_antiDamageShell		 = 0.0f;
			m_customAttackTurnCount	 = -1;
			m_bSeal					 = false;
			{
				int i;
				for (i = 0;i < (int)BelratorGlobal.emElement.NUM_ELEMENT;i++) {
					m_attributeAttackRatio[i]	 = 1.0f;
					m_attributeDamageRatio[i]	 = 1.0f;
				}
			}
			if (m_statusList != null) {
				int i;
				for (i=m_statusList.Count-1;i>=0;i--) {
					if (m_statusList[i].RemainTurn==0) {
						m_statusList[i].Release();
						m_statusList.Remove(m_statusList[i]);
					} else {
						m_statusList[i].UpdateStatus();
					}
				}
			}
		}
		public void StatusOnTurnStart()
		{
			if (m_statusList != null) {
				int i;
				for (i=0;i<m_statusList.Count;i++) {
					m_statusList[i].ExecuteTurnStart();
					if (m_statusList == null) {
						// もう居ない
						break;
					}
				}
			}
			UpdateStatus();
		}
		public void StatusOnTurnEnd()
		{
			if (m_statusList != null) {
				int i;
				// Each status runs its turn-end handler and then advances its own turn count.
				// Statuses that expire are removed by the UpdateStatus that follows.
				for (i=0;i<m_statusList.Count;i++) {
					m_statusList[i].ExecuteTurnEnd();
					if (m_statusList != null) {
						m_statusList[i].IncreaseTurn();
					} else {
						// もう居ない
						break;
					}
				}
			}
			UpdateStatus();
		}
		public void StatusOnAttack()
		{
			if (m_statusList != null) {
				int i;
				for (i=0;i<m_statusList.Count;i++) {
					m_statusList[i].ExecuteAttack();
					if (m_statusList == null) {
						// もう居ない
						break;
					}
				}
			}
			UpdateStatus();
		}
		public void StatusOnDamage()
		{
			if (m_statusList != null) {
				int i;
				for (i=0;i<m_statusList.Count;i++) {
					m_statusList[i].ExecuteDamage();
					if (m_statusList == null) {
						// もう居ない
						break;
					}
				}
			}
			UpdateStatus();
		}
		/// <summary>
		/// Uses the eff_00 node found in Start, or the model root if it is missing.
		/// </summary>
		public Vector3 GetEffectPosition()
		{
			if (m_effNode != null) {
				return (m_effNode.position);
			}
			return (m_model.transform.position);
		}
		public Vector3 GetSkilPosition()
		{
			if (m_skillNode != null) {
				return (m_skillNode.position);
			}
			return (m_model.transform.position);
		}
		#region Gimmick
		/// <summary>
		/// Sets _MainColor on every renderer under the model through SetShaderColor.
		/// </summary>
		public void SetColor(Color color)
		{
			if (m_model) {
				SetShaderColor(m_model,"_MainColor",color);
			}
		}
		public EffectModel CreateEffect(GameObject prefab,float scale = 1.0f,bool autoDestruct = true)
		{
			return EffectManager.Instance.CreateEffect(prefab,GetEffectPosition(),Quaternion.identity,scale,autoDestruct);
		}
		#endregion
		// モーション
		enum eMotion
		{
			WAIT,
			ATTACK,
			NUM_MOTION,
		}
	}
}
