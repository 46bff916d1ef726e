/*
 * A charge-magic skill built either from a player table row or from an enemy table row plus the
 * caller's first turn and interval. It tracks a charge value against a cost. Check gates use by
 * quest step (players only), then by charge, then by an optional Lua Check function. Execute runs
 * Check, empties the charge on success and calls the Lua Execute function. Update forwards frame
 * time to Lua, and Reset restores the charge by owner side. SetupLua must supply the state before
 * any script function can run.
 */
using System;
using LanbeTix;

namespace LandeLor.Game
{
	public class ChargeMagic
	{
		// Luaの変数のやり取りに利用
		private LuaInterface.Lua		m_lua			= null;
		private LuaInterface.LuaFunction	m_execFunc		= null;
		private LuaInterface.LuaFunction	m_updateFunc	= null;
		private LuaInterface.LuaFunction	m_checkFunc		= null;

		// チャージマジックID
		private int					m_id;
		// チャージ量
		private int					m_charge;
		// チャージ量消費量(コストとレベルを対応か)
		private int					m_cost			= 1;

		// チャージマジックタイプ
		private int					m_type;
		// チャージマジックタイプ(エフェクト用)
		private int					m_effectType;
		// チャージマジックパラメータ
		private int[]				m_param		= new int[5];
		// チャージマジック実行タイミング(ジャンル選択時に実行するかどうか)
		private bool				m_enableOnGenreSelect	= true;
		// チャージマジック実行タイミング(回答選択時に実行するかどうか)
		private bool				m_enableOnAnswerSelect	= true;
		// 初期チャージ量(敵の場合だけ使用)
		private int					m_firstTurn		= 0;
		// プレイヤー所有者
		private PartyMember			m_owner;
		// 敵所有者(敵の場合だけ使用)
		private Enemy				m_ownerEnemy;

		private string				m_name				= null;
		private string				m_informationText	= null;



		private ChargeMagic(){}



		public bool ExecuteOnGenreSelect
		{
			get{ return m_enableOnGenreSelect;		}
		}

		public bool ExecuteOnAnswerSelect
		{
			get{ return m_enableOnAnswerSelect;		}
		}

		/// <summary>
		/// Linear search that returns the first matching row, or null. The enemy lookup below works
		/// the same way.
		/// </summary>
		public static ExcelDataStructure.stChargeMagicPcTable FindChargeMagicDataPlayer(int id)
		{
			// コンフィグクラス取得
			ExcelDataStructure.stChargeMagicPcTable[] data = BelratorGlobal.Instance.ChargeMagicTablePlayer;

			// 検索して見つかったら返す
			for(int i = 0; i < data.Length; i++)
			{
				if(data[i].m_id == id)
				{
					return data[i];
				}    
			}

			return null;
		}

		private static ExcelDataStructure.stChargeMagicEnTable FindChargeMagicDataEnemy(int id)
		{
			// コンフィグクラス取得
			ExcelDataStructure.stChargeMagicEnTable[] data = BelratorGlobal.Instance.ChargeMagicTableEnemy;

			// 検索して見つかったら返す
			for(int i = 0; i < data.Length; i++)
			{
				if(data[i].m_id == id)
				{
					return data[i];
				}    
			}

			return null;
		}

		/// <summary>
		/// Player rows whose work type is 0 are rejected, while enemy rows are not checked for
		/// this.
		/// </summary>
		public static ChargeMagic CreateChargeMagic(int id, PartyMember owner)
		{
			// チャージマジックテーブルを取得
			ExcelDataStructure.stChargeMagicPcTable cmData = FindChargeMagicDataPlayer(id);

			// データがなければnullを返す
			if(cmData == null)	return null;

			// タイプが0ならnullを返す
			if(cmData.m_work == 0)	return null;

			// チャージマジッククラス作成
			ChargeMagic cm = new ChargeMagic();
			cm.Initialize(id, owner, cmData);

			return cm;
		}

		public static ChargeMagic CreateChargeMagic(int id, int firstTurn, int interval, Enemy owner)
		{
			// チャージマジックテーブルを取得
			ExcelDataStructure.stChargeMagicEnTable cmData = FindChargeMagicDataEnemy(id);

			// データがなければnullを返す
			if(cmData == null)	return null;

			// チャージマジッククラス作成
			ChargeMagic cm = new ChargeMagic();
			cm.Initialize(id, firstTurn, interval, owner, cmData);

			return cm;
		}

		private void Initialize(int id, PartyMember owner, ExcelDataStructure.stChargeMagicPcTable cmData)
		{
			m_id = id;
			m_owner = owner;
			m_ownerEnemy = null;
			m_charge = 0;
			m_type = cmData.m_work;		// タイプ
			m_cost = cmData.m_correct;	// コスト(テーブル上では互換性を守るため"correct"で記載)

			// Any timing code other than 0, 1 or 2 disables both steps, so Check then always
			// returns -1 for this player skill.
			switch(cmData.m_timing)
			{
			case 0:		// ジャンル選択時だけ
				m_enableOnGenreSelect = true;
				m_enableOnAnswerSelect = false;
				break;
			case 1:		// 回答選択時だけ
				m_enableOnGenreSelect = false;
				m_enableOnAnswerSelect = true;
				break;
			case 2:		// 常 時
				m_enableOnGenreSelect = true;
				m_enableOnAnswerSelect = true;
				break;
			default:
				m_enableOnGenreSelect = false;
				m_enableOnAnswerSelect = false;
				break;
			}
			// For example, id 7 gives the key "cm_id_00007".
			m_name = MessageManager.Instance.GetMessage("Cm_name", "cm_id_" + cmData.m_id.ToString("D05"));
			m_informationText = MessageManager.Instance.GetMessage("Cm_comment", "cm_com_" + cmData.m_comment_id.ToString("D05"));
			m_param[0] = cmData.m_param_1;
			m_param[1] = cmData.m_param_2;
			m_param[2] = cmData.m_param_3;
			m_param[3] = cmData.m_param_4;
			m_param[4] = cmData.m_param_5;
			// Players keep zero here. Reset reads this value only on the enemy branch.
			m_firstTurn = 0;
		}

		private void Initialize(int id, int firstTurn, int interval, Enemy owner, ExcelDataStructure.stChargeMagicEnTable cmData)
		{
			m_id = id;
			m_owner = null;
			m_ownerEnemy = owner;
			m_enableOnGenreSelect = false;		// 敵は使用不可
			m_enableOnAnswerSelect = false;		// 敵は使用不可
			m_firstTurn = firstTurn;
			m_cost = interval;
			// Starts the charge short of the cost by firstTurn. For example, interval 3 with
			// firstTurn 1 starts at 2, one unit short of the cost of 3. A firstTurn larger than
			// the interval starts the charge below zero.
			m_charge = m_cost - firstTurn;		// 使用可能になるまでのターン数を指定
			m_type = cmData.m_work;		// タイプ
			m_name = MessageManager.Instance.GetMessage("Cm_name", "cm_id_" + cmData.m_id.ToString("D05"));
			m_informationText = MessageManager.Instance.GetMessage("Cm_comment", "cm_com_" + cmData.m_comment_id.ToString("D05"));
			m_param[0] = cmData.m_param_1;
			m_param[1] = cmData.m_param_2;
			m_param[2] = cmData.m_param_3;
			m_param[3] = cmData.m_param_4;
			m_param[4] = cmData.m_param_5;
		}

		public void SetupLua(LuaInterface.Lua lua)
		{
			m_lua = lua;
			if(m_lua != null)
			{
				m_execFunc = m_lua.GetFunction("Execute");
				m_updateFunc = m_lua.GetFunction("Update");
				m_checkFunc = m_lua.GetFunction("Check");
			}
		}

		public int			ID			{ get{ return m_id;		}}
		public int			Type		{ get{ return m_type;	}}
		public PartyMember	Owner		{ get{ return m_owner;	}}
		public Enemy		OwnerEnemy	{ get{ return m_ownerEnemy;	}}
		/// <summary>
		/// True only for skills made by the player factory. This flag selects the branch taken in
		/// Check and Reset.
		/// </summary>
		public bool			IsFriendly	{ get{ return m_owner != null; }}

		public int		Charge
		{
			get{ return m_charge; }
			set{ m_charge = value;}
		}

		public int		Cost			{ get{ return m_cost;	}}

		public int GetParam(int index){ return m_param[index];	}

		public string	Name
		{
			get
			{
				// Without a message text the name falls back to a debug form, for example "CM[ID:7
				// Type:2]".
				return (m_name != null ? m_name : "CM[ID:" + m_id + " Type:" + m_type + "]");
			}
			set
			{
				m_name = value;
			}
		}

		public string	InformationText
		{
			get
			{
				return (m_informationText != null ? m_informationText : "[no information]");
			}
			set
			{
				m_informationText = value;
			}
		}

		/// <summary>
		/// Returns -1 when a player skill is not allowed in the current step, which is any step
		/// other than GENRE_SELECT or QUIZ_MAIN, or a step its timing excludes. Returns -2 while
		/// the charge is below the cost. Otherwise it returns the script's Check result, or 0
		/// without a script. Enemy skills skip the step test.
		/// </summary>
		public int Check()
		{
			string stepName = QuestScene.Instance.StepName;
			if(IsFriendly)
			{
				if(stepName.CompareTo("GENRE_SELECT") == 0)
				{
					if(m_enableOnGenreSelect == false)	return -1;
				}
				else if(stepName.CompareTo("QUIZ_MAIN") == 0)
				{
					if(m_enableOnAnswerSelect == false)	return -1;
				}else{
					return -1;
				}
			}

			if(m_charge < m_cost)
			{
				return -2;
			}

			if(m_checkFunc != null)
			{
				// Convert is used instead of a cast so that any numeric type returned from Lua
				// becomes an int.
				int ret = Convert.ToInt32(m_checkFunc.Call(new object[]{this})[0]);
				return ret;
			}
			return 0;
		}

		/// <summary>
		/// Returns true whenever Check is nonzero. On success the charge is emptied before the
		/// script runs, so it is spent even when no Execute function exists.
		/// </summary>
		public bool Execute()
		{
			int result = Check();

			if(result == 0)
			{
				m_charge = 0;

				if(m_execFunc != null)	return (bool)(m_execFunc.Call(new object[]{this})[0]);
			}

			return true;
		}

		/// <summary>
		/// Returns false when the script defines no Update.
		/// </summary>
		public bool Update(float dt)
		{
			if(m_updateFunc != null)
			{
				return (bool)(m_updateFunc.Call(new object[]{this, dt})[0]);
			}
			return false;
		}

		/// <summary>
		/// With bContinue true a player skill refills to exactly its cost, otherwise it drops to 0.
		/// An enemy skill returns to its starting value of cost minus firstTurn.
		/// </summary>
		public void Reset(bool bContinue)
		{
			if(IsFriendly)
			{
				// プレイヤー側は全滅時にチャージ値を変更
				m_charge = bContinue ? m_cost : 0;
			}else {
				// 敵はターン開始時にチャージ値をリセット
				m_charge = m_cost - m_firstTurn;
			}
		}
	}
}
