/*
 * Wraps one quick-magic entry. CreateQuickMagic looks up its master-data row and fills in the
 * name, description, kind and five parameters; SetupLua then binds the script functions Execute,
 * Update, Check and AppearQuickMagic. Each call passes this object to Lua. Any missing function
 * falls back to a fixed result, so calls made before SetupLua run no script.
 */
using UnityEngine;

namespace LandeLor.Game
{
	using ExcelDataStructure;
	using LuaInterface;

	// クイックマジック
	public class QuickMagic
	{
		private QuickMagic()
		{ }

		// マスターデータ検索
		private static stQuickMagicTable FindQuickMagicData(int id)
		{
			// Linear search by id: the first matching row wins, and null means no row matched.
			stQuickMagicTable[] table = LanbeTix.Singleton<BelratorGlobal>.Instance.QuickMagicTable;
			for( int i=0 ; i<table.Length ; i++ ){
				if( table[i].m_id == id ){
					return table[i];
				}
			}
			return null;
		}

		public static QuickMagic CreateQuickMagic(int id, PartyMember owner)
		{
			stQuickMagicTable qmData = FindQuickMagicData(id);
			if(qmData == null) {
				return null;
			}
			// A row whose m_work is 0 produces no quick magic.
			if(qmData.m_work == 0) {
				return null;
			}

			QuickMagic qm = new QuickMagic();
			qm.Initialize(id, owner, qmData);
			return qm;
		}

		private void Initialize(int id, PartyMember owner, stQuickMagicTable qmData)
		{
			m_id = id;
			m_owner = owner;
			m_type = qmData.m_work;	// typeではない

			// 名称・説明文の文字列を取得
			string idKey = "qm_id_" + qmData.m_id.ToString("D05");
			string comKey = "qm_com_" + qmData.m_comment_id.ToString("D05");

			m_name = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Qm_name", idKey);
			m_informationText = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Qm_comment", comKey);

			// パラメータ
			m_param[0] = qmData.m_param_1;
			m_param[1] = qmData.m_param_2;
			m_param[2] = qmData.m_param_3;
			m_param[3] = qmData.m_param_4;
			m_param[4] = qmData.m_param_5;
		}

		public void SetupLua(Lua lua)
		{
			m_lua = lua;

			if(m_lua != null)
			{
				m_execFunc = m_lua.GetFunction("Execute");
				m_updateFunc = m_lua.GetFunction("Update");
				m_checkFunc = m_lua.GetFunction("Check");
				m_appearFunc = m_lua.GetFunction("AppearQuickMagic");
			}
		}

		public int ID { get { return m_id; } }
		public int Type { get { return m_type; } }
		public PartyMember Owner { get { return m_owner; } }

		/// <summary>
		/// Index must be 0 to 4.
		/// </summary>
		public int GetParam(int index) { return m_param[index]; }

		// 発動チェック
		public int Check()
		{
			// With no Check function the result is 0, which Execute treats as allowed.
			if(m_checkFunc != null)
			{
				object[] returns = m_checkFunc.Call(new object[]{this});
				return System.Convert.ToInt32(returns[0]);
			}
			return 0;
		}

		// 発動
		public bool Execute()
		{
			// The script runs only when Check returns 0. A nonzero check, or no Execute function,
			// returns true without running anything.
			if(Check() == 0 && m_execFunc != null)
			{
				object[] returns = m_execFunc.Call(new object[]{this});
				return (bool)returns[0];
			}
			return true;
		}

		// 見せ場演出
		public void Appear()
		{
			if(m_appearFunc != null)
			{
				m_appearFunc.Call(new object[]{this});
			}
		}

		public bool Update(float dt)
		{
			if(m_updateFunc != null)
			{
				// The frame's delta time is passed to the script; without an Update function the
				// result is false.
				object[] returns = m_updateFunc.Call(new object[]{this, dt});
				return (bool)returns[0];
			}
			return false;
		}

		// シーン再スタート時などに状態をリセットしたい時に使う
		public void Reset(bool bContinue)
		{

		}

		//////////////////////////////////////////////////////////////////////////////
		private Lua             m_lua;
		private LuaFunction m_execFunc;     // 発動時処理
		private LuaFunction m_updateFunc;   // メインループ
		private LuaFunction m_checkFunc;    // 発動時チェック
		private LuaFunction m_appearFunc;   // アピール時処理

		private int m_id;                   // Id
		private int m_type;                 // 種類
		private PartyMember m_owner;        // 所有者
		private string m_name;              // 名前
		private string m_informationText;   // 内容

		private int[] m_param = new int[5];	// パラメータ
	}
}
