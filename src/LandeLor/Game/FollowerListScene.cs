/*
 * Runs the follower-list screen. DoAwake loads its Lua script and builds a caption and a
 * friend-list GUI, and Sleep, Resume and Leave forward to same-named Lua functions when present.
 * Public methods build panels and delegates, decide when to fetch another page, and wrap four
 * requests: the follower list, following a user, unfollowing a user, and the friend menu with
 * follower totals. Each Send stores a fresh protocol object that the matching IsRun and getter
 * methods read afterwards. IsFriendResponceCode turns the follow request's response code into a
 * success flag. Caption and panel delegates relay events to Lua, and the panel delegate locks
 * touch between release and animation end.
 */
using System.Collections;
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
	public class FollowerListScene : LocalSceneBase
	{
		/// <summary>
		/// Only while this is 0 does the caption callback reach Lua.
		/// </summary>
		public int LOCAL { get; set; }
		private clQGuiMenuCaption					m_caption;
		private clQGuiFriendList					m_gui;
		private IEnumerator							UpdateList;
		// for Protocol.
		private LandeLor.Net.FriendFollowerList 		m_proto_followerList;
		private LandeLor.Net.FriendFollow				m_proto_friendFollow;
		private LandeLor.Net.FriendUnfollow			m_proto_friendUnfollow;
		/// <summary>
		/// This field and the three above it stay null until their Proto...Send method runs; the
		/// IsRun and getter methods depend on that.
		/// </summary>
		private LandeLor.Net.FriendMenu				m_proto_friendMenu;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FollowerListScene( LocalSceneList parent ) : base( parent )
		{
			// Button touch stays off until DoAwake has loaded the GUI.
			SetPermitBtnTouch(false);
		}

		/// <summary>
		/// 生成
		/// </summary>
		public override void DoAwake()
		{
			this.InitializeLua("Lua/MyMenu/Friend/FollowerList.lua");

			// UIの生成
			m_caption =new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
			m_gui =new clQGuiFriendList();

			// コールバックの設定
			m_caption.SetDelegate(new CaptionButtonDelegate(this));

			// Only the caption gets a delegate in this method; the friend-list GUI is loaded
			// without one being set here.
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
			// Each widget is switched off, then deleted; the null checks allow Release before
			// DoAwake.
			if(m_caption != null) {
				m_caption.Off();
				m_caption.Delete();
			}
			
			if(m_gui != null){
				m_gui.Off();
				m_gui.Delete();
			}
		}
		
		/// <summary>
		/// 【API】追加リクエストするか
		/// </summary>
		public bool RequestMore(int prev_sum, int next_sum)
		{
			// Requests more only when the row total changed and the scroll position is within five
			// panels of the end. For 12 panels the threshold is 7, so position 7 gives true and 6
			// gives false. Sums of 30 and 30 give false at any position.
			bool ret = false;
			int numPanel = m_gui.m_panels.Count;
			if (prev_sum != next_sum) {
				int nowPos = (int)m_gui.GetScrollPos();
				if (nowPos >= (numPanel - 5)) {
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
			// Returns a new panel with the PANEL_FOLLOWER layout name.
			return new clQGuiListPanel_Double("PANEL_FOLLOWER");
		}
		
		/// <summary>
		/// 【API】パネルのボタンデリゲート作成
		/// </summary>
		public PanelButtonDelegate CreatePanelDelegate()
		{
			return new PanelButtonDelegate(this);
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.FriendFollowerList CreateListProtocol()
		{
			// This and the two create methods below return unsent requests that are not stored in
			// the fields the IsRun methods read.
			return new LandeLor.Net.FriendFollowerList();
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.FriendFollow CreateFollowProtocol()
		{
			return new LandeLor.Net.FriendFollow();
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.FriendUnfollow CreateUnfollowProtocol()
		{
			return new LandeLor.Net.FriendUnfollow();
		}

		/// <summary>
		/// 【API】フレンド情報取得
		/// </summary>
		public clFriendInfo GetFriendInfo()
		{
			return Singleton<BelratorGlobal>.Instance.FriendInfo;
		}

		//==================================================
		//内部API
		//==================================================

		/// <summary>
		/// 【API】FriendFollowerList:Send
		/// </summary>
		public void ProtoFriendFollowerListSend(long getDir, long baseFollowerId)
		{
			// Replaces the previous follower-list request; getDir and baseFollowerId are copied
			// into the request unchanged.
			m_proto_followerList = new LandeLor.Net.FriendFollowerList();
			m_proto_followerList.request_.GetDir = getDir;
			m_proto_followerList.request_.BaseFollowerId = baseFollowerId;
			m_proto_followerList.Send();
		}
		
		/// <summary>
		/// 【API】FriendFollowerList:IsRun
		/// </summary>
		public bool IsFriendFollowerListRun()
		{
			// Throws NullReferenceException until ProtoFriendFollowerListSend has run, as do the
			// two follower-list getters below.
			return m_proto_followerList.IsRun();
		}
		
		/// <summary>
		/// 【API】FriendFollowerList:FriendFollowerUserInfoCnt
		/// </summary>
		public int GetFollowerUserInfoCnt()
		{
			// Valid idx values for GetFollowerUserInfo run from 0 to this count minus 1.
			return m_proto_followerList.response_.FollowerUserInfoLst.Count;
		}
		
		/// <summary>
		/// 【API】FriendFollowerList:FriendFollowerUserInfo
		/// </summary>
		public LandeLor.Net.FollowerUserInfo GetFollowerUserInfo(int idx)
		{
			return m_proto_followerList.response_.FollowerUserInfoLst[idx];
		}
		
		/// <summary>
		/// 【API】FriendFollow:Send
		/// </summary>
		public void ProtoFriendFollowSend(long userId)
		{
			// Replaces any earlier follow request; IsFriendFollowRun and IsFriendResponceCode read
			// this new object.
			m_proto_friendFollow = new LandeLor.Net.FriendFollow();
			m_proto_friendFollow.request_.UserId = userId;
			m_proto_friendFollow.Send();
		}
		
		/// <summary>
		/// 【API】FriendFollow:IsRun
		/// </summary>
		public bool IsFriendFollowRun()
		{
			return m_proto_friendFollow.IsRun();
		}
		
		/// <summary>
		/// 【API】FriendFollow:ResponseCode
		/// </summary>
		public bool IsFriendResponceCode()
		{
			bool ret;
			// A negative response code gives false and any other gives true: -1 yields false,
			// while 0 and 200 yield true. It reads the latest follow request, so
			// ProtoFriendFollowSend must have run.
			if (m_proto_friendFollow.GetResponseCode() < 0) {
				ret = false;
			} else {
				ret = true;
			}
			
			return ret;
		}

		/// <summary>
		/// 【API】FriendUnfollow:Send
		/// </summary>
		public void ProtoFriendUnfollowSend(long userId)
		{
			// Replaces any earlier unfollow request for the new userId.
			m_proto_friendUnfollow = new LandeLor.Net.FriendUnfollow();
			m_proto_friendUnfollow.request_.UserId = userId;
			m_proto_friendUnfollow.Send();
		}
		
		/// <summary>
		/// 【API】FriendUnfollow:IsRun
		/// </summary>
		public bool IsFriendUnfollowRun()
		{
			return m_proto_friendUnfollow.IsRun();
		}
		
		/// <summary>
		/// 【API】FriendMenu:Send
		/// </summary>
		public void ProtoFriendMenuSend()
		{
			// Sends with no request fields; the follower count and maximum read below come from
			// this object's response.
			m_proto_friendMenu = new LandeLor.Net.FriendMenu();
			m_proto_friendMenu.Send();
		}
		
		/// <summary>
		/// 【API】FriendMenu:IsRun
		/// </summary>
		public bool IsFriendMenuRun()
		{
			return m_proto_friendMenu.IsRun();
		}
		
		/// <summary>
		/// 【API】FriendMenu:FollowerNum
		/// </summary>
		public long GetFriendMenuFollowerNum()
		{
			return m_proto_friendMenu.response_.FollowerNum;
		}
		
		/// <summary>
		/// 【API】FriendMenu:FollowerMaxNum
		/// </summary>
		public long GetFriendMenuFollowerMaxNum()
		{
			return m_proto_friendMenu.response_.FollowerMax;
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
				// The cast and the LOCAL == 0 gate work as in the other caption delegates: a
				// nonzero LOCAL suppresses CaptionCallback.
				FollowerListScene ctrl = (FollowerListScene)this.ParentScene;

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
				FollowerListScene ctrl = (FollowerListScene)this.ParentScene;
				// Locks caption, main-menu and scene button touch on release; the paired
				// AnimeEndFunc lifts the lock.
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
				FollowerListScene ctrl = (FollowerListScene)this.ParentScene;

				// Needs a panel number and a row index, each parsed with int.Parse, before calling
				// LayoutMenuCallback. Touch is unlocked afterwards in every case.
				if( param.Length >= 2 ) {
					int panelNo = int.Parse(param[0].ToString());
					int idx = int.Parse(param[1].ToString());
					ctrl.CallLuaFunction("LayoutMenuCallback", panelNo, idx);
				}
				ctrl.m_caption.EnableTouchCheck(true, true);
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
				ctrl.permitBtnTouch = true;
				return false;
			}
		}
	}

}
