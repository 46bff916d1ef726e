/*
 * Runs the game's boot sequence as a per-frame state machine, from the first save check through to
 * loading MapScene. Each DoUpdateMain call runs one case of the phase_ switch. A case that is
 * still waiting breaks without changing phase_, so it is tried again on the next frame. Network
 * requests are stored in req_ and polled with IsRun before their response code is read. GUI panels
 * are created early, polled with IsReady and IsAnim, and only then brought in or out. Sub-screens
 * are built by reflection and pushed onto m_local_scene, which is updated after the switch on
 * every frame; an empty list tells the waiting phase that the sub-screen has closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanbeTix;
using LandeLor.Net;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	/// <summary>
	/// DoAwake must run before DoUpdateMain and DoOnGUI, because both call into m_local_scene and
	/// DoAwake is where it is created.
	/// </summary>
	public class TitleScene2 : GameSceneBase
	{
		// ------------------------------------------------------------
		// private member...

		LocalSceneList m_local_scene;

		/// <summary>
		/// DoUpdateMain assigns every transition explicitly, so the order of these members carries
		/// no meaning. DoStart always begins at LOGO.
		/// </summary>
		enum emPhase
		{
			LOGO,
			MOVE_PLAY,
			SELECT,
			C_STATE_CHECK,
			F_CELLULAR_TAKE_OVER_TOP,
			F_CELLULAR_TAKE_OVER_LOAD,
			F_CELLULAR_TAKE_OVER_WAIT,
			F_CELLULAR_TAKE_OVER_WAIT_2,
			C_CHECK_FIRST_BOOT_END,
			F_START_COM_SEND,
			F_START_COM_WAIT,
			S_LOGIN_COM_SEND,
			S_LOGIN_COM_WAIT,
			C_CONFIRM_APP_VERUP_TOP,
			C_CONFIRM_APP_VERUP_LOAD,
			C_CONFIRM_APP_VERUP_LOAD_2,
			C_CONFIRM_APP_VERUP_WAIT,
			C_CONFIRM_APP_VERUP_OUT,
			FCP_CACHE_SETUP_TOP,
			FCP_CACHE_SETUP_WAIT,
			FCP_DATA_DOWN_LOAD_START,
			FCP_DATA_DOWN_LOAD_WAIT,
			FCP_DATA_DOWN_LOAD_WAIT_2,
			FCP_DATA_DOWN_LOAD_WAIT_3,
			FCP_DATA_DOWN_LOAD_WAIT_4,
			FC_KIYAKU_TOP,
			FC_KIYAKU_WAIT,
			FC_KIYAKU_DETAIL_TOP,
			FC_KIYAKU_DETAIL_WAIT,
			FC_AGREEMENT_COM_SEND,
			FC_AGREEMENT_COM_WAIT,
			ZALTEVIK_SCHEME_CHECK,
			ZALTEVIK_ENTRY_WAIT,
			FCP_TITLE_ACTIVE_TOP,
			FCP_TITLE_ACTIVE_WAIT,
			FCP_TITLE_ACTIVE_OUT,
			FCP_TITLE_SUPPORT,
			FCP_TITLE_MESSAGE,
			FCP_TITLE_OPTION_DOWN_LOAD,
			F_ZALTEVIK_TAKE_OVER_TOP,
			F_ZALTEVIK_TAKE_OVER_WAIT,
			F_ZALTEVIK_SCHEME_WAIT,
			F_ZALTEVIK_SERVER_WAIT,
			F_USER_REGIST_START,
			F_USER_REGIST_NOTICE,
			F_USER_REGIST_INPUT,
			F_USER_REGIST_INPUT_WAIT,
			F_USER_REGIST_COM_SEND,
			F_USER_REGIST_COM_WAIT,
			S_REMAKE_SAVE_DATA,
			F_INIT_GAME_CENTER,
			F_TO_NEXT_SCENE
		};

		/// <summary>
		/// Name being edited during registration. DoStart clears it, F_USER_REGIST_START seeds it
		/// with a random default, F_USER_REGIST_INPUT normalizes it every frame, and an NG-word
		/// response empties it again.
		/// </summary>
		string inputtedName;
		/// <summary>
		/// The request the current *_WAIT phase is polling. It holds the same object as the typed
		/// field below, as a NetBase, so the wait code can share IsRun and GetResponseCode.
		/// </summary>
		NetBase req_;
		/// <summary>
		/// Set in LOGO from the save and set again after a keychain copy or a successful migration.
		/// It decides whether the policy screen is forced, whether a take-over is offered and
		/// whether Game Center is always initialized.
		/// </summary>
		bool first_boot_;
		/// <summary>
		/// Becomes true only when the player picks a new game on the cellular take-over panel. It
		/// is then passed to CreateAuthStart.
		/// </summary>
		bool m_reset_marathon_user;
		/// <summary>
		/// Agreement version from the start or login response. It is compared with the saved
		/// AgreementVersion as a short, and stored in the save when the player agrees.
		/// </summary>
		int m_agree_ver;
		/// <summary>
		/// Set only after a successful migration. It makes the next login jump straight to the
		/// title, skipping the version popup and the cache and download phases that already ran in
		/// this scene.
		/// </summary>
		bool m_zaltevik_takeover;
		/// <summary>
		/// Non-zero means a newer app version exists, which opens the version-up popup. The value
		/// is shown divided by 100.
		/// </summary>
		int m_new_ver;

		/// <summary>
		/// Opened in F_USER_REGIST_INPUT and polled for done in F_USER_REGIST_INPUT_WAIT.
		/// </summary>
		UnityEngine.TouchScreenKeyboard keyboard;

		clQGuiDataDownload m_qgui_downloading;
		clQGuiInAppTakeover m_qgui_in_takeover;
		clQGuiInAppPopWin02 m_qgui_in_popwin02;
		/// <summary>
		/// This panel and m_qgui_name_regist are created only when the first boot had not ended at
		/// load time. The take-over and registration phases depend on that.
		/// </summary>
		clQGuiTakeover m_qgui_takeover;
		/// <summary>
		/// Created in FCP_DATA_DOWN_LOAD_WAIT_2, and null before that phase.
		/// </summary>
		clQGuiTitle m_qgui_title;
		clQGuiUserNameRegister m_qgui_name_regist;
		clQGuiUserPolicyAgreement m_qgui_policy_agree;
		clQGuiUserPolicy m_qgui_policy_text;
		clQGuiTextPart m_qgui_text_part;
		clQGuiBackGroundOverlay m_qgui_overlay;

		/// <summary>
		/// Enumerator returned by DataCacheControler.SetupInternal. FCP_CACHE_SETUP_WAIT advances
		/// it by one MoveNext per frame.
		/// </summary>
		IEnumerator m_internal_func;

		emPhase phase_;
		/// <summary>
		/// Read only by F_CELLULAR_TAKE_OVER_WAIT_2, which switches to it once the take-over panel
		/// has finished its out animation.
		/// </summary>
		emPhase next_phase_;

		/// <summary>
		/// These typed request fields let the success branches read response_, while req_ holds the
		/// same object for polling.
		/// </summary>
		AuthStart AuthStart;
		AuthLogin AuthLogin;
		AuthAgreement Agreement;
		AuthRegist AuthRegist;
		AuthMigration m_auth_migration;


		// ------------------------------------------------------------
		// private method...

		bool CheckUIID()
		{
			// A stored AuthId means this device already has an account, so C_STATE_CHECK sends it
			// to login rather than to a fresh start.
			return ( Singleton<clSaveData>.Instance.AuthId != string.Empty );
		}

		bool CheckFirstBootEnd()
		{
			// Reads the save on every call, so the result changes as soon as SetEndFirstBoot runs
			// in the migration or registration success paths.
			return Singleton<clSaveData>.Instance.IsEndFirstBoot();
		}


		// ------------------------------------------------------------
		// Scene override...
		public override bool PermitBtnTouch()
		{
			// Always true while this scene runs, because DoUpdateMain sets it at the start of
			// every frame.
			return permitBtnTouch;
		}

		protected override void DoAwake()
		{
			// Touch priority is cleared before this scene starts pushing its own EXCLUSIVE
			// entries. Each later push is paired with a pop when the matching panel closes.
			GameManager.Instance.QguiManager.ClearTouchPriority();
			// The list has to exist before DoUpdateMain and DoOnGUI, which call DoUpdate and
			// DoOnGui on it every frame.
			m_local_scene = new LocalSceneList();
			m_local_scene.DoAwake();
		}

		protected override void DoStart()
		{
			base.DoStart();

			PostRenderManager.Instance.SetLetterBoxDisplay(false);

			inputtedName = string.Empty;

			// Every boot passes through LOGO once. LOGO decides first_boot_ and then hands over to
			// C_STATE_CHECK.
			phase_ = emPhase.LOGO;
		}

		protected override void DoUpdateMain()
		{
			// Button touches are permitted again on every frame before the phase step runs.
			permitBtnTouch = true;

			// Exactly one phase case runs per frame. Cases that are waiting on a panel, an
			// animation or a request break early and leave phase_ as it is.
			switch( phase_ )
			{
			    case emPhase.LOGO:
				// first_boot_ is true when the save has not recorded the end of the first boot.
				// Later phases use it to force the policy screen and to offer a take-over.
				if( Singleton<clSaveData>.Instance.IsEndFirstBoot() )
					first_boot_ = false;
				else
					first_boot_ = true;

				phase_ = emPhase.C_STATE_CHECK;
				break;

			    case emPhase.C_STATE_CHECK:
				// The loading indicator stays on during checks and network calls. Each panel phase
				// switches it off before bringing its panel in.
				GetGameManager().LoadingInfo = true;

				// Routing order: a saved AuthId goes to the first-boot check, a save that can take
				// over from the keychain goes to the take-over offer, and anything else starts a
				// new account.
				if( CheckUIID() == true )
				{
					phase_ = emPhase.C_CHECK_FIRST_BOOT_END;
				}
				else if( Singleton<clSaveData>.Instance.CanTakeOver() == true )
				{
					phase_ = emPhase.F_CELLULAR_TAKE_OVER_TOP;
				}
				else
				{
					phase_ = emPhase.F_START_COM_SEND;
				}
				break;

			    case emPhase.F_CELLULAR_TAKE_OVER_TOP:
				GetGameManager().LoadingInfo = false;

				m_qgui_in_takeover = new clQGuiInAppTakeover();
				m_qgui_in_takeover.Load();

				phase_ = emPhase.F_CELLULAR_TAKE_OVER_LOAD;
				break;

			    case emPhase.F_CELLULAR_TAKE_OVER_LOAD:
				// The panel comes in only once it has loaded and the loading indicator's animation
				// has stopped, so the two never overlap.
				if( m_qgui_in_takeover.IsReady() == false )
					break;

				if( GetGameManager().LoadingIsAnim() == true )
					break;

				m_qgui_in_takeover.SetText( "InApp", "Take_Over_00" );

				if( Singleton<clSaveData>.Instance.CanDispTakeOverFromZaltevikId() == false )
				{
					// ---
					m_qgui_in_takeover.ChangeTextFor103();
				}

				m_qgui_in_takeover.In();
				phase_ = emPhase.F_CELLULAR_TAKE_OVER_WAIT;
				break;

			    case emPhase.F_CELLULAR_TAKE_OVER_WAIT:
				// Taking over copies the keychain data into the save and then works out
				// first_boot_ again, since the copied data can change it. The flow then continues
				// to login. A new game instead sets m_reset_marathon_user and goes to AuthStart.
				if( m_qgui_in_takeover.IsPushTakeOver() == true )
				{
					Singleton<clSaveData>.Instance.CopyFromKeychain();

					if( Singleton<clSaveData>.Instance.IsEndFirstBoot() )
						first_boot_ = false;
					else
						first_boot_ = true;


					// ---
					m_qgui_in_takeover.Out();

					phase_ = emPhase.F_CELLULAR_TAKE_OVER_WAIT_2;
					next_phase_ = emPhase.S_LOGIN_COM_SEND;
				}

				if( m_qgui_in_takeover.IsPushNewGame() == true )
				{
					m_reset_marathon_user = true;

					// ---
					m_qgui_in_takeover.Out();

					phase_ = emPhase.F_CELLULAR_TAKE_OVER_WAIT_2;
					next_phase_ = emPhase.F_START_COM_SEND;
				}
				break;

			    case emPhase.F_CELLULAR_TAKE_OVER_WAIT_2:
				if( m_qgui_in_takeover.IsAnim() == true )
					break;

				// Loading is switched back on before jumping to the stored next phase, because
				// both possible targets send a network request.
				GetGameManager().LoadingInfo = true;

				phase_ = next_phase_;
				break;

			    case emPhase.C_CHECK_FIRST_BOOT_END:
				// A saved AuthId with an unfinished first boot still goes through AuthStart, and
				// F_START_COM_SEND reuses that AuthId.
				if( CheckFirstBootEnd() == false )
				{
					phase_ = emPhase.F_START_COM_SEND;
				}
				else
				{
					phase_ = emPhase.S_LOGIN_COM_SEND;
				}
				break;

			    case emPhase.F_START_COM_SEND:
				// request...
				{
					// An existing AuthId is reused. A new unique id is made only when the save has
					// none.
					string authId = Singleton<clSaveData>.Instance.AuthId;
					if( authId == string.Empty )
						authId = NetGameSession.MakeUniqueId( string.Empty );

					AuthStart = NetGameSession.Instance.CreateAuthStart(
							authId,
							Singleton<BelratorGlobal>.Instance.AppVer,
							Singleton<BelratorGlobal>.Instance.DataVer,
							m_reset_marathon_user
					);

					req_ = AuthStart;
					phase_ = emPhase.F_START_COM_WAIT;
				}
				break;

			    case emPhase.F_START_COM_WAIT:
				if( req_.IsRun() )
					break;

				// 完了
				switch( req_.GetResponseCode() )
				{
				    case ResponseCode.ERROR_AUTH_ACCOUNT:
					// 今の制作のままだと引き継ぎを終わらせないと先に進めない
					break;

				    // After switching with ChangeToStaging and setting the global Code103, phase_
				    // returns to F_START_COM_SEND, so the start request is created and sent again.
				    case ResponseCode.ERROR_CL_CODE_103:
					// アプリバージョンの古さ
					NetGameSession.Instance.ChangeToStaging();
					Singleton<BelratorGlobal>.Instance.Code103 = true;
					phase_ = emPhase.F_START_COM_SEND;

					break;

				    case ResponseCode.Ok:
					// 成功
					{
						// PlayerInfo is reset before the new user id is written, so values from an
						// earlier session do not survive into this one.
						AuthStart.Success();

						// データの更新(初期化)
						Singleton<BelratorGlobal>.Instance.PlayerInfo.Init();
						Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id = AuthStart.response_.UserId;
						Singleton<BelratorGlobal>.Instance.DataVer     = (int)AuthStart.response_.DataVersion;
						m_agree_ver                 = (int)AuthStart.response_.AgreementVersion;
						Singleton<BelratorGlobal>.Instance.m_login_info_page_no = AuthStart.response_.InformationPageNumber;

						// A non-zero NewAppVersion sends the flow through the version-up popup
						// before cache setup. Zero goes straight to FCP_CACHE_SETUP_TOP.
						m_new_ver = (int)AuthStart.response_.NewAppVersion;

						req_ = null;

						if( Singleton<BelratorGlobal>.Instance.m_smartbeat_valid == true )
						{
							SmartBeat.SmartBeat.setUserId( Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id.ToString() );
							SmartBeat.SmartBeat.addExtraData( "App Ver", Singleton<BelratorGlobal>.Instance.AppVer.ToString() );
							SmartBeat.SmartBeat.addExtraData( "DataVer", Singleton<BelratorGlobal>.Instance.DataVer.ToString() );
							SmartBeat.SmartBeat.addExtraData( "ProtVer", Singleton<BelratorGlobal>.Instance.ProtocolVer.ToString() );
						}

						// 103を受信したかどうかを記録する(再起動移行用)
						if( Singleton<BelratorGlobal>.Instance.Code103 == true )
						{
							// Export runs only when the flag changes from false to true, so later
							// logins in the same state do not rewrite the save.
							if( Singleton<clSaveData>.Instance.IsLoginWhen103() == false )
							{
								Singleton<clSaveData>.Instance.SetLoginWhen103(true);
								Singleton<clSaveData>.Instance.Export();
							}
						}
						else
						{
							if( Singleton<clSaveData>.Instance.IsLoginWhenNot103() == false )
							{
								Singleton<clSaveData>.Instance.SetLoginWhenNot103(true);
								Singleton<clSaveData>.Instance.Export();
							}
						}

						// 次のフェーズ
						if( m_new_ver != 0 )
							phase_ = emPhase.C_CONFIRM_APP_VERUP_TOP;
						else
							phase_ = emPhase.FCP_CACHE_SETUP_TOP;
					}
					break;
				}
				break;

			    case emPhase.S_LOGIN_COM_SEND:
				// request...
				{
					// Login takes no arguments here. The account comes from whatever
					// NetGameSession already holds.
					AuthLogin = NetGameSession.Instance.CreateAuthLogin();

					req_ = AuthLogin;
					phase_ = emPhase.S_LOGIN_COM_WAIT;
				}
				break;

			    case emPhase.S_LOGIN_COM_WAIT:
				if( req_.IsRun() )
					break;

				// 完了
				switch( req_.GetResponseCode() )
				{
				    case ResponseCode.ERROR_CL_CODE_100:
				    case ResponseCode.ERROR_CL_CODE_101:
				    case ResponseCode.ERROR_CL_CODE_102:
					break;

				    case ResponseCode.ERROR_CL_CODE_103:
					// アプリバージョンの古さ
					NetGameSession.Instance.ChangeToStaging();
					Singleton<BelratorGlobal>.Instance.Code103 = true;
					// This is the same handling as in F_START_COM_WAIT: switch with
					// ChangeToStaging, set Code103 and send the login again.
					phase_ = emPhase.S_LOGIN_COM_SEND;

					break;

				    case ResponseCode.ERROR_YOU_ARE_BANNED:
					// BAN対象
					break;

				    case ResponseCode.Ok:
					// 成功
					{
							AuthLogin.Success();

							// データの抽出
							Singleton<BelratorGlobal>.Instance.PlayerInfo.Init();
							Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id            = AuthLogin.response_.UserId;
							m_agree_ver                             = (int)AuthLogin.response_.AgreementVersion;

							// 引き継ぎフラグを立てる
							if( AuthLogin.response_.QuestResetFlag != 0 )
							{
								// The flag is saved at once. FCP_TITLE_ACTIVE_TOP later sees it
								// and runs RemakeRecodeScene before the title appears.
								Singleton<clSaveData>.Instance.SetAdjustTakeOver(true);
								Singleton<clSaveData>.Instance.Export();
							}

							// ガチャ引いたけど保存してないのを参照定義
							if( AuthLogin.response_.GachaPendingFlag != 0 )
								Singleton<BelratorGlobal>.Instance.GachaPending = true;
							else
								Singleton<BelratorGlobal>.Instance.GachaPending = false;

							// The DataVer returned by login replaces the local value.
							// FCP_CACHE_SETUP_TOP later formats it into the string passed to
							// SetupInternal.
							Singleton<BelratorGlobal>.Instance.DataVer                      = (int)AuthLogin.response_.DataVersion;
							Singleton<BelratorGlobal>.Instance.m_login_info_page_no          = AuthLogin.response_.InformationPageNumber;
							Singleton<BelratorGlobal>.Instance.PlayerInfo.m_friend_gacha_price      = (int)AuthLogin.response_.FriendSummonPrice;
							Singleton<BelratorGlobal>.Instance.ResumeFlag                  = (int)AuthLogin.response_.QuestResumeFlag;

							m_new_ver = (int)AuthLogin.response_.NewAppVersion;

							if( Singleton<BelratorGlobal>.Instance.m_smartbeat_valid == true )
							{
								SmartBeat.SmartBeat.setUserId( Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id.ToString() );
								SmartBeat.SmartBeat.addExtraData( "App Ver", Singleton<BelratorGlobal>.Instance.AppVer.ToString() );
								SmartBeat.SmartBeat.addExtraData( "DataVer", Singleton<BelratorGlobal>.Instance.DataVer.ToString() );
								SmartBeat.SmartBeat.addExtraData( "ProtVer", Singleton<BelratorGlobal>.Instance.ProtocolVer.ToString() );
							}

							// 103を受信したかどうかを記録する(再起動移行用)
							if( Singleton<BelratorGlobal>.Instance.Code103 == true )
							{
								if( Singleton<clSaveData>.Instance.IsLoginWhen103() == false )
								{
									Singleton<clSaveData>.Instance.SetLoginWhen103(true);
									Singleton<clSaveData>.Instance.Export();
								}
							}
							else
							{
								if( Singleton<clSaveData>.Instance.IsLoginWhenNot103() == false )
								{
									Singleton<clSaveData>.Instance.SetLoginWhenNot103(true);
									Singleton<clSaveData>.Instance.Export();
								}
							}

							// A login that follows a migration goes straight to the title. Because
							// migration also set the adjust flag, FCP_TITLE_ACTIVE_TOP first runs
							// RemakeRecodeScene.
							if( m_zaltevik_takeover == true )
							{
								// 引き継ぎしていたら
								phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
							}
							else if( m_new_ver != 0 )
							{
								// ---
								phase_ = emPhase.C_CONFIRM_APP_VERUP_TOP;
							}
							else
							{
								// 次のフェーズ
								phase_ = emPhase.FCP_CACHE_SETUP_TOP;
							}
					}
					break;
				}
				break;

			    case emPhase.C_CONFIRM_APP_VERUP_TOP:
				m_qgui_in_popwin02 = new clQGuiInAppPopWin02(PostRenderManager.emGuiLayer.POPUP1);
				m_qgui_in_popwin02.Load();
				m_qgui_in_popwin02.SetOffsetPos(270,480);

				phase_ = emPhase.C_CONFIRM_APP_VERUP_LOAD;
				break;

			    case emPhase.C_CONFIRM_APP_VERUP_LOAD:
				if( m_qgui_in_popwin02.IsReady() == false )
					break;

				// The loading indicator is switched off only once the popup has loaded. LOAD_2
				// then waits for the indicator's animation to finish.
				GetGameManager().LoadingInfo = false;
				phase_ = emPhase.C_CONFIRM_APP_VERUP_LOAD_2;
				break;

			    case emPhase.C_CONFIRM_APP_VERUP_LOAD_2:
				if( GetGameManager().LoadingIsAnim() == true )
					break;


				// m_new_ver is stored as hundredths. For example, 205 becomes 2.05, is formatted
				// as "2.05" and is inserted into the Confirm_App_Version_Up message.
				float new_ver = (float)(m_new_ver) / 100;
				string msg;
				msg = Singleton<MessageManager>.Instance.GetMessage( "InApp", "Confirm_App_Version_Up" );
				msg = Singleton<TextReplace>.Instance.Str( msg, new_ver.ToString("0.00") );
				m_qgui_in_popwin02.SetText( msg );

				m_qgui_in_popwin02.In();
				phase_ = emPhase.C_CONFIRM_APP_VERUP_WAIT;
				break;

			    case emPhase.C_CONFIRM_APP_VERUP_WAIT:
				// Button 0 opens the download URL from the message table and quits the app. Button
				// 1 closes the popup, and booting continues once its out animation ends.
				if( m_qgui_in_popwin02.GetTouchButton() == 0 )
				{
					string url = Singleton<MessageManager>.Instance.GetMessage( "InApp", "DownLoad_URL_AND" );
					UnityEngine.Application.OpenURL( url );

					UnityEngine.Application.Quit();
				}

				if( m_qgui_in_popwin02.GetTouchButton() == 1 )
				{
					m_qgui_in_popwin02.Out();
					phase_ = emPhase.C_CONFIRM_APP_VERUP_OUT;
				}
				break;

			    case emPhase.C_CONFIRM_APP_VERUP_OUT:
				if( m_qgui_in_popwin02.IsAnim() == true )
					break;

				// The loading indicator comes back on before cache setup, which runs without a
				// panel.
				GetGameManager().LoadingInfo = true;

				// 次のフェーズ
				phase_ = emPhase.FCP_CACHE_SETUP_TOP;
				break;

			    case emPhase.FCP_CACHE_SETUP_TOP:
				{
					// D04 pads to four digits, so a DataVer of 37 becomes "0037".
					string dataVerStr = Singleton<BelratorGlobal>.Instance.DataVer.ToString("D04");
					// SetupInternal only returns the enumerator here. The setup work is stepped
					// frame by frame in FCP_CACHE_SETUP_WAIT.
					m_internal_func = DataCacheControler.Instance.SetupInternal( dataVerStr );
				}
				phase_ = emPhase.FCP_CACHE_SETUP_WAIT;
				break;

			    case emPhase.FCP_CACHE_SETUP_WAIT:
				if( m_internal_func != null )
				{
					// When the enumerator is exhausted it is dropped, and icon textures are
					// initialized before the download phases start.
					if( m_internal_func.MoveNext() == false )
					{
						m_internal_func = null;

						Singleton<IconTextureManager>.Instance.Initialize();

						// 次のフェーズ
						phase_ = emPhase.FCP_DATA_DOWN_LOAD_START;
					}
				}
				break;

			    case emPhase.FCP_DATA_DOWN_LOAD_START:
				// config...
				Fps = 300;
				Singleton<DlMessageManager>.Instance.LoadMessageData();

				// 次のフェーズ
				phase_ = emPhase.FCP_DATA_DOWN_LOAD_WAIT;
				break;

			    case emPhase.FCP_DATA_DOWN_LOAD_WAIT:
				if( Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() == true )
					break;
				// The download panel is created only after the message data has finished loading.
				m_qgui_downloading = new clQGuiDataDownload(0);
				m_qgui_downloading.Load();
				phase_ = emPhase.FCP_DATA_DOWN_LOAD_WAIT_2;
				break;

			    case emPhase.FCP_DATA_DOWN_LOAD_WAIT_2:
				bool loadWait2;
				loadWait2 = true;
				if( m_qgui_downloading.IsReady() == false )
					loadWait2 = false;
				if( loadWait2 == true )
				{

					GetGameManager().LoadingInfo = false;


					// Once the download panel is ready, login data, static layouts, models and the
					// chara panel list are started. All title-side panels are also created here,
					// and their readiness is checked together in FCP_DATA_DOWN_LOAD_WAIT_4.
					Singleton<BelratorGlobal>.Instance.LoadDataAfterLogin();
					Singleton<BelratorGlobal>.Instance.CreateStaticLayout();
					Singleton<BelratorGlobal>.Instance.CreateStaticModel();
					Singleton<BelratorGlobal>.Instance.InitCharaPanelList();

					// --- GUI
					m_qgui_title = new clQGuiTitle(PostRenderManager.emGuiLayer.BACKGROUND);
					m_qgui_title.Load();

					m_qgui_overlay = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.DEFAULT);
					m_qgui_overlay.Load();

					m_qgui_policy_agree = new clQGuiUserPolicyAgreement();
					m_qgui_policy_agree.Load();

					m_qgui_policy_text = new clQGuiUserPolicy();
					m_qgui_policy_text.Load();


					m_qgui_text_part = new clQGuiTextPart();
					m_qgui_text_part.Load();

					// The take-over and name panels are created only while the first boot is
					// unfinished. Returning players never reach the phases that use them.
					if( CheckFirstBootEnd() == false )
					{
						m_qgui_takeover = new clQGuiTakeover();
						m_qgui_takeover.Load();

						m_qgui_name_regist = new clQGuiUserNameRegister();
						m_qgui_name_regist.Load();
					}

					// --- AssetData
					SingletonMonoBehaviour<AssetBundleProgress>.Instance.Swap();

					// load2のつづき
					phase_ = emPhase.FCP_DATA_DOWN_LOAD_WAIT_3;
				}
				break;

			    case emPhase.FCP_DATA_DOWN_LOAD_WAIT_3:
				// The download panel comes in only after the loading indicator's animation has
				// stopped.
				if( GetGameManager().LoadingIsAnim() == true )
					break;

				m_qgui_downloading.In();



				// 次のフェーズ
				phase_ = emPhase.FCP_DATA_DOWN_LOAD_WAIT_4;
				break;

			    case emPhase.FCP_DATA_DOWN_LOAD_WAIT_4:
			    {
				bool is_ready = true;
				// Per drives both the label and the bar. For example, 45 gives the text "45%" and
				// a bar value of 45.
				int progress = SingletonMonoBehaviour<AssetBundleProgress>.Instance.Per;

				//-------------------------------------

				m_qgui_downloading.SetProgressText( progress.ToString()+"%" );
				m_qgui_downloading.SetProgressBar( progress, 0);

				//-------------------------------------

				if( !IsReady() )
					is_ready = false;

				if( !Singleton<BelratorGlobal>.Instance.IsReadyStaticLayout() )
					is_ready = false;

				// QGuiCheck
				if( m_qgui_title.IsReady() == false )
					is_ready = false;

				if( m_qgui_overlay.IsReady() == false )
					is_ready = false;

				if( m_qgui_policy_agree.IsReady() == false )
					is_ready = false;

				if( m_qgui_policy_text.IsReady() == false )
					is_ready = false;

				if( m_qgui_text_part.IsReady() == false )
					is_ready = false;

				// This condition must match the one that guards creation in
				// FCP_DATA_DOWN_LOAD_WAIT_2, because these panels exist only when it was false
				// there.
				if( CheckFirstBootEnd() == false )
				{
					if( m_qgui_takeover.IsReady() == false )
						is_ready = false;

					if( m_qgui_name_regist.IsReady() == false )
						is_ready = false;
				}

				if( GetGameManager().LoadingIsAnim() == true )
					is_ready = false;

				if( is_ready )
				{
					Fps = DefaultFps;

					Singleton<BelratorGlobal>.Instance.PreLoad.Delete();



					m_qgui_downloading.Out();


					Singleton<BelratorGlobal>.Instance.LoadCharaIconData();

					// The policy screen is shown on a first boot or when the server's agreement
					// version differs from the saved one. For example, saved 3 and server 4 shows
					// it; otherwise the flow moves on to the scheme check.
					if( first_boot_ )
					{
						// 最初の起動処理
						phase_ = emPhase.FC_KIYAKU_TOP;
					}
					else if( Singleton<clSaveData>.Instance.AgreementVersion != (short)m_agree_ver )
					{
						phase_ = emPhase.FC_KIYAKU_TOP;
					}
					else
					{
						phase_ = emPhase.ZALTEVIK_SCHEME_CHECK;
					}
					// The policy text is given the text part now, so FC_KIYAKU_DETAIL_TOP only has
					// to set its text and bring it in.
					m_qgui_policy_text.SetPolicyText( m_qgui_text_part );
				}

				break;
			    }

			    // Both policy panels must finish animating, so returning from the detail view or
			    // from a decline does not overlap an out animation.
			    case emPhase.FC_KIYAKU_TOP:
				if( m_qgui_policy_agree.IsAnim() == true )
					break;
				if( m_qgui_policy_text.IsAnim() == true )
					break;

				m_qgui_policy_agree.In();

				phase_ = emPhase.FC_KIYAKU_WAIT;
				break;

			    case emPhase.FC_KIYAKU_WAIT:
				// Agree saves the version before the request is sent. Decline closes the panel and
				// returns to FC_KIYAKU_TOP, which shows the same panel again after its out
				// animation.
				if( m_qgui_policy_agree.IsPushUserPolicy() == true )
				{
					m_qgui_policy_agree.Out();
					phase_ = emPhase.FC_KIYAKU_DETAIL_TOP;
				}

				if( m_qgui_policy_agree.IsPushAgree() == true )
				{
					Singleton<clSaveData>.Instance.AgreementVersion = (short)m_agree_ver;
					Singleton<clSaveData>.Instance.Export();
					m_qgui_policy_agree.Out();
					phase_ = emPhase.FC_AGREEMENT_COM_SEND;
				}

				if( m_qgui_policy_agree.IsPushDecline() == true )
				{
					m_qgui_policy_agree.Out();
					phase_ = emPhase.FC_KIYAKU_TOP;
				}
				break;

			    case emPhase.FC_KIYAKU_DETAIL_TOP:
				if( m_qgui_policy_agree.IsAnim() == true )
					break;


				m_qgui_text_part.SetText( "T_Title", "Agreement_Detail" );

				m_qgui_policy_text.In();

				phase_ = emPhase.FC_KIYAKU_DETAIL_WAIT;
				break;

			    case emPhase.FC_KIYAKU_DETAIL_WAIT:
				if( m_qgui_policy_text.IsPushBack() == true )
				{
					m_qgui_policy_text.Out();
					phase_ = emPhase.FC_KIYAKU_TOP;
				}

				break;

			    case emPhase.FC_AGREEMENT_COM_SEND:
				// The agreement request is built and sent directly, with Flag 0.
				Agreement = new AuthAgreement();
				Agreement.request_.Flag = 0;
				Agreement.Send();

				req_ = Agreement;
				phase_ = emPhase.FC_AGREEMENT_COM_WAIT;
				break;

			    case emPhase.FC_AGREEMENT_COM_WAIT:
				// The phase waits both for the request and for the policy panel's out animation
				// that started in FC_KIYAKU_WAIT.
				if( (req_.IsRun() == true) || (m_qgui_policy_agree.IsAnim() == true) )
					break;

				switch( req_.GetResponseCode() )
				{
				    default:
					break;
				    // Only Ok moves on to the scheme check. Any other code leaves the phase
				    // unchanged.
				    case ResponseCode.Ok:
					// 規約の記録
					MetapsTrackTutorialEvent("01_agree");
					req_ = null;

					// ---
					phase_ = emPhase.ZALTEVIK_SCHEME_CHECK;
					break;
				}
				break;

			    case emPhase.ZALTEVIK_SCHEME_CHECK:
				// A received scheme result has three outcomes. A ZALTEVIK code other than "-1" is
				// registered with AuthAtidReg. On a first boot, a migration code other than "-1"
				// is kept for the take-over panel. Anything else is cleared.
				if( WatchZaltevikScheme.Instance.IsReceive() == true )
				{
					string code = WatchZaltevikScheme.Instance.Code;
					string redirect_uri = WatchZaltevikScheme.Instance.RedirectUri;
					int schemeType = WatchZaltevikScheme.Instance.Type;
					//--------------
					if( (schemeType == (int)WatchZaltevikScheme.SchemeType.ZALTEVIK) && (code != "-1") )
					{
						// 通常起動
						AuthAtidReg AuthAtidReg = new AuthAtidReg();
						// The code and redirect URI from the scheme result are copied unchanged
						// into the registration request.
						AuthAtidReg.request_.Code = code;
						AuthAtidReg.request_.RedirectUri = redirect_uri;
						AuthAtidReg.Send();

						req_ = AuthAtidReg;
						phase_ = emPhase.ZALTEVIK_ENTRY_WAIT;
					}
					else if( (first_boot_ == true) && (schemeType == (int)WatchZaltevikScheme.SchemeType.ZALTEVIK_MIGRATION) && (code != "-1") )
					{
						// 最初の起動、引き継ぎチェック
						phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
					}
					else
					{
						// The first-boot migration branch above does not clear the data, so
						// F_ZALTEVIK_TAKE_OVER_WAIT can still read it through IsReceive after the
						// title.
						WatchZaltevikScheme.Instance.ClearData();

						phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
					}
				}
				else
				{
					phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
				}
				break;

			    case emPhase.ZALTEVIK_ENTRY_WAIT:
				if( req_.IsRun() == true )
					break;

				{
					// Any non-negative response code is treated as success and records the ID
					// registration. On failure the flow still goes on to the title.
					long response = (long)req_.GetResponseCode();

					if( 0 <= response )
					{
						Singleton<clSaveData>.Instance.SetZaltevikIdRegist(true);
						Singleton<clSaveData>.Instance.Export();
					}
				}
				//--------------
				phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
				break;

			    case emPhase.FCP_TITLE_ACTIVE_TOP:
				// --------------
				if( Singleton<clSaveData>.Instance.IsAdjustTakeOver() )
				{
					// アクションリセットの表示(生成)
					CreateLocalScene( "RemakeRecodeScene" );

					// アクションリセットを始める(セーブデータを変える
					phase_ = emPhase.S_REMAKE_SAVE_DATA;
				}
				else
				{
					// Versions are shown as hundredths. For example, an AppVer of 112 displays as
					// "1.12". The option button stays disabled until IsReviewEnd is true.
					float app_ver  = (float)Singleton<BelratorGlobal>.Instance.AppVer  / 100;
					float data_ver = (float)Singleton<BelratorGlobal>.Instance.DataVer / 100;
					if( !Singleton<clSaveData>.Instance.IsReviewEnd() )
						m_qgui_title.SetBtnEnable( clQGuiTitle.BTN_ID.OPTION, false );
					m_qgui_title.SetVersionAndID( "APP VER: "+app_ver.ToString("0.00")+"  DATA VER: "+data_ver.ToString("0.00"), "INVITE CODE: "+Singleton<clSaveData>.Instance.InviteCode );
					m_qgui_title.In();

					// Title BGM starts when the title comes in. The migration success path stops
					// it.
					PlayBGM( "BGM_TITLE" );

					phase_ = emPhase.FCP_TITLE_ACTIVE_WAIT;
				}
				break;

			    case emPhase.S_REMAKE_SAVE_DATA:
				// The phase waits until RemakeRecodeScene and anything it opened have left
				// m_local_scene. It then clears and saves the adjust flag and returns, and the
				// title is shown this time.
				if( m_local_scene.Count == 0 )
				{
					// リ・メイク処理済み
					Singleton<clSaveData>.Instance.SetAdjustTakeOver(false);
					Singleton<clSaveData>.Instance.Export();

					phase_ = emPhase.FCP_TITLE_ACTIVE_TOP;
				}
				break;

			    case emPhase.FCP_TITLE_ACTIVE_WAIT:
				// ---------------
				if( m_qgui_title.IsPushInfo() == true )
				{
					// フラグを立てる
					GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
					// Info, support and option download all follow one pattern: push EXCLUSIVE
					// touch priority, open a local scene and show the overlay. The else-if chain
					// handles at most one button per frame, checked in this order.
					CreateLocalScene( "MessageBoxScene" );

					m_qgui_overlay.In();
					PlaySE("SE_ENTER" );

					phase_ = emPhase.FCP_TITLE_MESSAGE;
				}
				else
					if( m_qgui_title.IsPushSupport() == true )
				{
					// フラグを立てる
					GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);

					CreateLocalScene( "SupportScene" );

					m_qgui_overlay.In();
					PlaySE("SE_ENTER" );

					phase_ = emPhase.FCP_TITLE_SUPPORT;
				}
				else
					if( m_qgui_title.IsPushOptionDownLoad() == true )
				{
					// フラグを立てる
					GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);

					CreateLocalScene( "ResourceDownLoadScene" );

					m_qgui_overlay.In();
					PlaySE("SE_ENTER" );

					phase_ = emPhase.FCP_TITLE_OPTION_DOWN_LOAD;
				}
				else
					if( m_qgui_title.IsPushStart() == true )
				{
					// Start plays its sound and waits for the title's out animation before
					// choosing the next phase.
					PlaySE("SE_QUIZ_CORRECT" );

					// 次のフェーズ
					phase_ = emPhase.FCP_TITLE_ACTIVE_OUT;
				}
				break;

			    case emPhase.FCP_TITLE_ACTIVE_OUT:
				if( m_qgui_title.IsAnim() == true )
					break;

				// On a first boot, the take-over panel is offered unless Code103 was received, in
				// which case registration follows directly. Returning players go straight to Game
				// Center init.
				if( first_boot_ )
				{
					if( Singleton<BelratorGlobal>.Instance.Code103 == true )
					{
						// リビルドしている人を引き継ぎ対象から外す
						phase_ = emPhase.F_USER_REGIST_START;
					}
					else
					{
						phase_ = emPhase.F_ZALTEVIK_TAKE_OVER_TOP;
					}
				}
				else
				{
					phase_ = emPhase.F_INIT_GAME_CENTER;
				}
				break;

			    case emPhase.FCP_TITLE_MESSAGE:
				//--------------
				if( LanbeTix.InputManager.Instance.EdgeBackButton && !NetGameSession.Instance.IsRun && m_local_scene.Count > 0 )
					m_local_scene.Current.PushBackKey();
				// The back button goes to the current local scene only while no network session is
				// running and a scene exists. When the list empties, the overlay and touch
				// priority are undone and the title waits again.
				if( m_local_scene.Count == 0 )
				{
					m_qgui_overlay.Out();
					GameManager.Instance.QguiManager.PopTouchPriority();
					phase_ = emPhase.FCP_TITLE_ACTIVE_WAIT;
				}
				break;

			    case emPhase.FCP_TITLE_SUPPORT:

				//--------------
				if( LanbeTix.InputManager.Instance.EdgeBackButton && !NetGameSession.Instance.IsRun && m_local_scene.Count > 0 )
					m_local_scene.Current.PushBackKey();
				// This uses the same back key and close handling as FCP_TITLE_MESSAGE.
				if( m_local_scene.Count == 0 )
				{
					m_qgui_overlay.Out();
					GameManager.Instance.QguiManager.PopTouchPriority();
					phase_ = emPhase.FCP_TITLE_ACTIVE_WAIT;
				}
				break;

			    case emPhase.FCP_TITLE_OPTION_DOWN_LOAD:
				//--------------
				if( LanbeTix.InputManager.Instance.EdgeBackButton && !NetGameSession.Instance.IsRun && m_local_scene.Count > 0 )
					m_local_scene.Current.PushBackKey();
				// This uses the same back key and close handling as FCP_TITLE_MESSAGE.
				if( m_local_scene.Count == 0 )
				{
					m_qgui_overlay.Out();
					GameManager.Instance.QguiManager.PopTouchPriority();
					phase_ = emPhase.FCP_TITLE_ACTIVE_WAIT;
				}
				break;

			    case emPhase.F_ZALTEVIK_TAKE_OVER_TOP:
				if( m_qgui_takeover.IsAnim() == true )
					break;

				m_qgui_takeover.In();
				// Touch priority pushed here is popped when the player chooses a new game or the
				// migration succeeds.
				GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);

				phase_ = emPhase.F_ZALTEVIK_TAKE_OVER_WAIT;
				break;

			    case emPhase.F_ZALTEVIK_TAKE_OVER_WAIT:
				// アプリ終了ハンドリング用
				WatchZaltevikScheme.Instance.SetSceneNo( (int)WatchZaltevikScheme.SceneNo.TAKE_OVER );

				// SceneNo is set to TAKE_OVER on every frame this phase runs. Each exit path,
				// including each received scheme result, sets it back to DEFAULT.
				if( m_qgui_takeover.IsPushNewGame() == true )
				{
					WatchZaltevikScheme.Instance.SetSceneNo( (int)WatchZaltevikScheme.SceneNo.DEFAULT );
					m_qgui_takeover.Out();
					GameManager.Instance.QguiManager.PopTouchPriority();
					phase_ = emPhase.F_USER_REGIST_START;
				}

				if( m_qgui_takeover.IsPushTakeOver() == true )
				{
					// This only opens the external migration flow. Its result arrives on a later
					// frame through IsReceive.
					WatchZaltevikScheme.Instance.OpenURL( (int)WatchZaltevikScheme.SchemeType.ZALTEVIK_MIGRATION );
				}

				if( WatchZaltevikScheme.Instance.IsReceive() == true )
				{
					string code = WatchZaltevikScheme.Instance.Code;
					string redirect_uri = WatchZaltevikScheme.Instance.RedirectUri;
					int schemeType = WatchZaltevikScheme.Instance.Type;
					// The received data is cleared before branching, so each scheme result is
					// handled once.
					WatchZaltevikScheme.Instance.ClearData();
					//--------------
					if( schemeType != (int)WatchZaltevikScheme.SchemeType.ZALTEVIK_MIGRATION )
					{
						WatchZaltevikScheme.Instance.SetSceneNo( (int)WatchZaltevikScheme.SceneNo.DEFAULT );

						// ---
						phase_ = emPhase.F_ZALTEVIK_TAKE_OVER_TOP;
					}
					else
					{
						// A code of "-1" counts as a cancelled migration, and the take-over panel
						// is shown again.
						if( code == "-1" )
						{
							WatchZaltevikScheme.Instance.SetSceneNo( (int)WatchZaltevikScheme.SceneNo.DEFAULT );

							// 引き継ぎのキャンセルを検知
							phase_ = emPhase.F_ZALTEVIK_TAKE_OVER_TOP;
						}
						else
						{
							WatchZaltevikScheme.Instance.SetSceneNo( (int)WatchZaltevikScheme.SceneNo.DEFAULT );

							// リクエスト
							m_auth_migration = new  AuthMigration();
							// The migration code and redirect URI are sent unchanged. The response
							// is read in F_ZALTEVIK_SERVER_WAIT through m_auth_migration.
							m_auth_migration.request_.Code = code;
							m_auth_migration.request_.RedirectUri = redirect_uri;
							m_auth_migration.Send();

							req_ = m_auth_migration;
							phase_ = emPhase.F_ZALTEVIK_SERVER_WAIT;
						}
					}
				}
				break;

			    case emPhase.F_ZALTEVIK_SERVER_WAIT:
				if( req_.IsRun() == true )
					break;
				{
					// As with ID registration, any non-negative response code counts as success.
					long response = (long)req_.GetResponseCode();

					if( 0 <= response )
					{
						// On a successful migration the first boot is marked done and the save is
						// flagged for adjustment. The flow then logs in again with the migrated
						// account, and m_zaltevik_takeover routes that login straight to the
						// title.
						Singleton<clSaveData>.Instance.SetEndFirstBoot(true);
						first_boot_ = false;

						// 成功
						Singleton<clSaveData>.Instance.SetZaltevikIdRegist(true);
						// The migrated account's tutorial bits and invite code replace the local
						// values before the save is exported.
						Singleton<clSaveData>.Instance.SetTutorial((uint)m_auth_migration.response_.TutorialBit);
						Singleton<clSaveData>.Instance.InviteCode = m_auth_migration.response_.Invate;
						Singleton<clSaveData>.Instance.SetAdjustTakeOver(true);
						Singleton<clSaveData>.Instance.Export();

						m_qgui_takeover.Out();
						m_qgui_title.Out();
						StopBGM();
						m_zaltevik_takeover = true;

						GameManager.Instance.QguiManager.PopTouchPriority();

						// 次のフェーズへ
						phase_ = emPhase.S_LOGIN_COM_SEND;
					}
					else
					{
						// 失敗
						phase_ = emPhase.F_ZALTEVIK_TAKE_OVER_TOP;
					}
				}
				// req_ is dropped on both outcomes. Success logs in again with a new request, and
				// failure shows the take-over panel again.
				req_ = null;
				break;

			    case emPhase.F_USER_REGIST_START:
				// The overlay, the name panel and an EXCLUSIVE touch priority come in together.
				// The registration success path undoes all three.
				m_qgui_overlay.In();
				m_qgui_name_regist.In();
				GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.DEFAULT, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);

				// 初期化
				inputtedName = GetDefaultUserName();

				// Input starts with a random default name, so deciding at once registers that
				// name.
				phase_ = emPhase.F_USER_REGIST_INPUT;
				break;

			    case emPhase.F_USER_REGIST_INPUT:
				    {
					    // プレイヤー名を正規化(NGワードチェックはサーバで行う)
					    var name = Singleton<TextReplace>.Instance.NameNormalize( inputtedName, Singleton<BelratorGlobal>.Instance.Rule.UserNameLength );
					    inputtedName = name;
					    m_qgui_name_regist.SetNameText(name);
				    }

				if(m_qgui_name_regist.IsPushNamePlate() == true)
				{
					// The keyboard opens with the current name. Input is read back only once the
					// keyboard reports done.
					keyboard = UnityEngine.TouchScreenKeyboard.Open(inputtedName);
					phase_ = emPhase.F_USER_REGIST_INPUT_WAIT;
				}

				if( m_qgui_name_regist.IsPushDecide() == true )
				{
					// An empty name opens a notice popup instead of sending. Any button on that
					// popup returns to input.
					if( inputtedName == string.Empty )
					{
						GetPopupWindow1().SetText(      "T_Title", "User_Resist_02" );
						GetPopupWindow1().In();
						phase_ = emPhase.F_USER_REGIST_NOTICE;
					}
					else
					{
						phase_ = emPhase.F_USER_REGIST_COM_SEND;
					}
				}
				break;

			    case emPhase.F_USER_REGIST_NOTICE:
				if( GetPopupWindow1().GetTouchButton() != -1 )
				{
					GetPopupWindow1().Out();
					phase_ = emPhase.F_USER_REGIST_INPUT;
				}
				break;

			    case emPhase.F_USER_REGIST_INPUT_WAIT:
				if(keyboard.done == true)
				{
					// The keyboard text is taken as is. F_USER_REGIST_INPUT normalizes it on the
					// next frame.
					inputtedName = keyboard.text;
					phase_ = emPhase.F_USER_REGIST_INPUT;
				}
				break;

			    case emPhase.F_USER_REGIST_COM_SEND:
				// request...
				{

					AuthRegist = new AuthRegist();
					// Registration sends the chosen name along with the device name and OS version
					// from the platform layer.
					AuthRegist.request_.Name = inputtedName;
					AuthRegist.request_.DeviceName = LanbeTix.Platform.GetDeviceName();
					AuthRegist.request_.OsVersion = LanbeTix.Platform.GetOsVersion();
					AuthRegist.Send();

					req_ = AuthRegist;
					phase_ = emPhase.F_USER_REGIST_COM_WAIT;
				}
				break;

			    case emPhase.F_USER_REGIST_COM_WAIT:
				if( req_.IsRun() )
					break;

				// 完了
				switch( req_.GetResponseCode() )
				{
				    // The name is emptied and input resumes. Deciding again without typing then
				    // hits the empty-name notice.
				    case ResponseCode.ERROR_AUTH_NGWORD:
					// ユーザ名作り直し
					inputtedName = string.Empty;
					phase_ = emPhase.F_USER_REGIST_INPUT;
					break;

				    case ResponseCode.Ok:
					// 成功
					{
						// The invite code from registration is saved. The end of the first boot is
						// then recorded and exported separately.
						Singleton<clSaveData>.Instance.InviteCode = AuthRegist.response_.Invate;
						Singleton<clSaveData>.Instance.Export();

						// 招待フレンドガチャの値を記録
						Singleton<BelratorGlobal>.Instance.PlayerInfo.m_friend_gacha_price = (int)AuthRegist.response_.FriendSummonPrice;

						req_ = null;

						//------------------------------
						// チュートリアル用のフラグ
						Singleton<clSaveData>.Instance.SetEndFirstBoot(true);
						Singleton<clSaveData>.Instance.Export();

						m_qgui_overlay.Off();
						m_qgui_name_regist.Out();
						GameManager.Instance.QguiManager.PopTouchPriority();

						MetapsTrackTutorialEvent("01_name");
						// 次のフェーズ
						phase_ = emPhase.F_INIT_GAME_CENTER;
					}
					break;
				}
				break;

			    case emPhase.F_INIT_GAME_CENTER:
				// Game Center is initialized on a first boot, or for returning players who enabled
				// the option.
				if( first_boot_ || Singleton<clSaveData>.Instance.IsOptGameCenterLogin() )
				{
					GetGameManager().InitGameCenter();
				}

				phase_ = emPhase.F_TO_NEXT_SCENE;
				break;

			    case emPhase.F_TO_NEXT_SCENE:
				// The scene change waits until message data, Lua scripts and chara icon data are
				// all ready.
				if( Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() )
					break;

				if( !Singleton<BelratorGlobal>.Instance.IsReadyLuaScript() )
					break;

				if( !Singleton<BelratorGlobal>.Instance.IsReadyCharaIconData() )
					break;

				if( m_qgui_title != null )
					m_qgui_title.Out();

				//----------
				GetGameManager().LoadingInfo = true;

				NextScene("MapScene");
				break;
			}

			// Local scenes are updated after the phase step on every frame, including frames where
			// the switch broke early.
			m_local_scene.DoUpdate();

		}

		protected override void DoOnGUI()
		{
			// ---------------
			switch( phase_ )
			{
				// ---
			    case emPhase.SELECT:
				break;
			    case emPhase.F_USER_REGIST_INPUT:
				break;
			    case emPhase.FCP_TITLE_ACTIVE_WAIT:
				break;
			}
			// Local scenes get the GUI callback on every frame, whatever the phase.
			m_local_scene.DoOnGui();
		}

		// ------------------------------------------------------------
		// public method...

		//-----------------------------------------------------------
		// LocalSceneListの生成
		public void CreateLocalScene( string name )
		{
			// リフレクションで生成
			System.Reflection.Assembly assemby = System.Reflection.Assembly.GetExecutingAssembly();

			// The type name must be a class in LandeLor.Game with a constructor that takes the
			// LocalSceneList.
			LocalSceneBase t = (LocalSceneBase)assemby.CreateInstance( string.Format( "LandeLor.Game."+name ), false,
							  System.Reflection.BindingFlags.CreateInstance,
							  null,
							  new object[] { m_local_scene },
							  null, null );

			// The scene is built from "LandeLor.Game." plus the given name, with the list passed
			// as its only constructor argument. It is then pushed onto the list whose Count the
			// title sub-phases poll.
			m_local_scene.PushScene( t );
		}

		//-----------------------------
		// デフォルト名を返す
		public string GetDefaultUserName()
		{
			// Unity's int Range excludes its upper bound, so an index of 7, for example, gives the
			// id "Default_Name_7".
			int index = UnityEngine.Random.Range( 1, 11 );	// テキストID 1 ... 10
			string id = "Default_Name_" + index.ToString();

			return Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Default_Name", id );	// カテゴリは Default_Name 決め打ち
		}
	}
}
