/*
 * Runs the gacha selection menu as a local scene scripted by Lua/Summon/SummonMenu.lua, with
 * button touches blocked from construction until they are permitted again. DoAwake loads the
 * script and a caption bar. Lua then picks a one- or two-button main layout, creates the summon
 * buttons and turns its string and integer codes into clSummonInfo enums. For payment it builds
 * confirmation and shortage messages from the player's current balances. GachaDetailProtocol
 * fetches one gacha's details and can store its cost list in the shared SummonInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

using LanbeTix;
using LanbeTix.Script;

namespace LandeLor.Game
{
	// InitializeLuaの引数でLUAのパスを指定しているので間違えないように注意
	public class SummonMenuScene : LocalSceneBase
	{
		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------
		public	clSummonInfo						Info { get; set; }
		
		
		private	clQGuiSummonMain 					m_gui			= null;
		private	clQGuiMenuCaption					m_caption		= null;
		private	clQGuiSummonSingleButton			m_single_button	= null;
		/// <summary>
		/// Double buttons are kept in creation order, so GetDoubleButton(index) returns the
		/// index-th button Lua created.
		/// </summary>
		private	System.Collections.Generic.List< clQGuiSummonDoubleButton >			m_double_button = new System.Collections.Generic.List< clQGuiSummonDoubleButton >();
		private	System.Collections.IEnumerator 		m_async_func	= null;
		
		//-------------------------------------------------
		// メンバ関数
		//-------------------------------------------------
		public SummonMenuScene( LocalSceneList parent ) : base( parent ) 
		{
			// Info is the BelratorGlobal SummonInfo, which the effect and result scenes also use.
			Info = LanbeTix.Singleton<BelratorGlobal>.Instance.SummonInfo;
			
			SetPermitBtnTouch( false );
		}
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Summon/SummonMenu.lua" );
			
			m_caption = new clQGuiMenuCaption( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 );
			m_caption.Load();
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			
			InitializeCommonGui();
		}
		
		public override void Sleep()
		{
			LuaFunction fn = m_lua.GetFunction( "Sleep" );
			
			if ( fn != null )
			{
				fn.Call();
			}
		}
		
		public override void Resume()
		{
			LuaFunction fn = m_lua.GetFunction( "Resume" );
			if ( fn != null )
			{
				fn.Call();
			}
			// The caption is brought back in after Lua's Resume, whether or not the script defines
			// Resume.
			m_caption.In();
		}
		
		public override void Leave()
		{
			LuaFunction fn = m_lua.GetFunction( "Leave" );
			
			if ( fn != null )
			{
				fn.Call();
			}
		}
		
		public override void Release()
		{
			if ( m_gui != null )
			{
				m_gui.Off();
				m_gui.Delete();
			}
			
			if ( m_caption != null )
			{
				m_caption.Off();
				m_caption.Delete();
			}
		}
		
		/// <summary>
		/// Maps "SINGLE" and "COLLECT". Any other string, null included, falls back to a single
		/// lot.
		/// </summary>
		public clSummonInfo.eLotType GetLotType( string type )
		{
			switch( type )
			{
				case "SINGLE": return clSummonInfo.eLotType.eSingle_Lot;
				case "COLLECT": return clSummonInfo.eLotType.eCollect_Lot;
			}
			return clSummonInfo.eLotType.eSingle_Lot;
		}
		
		/// <summary>
		/// Either layout replaces m_gui and gets a SummonButtonDelegate, so menu taps reach Lua's
		/// LayoutMenuCallback with the button index.
		/// </summary>
		public void CreateTwoButtonLayout()
		{
			m_gui = new clQGuiSummonMain_00();
			m_gui.SetDelegate( new SummonButtonDelegate( this ) );
		}
		
		public void CreateOneButtonLayout()
		{
			m_gui = new clQGuiSummonMain_01();
			m_gui.SetDelegate( new SummonButtonDelegate( this ) );
		}

		//確認画面メッセージ作成
        public string CreateCofirmMessage(string type,int price)
        {
			string result = string.Empty;
            int have_num   = 0;
            switch(type)
            {
                //無料
				case "FREE": 
                    result = GetMessage("Summon","sum_free_cmn_msg1");
                break;
                //フレンドポイント
				case "FRIEND": 
					have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.FriendPoints;
					result = GetMessage("Summon","sum_friend_cmn_msg1",price,have_num);
					break;
                //ジェム
                case "JEM":
				case "RELOT":
				case "SELECT":
					have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems;
					result = GetMessage("Summon","sum_gem_cmn_msg1",price,have_num);
                break;
                //金チケット
				case "GOLD": 
					have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_00;
					result = GetMessage("Summon","sum_ticket_cmn_msg5",price,have_num);
                break;
                //金チケット(副)
                case "GOLD_SUB":
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_01;
                    result = GetMessage("Summon","sum_ticket_cmn_msg6",price,have_num);
                break;
                //銀チケット
				case "SILVER": 
					have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_02;
					result = GetMessage("Summon","sum_ticket_cmn_msg3",price,have_num);
                break;
                //銀券（副）
                case "SILVER_SUB":
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_03;
                    result = GetMessage("Summon","sum_ticket_cmn_msg4",price,have_num);
                break;
                //銅券
				case "BRONSE": 
					have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_04;
					result = GetMessage("Summon","sum_ticket_cmn_msg1",price,have_num);
                break;
                //銅券（副）
                case "BRONSE_SUB":
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_05;
                    result = GetMessage("Summon","sum_ticket_cmn_msg2",price,have_num);
                break;
			}
			return result;
        }

        //所持不足メッセージ作成
        public string CreateErrorMessage(int type)
        {
			string result = string.Empty;
            int have_num  = 0;
            switch(type)
            {
                //フレンドポイント
                case 0:
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.FriendPoints;
                    result = GetMessage("Summon", "sum_shortage_fp", have_num);
                break;
                //ジェム
                case 1:
                case 5:
                case 6:
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems;
                    result = GetMessage("Summon", "sum_shortage_gem", have_num);
                break;
                //金チケット
                case 2:
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_00;
                    result = GetMessage("Summon", "sum_shortage_5ticket", have_num);
                break;
                //銀チケット
                case 3:
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_02;
                    result = GetMessage("Summon", "sum_shortage_4ticket", have_num);
                break;
                //銅チケット
                case 4:
                    have_num = Singleton<BelratorGlobal>.Instance.PlayerInfo.m_ticket_04;
                    result = GetMessage("Summon", "sum_shortage_3ticket", have_num);
                break;
			}
			
			return result;
        }
		
		public clQGuiSummonSingleButton CreateSummonSingleButton()
		{
			clQGuiSummonSingleButton button = new clQGuiSummonSingleButton();

			// Only the latest single button is remembered, and an earlier one is no longer
			// referenced here.
			m_single_button = button;
			
			return button;
		}
		
		public clQGuiSummonDoubleButton CreateSummonDoubleButton( int type )
		{
			clQGuiSummonDoubleButton button;
			
			// Type 0 creates the B variant. Every other value, negatives included, creates the A
			// variant.
			if ( type == 0 )
			{
				button = new clQGuiSummonDoubleButton_B();
			}
			else
			{
				button = new clQGuiSummonDoubleButton_A();
			}
			
			m_double_button.Add( button );
			
			return button;
		}
		
		public clSummonInfo.eGachaType GetGachaType( int type )
		{
			// Codes 0 to 6 map in order, and anything else falls back to the normal gacha.
			switch( type )
			{
				case 0: return clSummonInfo.eGachaType.eNormal_Gacha;
				case 1: return clSummonInfo.eGachaType.eGem_Gacha;
				case 2: return clSummonInfo.eGachaType.eGold_Gacha;
				case 3: return clSummonInfo.eGachaType.eSilver_Gacha;
				case 4: return clSummonInfo.eGachaType.eBronse_Gacha;
				case 5: return clSummonInfo.eGachaType.eSelect_Gacha;
				case 6: return clSummonInfo.eGachaType.eEleven_Gacha;
			}
			return clSummonInfo.eGachaType.eNormal_Gacha;
		}
		public void ClearResult()
		{
			Info.m_result.Clear();
		}
		
		public clQGuiSummonDoubleButton GetDoubleButton( int index )
		{
			// The index must lie within the buttons created so far, counting from 0.
			return m_double_button[ index ];
		}
		
		public GachaDetailProtocol CreateProtocol()
		{
			return new GachaDetailProtocol();
		}
		
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) {}
			
			/// <summary>
			/// When the caption's animation ends, Lua's CaptionCallback is called with 0 and both
			/// popup windows are closed.
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				SummonMenuScene scene = (SummonMenuScene) ParentScene;
				scene.CallLuaFunction( "CaptionCallback" ,0);
				scene.GetPopupWindow1().Out();
				scene.GetPopupWindow2().Out();
				return false;
			}
		}

		private class SummonButtonDelegate : InputDelegate
		{
			public SummonButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) {}
			
			public override bool AnimeEndFunc( params object[] param )
			{
				SummonMenuScene scene = (SummonMenuScene) ParentScene;
				// The first parameter is turned into text and parsed, so it must print as an
				// integer or int.Parse throws.
				int index = int.Parse(param[0].ToString());
				scene.CallLuaFunction( "LayoutMenuCallback" ,index);
				return false;
			}
		}

		/// <summary>
		/// Lua sets the gacha id, calls Send and polls IsRun, then reads the detail fields from
		/// response_.
		/// </summary>
		public class GachaDetailProtocol
		{
			private LandeLor.Net.GachaDetail m_protocol = new LandeLor.Net.GachaDetail();	// プロトコル.
			
			
			public void SetGachaId( long id )
			{
				m_protocol.request_.GachaId = id;
			}

			// 通信を行う.
			public void Send()
			{
				m_protocol.Send();
			}
			
			// 通信処理中かを取得.
			public bool IsRun()
			{
				return m_protocol.IsRun();
			}
			public void SetPriceList()
			{
				// Stores the response's CostList in the shared SummonInfo data so it can be read
				// there beyond this protocol object.
				Singleton<BelratorGlobal>.Instance.SummonInfo.m_data.m_price_list = m_protocol.response_.CostList;
			}

			public long Free()
			{
				return m_protocol.response_.Free;
			}
			public long CostList( int index )
			{
				return m_protocol.response_.CostList[ index ];
			}
			public string Comment()
			{
				return m_protocol.response_.Comment;
			}
			public long TextureId()
			{
				return m_protocol.response_.TextureId;
			}			
			public string Name()
			{
				return m_protocol.response_.Name;
			}
			public string Type()
			{
				return m_protocol.response_.Type;
			}
		}
	}
}
