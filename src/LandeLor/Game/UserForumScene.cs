/*
 * Runs a user forum screen where comments are listed, written and deleted and users can be
 * blocked. DoAwake loads its Lua script and builds a caption, a forum GUI with separate list,
 * send, more and text-input delegates, and an extra panel used to count text lines. CreatePanel
 * picks one of six panel classes by line count and side. The keyboard methods open the on-screen
 * keyboard seeded with the GUI's send text and read the text back once input is done. The Proto
 * methods send show, write, delete and block requests whose latest object each IsRun and getter
 * reads. Release only switches widgets off; deletion waits for DoFinalize.
 */
using System;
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
	public class UserForumScene : LocalSceneBase
	{
		/// <summary>
		/// CaptionCallback reaches Lua only while this is 0, its default.
		/// </summary>
		public int LOCAL { get; set; }
		/// <summary>
		/// Null until AwakeKeyboard runs; every keyboard method below dereferences it, so
		/// AwakeKeyboard must come first.
		/// </summary>
		private TouchScreenKeyboard keyboard = null;
		private clQGuiMenuCaption					m_caption;
		private clQGuiFriendForum					m_gui;
		private List<clQGuiForumPanel>				m_user_list;
		/// <summary>
		/// Not added to the GUI here; CreatePanel uses it only to count how many lines a text
		/// needs.
		/// </summary>
		private clQGuiForumPanel					m_length_checker;
		// for Protocol.
		private LandeLor.Net.UserForumDelete			m_proto_userforumDelete;
		private LandeLor.Net.UserForumWrite			m_proto_userforumWrite;
		private LandeLor.Net.UserForumBlock			m_proto_userforumBlock;
		/// <summary>
		/// Each protocol field stays null until its Proto...Send method runs, and each Send
		/// replaces the previous object.
		/// </summary>
		private LandeLor.Net.UserForumShow				m_proto_userforumShow;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserForumScene( LocalSceneList parent ) : base( parent )
		{
			// Button touch stays off until DoAwake has loaded the GUI.
			SetPermitBtnTouch(false);
		}

		/// <summary>
		/// User list.
		/// </summary>
		public List<clQGuiForumPanel> LIST
		{
			get { return m_user_list; }
		}

		/// <summary>
		/// 生成
		/// </summary>
		public override void DoAwake()
		{
			this.InitializeLua("Lua/MyMenu/Forum/UserForum.lua");

			// UIの生成
			m_caption =new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
			m_gui =new clQGuiFriendForum(PostRenderManager.emGuiLayer.DEFAULT);

			m_user_list = new List<clQGuiForumPanel>();
			m_length_checker = new clQGuiForumPanel_00_l();

			// コールバックの設定
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			// Four delegates are passed to the forum GUI, each routing a different control to its
			// own Lua callback.
			m_gui.SetDelegate(new ListButtonDelegate(this),
				new SendInputDelegate(this),
				new MoreInputDelegate(this),
				new TextInputDelegate(this)
				);

			this.InitializeCommonGui();
			m_caption.Load();
			m_gui.Load();
			m_length_checker.Load();
			Singleton<BelratorGlobal>.Instance.CreateStaticLayout();

			SetPermitBtnTouch(true);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnGuiUpdate()
		{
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
			// Only switches the widgets off; Delete runs later in DoFinalize, so a released scene
			// keeps its widgets until finalized.
			if(m_caption != null) m_caption.Off();

			if(m_gui != null) m_gui.Off();
		}

		/// <summary>
		/// 最後に破棄
		/// </summary>
		public override void DoFinalize()
		{
			// The null checks let finalization run even if DoAwake never built the widgets.
			if(m_caption != null) m_caption.Delete();
			if(m_gui != null) m_gui.Delete();
		}
		
		/// <summary>
		/// 【API】パネル作成
		/// </summary>
		public clQGuiForumPanel CreatePanel(string text, string pos)
		{
			clQGuiForumPanel w_panel;
			// The line count selects the panel height class: 1 gives _00, 2 gives _01, and any
			// other value, including 0 or 3 and above, gives _02. pos must equal "LEFT" exactly
			// (case-sensitive) to get a left panel. Any other string, including "left", gives the
			// right variant, and a null pos throws. Example: a two-line text with "RIGHT" returns
			// clQGuiForumPanel_01_r.
			switch(m_length_checker.GetTextLineNume(text)) { 
				case 1:
				{
					if(pos.Equals("LEFT")){
						w_panel = new clQGuiForumPanel_00_l();
					}else{
						w_panel = new clQGuiForumPanel_00_r();
					}
					break;
				}
				case 2:
				{
					if(pos.Equals("LEFT")){
						w_panel = new clQGuiForumPanel_01_l();
					}else{
						w_panel = new clQGuiForumPanel_01_r();
					}
					break;
				}
				default: {
					if(pos.Equals("LEFT")){
						w_panel = new clQGuiForumPanel_02_l();
					}else{
						w_panel = new clQGuiForumPanel_02_r();
					}
					break;
				}
			}

			return w_panel;
		}
		
		/// <summary>
		/// 【API】パネル作成
		/// </summary>
		public clQGuiListPanel_Double CreatePanel_Block()
		{
			// Returns a double list panel with the PANEL_FOLLOWER layout name, separate from the
			// comment panels made by CreatePanel.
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
		/// 【API】パネルの削除
		/// </summary>
		public void ClearPanel()
		{
			m_gui.ClearPanel();
		}

		/// <summary>
		/// 【API】キーボードを開く
		/// </summary>
		public void AwakeKeyboard()
		{
			// Opens the default keyboard pre-filled with the GUI's current send text; each call
			// replaces the stored keyboard.
			keyboard = TouchScreenKeyboard.Open(m_gui.GetSendText(), TouchScreenKeyboardType.Default);
		}

		/// <summary>
		/// 【API】キーボードの状態取得
		/// </summary>
		public bool IsKeyboardEnd()
		{
			// True once the user has finished input; throws if AwakeKeyboard has not run.
			return keyboard.done;
		}

		/// <summary>
		/// 【API】キーボードのテキストフィールドをクリア
		/// </summary>
		public void clearKeyboardText()
		{
			// Clears only the keyboard's text, not the GUI's send text.
			keyboard.text = string.Empty;
		}

		/// <summary>
		/// 【API】キーボードのテキストフィールドの取得
		/// </summary>
		public string GetInputText()
		{
			// Returns string.Empty rather than partial text until the keyboard reports done.
			if (keyboard.done == true) {
				return keyboard.text;
			}
			return string.Empty;
		}

		/// <summary>
		/// 【API】キーボードのテキストフィールドのサイズ取得
		/// </summary>
		public int GetInputTextLength()
		{
			// Length in UTF-16 chars of the finished text. It is 0 while typing is still in
			// progress, and also 0 when the finished text is empty.
			if (keyboard.done == true) {
				return keyboard.text.Length;
			}
			return 0;
		}

		/// <summary>
		/// 【API】通信情報の取得
		/// </summary>
		public void CheckSendText()
		{
			if (m_proto_userforumWrite.response_.ResponseCode < 0) {	// エラー
			}
		}

		// ==================================================
		// プロトコルAPI

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumDelete CreateDeleteProtocol()
		{
			// This and the three create methods below return unsent requests; the Proto...Send
			// methods build their own objects and do not use these.
			return new LandeLor.Net.UserForumDelete();
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumWrite CrateWriteProtocol()
		{
			return new LandeLor.Net.UserForumWrite();
		}

		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumBlock CreateBlockProtocl()
		{
			return new LandeLor.Net.UserForumBlock();
		}
		
		/// <summary>
		/// 【API】プロトコル作成
		/// </summary>
		public LandeLor.Net.UserForumShow CreateShowProtocol()
		{
			return new LandeLor.Net.UserForumShow();
		}

		/// <summary>
		/// 【API】フレンド情報取得
		/// </summary>
		public clFriendInfo GetFriendInfo()
		{
			return Singleton<BelratorGlobal>.Instance.FriendInfo;
		}

		/// <summary>
		/// 【API】ポップアップウインドウ2取得
		/// </summary>
		public clQGuiPopWin02 GetTwoButtonPopup()
		{
			return this.GetPopupWindow2();
		}

		// ==================================================
		// プロトコルAPI

		/// <summary>
		/// 【API】UserForumDelete:Send
		/// </summary>
		public void ProtoUserForumDeleteSend(long userId, long commentId)
		{
			// Replaces the previous delete request, then sends userId and commentId unchanged.
			m_proto_userforumDelete = new LandeLor.Net.UserForumDelete();
			m_proto_userforumDelete.request_.UserId = userId;
			m_proto_userforumDelete.request_.CommentId = commentId;
			m_proto_userforumDelete.Send();
		}
		
		/// <summary>
		/// 【API】UserForumDelete:IsRun
		/// </summary>
		public bool IsUserForumDeleteRun()
		{
			// Throws NullReferenceException until ProtoUserForumDeleteSend has run; the other
			// IsRun methods here have the same rule for their own Send.
			return m_proto_userforumDelete.IsRun();
		}
		
		/// <summary>
		/// 【API】UserForumWrite:Send
		/// </summary>
		public void ProtoUserForumWriteSend(long userId, string comment)
		{
			// Replaces the previous write request; userId and comment are copied into the request
			// as given.
			m_proto_userforumWrite = new LandeLor.Net.UserForumWrite();
			m_proto_userforumWrite.request_.UserId = userId;
			m_proto_userforumWrite.request_.Comment = comment;
			m_proto_userforumWrite.Send();
		}
		
		/// <summary>
		/// 【API】UserForumWrite:IsRun
		/// </summary>
		public bool IsUserForumWriteRun()
		{
			return m_proto_userforumWrite.IsRun();
		}
		
		/// <summary>
		/// 【API】UserForumBlock:Send
		/// </summary>
		public void ProtoUserForumBlockSend(long userId)
		{
			// Replaces the previous block request for the new userId.
			m_proto_userforumBlock = new LandeLor.Net.UserForumBlock();
			m_proto_userforumBlock.request_.UserId = userId;
			m_proto_userforumBlock.Send();
		}
		
		/// <summary>
		/// 【API】UserForumBlock:IsRun
		/// </summary>
		public bool IsUserForumBlockRun()
		{
			return m_proto_userforumBlock.IsRun();
		}

		/// <summary>
		/// 【API】UserForumShow:Send
		/// </summary>
		public void ProtoUserForumShowSend(long userId, long baseCommentId)
		{
			// Replaces the previous show request; userId and baseCommentId go straight into the
			// request, and all the UserForumShow getters below read this object.
			m_proto_userforumShow = new LandeLor.Net.UserForumShow();
			m_proto_userforumShow.request_.UserId = userId;
			m_proto_userforumShow.request_.BaseCommentId = baseCommentId;
			m_proto_userforumShow.Send();
		}
		
		/// <summary>
		/// 【API】UserForumShow:IsRun
		/// </summary>
		public bool IsUserForumShowRun()
		{
			return m_proto_userforumShow.IsRun();
		}
		
		/// <summary>
		/// 【API】UserForumShow:ReadMarkMaxId
		/// </summary>
		public long GetUserForumShowReadMarkMaxId()
		{
			return m_proto_userforumShow.response_.ReadMarkMaxId;
		}
		
		/// <summary>
		/// 【API】UserForumShow:UserName
		/// </summary>
		public string GetUserForumShowUserName()
		{
			return m_proto_userforumShow.response_.UserName;
		}
		
		/// <summary>
		/// 【API】UserForumShow:CommentDataListCnt
		/// </summary>
		public int GetCommentDataListCnt()
		{
			// Valid idx values for the per-comment getters below run from 0 to this count minus 1.
			return m_proto_userforumShow.response_.CommentDataList.Count;
		}
		
		/// <summary>
		/// 【API】UserForumShow:CommentData
		/// </summary>
		public CommentData GetCommentData(int idx)
		{
			// Returns the whole entry; the getters after it each read one field of the same entry.
			return m_proto_userforumShow.response_.CommentDataList[idx];
		}
		
		/// <summary>
		/// 【API】UserForumShow:Comment
		/// </summary>
		public string GetUserForumShowComment(int idx)
		{
			return m_proto_userforumShow.response_.CommentDataList[idx].Comment;
		}
		
		/// <summary>
		/// 【API】UserForumShow:UserId
		/// </summary>
		public long GetUserForumShowUserId(int idx)
		{
			long userId = m_proto_userforumShow.response_.CommentDataList[idx].UserId;
			return userId;
		}
		
		/// <summary>
		/// 【API】UserForumShow:CommentId
		/// </summary>
		public long GetUserForumShowCommentId(int idx)
		{
			long commentId = m_proto_userforumShow.response_.CommentDataList[idx].CommentId;
			return commentId;
		}

		/// <summary>
		/// コメント一覧の出力 デバッグ用処理
		/// </summary>
		public void DebugPrintUserList()
		{
			// Logs UserId and CommentId for each comment in the latest show response. It needs
			// ProtoUserForumShowSend to have run, and the long loop counter is cast back to int
			// for the getters.
			int user_max = this.GetCommentDataListCnt(); 

			for (long i = 0; i < user_max; i++) {
				Debug.Log("UserId:" + this.GetUserForumShowUserId((int)i));
				Debug.Log("CommentId" + this.GetUserForumShowCommentId((int)i));
			}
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
				UserForumScene ctrl = (UserForumScene)this.ParentScene;

				// A nonzero LOCAL suppresses CaptionCallback; the return value is false either
				// way.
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
				UserForumScene ctrl = (UserForumScene)this.ParentScene;
				// Locks caption, main-menu and scene button touch on release; AnimeEndFunc lifts
				// all three.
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
				UserForumScene ctrl = (UserForumScene)this.ParentScene;

				// Needs a panel number and a row index, each parsed with int.Parse, before calling
				// LayoutPanelCallback. Touch is unlocked afterwards even if fewer values arrived.
				if( param.Length >= 2 ) {
					int panelNo = int.Parse(param[0].ToString());
					int idx = int.Parse(param[1].ToString());
					ctrl.CallLuaFunction("LayoutPanelCallback", panelNo, idx);
				}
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
				// The list delegate passes only the first value, as a row index, to
				// LayoutMenuCallback; with no values Lua is not called.
				if( param.Length >= 1 ) {
					UserForumScene ctrl = (UserForumScene)this.ParentScene;
					int idx = int.Parse(param[0].ToString());
					ctrl.CallLuaFunction("LayoutMenuCallback", idx);
				}

				return false;
			}
		}

		//--------------------------------------------------
		// Sendボタン デリゲート
		//--------------------------------------------------
		class SendInputDelegate : InputDelegate
		{
			public SendInputDelegate( MainSceneBase parent ) : base( parent )
			{ }
			
			/// <summary>
			/// アニメ終了時にコールバック
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				UserForumScene ctrl = (UserForumScene)this.ParentScene;
				// Calls SendCallback with no arguments and applies no touch locking.
				ctrl.CallLuaFunction("SendCallback");
				return false;
			}
		}
		
		//--------------------------------------------------
		// テキスト入力 デリゲート
		//--------------------------------------------------
		class TextInputDelegate : InputDelegate
		{
			public TextInputDelegate( MainSceneBase parent ) : base( parent )
			{ }

			/// <summary>
			/// タップした矩形領域から手を外した時にコールバック
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				UserForumScene ctrl = (UserForumScene)this.ParentScene;
				// Fires when a touch on the text field is released rather than when an animation
				// ends, and passes no arguments.
				ctrl.CallLuaFunction("TextInputCallback");
				return false;
			}
		}

		//--------------------------------------------------
		// Moreボタン デリゲート
		//--------------------------------------------------
		class MoreInputDelegate : InputDelegate
		{
			public MoreInputDelegate( MainSceneBase parent ) : base( parent )
			{ }
			
			/// <summary>
			/// アニメ終了時にコールバック
			/// </summary>
			public override bool AnimeEndFunc( params object[] param )
			{
				UserForumScene ctrl = (UserForumScene)this.ParentScene;
				// Calls MoreInputCallback with no arguments when the More button's animation ends.
				ctrl.CallLuaFunction("MoreInputCallback");
				return false;
			}
		}
	}	

}
