/*
 * Shows the summon results as a local scene scripted by Lua/Summon/SummonResult.lua, reading the
 * card list the effect scene stored in the shared SummonInfo. DoAwake picks the layout: a relot
 * variant when the gacha allows a relot now, a select variant for select gachas and a one-button
 * variant otherwise. ResultButtonDelegate sends each tapped button's index to Lua and plays the
 * enter sound. FixProtocol sends the GachaFix request for a chosen card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Script;

namespace LandeLor.Game
{
	// InitializeLuaの引数でLUAのパスを指定しているので間違えないように注意
	
	
	
	public class ResultButtonDelegate : InputDelegate
	{
		public ResultButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) {}

		/// <summary>
		/// Parses param[0] as an integer index, so it must print as one. The Lua callback runs
		/// before the sound effect plays.
		/// </summary>
		public override bool AnimeEndFunc( params object[] param )
		{
			SummonResultScene scene = (SummonResultScene) ParentScene;
			int index = int.Parse(param[0].ToString());
			scene.CallLuaFunction( "LayoutMenuCallback" ,index);
			
			GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
			
			return false;
		}
	} 
	public class SummonResultScene : LocalSceneBase
	{		
		private	clSummonInfo					m_Info;
		private	System.Collections.IEnumerator  m_async_func = null;
			
		private	int								m_update_step  = 0;
		private bool							m_bNext        = false;
		private	int								m_select_index = 0;
		private clQGuiSummonResult				m_gui		   = null;
		private int								ButtonNum;
		public SummonResultScene( LocalSceneList parent ) : base( parent ) 
		{
			m_Info = LanbeTix.Singleton<BelratorGlobal>.Instance.SummonInfo;
			m_update_step = 0;
			m_bNext       = false;
			m_select_index = 0;
		}
	
		/// <summary>
		/// Reads through m_gui, so it is only valid after DoAwake has created the layout.
		/// </summary>
		public int PANEL_NUM{ get{ return m_gui.PANEL_NUM; } }
		
		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------
		public	clSummonInfo Info{ get { return m_Info; } }
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Summon/SummonResult.lua" );
			
			InitializeCommonGui();


			Debug.Log("SummonResult DoAwake");
			// A relot gacha whose relot is no longer possible falls through to the select and
			// one-button checks.
			if(Info.IsReLotGacha() && Info.IsReLotAble())
			{
				Debug.Log("Relot");
				m_gui = new clQGuiSummonResult_Relot();
				ButtonNum = 2;
			}
			else if(Info.IsSelect())
			{
				Debug.Log("Select");
				m_gui = new clQGuiSummonResult_Select();
				ButtonNum = 2;
			}
			else
			{
				Debug.Log("Normal");
				m_gui = new clQGuiSummonResult_OneButton();
				ButtonNum = 1;
			}
			IsAbleBack = false;
			m_gui.Load();
			m_gui.SetDelegate(new ResultButtonDelegate(this));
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
		}
		
		public override void Leave()
		{
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();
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
		}
		
		public override bool IsReady()
		{
			// IsReady can be polled before DoAwake, so a missing layout reports not ready. Each
			// call that returns true initializes the layout again.
			if ( m_gui == null )
			{
				return false;
			}
			if ( base.IsReady() && m_gui.IsReady() )
			{
				m_gui.Initialize();
				return true;
			}
			return false;
		}
		
		public clQGuiSummonResultPanel CreateResultPanel()
		{
			return new clQGuiSummonResultPanel();
		}
		
		public clQGuiPopWin02 GetPopup()
		{
			return GetPopupWindow2();
		}

		/// <summary>
		/// Pushes a new CharaDetailScene onto the same local scene list that holds this scene, so
		/// it goes on top of this one.
		/// </summary>
		public void ToDetailScene( bool isNet ,bool isFavorite )
		{
			CharaDetailScene scene = new CharaDetailScene( Parent ,isNet ,isFavorite);

			Parent.PushScene( scene );
		}
	
		public CardData GetResult( int index )
		{
			return Info.m_result[ index ];
		}
	
		public int GetResultCount()
		{
			return Info.m_result.Count;
		}
		public FixProtocol CreateFixProtocol()
		{
			return new FixProtocol();
		}
		/// <summary>
		/// プロトコル：ガチャ売却
		/// </summary>
		public class FixProtocol
		{
			/// <summary>
			/// Lua sets the gacha Id and the card's UniqueId before Send, then polls IsRun. No
			/// reply fields are exposed.
			/// </summary>
			private LandeLor.Net.GachaFix m_protocol = new LandeLor.Net.GachaFix();	// プロトコル.
			
			public void SetId( long id )
			{
				m_protocol.request_.Id = id;
			}
			

			public void SetUniqueId( long uniqueid )
			{
				m_protocol.request_.UniqueId = uniqueid;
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
		}
	}
}
