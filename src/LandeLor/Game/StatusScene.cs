/*
 * Drives a scene that shows one user's profile: their level, name, code and comment, a performance
 * panel for each quiz result, and their monster's level, stats and ability names. DoAwake sends a
 * status request, and DoUpdate steps the AsyncDataLoad coroutine each frame until the response and
 * every asset are ready, then fills the GUI. The scene then switches to the Update state, where it
 * steps up to five coroutine fields each frame: load, comment edit, follow, block and popup.
 * Nested InputDelegate classes receive GUI button events and act on the scene. When the shown user
 * is the player, the comment-edit popup and on-screen keyboard are wired in; for anyone else, the
 * follow, block and forum buttons are.
 */
using System.Collections.Generic;
using System.Collections;
using LandeLor.Core;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix.Gfx;
using LandeLor.Net;
using LanbeTix;
using UnityEngine;

namespace LandeLor.Game
{
	public class StatusScene : LocalSceneBase
	{
		/// <summary>
		/// Button touch stays off until DoUpdate sees the load coroutine finish and turns it back
		/// on.
		/// </summary>
		public StatusScene(LocalSceneList parent) : base(parent)
		{
			SetPermitBtnTouch(false);
		}

		/// <summary>
		/// Plain holder for the profile values that DoUserInfoSetting copies out of the status
		/// response before passing them to the GUI.
		/// </summary>
		public class clUserInfo
		{
			public long		level;
			public string	name;
			public string	code;
			public string	comment;
			public long		follow;
			public long		fllower;
			public long		block;
		}

		/// <summary>
		/// Plain holder for the monster values that DoMonsterInfoSetting reads from the status
		/// response.
		/// </summary>
		public class clMonsterInfo
		{
			public long id;
			public long level;
			public long hp;
			public long ap;
		}

		// 戻るボタン処理
		public override void PushBackKey()
		{
			// The back key is ignored while loading, while the scene forbids backing out, or while
			// button touch is off, which includes a follow or block request in flight.
			if (IsAbleBack && !(GameManager.Instance.LoadingInfo) && PermitBtnTouch())
			{
				// If the comment popup is open, the back key only closes it, undoing what
				// CommentEditDelegate set up; otherwise it leaves the scene.
				if (m_bIsCommentView == true)
				{
					m_comPop.Out();
					m_back.Out();
					BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
					PopTouchPriority();
					m_bIsCommentView = false;
				}
				else
				{
					Leave();
				}
			}
		}

		clQGuiStatusMenu							m_gui;
		/// <summary>
		/// Performance panel that is loaded on its own; AsyncDataLoad waits for it to be ready
		/// before creating the per-result panels.
		/// </summary>
		clQGuiPerformancePanel						m_preload = new clQGuiPerformancePanel();
		clQGuiBackGroundOverlay						m_back;
		clQGuiStatusComPop							m_comPop;
		/// <summary>
		/// One panel per quiz result, created by CreatePanels in the same order as QuizResultList
		/// so DoQuizRecordsSetting can pair them by index.
		/// </summary>
		List<clQGuiPerformancePanel>				m_panels;
		ExcelDataStructure.stMonsterList			m_MonstList;
		TexUVList									m_MonstUV;
		TexUVData									m_MonstUVData;

		/// <summary>
		/// Load coroutine. It is null until DoAwake runs, and DoUpdate uses that null to know
		/// DoAwake has not run yet.
		/// </summary>
		private IEnumerator							m_async_func;
		private IEnumerator							m_async_req;
		/// <summary>
		/// Set by StatusFollowDelegate and StatusBlockDelegate; when they finish, DoUpdate turns
		/// touch back on.
		/// </summary>
		private IEnumerator							m_async_follow;
		private IEnumerator							m_async_block;
		private IEnumerator							m_async_pop;

		public override void DoAwake()
		{
			// The protocol objects must exist before m_ProtoShow is used below and before
			// AsyncDataLoad polls it.
			CreateProtocol();

			m_gui = new clQGuiStatusMenu();
			m_gui.Load();
			m_back = new clQGuiBackGroundOverlay(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			m_back.Load();
			m_comPop = new clQGuiStatusComPop(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP5);
			m_comPop.Load();
			m_panels = new List<clQGuiPerformancePanel>();
			m_preload = new clQGuiPerformancePanel();
			m_preload.Load();

			BelratorGlobal.Instance.CreateStaticLayout();

			m_MonstList = new ExcelDataStructure.stMonsterList();

			BelratorGlobal.Instance.Caption.SetDelegate(new CaptionButtonDelegate(this));

			// The profile to show is taken from the shared InStatusSceneInfo, so the caller must
			// set UserId before this scene is created.
			long userId = BelratorGlobal.Instance.InStatusSceneInfo.UserId;
			m_ProtoShow.request_.UserId = userId;
			m_ProtoShow.Send();

			// The coroutine is only created here; its first step runs on the next DoUpdate.
			m_async_func = AsyncDataLoad();
		}

		public override void DoUpdate()
		{
			switch (this.SceneState)
			{
				case LocalSceneBase.STATE.eState_Awake:
					// The first Awake frame runs DoAwake. Each later Awake frame steps the load
					// coroutine, and once it ends, touch is enabled and the scene moves to Update.
					if (m_async_func == null)
					{
						DoAwake();
					}
					else
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_func.MoveNext() == false)
						{
							SetPermitBtnTouch(true);
							this.SceneState = LocalSceneBase.STATE.eState_Update;
						}
					}
					break;
				case LocalSceneBase.STATE.eState_Update:
					// The finished load iterator is still stored when the state switches; its next
					// MoveNext returns false and the field is cleared here.
					if (m_async_func != null)
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_func.MoveNext() == false)
						{
							m_async_func = null;
						}
					}
					if (m_async_req != null)
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_req.MoveNext() == false)
						{
							m_async_req = null;
						}
					}
					// The follow and block coroutines give back the caption, main menu and scene
					// button touch that the delegates' OffEdgeFunc took away when the button was
					// pressed.
					if (m_async_follow != null)
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_follow.MoveNext() == false)
						{
							m_async_follow = null;
							BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
							BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(true);
							permitBtnTouch = true;
						}
					}
					if (m_async_block != null)
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_block.MoveNext() == false)
						{
							m_async_block = null;
							BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
							BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(true);
							permitBtnTouch = true;
						}
					}
					if (m_async_pop != null)
					{
						// 非同期のルーティン処理呼び出し
						if (m_async_pop.MoveNext() == false)
						{
							m_async_pop = null;
						}
					}
					break;
			}
		}

		public override void OnGuiUpdate()
		{
			// Polls the on-screen keyboard opened by AwakeKeyboard. Once it reports done, its text
			// goes into the comment popup (null or empty becomes an empty string), and popup touch
			// is turned back on.
			if (isKeyboard == true)
			{
				if (keyboard.done == true)
				{
					if (keyboard.text != null && keyboard.text != string.Empty)
					{
						m_comPop.SetInputText(keyboard.text);
					}
					else
					{
						string text = string.Empty;
						m_comPop.SetInputText(text);
					}
					isKeyboard = false;
					m_comPop.EnableTouchCheck(true, true);
					clearKeyboardText();
				}
			}
		}

		/// <summary>
		/// Sleep and Resume hide and show the caption, main GUI and result panels, but not the
		/// comment popup or overlay.
		/// </summary>
		public override void Sleep()
		{
			BelratorGlobal.Instance.Caption.Off();
			m_gui.Off();
			foreach (var i in m_panels)
			{
				i.Off();
			}
		}

		public override void Resume()
		{
			BelratorGlobal.Instance.Caption.In();
			m_gui.In();
			foreach (var i in m_panels)
			{
				i.In();
			}
		}

		public override void Leave()
		{
			// Release runs before the parent pops this scene, so its GUI is turned off before the
			// scene below takes over.
			Release();
			Parent.PopScene();
		}

		public override void Release()
		{
			if (BelratorGlobal.Instance.Caption != null)
			{
				BelratorGlobal.Instance.Caption.Off();
			}

			if (m_gui != null)
			{
				m_gui.Off();
			}

			if (m_back != null)
			{
				m_back.Off();
			}

			if (m_panels != null)
			{
				foreach (var i in m_panels)
				{
					i.Off();
				}
			}
		}

		/// <summary>
		/// Frees every GUI object this scene loaded, including the preload panel and the comment
		/// popup, which Release does not turn off.
		/// </summary>
		public override void DoFinalize()
		{
			if (m_gui != null)
			{
				m_gui.Delete();
			}

			if (m_back != null)
			{
				m_back.Delete();
			}

			if (m_comPop != null)
			{
				m_comPop.Delete();
			}

			if (m_preload != null)
			{
				m_preload.Delete();
			}

			if (m_panels != null)
			{
				foreach (var i in m_panels)
				{
					i.Delete();
				}
			}
		}

        /// <summary>
        /// キーボード開く
        /// </summary>
        public void AwakeKeyboard()
        {
			// Popup touch stays off while the keyboard is open; OnGuiUpdate turns it back on once
			// the keyboard is done. The keyboard starts with the comment the GUI currently shows.
			m_comPop.EnableTouchCheck(false, true);
			isKeyboard = true;
			keyboard = TouchScreenKeyboard.Open(m_gui.GetCommentText(), TouchScreenKeyboardType.Default);
        }

		/// <summary>
		/// キーボードの状態を返す
		/// </summary>
		/// <returns></returns>
		public bool IsKeyboardEnd()
		{
			return keyboard.done;
		}

		/// <summary>
		/// キーボードテキストをクリア
		/// </summary>
		public void clearKeyboardText()
		{
			keyboard.text = string.Empty;
		}

        /// <summary>
        /// 入力文章を返す
        /// </summary>
        /// <returns></returns>
        public string GetInputText()
		{
			// Returns an empty string while the popup is not ready, so CommentRequest always gets
			// a string.
			if (m_comPop.IsReady())
			{
				return m_comPop.GetInputText();
			}
			else
			{
				return string.Empty;
			}
		}

		public int GetInputTextLength()
		{
			// Gives 0 until the keyboard reports done, then the length of its text.
			if (keyboard.done == true)
			{
				return keyboard.text.Length;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// 読み込み用（アセットの取得）
		/// </summary>
		/// <returns></returns>
		IEnumerator AsyncDataLoad()
		{
			// Fps is raised and LoadingInfo is set for the whole load; both are restored at the
			// end, and LoadingInfo also blocks the back key meanwhile.
			Fps = 300;
			GameManager.Instance.LoadingInfo = true;

			// The status response has to arrive first, because CreatePanels makes one panel per
			// entry in its QuizResultList.
			while (m_ProtoShow.IsRun() == true)
			{
				// 開始待ち
				yield return null;
			}

			while (m_preload.IsReady() == false)
			{
				yield return null;
			}

			CreatePanels();

			// The monster data and icon are looked up again on every frame this loop waits, and
			// the loop cannot end until the icon list is non-null. The icon id is the table number
			// mod 10000, so 20123 gives icon 123.
			while
			(
				m_gui.IsReady() == false
				||
				 BelratorGlobal.Instance.IsReadyStaticLayout() == false
				||
				m_back.IsReady() == false
				||
				IsPanelsReady() == false
				||
				m_MonstUV == null
				||
				LanbeTix.Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() == true
			)
			{
				int id = (int)m_ProtoShow.response_.MonsterId;
				m_MonstList = BelratorGlobal.Instance.GetExcelMonsterData(id);

				int monstId = m_MonstList.m_no % 10000;
				m_MonstUV = IconTextureManager.Instance.GetIconTexList(monstId);
				m_MonstUVData = IconTextureManager.Instance.GetIconTexData(monstId);

				yield return null;
			}

			BelratorGlobal.Instance.Caption.ChangeText("T_my_menu", "main_midasi2_21");

			if (BelratorGlobal.Instance.Code103 == true)
			{
				m_gui.SetCodeNoUse();
			}

			// Compares the requested id with the player's own id to choose between the own-profile
			// layout (type 1) and another user's layout (type 0).
			if (BelratorGlobal.Instance.InStatusSceneInfo.UserId == BelratorGlobal.Instance.PlayerInfo.m_user_id)
			{
				// おのれの
				m_gui.SelectStatusType(1);
				// On the own profile, the third GUI slot opens the comment editor.
				m_gui.SetDelegate(new StatusFollowDelegate(this), new StatusBlockDelegate(this), new CommentEditDelegate(this), new CommentEditOkDelegate(this), new CommentEditBackDelegate(this), new TextInputDelegate(this));
				m_comPop.SetDelegate(new CommentEditOkDelegate(this), new CommentEditBackDelegate(this), new TextInputDelegate(this));

				// An invite code that is not yet saved is taken from this profile's response and
				// written out at once.
				if (clSaveData.Instance.InviteCode == string.Empty)
				{
					clSaveData.Instance.InviteCode = m_ProtoShow.response_.Code;
					clSaveData.Instance.Export();
				}
			}
			else
			{
				// 他人の
				if (m_ProtoShow.response_.Follow == 1)
				{
					m_gui.SetFollowState(true);
				}
				else
				{
					m_gui.SetFollowState(false);
				}

				if (m_ProtoShow.response_.Block == 1)
				{
					m_gui.SetBlockState(true);
				}
				else
				{
					m_gui.SetBlockState(false);
				}

				m_gui.SelectStatusType(0);
				// On another user's profile, the third GUI slot opens that user's forum instead of
				// the comment editor.
				m_gui.SetDelegate(new StatusFollowDelegate(this), new StatusBlockDelegate(this), new StatusForumDelegate(this), new CommentEditOkDelegate(this), new CommentEditBackDelegate(this), new TextInputDelegate(this));
				m_comPop.SetDelegate(new CommentEditDelegate(this), new CommentEditBackDelegate(this), new TextInputDelegate(this));

			}

			// The GUI is filled only after every wait is over, so all response fields and loaded
			// panels are present at this point.
			m_gui.ChangeCharaTexture(m_MonstUV, m_MonstUVData);
			m_gui.SetCharaInfo(m_MonstList.m_rarity);
            DoUserInfoSetting();
			DoQuizRecordsSetting();
			DoMonsterInfoSetting();
			m_gui.ShowCommentView(false);
			m_gui.In();
			BelratorGlobal.Instance.Caption.In();
			GameManager.Instance.LoadingInfo = false;
			Fps = DefaultFps;
		}

		/// <summary>
		/// Panelを作成
		/// </summary>
		void CreatePanels()
		{
			// Does nothing while the status request is still running; AsyncDataLoad calls it only
			// after that wait.
			if (m_ProtoShow.IsRun() == true)
			{
				return;
			}

			List<StatusShow.Response.QuizResult> quizResultList = m_ProtoShow.response_.QuizResultList;

			foreach (var quiz in quizResultList)
			{
				clQGuiPerformancePanel panel = new clQGuiPerformancePanel();
				panel.Load();
				m_panels.Add(panel);
			}
		}

		/// <summary>
		/// ユーザ情報の更新
		/// </summary>
		public void DoUserInfoSetting()
		{
			clUserInfo userinfo = new clUserInfo();
			userinfo.level = m_ProtoShow.response_.Level;
			userinfo.name = m_ProtoShow.response_.Name;
			userinfo.code = m_ProtoShow.response_.Code;
			userinfo.comment = m_ProtoShow.response_.Comment;
			// The name is also kept for the follow and block result messages.
			m_userName = m_ProtoShow.response_.Name;

			m_gui.ChangePlayerInfo((int)userinfo.level, userinfo.name, userinfo.code, userinfo.comment);
			DebugLog(userinfo.code);
		}

		/// <summary>
		/// クイズ成績の更新
		/// </summary>
		public void DoQuizRecordsSetting()
		{
			List<StatusShow.Response.QuizResult> quizResult = m_ProtoShow.response_.QuizResultList;

			// The result list and m_panels are walked together by index, so the panel count must
			// match the result count. For n = 0 the panel gets the name key "status_name1" and the
			// bar texture "status_bar1_00".
			int n = 0;

			foreach (var quiz in quizResult)
			{
				m_panels[n].ChangePercent(quizResult[n].Percentage);
				m_panels[n].In();
				// The bar frame is set from the percentage, with 60 passed alongside it.
				m_panels[n].SetBarFrame(quizResult[n].Percentage, 60);
				m_panels[n].ChangeName("status_name" + (n + 1).ToString());
				m_panels[n].ChangeBarTexture("status_bar" + (n + 1).ToString() + "_00");
				m_gui.AddPanel(m_panels[n]);
				n++;
			}
		}

		/// <summary>
		/// モンスター情報の更新
		/// </summary>
		public void DoMonsterInfoSetting()
		{
            clMonsterInfo monsterInfo = new clMonsterInfo();
            monsterInfo.level = m_ProtoShow.response_.MonsterLevel;
            monsterInfo.hp = m_ProtoShow.response_.MonsterHp;
            monsterInfo.ap = m_ProtoShow.response_.MonsterAtk;

            // The three ability lines come from the monster table row found during loading; level,
            // HP and attack come from the response.
            DoMonsterQmInfoSetting();
			DoMonsterCmInfoSetting();
			DoMonsterAbInfoSetting();

			m_gui.ChangeCharaLevel((int)monsterInfo.level);
			m_gui.ChangeCharaHp((int)monsterInfo.hp);
			m_gui.ChangeCharaAttack((int)monsterInfo.ap);
		}

		/// <summary>
		/// Qmの更新
		/// </summary>
		void DoMonsterQmInfoSetting()
		{
			// A skill id of 0 falls back to the "_10000" text key; otherwise the id is added to
			// the key, so id 57 gives "qm_id_57". The two methods below follow the same pattern.
			if (m_MonstList.m_ans_skil_id == 0)
			{
				m_gui.ChangeAbilityText(0, "Qm_name", "qm_id_10000");
			}
			else
			{
				m_gui.ChangeAbilityText(0, "Qm_name", "qm_id_" + m_MonstList.m_ans_skil_id.ToString());
			}
		}

		/// <summary>
		/// Cmの更新
		/// </summary>
		void DoMonsterCmInfoSetting()
		{
			if (m_MonstList.m_special_skil_id == 0)
			{
				m_gui.ChangeAbilityText(1, "Cm_name", "cm_id_10000");
			}
			else
			{
				m_gui.ChangeAbilityText(1, "Cm_name", "cm_id_" + m_MonstList.m_special_skil_id.ToString());
			}
		}

        /// <summary>
        /// 特性（Am）の更新
        /// </summary>
        void DoMonsterAbInfoSetting()
		{
			if (m_MonstList.m_slot1_ability_id == 0)
			{
				m_gui.ChangeAbilityText(2, "Am_name", "ab_id_10000");
			}
			else
			{
				m_gui.ChangeAbilityText(2, "Ab_name", "ab_id_" + m_MonstList.m_slot1_ability_id.ToString());
			}
		}

        /// <summary>
        /// 成績パネルが準備できているかどうか
        /// </summary>
        /// <returns></returns>
        bool IsPanelsReady()
		{
			// With no panels this returns true, so a profile without quiz results does not hold up
			// loading.
			foreach (var panel in m_panels)
			{
				if (panel.IsReady() == false)
				{
					return false;
				}
			}
			return true;
		}

		// --------------------------
		// 通信関数群
		// --------------------------

		public void CreateProtocol()
		{
			// Each request method below also creates a fresh protocol object before sending, so
			// these first instances mainly give the WaitResult methods an object to poll.
			m_ProtoShow = new StatusShow();
			m_ProtoEdit = new StatusEdit();
			m_ProtoFollow = new FriendFollow();
			m_ProtoUnfollow = new FriendUnfollow();
			m_ProtoBlock = new UserForumBlock();
			m_ProtoUnblock = new UserForumUnblock();
		}

		void CommentRequest()
		{
			string comment = GetInputText();
			// The text is normalized with a limit of 30 and written back into the popup, so the
			// popup shows what will be sent.
			comment = TextReplace.Instance.CommentNormalize(comment, 30);
			m_comPop.SetInputText(comment);

			// If the comment is the same as the one on screen, no request is sent.
			if (comment == m_gui.GetCommentText())
			{
				return;
			}

			if (comment.Length >= 31)
			{
                // Popアップデータ-80000
                m_async_pop = AsyncPopWindow();
				return;
			}
			// The edit result is polled by AsyncCheckResponse through DoUpdate, and that coroutine
			// updates the GUI only if the server accepts the edit.
			m_ProtoEdit = new StatusEdit();
			m_ProtoEdit.request_.Comment = comment;
			m_ProtoEdit.Send();
			m_async_req = AsyncCheckResponse();
		}

		IEnumerator FollowRequest()
		{
			m_ProtoFollow = new FriendFollow();

			long userId = BelratorGlobal.Instance.InStatusSceneInfo.UserId;
			m_ProtoFollow.request_.UserId = userId;
			m_ProtoFollow.Send();

			// While this flag is set, the follow and block delegates will not start another
			// request.
			m_bIsWaitConnect = true;

			while (m_ProtoFollow.IsRun() == true)
			{
				// 開始待ち
				yield return null;
			}

			// A failed request restores touch on the GUI, main menu and caption, then ends early
			// without showing the result popup.
			if (WaitResultFollow() < 0)
			{
				m_gui.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				m_bIsWaitConnect = false;
				yield break;
			}

			// Once the protocol has stopped running, WaitResultFollow returns 1 or -1, so this
			// loop ends on the first check.
			while (WaitResultFollow() != 1)
			{
				yield return null;
			}

			// フォローボタン有効化
			m_gui.EnbaleFollowBtnDelegate();

			m_bIsWaitConnect = false;

			if (m_ProtoFollow.GetResponseCode() < 0)
			{
                throw new UnityException("Follow Request is Failed !!");
            }

			// The result message is a template filled with the shown user's name, saved by
			// DoUserInfoSetting.
			string template = LanbeTix.MessageManager.Instance.GetMessage("T_my_menu", "mm_friend_flw_cmn_reg");
			string mes = TextReplace.Instance.OtherUsername(template, m_userName);
            GetPopupWindow1().SetText(mes);
            GetPopupWindow1().In();

			// The coroutine stays here until the popup reports a touched button, that is, a
			// non-negative index.
			while (GetPopupWindow1().GetTouchButton() < 0)
			{
				yield return null;			//	ボタンが押されるまで待つ
			}
			GetPopupWindow1().Out();

			m_gui.EnableTouchCheck(true, true);
			BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
        }

		/// <summary>
		/// Works like FollowRequest, but sends an unfollow and shows the release message.
		/// </summary>
		IEnumerator UnfollowRequest()
		{
			m_ProtoUnfollow = new FriendUnfollow();

			long userId = BelratorGlobal.Instance.InStatusSceneInfo.UserId;
			m_ProtoUnfollow.request_.UserId = userId;
			m_ProtoUnfollow.Send();

			m_bIsWaitConnect = true;

			while (m_ProtoUnfollow.IsRun() == true)
			{
				// 開始待ち
				yield return null;
			}

			if (WaitResultUnfollow() < 0)
			{
				m_gui.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				m_bIsWaitConnect = false;
				yield break;
			}

			while (WaitResultUnfollow() != 1)
			{
				yield return null;
			}

			// フォローボタン有効化
			m_gui.EnbaleFollowBtnDelegate();

			m_bIsWaitConnect = false;

			if (m_ProtoUnfollow.GetResponseCode() < 0)
			{
                throw new UnityException("UnFollow Request is Failed !!");
            }

            string template = LanbeTix.MessageManager.Instance.GetMessage("T_my_menu", "mm_friend_flw_cmn_rel");
			string mes = TextReplace.Instance.OtherUsername(template, m_userName);
            GetPopupWindow1().SetText(mes);
            GetPopupWindow1().In();

			while (GetPopupWindow1().GetTouchButton() < 0)
			{
				yield return null;          //  ボタンが押されるまで待つ
			}
            GetPopupWindow1().Out();

            m_gui.EnableTouchCheck(true, true);
			BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
        }

		/// <summary>
		/// Works like FollowRequest, but sends a block and turns the block button back on.
		/// </summary>
		IEnumerator BlockRequest()
		{
			m_ProtoBlock = new UserForumBlock();

			long userId = BelratorGlobal.Instance.InStatusSceneInfo.UserId;
			m_ProtoBlock.request_.UserId = userId;
			m_ProtoBlock.Send();

			m_bIsWaitConnect = true;

			while (m_ProtoBlock.IsRun() == true)
			{
				// 開始待ち
				yield return null;
			}

			if (WaitResultBlock() < 0)
			{
				m_gui.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				m_bIsWaitConnect = false;
				yield break;
			}

			while (WaitResultBlock() != 1)
			{
				yield return null;
			}

			// ブロックボタン有効化
			m_gui.EnableBlockBtnDelegate();

			m_bIsWaitConnect = false;

			if (m_ProtoBlock.GetResponseCode() < 0)
			{
                throw new UnityException("Block Request is Failed");
            }

            string template = LanbeTix.MessageManager.Instance.GetMessage("T_my_menu", "mm_friend_blc_cmn_reg");
			string mes = TextReplace.Instance.OtherUsername(template, m_userName);
            GetPopupWindow1().SetText(mes);
            GetPopupWindow1().In();

			while (GetPopupWindow1().GetTouchButton() < 0)
			{
				yield return null;			//	ボタンが押されるまで待つ
			}
            GetPopupWindow1().Out();

            m_gui.EnableTouchCheck(true, true);
			BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
        }

		/// <summary>
		/// Works like BlockRequest, but sends an unblock and shows the release message.
		/// </summary>
		IEnumerator UnblockRequest()
		{
			m_ProtoUnblock = new UserForumUnblock();

			long userId = BelratorGlobal.Instance.InStatusSceneInfo.UserId;
			m_ProtoUnblock.request_.UserId = userId;
			m_ProtoUnblock.Send();

			m_bIsWaitConnect = true;

			while (m_ProtoUnblock.IsRun() == true)
			{
				// 開始待ち
				yield return null;
			}

			if (WaitResultUnblock() < 0)
			{
				m_gui.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				m_bIsWaitConnect = false;
				yield break;
			}

			while (WaitResultUnblock() != 1)
			{
				yield return null;
			}

			// ブロックボタン有効化
			m_gui.EnableBlockBtnDelegate();

			m_bIsWaitConnect = false;

			if (m_ProtoUnblock.GetResponseCode() < 0)
			{
                throw new UnityException("Unblock Request is Failed");
            }

            string template = LanbeTix.MessageManager.Instance.GetMessage("T_my_menu", "mm_friend_blc_cmn_rel");
			string mes = TextReplace.Instance.OtherUsername(template, m_userName);
            GetPopupWindow1().SetText(mes);
            GetPopupWindow1().In();

			while (GetPopupWindow1().GetTouchButton() < 0)
			{
				yield return null;          //  ボタンが押されるまで待つ
			}
            GetPopupWindow1().Out();

            m_gui.EnableTouchCheck(true, true);
			BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true, true);
        }

		/// <summary>
		/// These WaitResult methods share one rule: 0 while the request is running, 1 when it ended
		/// with response code 0, and -1 for any other code.
		/// </summary>
		int WaitResultComment()
		{
			int res = 0;

			if (m_ProtoEdit.IsRun() == false)
			{
				if (m_ProtoEdit.GetResponseCode() == 0)
				{
					res = 1;
				}
				else
				{
					res = -1;
				}
			}
			return res;
		}

		int WaitResultFollow()
		{
			int res = 0;

			if (m_ProtoFollow.IsRun() == false)
			{
				if (m_ProtoFollow.GetResponseCode() == 0)
				{
					res = 1;
				}
				else
				{
					res = -1;
				}
			}
			return res;
		}

		int WaitResultUnfollow()
		{
			int res = 0;

			if (m_ProtoUnfollow.IsRun() == false)
			{
				if (m_ProtoUnfollow.GetResponseCode() == 0)
				{
					res = 1;
				}
				else
				{
					res = -1;
				}
			}
			return res;
		}

		int WaitResultBlock()
		{
			int res = 0;

			if (m_ProtoBlock.IsRun() == false)
			{
				if (m_ProtoBlock.GetResponseCode() == 0)
				{
					res = 1;
				}
				else
				{
					res = -1;
				}
			}
			return res;
		}

		int WaitResultUnblock()
		{
			int res = 0;

			if (m_ProtoUnblock.IsRun() == false)
			{
				if (m_ProtoUnblock.GetResponseCode() == 0)
				{
					res = 1;
				}
				else
				{
					res = -1;
				}
			}
			return res;
		}

		/// <summary>
		/// Edit result shared with AsyncCheckResponse: 0 means still waiting, 1 success, -1
		/// failure.
		/// </summary>
		int m_iResultRes = 0;

		private IEnumerator AsyncCheckResponse()
		{
			// Polls once per step until the edit request ends; DoUpdate steps it through
			// m_async_req.
			while (m_iResultRes == 0)
			{
				m_iResultRes = WaitResultComment();
				yield return null;
			}

			if (m_iResultRes < 0)
			{
				// 編集に失敗したので入力文字列をクリア
				m_comPop.SetInputText(string.Empty);
				keyboard.text = string.Empty;
			}
			else
			{
				// The on-screen introduction changes only after the server accepts the edit.
				m_gui.ChangePlayerIntroduction(m_comPop.GetInputText());
			}
			// Setting it back to 0 lets the next comment edit poll again instead of ending at
			// once.
			m_iResultRes = 0;
		}

		IEnumerator AsyncPopWindow()
		{
			// Starts at -1 so the loop waits for the first button touch on the error popup.
			int touchBtn = -1;

			GetPopupWindow1().SetText("Net_err", "SV_RESP_CODE_-80000");
			GetPopupWindow1().In();

			while (touchBtn < 0)
			{
				// ボタンが押されるまで待つ
				touchBtn = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}

		#region 切り抜けファンクレス

		/// <summary>
		/// タップ判定用
		/// </summary>
		class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			/// <summary>
			/// Tapping the caption button leaves the scene.
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				LocalSceneBase status = (LocalSceneBase)ParentScene;
				status.Leave();
				return false;
			}
		}


		/// <summary>
		/// フォローボタンのファンクレス
		/// </summary>
		class StatusFollowDelegate : InputDelegate
		{
			public StatusFollowDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			/// <summary>
			/// When the follow button is pressed, caption, main menu and scene button touch are
			/// turned off; DoUpdate turns them back on when m_async_follow ends.
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				BelratorGlobal.Instance.Caption.EnableTouchCheck(false, true);
				BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(false);
				status.permitBtnTouch = false;

				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				// GUI touch is turned off here and turned back on by the follow or unfollow
				// coroutine.
				status.m_gui.EnableTouchCheck(false, true);

				if (!(status.m_bIsWaitConnect))
				{
					// param[0] set to true starts an unfollow, false starts a follow. The request
					// is skipped if another is already waiting on the network.
					if ((bool)param[0] == true)
					{
						status.m_async_follow = status.UnfollowRequest();
					}
					else
					{
						status.m_async_follow = status.FollowRequest();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// ブロックボタンのファンクレス
		/// </summary>
		class StatusBlockDelegate : InputDelegate
		{
			public StatusBlockDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			/// <summary>
			/// Takes away touch in the same way as StatusFollowDelegate; DoUpdate gives it back
			/// when m_async_block ends.
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				BelratorGlobal.Instance.Caption.EnableTouchCheck(false, true);
				BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(false);
				status.permitBtnTouch = false;

				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				status.m_gui.EnableTouchCheck(false, true);

				if (!(status.m_bIsWaitConnect))
                {
					// This check is the reverse of the follow one: param[0] set to false starts a
					// block, true starts an unblock.
					if ((bool)param[0] == false)
					{
						status.m_async_block = status.BlockRequest();
					}
					else
					{
						status.m_async_block = status.UnblockRequest();
					}
                }
				return false;
			}
		}

		/// <summary>
		/// フォーラム表示ボタンのファンクレス
		/// </summary>
		class StatusForumDelegate : InputDelegate
		{
			public StatusForumDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			public override bool AnimeEndFunc(params object[] param)
			{
				// Leaves this scene first, then creates the forum scene through the same scene
				// object.
				LocalSceneBase thisScene = (LocalSceneBase)ParentScene;
				thisScene.Leave();
				thisScene.CreateLocalScene("UserForumScene");
				return false;
			}
		}

		class TextInputDelegate : InputDelegate
		{
			public TextInputDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			public override bool AnimeEndFunc(params object[] param)
			{
				StatusScene thisScene = (StatusScene)ParentScene;
				thisScene.AwakeKeyboard();
				return false;
			}
		}

		/// <summary>
		/// コメント編集ポップアップの表示
		/// </summary>
		class CommentEditDelegate : InputDelegate
		{
			public CommentEditDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			/// <summary>
			/// Main menu touch is off from button press until the popup opens in AnimeEndFunc.
			/// </summary>
			public override bool OffEdgeFunc(params object[] param)
			{
				BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(false);

				return false;
			}

			public override bool AnimeEndFunc(params object[] param)
			{
				BelratorGlobal.Instance.SetMainMenuEnableTouchCheck(true);
				StatusScene status = (StatusScene)ParentScene;
				// The popup is filled with the current comment, and exclusive POPUP5 touch
				// priority is pushed; the OK, back and back-key paths each pop it once.
				status.m_comPop.SetInputText(status.m_gui.GetCommentText());
				status.m_comPop.In();
				status.m_back.In();
				BelratorGlobal.Instance.Caption.EnableTouchCheck(false, true);
				status.PushTouchPriority("POPUP5", "EXCLUSIVE");
				// PushBackKey reads this flag to close the popup instead of leaving the scene.
				status.m_bIsCommentView = true;

				return false;
			}
		}

		class CommentEditOkDelegate : InputDelegate
		{
			public CommentEditOkDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			public override bool AnimeEndFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				status.m_comPop.Out();
				status.m_back.Out();
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				status.PopTouchPriority();
				status.m_bIsCommentView = false;

				// The popup closes before the request is sent, so CommentRequest reads the popup's
				// text after it is hidden.
				status.CommentRequest();

				return false;
			}
		}

		class CommentEditBackDelegate : InputDelegate
		{
			public CommentEditBackDelegate(MainSceneBase parent)
				: base(parent)
			{ }

			public override bool AnimeEndFunc(params object[] param)
			{
				StatusScene status = (StatusScene)ParentScene;
				status.m_comPop.Out();
				status.m_back.Out();
				BelratorGlobal.Instance.Caption.EnableTouchCheck(true, true);
				status.PopTouchPriority();
				status.m_bIsCommentView = false;
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Set by the follow and block coroutines while a request is running, and read by their
		/// delegates to avoid starting a second one.
		/// </summary>
		bool m_bIsWaitConnect;
		bool m_bIsCommentView;

		private StatusShow						m_ProtoShow;
		private StatusEdit						m_ProtoEdit;
		private FriendFollow					m_ProtoFollow;
		private FriendUnfollow                  m_ProtoUnfollow;
		private UserForumBlock					m_ProtoBlock;
		private UserForumUnblock				m_ProtoUnblock;

		private string							m_userName;

		/// <summary>
		/// Set by AwakeKeyboard and cleared by OnGuiUpdate when the keyboard reports done.
		/// </summary>
		bool isKeyboard = false;
		TouchScreenKeyboard keyboard;
	}
}
