/*
 * Builds an ability from the ability table row whose id matches, owned by either a party member or
 * an enemy, with its name and description looked up as messages and five integer parameters copied
 * from the row. Its behaviour comes from a Lua state handed to SetupLua, which caches the script's
 * Execute, Update and Check functions. Execute runs only while the ability is enabled, passing the
 * ability and a name to the script. Until SetupLua has supplied a state, Execute returns false and
 * Reset does nothing.
 */
using System;
using LanbeTix;

namespace LandeLor.Game
{
	public class Ability
	{
		private LuaInterface.Lua		m_lua			= null;
		private LuaInterface.LuaFunction	m_execFunc		= null;
		private LuaInterface.LuaFunction	m_updateFunc	= null;
		private LuaInterface.LuaFunction	m_checkFunc		= null;

		// 特性ID
		private int					m_id;
		// 特性タイプ
		private int					m_type;
		// 特性パラメータ
		private int[]				m_param		= new int[5];
		// プレイヤー所有者
		private PartyMember			m_owner;
		// 敵所有者
		private Enemy				m_ownerEnemy;

		private string				m_name				= null;
		private string				m_informationText	= null;
		private	bool				m_enable;

		// アイコン
		private clQGuiBtlCardStatus.StatusIcon	m_icon	= null;


		private Ability(){}

		public bool Enable
		{
			get{ return m_enable;		}
			set{ m_enable = value;		}
		}

		/// <summary>
		/// The first call with a usable owner creates the status icon from type, effect and
		/// attribute and caches it. Later calls re-add that cached icon and ignore the other
		/// arguments. Nothing happens when the owner or its card UI is missing.
		/// </summary>
		public void SetIcon(PartyMember owner, int type, int effect, BelratorGlobal.emElement attribute)
		{
			if(owner && owner.CardUI != null)
			{
				if(m_icon == null)	m_icon = owner.CardUI.AddStatus(type, effect, attribute);
				else				owner.CardUI.AddStatus(m_icon);
			}
		}

		/// <summary>
		/// Linear search that returns the first row whose id matches, so with duplicate ids the
		/// earliest row wins. Returns null when no row matches.
		/// </summary>
		private static ExcelDataStructure.stAbility FindAbilityData(int id)
		{
			// コンフィグクラス取得
			ExcelDataStructure.stAbility[] data = BelratorGlobal.Instance.AbilityTable;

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
		/// The player version rejects rows whose work type is 0, while the enemy overload below
		/// accepts them.
		/// </summary>
		public static Ability CreateAbility(int id, PartyMember owner)
		{
			// 特性テーブルを取得
			ExcelDataStructure.stAbility abData = FindAbilityData(id);

			// データがなければnullを返す
			if(abData == null)	return null;

			// タイプが0ならnullを返す
			if(abData.m_work == 0)	return null;

			// 特性クラス作成
			Ability ab = new Ability();
			ab.m_owner = owner;
			ab.m_ownerEnemy = null;
			ab.Initialize(id, abData);

			return ab;
		}

		public static Ability CreateAbility(int id, Enemy owner)
		{
			// 特性テーブルを取得
			ExcelDataStructure.stAbility abData = FindAbilityData(id);

			// データがなければnullを返す
			if(abData == null)	return null;

			// 特性クラス作成
			Ability ab = new Ability();
			ab.m_owner = null;
			ab.m_ownerEnemy = owner;
			ab.Initialize(id, abData);

			return ab;
		}

		private void Initialize(int id, ExcelDataStructure.stAbility abData)
		{
			m_id = id;
			m_type = abData.m_work;		// タイプ
			// Keys are built from the id padded to five digits, so id 12 becomes "ab_id00012".
			m_name = MessageManager.Instance.GetMessage("Ab_name", "ab_id" + abData.m_id.ToString("D05"));
			m_informationText = MessageManager.Instance.GetMessage("Ab_comment", "ab_com_" + abData.m_comment_id.ToString("D05"));
			m_param[0] = abData.m_param_1;
			m_param[1] = abData.m_param_2;
			m_param[2] = abData.m_param_3;
			m_param[3] = abData.m_param_4;
			m_param[4] = abData.m_param_5;
			m_enable = true;
		}

		/// <summary>
		/// Script functions are looked up once here and cached. With a null state only m_lua is
		/// cleared and the cached functions are kept.
		/// </summary>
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

		public int		ID		{ get{ return m_id;		}}
		public int		Type	{ get{ return m_type;	}}
		public PartyMember Owner{ get{ return m_owner;	}}

		/// <summary>
		/// Valid indices are 0 to 4. Any other index throws IndexOutOfRangeException.
		/// </summary>
		public int		GetParam(int index){ return m_param[index];	}

		/// <summary>
		/// The script's first return value is cast straight to bool, so Execute must return a
		/// boolean.
		/// </summary>
		public bool Execute(string name)
		{
			bool endFlag = false;

			if(m_enable)
			{
				if(m_execFunc != null)	endFlag = (bool)(m_execFunc.Call(new object[]{this, name})[0]);
			}

			return endFlag;
		}

		public void Reset(bool bContinue)
		{
			if(m_lua != null)
			{
				// Reset is looked up on every call rather than cached. If the script does not
				// define it, nothing happens.
				LuaInterface.LuaFunction    resetFunc = m_lua.GetFunction("Reset");
				if(resetFunc != null)	resetFunc.Call(new object[]{this, bContinue});
			}
		}
	}
}
