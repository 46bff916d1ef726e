/*
 * Plays the summon reveal as a local scene whose flow is scripted in Lua/Summon/SummonEffect.lua,
 * while the C# side offers the helpers that script calls. Each frame DoUpdate runs the base update
 * and then advances the SummonAnimeManager singleton, which Lua sets up through
 * CreateSummonMonster, CreateNextMonster and SetChargeRarity. Drawn cards go into the m_result
 * list of the shared BelratorGlobal SummonInfo, the same list the result scene reads. The detail
 * popup's skip button is routed back to Lua's SkipButtonCallback. Two nested wrappers let Lua send
 * the gacha play and replay requests and read their replies.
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
	public class SummonEffectScene : LocalSceneBase
	{
		/// <summary>
		/// Taken from the BelratorGlobal singleton in the constructor, so every scene that reads
		/// SummonInfo sees the results added here.
		/// </summary>
		private clSummonInfo			Info;
		private	eSceneStep				m_step = eSceneStep.eStep_Init;
		private	int						m_summon_count = 0;
		private	System.Collections.IEnumerator	m_async_func = null;
		
		private	clQGuiSummonEffect		m_gui		 = null;
		private SummonAnimeManager      anim_man     = null;
		private clQGuiSummonDetail      m_detail     = null;
		
		public SummonEffectScene( LocalSceneList parent ) : base( parent ) 
		{
			Info = LanbeTix.Singleton<BelratorGlobal>.Instance.SummonInfo;
		}
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Summon/SummonEffect.lua" );
			
			anim_man        = SummonAnimeManager.Instance;
			
			this.IsAbleBack = false;
			
			// The detail popup is built on the POPUP4 layer and loaded here, but it is only
			// initialized in IsReady once its load has finished.
			m_detail = new clQGuiSummonDetail( PostRenderManager.emGuiLayer.POPUP4 );
			m_detail.SetDelegate( new SkipButtonDelegate( this ) );
			m_detail.Load();
		}
		
		
		/// <summary>
		/// Lua's Sleep, if the script defines it, runs before the animation manager is released, so
		/// the script can still reach the animations during its own Sleep.
		/// </summary>
		public override void Sleep()
		{
			LuaFunction fn = m_lua.GetFunction( "Sleep" );
			if ( fn != null )
			{
				fn.Call();
			}
			anim_man.Release();
		}
		
		public override void DoUpdate()
		{
			base.DoUpdate();
			anim_man.Update();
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
			if ( m_detail != null )
			{
				m_detail.Off();
				m_detail.Delete();
				m_detail = null;
			}
		}
		
		public override bool IsReady()
		{
			// Readiness needs the base scene, the loaded detail popup and no asset bundle download
			// in progress. Each call that returns true also initializes the popup and turns button
			// touches back on.
			if ( base.IsReady() && m_detail.IsReady() && !Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() )
			{
				m_detail.Initialize();
				SetPermitBtnTouch( true );
				return true;
			}
			return false;
		}
		
		public void SetupDetailCamera()
		{
			// Sets the detail camera to clear to opaque black. It does nothing if the manager, its
			// DetailCamera or that object's camera is missing.
			if ( anim_man != null && 
                 anim_man.DetailCamera != null )
            {
                Camera camera = anim_man.DetailCamera.camera;
                
                if ( camera != null )
                {
				    camera.clearFlags = CameraClearFlags.SolidColor;
				    camera.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                }
			}
		}
			
		public bool IsSkipButtonTouch()
		{
			return m_detail.IsSkipTouch();
		}
		
		/// <summary>
		/// The layout object is only constructed here, and loading and showing it are left to the
		/// caller.
		/// </summary>
		public clQGuiSummonEffect CreateEffectLayout( int rarity )
		{
			clQGuiSummonEffect effect = new clQGuiSummonEffect( rarity, PostRenderManager.emGuiLayer.POPUP4 );
			
			return effect;
		}
		
		public void CreateSummonMonster( int id, int rarity )
		{
			anim_man.Setup( id, rarity );
		}
		
		public void CreateNextMonster( int id )
		{
			anim_man.SetupMonster( id );
		}

		public void SetChargeRarity( int rarity )
        {
			anim_man.SetChargeRarity( rarity );
		}
		
		/// <summary>
		/// Results build up until ClearResult is called, and GetResult and GetResultCount read the
		/// same shared list.
		/// </summary>
		public void AddResult( CardData data )
		{
			Info.m_result.Add( data );
		}
		
		public void ClearResult()
		{
			Info.m_result.Clear();
		}
		
		public CardData GetResult( int index )
		{
			return Info.m_result[ index ];
		}
		
		/// <summary>
		/// Starts from 0 and keeps the highest Rarity seen, so an empty result list gives 0 and
		/// rarities 3, 5 and 4 give 5.
		/// </summary>
		public int GetMaxRarity()
		{
			int max_rarity = 0;
			foreach ( CardData data in Info.m_result )
			{
				max_rarity = Mathf.Max( max_rarity, data.Rarity );
			}
			return max_rarity;
		}
			
		public int GetResultCount()
		{
			return Info.m_result.Count;
		}

        public CardData CreateCardData()
        {
            return new CardData();
        }

        public clItemInfo CreateItemInfo()
        {
            return new clItemInfo();
        }
		public PlayProtocol CreateProtocol()
		{
			return new PlayProtocol();
		}

		public ReplayProtocol CreateReplayProtocol()
		{
			return new ReplayProtocol();
		}

		
		private enum eSceneStep
		{
			eStep_Init = 0,
			eStep_Load,
			eStep_3DEffect,		// 3Dエフェクト表示
			eStep_LayoutEffect,	// レイアウト
			eStep_Wait,
		};
		
		private class SkipButtonDelegate : InputDelegate
		{
			public SkipButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
		
			/// <summary>
			/// Runs when the skip button reports its off edge through the InputDelegate. It
			/// forwards to Lua's SkipButtonCallback via the parent scene and returns false.
			/// </summary>
			public override bool OffEdgeFunc( params object[] param )
			{
				LocalSceneBase scene = (LocalSceneBase) ParentScene;
				scene.CallLuaFunction( "SkipButtonCallback" );
				return false;
			}
		}

		/// <summary>
		/// プロトコル：ガチャ実施.
		/// </summary>
		public class PlayProtocol
		{
			/// <summary>
			/// Wraps one GachaPlay request: Lua sets Id, Free, BtnNo and FriendTimes, calls Send,
			/// polls IsRun and then reads the reply. The getters read response_ directly, and the
			/// per-index getters index ResultList, so each index must lie within that list.
			/// </summary>
			private LandeLor.Net.GachaPlay m_protocol = new LandeLor.Net.GachaPlay();	// プロトコル.
			
			public void SetId( long id )
			{
				m_protocol.request_.Id = id;
			}

			public void SetFree( long free )
			{
				m_protocol.request_.Free = free;
			}

			public void SetBtnNo( long btnno )
			{
				m_protocol.request_.BtnNo = btnno;
			}

			public void SetFriendTimes( long friendtimes )
			{
				m_protocol.request_.FriendTimes = friendtimes;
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

			public long GetResponseCodeValue()
			{
				return m_protocol.GetResponseCodeValue();
			}

			public long Num()
			{
				return m_protocol.response_.Num;
			}

			public long MonsterId( int index )
			{
				return m_protocol.response_.ResultList[index].MonsterId;
			}
			public long UniqueId( int index )
			{
				return m_protocol.response_.ResultList[index].UniqueId;
			}
			public long MonsterLevel( int index )
			{
				return m_protocol.response_.ResultList[index].MonsterLevel;
			}
			public long Stock()
			{
				return m_protocol.response_.Stock;
			}
		}

		/// <summary>
		/// プロトコル：ガチャリプレイ.
		/// </summary>
		public class ReplayProtocol
		{
			/// <summary>
			/// Same shape as PlayProtocol but backed by GachaReplay, so Lua can drive a replay with
			/// the same calls.
			/// </summary>
			private LandeLor.Net.GachaReplay m_protocol = new LandeLor.Net.GachaReplay();	// プロトコル.
			
			public void SetId( long id )
			{
				m_protocol.request_.Id = id;
			}

			public void SetFree( long free )
			{
				m_protocol.request_.Free = free;
			}

			public void SetBtnNo( long btnno )
			{
				m_protocol.request_.BtnNo = btnno;
			}

			public void SetFriendTimes( long friendtimes )
			{
				m_protocol.request_.FriendTimes = friendtimes;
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

			public long GetResponseCodeValue()
			{
				return m_protocol.GetResponseCodeValue();
			}

			public long Num()
			{
				return m_protocol.response_.Num;
			}

			public long MonsterId( int index )
			{
				return m_protocol.response_.ResultList[index].MonsterId;
			}
			public long UniqueId( int index )
			{
				return m_protocol.response_.ResultList[index].UniqueId;
			}
			public long MonsterLevel( int index )
			{
				return m_protocol.response_.ResultList[index].MonsterLevel;
			}
			public long Stock()
			{
				return m_protocol.response_.Stock;
			}
		}
	}
}
