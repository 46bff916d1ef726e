/*
 * Runs the forum block-list screen. DoAwake loads a Lua script and builds a caption and a
 * friend-list GUI, and Sleep, Resume and Leave forward to Lua functions of the same name when the
 * script has them. Public methods create list panels and their delegates, decide when to page in
 * more rows, and wrap two requests: fetching the block list and unblocking a user. Each Send
 * method replaces its stored protocol object, so the IsRun and response getters read the latest
 * request and fail before the first Send. Nested delegates turn caption, list and panel events
 * into Lua calls and lock touch while a panel tap is in progress.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor.Core;
using LandeLor.Net;
using UnityEngine;
using LuaInterface;

namespace LandeLor.Game
{
	//==================================================
	//クラス定義
	//==================================================
	public class BlockListScene : LocalSceneBase
	{
		/// <summary>
		/// Gates the caption callback: CaptionButtonDelegate reaches Lua only while this is 0,
		/// which is also its default.
		/// </summary>
		public int LOCAL { get; set; }
		private clQGuiMenuCaption					m_caption;
		private clQGuiFriendList					m_gui;
		/// <summary>
		/// Created empty in DoAwake; LIST hands out this same instance, so callers share and fill
		/// it.
		/// </summary>
		private List<clQGuiFriendListPanel>			m_user_list;
		// for Protocol.
		private LandeLor.Net.UserForumBlockList		m_proto_blockList;
		/// <summary>
		/// Set only by ProtoUnblockSend and null until then, like the block-list request above it.
		/// </summary>
		private LandeLor.Net.UserForumUnblock			m_proto_unblock;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BlockListScene( LocalSceneList parent ) : base( parent )
		{
			// Button touch stays off from construction until DoAwake has built and loaded the GUI;
			// enabling it is the last step there.
			SetPermitBtnTouch(false);
		}

		/// <summary>
		/// User list.
		/// </summary>
		public List<clQGuiFriendListPanel> LIST
		{
			get { return m_user_list; }
		}

		/// <summary>
		/// 生成
		/// </summary>
		public override void DoAwake()
		{
			// The loaded script supplies every Lua function this class calls by name. Sleep,
			// Resume and Leave are looked up with a null check first; CaptionCallback,
			// LayoutPanelCallback and LayoutListCallback are passed to CallLuaFunction with no
			// check in this class.
			this.InitializeLua("Lua/MyMenu/Forum/BlockList.lua");

			// UIの生成
			m_caption =new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
			m_gui =new clQGuiFriendList();

			m_user_list = new List<clQGuiFriendListPanel>();

			// コールバックの設定
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			// Each delegate receives this scene and casts ParentScene back to BlockListScene, so
			// they work only with this scene type.
			m_gui.SetDelegate(new ListButtonDelegate(this)) ;

			m_caption.Load();
			m_gui.Load();
			this.InitializeCommonGui();
			SetPermitBtnTouch(true);
		}

		/// <summary>
		/// スリープ
		/// </summary>
		public override void Sleep()
		{
			// A null result is skipped, so the script may leave this hook out; the same holds for
			// Resume and Leave.
			LuaFunction lf = m_lua.GetFunction("Sleep");
			if(lf != null) lf.Call();

		}

		/// <summary>
		/// 再開
		/// </summary>
		public override void Resume()
		{
			LuaFunction lf = m_lua.GetFunction("Resume");
			if(lf != null) lf.Call();
		}

		/// <summary>
		/// 解除
		/// </summary>
		public override void Leave()
		{
			LuaFunction lf = m_lua.GetFunction("Leave");
			if(lf != null) lf.Call();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public override void Release()
		{
			// Both widgets are switched off before either is deleted; the null checks let Release
			// run even if DoAwake never created them.
			if(m_caption != null) m_caption.Off();

			if(m_gui != null) m_gui.Off();
			
			if(m_caption != null) m_caption.Delete();
			if(m_gui != null) m_gui.Delete();
		}
		
		/// <summary>
		/// 【API】追加リクエストするか
		/// </summary>
		public bool RequestMore(int prev_sum, int next_sum)
		{
			// Asks for another page only when the row total changed (prev_sum != next_sum) and the
			// scroll position is within six panels of the end. With 20 panels the threshold is 14:
			// position 14 or more returns true, 13 returns false. Equal sums return false at any
			// position. With fewer than 6 panels the threshold is negative, so any non-negative
			// position qualifies.
			bool ret = false;
			int numPanel = m_gui.m_panels.Count;
			if (prev_sum != next_sum) {
				// The cast truncates toward zero, so a scroll position of 13.9 counts as 13.
				int nowPos = (int)m_gui.GetScrollPos();
				if (nowPos >= (numPanel - 6)) {
					ret = true;	// setRequest, requestMore
				}
			}
			return ret;
		}

		/// <summary>
		/// 【API】パネル作成
		/// </summary>
		public clQGuiListPanel_Double CreatePanel()
		{
			// Each call returns a new panel with the PANEL_BLOCKLIST layout name; it is not added
			// to the GUI here.
			return new clQGuiListPanel_Double("PANEL_BLOCKLIST");
		}
		
		/// <summary>
		/// 【API】パネルのボタンデリゲート作成
		/// </summary>
		public PanelButtonDelegate CreatePanelDelegate()
		{
			// Each call returns a fresh delegate bound to this scene; it applies the touch lock
			// described in PanelButtonDelegate.
			return new PanelButtonDelegate(this);
		}

		/// <summary>
		/// 【API】パネルの削除
		/// </summary>
		public void ClearPanel()
		{
			m_gui.ClearPanel();
		}

		// ==================================================
		// プロトコルAPI

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumUnblock CreateUnblockProtocol()
		{
			return new LandeLor.Net.UserForumUnblock();
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumBlockList CreateBlockListProtocol()
		{
			return new LandeLor.Net.UserForumBlockList();
		}


		/// <summary>
		/// 【API】フレンド情報取得
		/// </summary>
		public clFriendInfo GetFriendInfo()
		{
			return Singleton<BelratorGlobal>.Instance.FriendInfo;
		}

		/// <summary>
		/// 【API】UserForumBlockList:Send
		/// </summary>
		public void ProtoBlockListSend(long dir, long blockId)
		{
			// Replaces any earlier request object, so a previous request's state and response can
			// no longer be read through this scene. dir and blockId go into GetDir and BaseBlockId
			// unchanged.
			m_proto_blockList = new LandeLor.Net.UserForumBlockList();
			m_proto_blockList.request_.GetDir = dir;
			m_proto_blockList.request_.BaseBlockId = blockId;
			m_proto_blockList.Send();
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:IsRun
		/// </summary>
		public bool IsBlockListRun()
		{
			// Throws NullReferenceException if ProtoBlockListSend has not run yet; the same
			// precondition applies to every response getter below.
			return m_proto_blockList.IsRun();
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:BlockDataListCnt
		/// </summary>
		public int GetBlockListCount()
		{
			// Number of entries in the latest response. Valid idx values for the per-entry getters
			// below run from 0 to this count minus 1.
			return m_proto_blockList.response_.BlockDataList.Count;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:BlockNum
		/// </summary>
		public long GetBlockListBlockNum()
		{
			return m_proto_blockList.response_.BlockNum;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:BlockMax
		/// </summary>
		public long GetBlockListBlockMax()
		{
			return m_proto_blockList.response_.BlockMax;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:BlockData
		/// </summary>
		public LandeLor.Net.BlockData GetBlockListBlockData(int idx)
		{
			// Returns the whole entry; each getter below reads a single field of the same entry at
			// idx.
			return m_proto_blockList.response_.BlockDataList[idx];
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:SelfIntroduction
		/// </summary>
		public string GetBlockListSelfIntroduction(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].SelfIntroduction;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:UserName
		/// </summary>
		public string GetBlockListUserName(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].UserName;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:BlockId
		/// </summary>
		public long GetBlockListBlockId(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].BlockId;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:UserId
		/// </summary>
		public long GetBlockListUserId(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].UserId;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:UserLevel
		/// </summary>
		public long GetBlockListUserLevel(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].UserLevel;
		}
		
		/// <summary>
		/// 【API】UserForumBlockList:LeaderMonstId
		/// </summary>
		public long GetBlockListLeaderMonstId(int idx)
		{
			return m_proto_blockList.response_.BlockDataList[idx].LeaderMonstId;
		}

		/// <summary>
		/// 【API】UserForumUnblock:Send
		/// </summary>
		public void ProtoUnblockSend(long userId)
		{
			// Like ProtoBlockListSend, this replaces the previous unblock request and sends a new
			// one for userId.
			m_proto_unblock = new LandeLor.Net.UserForumUnblock();
			m_proto_unblock.request_.UserId = userId;
			m_proto_unblock.Send();
		}	
		/// <summary>
		/// 【API】UserForumUnblock:IsRun
		/// </summary>
		public bool IsUnblockRun()
		{
			// Fails until ProtoUnblockSend has set the field.
			return m_proto_unblock.IsRun();
		}

		//==================================================
		//内部クラス定義(ラムダ式が使えないのでイベントは全部内部クラスで…)
		//==================================================

		//--------------------------------------------------
		//　CaptionBtnデリゲート
		//--------------------------------------------------
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }

			/// <summary>
			/// アニメ終了時にコールバック
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				// The cast fails if the delegate was built with a scene other than BlockListScene.
				BlockListScene ctrl = (BlockListScene)this.ParentScene;

				// A nonzero LOCAL suppresses the Lua call; the method returns false either way.
				if (ctrl.LOCAL == 0) {
					ctrl.CallLuaFunction("CaptionCallback", 0);
				}

				return false;
			}
		}

		//--------------------------------------------------
		//　PanelBtnデリゲート
		//--------------------------------------------------
		public class PanelButtonDelegate : InputDelegate
		{
			public PanelButtonDelegate(MainSceneBase parent) : base(parent) { }
			
			/// <summary>
			/// タップした矩形領域から手を外した時にコールバック
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				BlockListScene ctrl = (BlockListScene)this.ParentScene;
				// Locks caption touch, main-menu touch and this scene's button touch as soon as a
				// panel is released. AnimeEndFunc undoes all three, so the two must come in pairs
				// or input stays blocked.
				ctrl.m_caption.EnableTouchCheck(false, true);
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
				ctrl.permitBtnTouch = false;
				return false;
			}

			/// <summary>
			///     アニメ終了時にコールバック
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				BlockListScene ctrl = (BlockListScene)this.ParentScene;

				// Expects a panel number, then a row index. With fewer than two values the Lua
				// call is skipped, but touch is still unlocked below. Each value goes through
				// ToString and int.Parse, so a non-integer throws FormatException.
				if( param.Length >= 2 ) {
					int panelNo = int.Parse(param[0].ToString());
					int idx = int.Parse(param[1].ToString());
					ctrl.CallLuaFunction("LayoutPanelCallback", panelNo, idx);
				}
				// The unlock runs after the Lua call, so the callback executes while input is
				// still locked.
				ctrl.m_caption.EnableTouchCheck(true, true);
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				ctrl.permitBtnTouch = true;
				return false;
			}
		}
		
		//--------------------------------------------------
		//　リストボタンデリゲート
		//--------------------------------------------------
		public class ListButtonDelegate : InputDelegate
		{
			public ListButtonDelegate(MainSceneBase parent) : base(parent) { }
			
			/// <summary>
			/// アニメ終了時にコールバック
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				// Reads only the first value as the row index; with no values nothing reaches Lua.
				if( param.Length >= 1 ) {
					BlockListScene ctrl = (BlockListScene)this.ParentScene;
					int idx = int.Parse(param[0].ToString());
					ctrl.CallLuaFunction("LayoutListCallback", idx);
				}

				return false;
			}
		}
	}	

}
