/*
 * Holds the state of one status effect attached to either a party member or an enemy, and hands
 * its per-turn behaviour to Lua functions looked up by name in SetupLua. The battle code calls the
 * Execute methods at turn start, turn end, attack, damage and reflect, and each one runs the
 * matching script function with this instance as its argument. The scripts read and write
 * RemainTurn and the int and float slots, while IncreaseTurn only counts the turns down. Destroy
 * detaches the status from its owner, Release destroys the effect shown for it, and SetIcon links
 * it to a card-status icon.
 */
using UnityEngine;
using LuaInterface;

namespace LandeLor.Game {
public class BuffStatus {


	//	------------------------------------------------------
	//	コンストラクタ
	//	------------------------------------------------------
	public BuffStatus(int id, PartyMember owner) {
		// Each instance has exactly one owner: this constructor sets the party member and leaves
		// the enemy null, and Destroy relies on that to pick the list to remove itself from.
		m_id = id;
		m_ownerMember = owner;
		m_ownerEnemy = null;
		// -100 is the value IsNew checks for, so the status counts as new until something assigns
		// RemainTurn.
		m_remainTurn = -100; // 通常時は-1=永続効果
		m_icon = null;
		for (int i=0; i<m_paramInt.Length; ++i) m_paramInt[i] = 0;
		for (int i=0; i<m_paramFloat.Length; ++i) m_paramFloat[i] = 0;
		m_paramEffect = null;
		m_cmInstance = null;
		m_bBattleResetFlag	= true;
	}
	
	/// <summary>
	/// Enemy-owned form: the member owner stays null, so SetIcon does nothing for these statuses.
	/// </summary>
	public BuffStatus(int id, Enemy enemy) {
		m_id = id;
		m_ownerMember = null;
		m_ownerEnemy = enemy;
		m_remainTurn = -100; // 通常時は-1=永続効果
		m_icon = null;
		for (int i=0; i<m_paramInt.Length; ++i) m_paramInt[i] = 0;
		for (int i=0; i<m_paramFloat.Length; ++i) m_paramFloat[i] = 0;
		m_paramEffect = null;
		m_cmInstance = null;
		m_bBattleResetFlag	= true;
	}

	//	------------------------------------------------------
	//	バトルリセットフラグ参照
	//	------------------------------------------------------
	public bool BattleResetFlag {
		get { return m_bBattleResetFlag ;	}
		set { m_bBattleResetFlag = value;	}
	}


	//	------------------------------------------------------
	//	スクリプト紐付け
	//	------------------------------------------------------
	public void SetupLua(Lua lua) {
		m_lua = lua;
		// With a null Lua every function field stays null, so every Execute method does nothing
		// and ExecuteReflect returns true.
		if(m_lua != null) {
			m_updateStatusFunc = m_lua.GetFunction("ExecuteUpdateStatus");
			m_turnStartFunc = m_lua.GetFunction("ExecuteTurnStart");
			m_turnEndFunc = m_lua.GetFunction("ExecuteTurnEnd");
			m_attackFunc  = m_lua.GetFunction("ExecuteAttack");
			m_damageFunc = m_lua.GetFunction("ExecuteDamage");
			m_reflectFunc = m_lua.GetFunction("ExecuteReflect");
		}
	}
	
	//	------------------------------------------------------
	//	Get
	//	------------------------------------------------------
	public bool IsNew { get { return m_remainTurn == -100; } }
	public int ID { get { return m_id; } }
	public PartyMember OwnerMember { get { return m_ownerMember; } }
	public Enemy OwnerEnemy { get { return m_ownerEnemy; } }
	
	//	------------------------------------------------------
	//	継続ターン数
	//	0のときこのステータスを削除
	//	マイナス値のときは永続
	//	int値の設定はスクリプト側、bool値の設定はC#側
	//	------------------------------------------------------
	public int RemainTurn {
		get { return m_remainTurn; }
		set { m_remainTurn = value; }
	}
	
	//	スクリプトから利用できる保持領域
	public int GetParamInt(int index) {
		// The slots are five-element arrays, so index must be 0 to 4; any other index throws
		// IndexOutOfRangeException.
		return m_paramInt[index];
	}
	public void SetParamInt(int index, int value) {
		m_paramInt[index] = value;
	}
	public float GetParamFloat(int index) {
		return m_paramFloat[index];
	}
	public void SetParamFloat(int index, float value) {
		m_paramFloat[index] = value;
	}
	
	//	エフェクト表示中のもの
	private EffectModel m_paramEffect;
	public	EffectModel Effect {
		get { return m_paramEffect;}
		set{ m_paramEffect = value;}
	}
	
	//	紐づいているアイコン
	private clQGuiBtlCardStatus.StatusIcon m_icon;
	public clQGuiBtlCardStatus.StatusIcon Icon {
		get { return m_icon; }
		set { m_icon = value; }
	}
	
	//	紐づいているチャージマジック
	private ChargeMagic m_cmInstance;
	public ChargeMagic CMInstance {
		get { return m_cmInstance; }
		set { m_cmInstance = value; }
	}
	
	//	------------------------------------------------------
	//	削除処理
	//	------------------------------------------------------
	public void Destroy() {
		// The member owner is checked first, and a status with neither owner is left where it is.
		if (m_ownerMember != null) {
			m_ownerMember.DelStatus(this);
		} else if (m_ownerEnemy != null) {
			m_ownerEnemy.DelStatus(this);
		}
	}
	public void Release() {
		// This is Unity's object truthiness, false for null or a destroyed effect; clearing the
		// field stops a second Release from destroying it again.
		if(m_paramEffect) {
			EffectManager.Instance.DestroyEffect(m_paramEffect);
			m_paramEffect = null;
		}
	}
	
	//	------------------------------------------------------
	//	ターン経過処理
	//	remainTurnProcCheckで残りターン数が0以下なら削除
	//	------------------------------------------------------
	public void IncreaseTurn() {
		// Only positive counts tick down, e.g. 3 → 2 → 1 → 0, and then the count stays at 0.
		// Permanent negative values and the -100 marker are left unchanged.
		if (m_remainTurn > 0) {
			--m_remainTurn;
			// lua側ではステータス処理終了時に削除処理を行うので即は削除しない
		}
	}


	//	------------------------------------------------------
	//	スクリプト実行
	//	------------------------------------------------------
	public void UpdateStatus() {
		if (m_updateStatusFunc != null) {
			m_updateStatusFunc.Call(this);
		}
	}
	public void ExecuteTurnStart() {
		if (m_turnStartFunc != null) {
			m_turnStartFunc.Call(this);
		}
	}
	public void ExecuteTurnEnd() {
		if (m_turnEndFunc != null) {
			m_turnEndFunc.Call(this);
		}
	}
	public void ExecuteAttack() {
		if (m_attackFunc != null) {
			m_attackFunc.Call(this);
		}
	}

	public void ExecuteDamage() {
		if (m_damageFunc != null) {
			m_damageFunc.Call(this);
		}
	}

	public bool ExecuteReflect(PartyMember target) {
		if (m_reflectFunc != null) {
			// The first Lua return value is cast to bool; with no reflect function the answer
			// defaults to true.
			return (bool) m_reflectFunc.Call(this, target)[0];
		}
		return true;
	}
	
	//	------------------------------------------------------
	//	カードステータスに表示するアイコンのリンク処理
	//	------------------------------------------------------
	public void SetIcon(int type, int effect, BelratorGlobal.emElement attribute) {
		if (m_ownerMember) {
			// The first call creates the icon through the owner's card UI. Later calls update the
			// existing icon and register it again.
			if (m_icon == null) {
				m_icon = m_ownerMember.CardUI.AddStatus(type, effect, attribute);
			} else {
				m_icon.Type = type;
				m_icon.Effect = effect;
				m_icon.Element = attribute;
				m_ownerMember.CardUI.AddStatus(m_icon);
			}
		}
	}

	Lua m_lua;
	
	LuaFunction m_updateStatusFunc;
	LuaFunction m_turnStartFunc;
	LuaFunction m_turnEndFunc;
	LuaFunction m_attackFunc;
	LuaFunction m_damageFunc;
	LuaFunction m_reflectFunc;
	
	//	ステータスに紐づく値
	int m_id;
	PartyMember m_ownerMember;
		Enemy		m_ownerEnemy;

	int m_remainTurn = -100;
	/// <summary>
	/// Five int and five float slots that scripts use through GetParam and SetParam, cleared to
	/// zero by both constructors.
	/// </summary>
	int[] m_paramInt = new int[5];
	float[] m_paramFloat = new float[5];
	
	//	戦闘リセットチェック
	private bool	m_bBattleResetFlag	= true ;
}
}
