//-----------------------------------------------------------------------------
// Control of OPTION MENU scene.
// Add local scene to local scene list of menu scene.
//-----------------------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using LandeLor.Core;
using LanbeTix;

namespace LandeLor.Game
{

//-----------------------------------------------------------------------------
// &brief OptionScene class
//-----------------------------------------------------------------------------
public class OptionScene : LocalSceneBase
{
	private clQGuiMenuCaption m_caption = null;

	private clQGuiOption m_gui = null;

	/// <summary>
	/// Two toggle panels. DoAwake wires index 0 to attribute display and index 1 to push
	/// notification.
	/// </summary>
	private List<clQGuiOptionListSingle> m_PanelSingle = null;

	/// <summary>
	/// Two arrow panels. DoAwake wires index 0 to BGM volume and index 1 to SE volume.
	/// </summary>
	private List<clQGuiOptionListYaji> m_PanelYaji = null;
	private clQGuiOptionListDouble m_PanelDouble = null;

	private clQGuiOptionListSingle m_PanelPresent = null;
	private clQGuiOptionListDouble m_PanelGoogle = null;
	private LandeLor.Net.AuthPushOpt m_PushOpt = default(LandeLor.Net.AuthPushOpt);
	/// <summary>
	/// Loading coroutine. DoUpdate clears it to null once it ends.
	/// </summary>
	private IEnumerator m_async_func = null;

	/// <summary>
	/// DoUpdate steps these coroutines, but at most one of them per frame.
	/// </summary>
	private IEnumerator m_async_AtidReg = null;
	private IEnumerator m_async_AtidItem = null;

	private IEnumerator m_async_auth = null;

	/// <summary>
	/// Volume levels stay between 0 and 4 through UpVolume and DownVolume.
	/// </summary>
	private int m_iBgmVolume;
	private int m_iSeVolume;
	private bool m_bIsAttr;
	private bool m_bIsNotification;
	private bool m_bIsRegisted;
	/// <summary>
	/// Set when the item request calls for registration first. When the registration coroutine
	/// ends, DoUpdate starts the item request again and clears this flag.
	/// </summary>
	private bool mAtidItemProc;

	private class CaptionDelegate : InputDelegate
	{
		public CaptionDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			LocalSceneBase scene = ((LocalSceneBase)ParentScene);
			// A caption tap leaves this local scene, which releases it and pops it from the parent
			// list.
			scene.Leave();
			return false;
		}
	}

	private class OptionButtonDelegate : InputDelegate
	{
		public OptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			return false;
		}
	}

	private class DownBGMDelegate : InputDelegate
	{
		public DownBGMDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene opt = ((OptionScene)ParentScene);
			opt.DownBGM();
			return false;
		}
	}

	private class UpBGMDelegate : InputDelegate
	{
		public UpBGMDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene opt = ((OptionScene)ParentScene);
			opt.UpBGM();
			return false;
		}
	}

	private class DownSEDelegate : InputDelegate
	{
		public DownSEDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene opt = ((OptionScene)ParentScene);
			opt.DownSE();
			return false;
		}
	}

	private class UpSEDelegate : InputDelegate
	{
		public UpSEDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene opt = ((OptionScene)ParentScene);
			opt.UpSE();
			return false;
		}
	}

	private class AttrDelegate : InputDelegate
	{
		public AttrDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			// Flips the saved attribute-display setting and exports it immediately. The panel
			// picks up the new state on the next DoUpdate.
			bool result = Singleton<clSaveData>.Instance.IsAttrDisp();
			if( false == result ) { Singleton<clSaveData>.Instance.SetAttrDisp( true ); }
			else { Singleton<clSaveData>.Instance.SetAttrDisp( false ); }
			Singleton<clSaveData>.Instance.Export();
			return false;
		}
	}

	private class NotificationDelegate : InputDelegate
	{
		public NotificationDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene scene = (OptionScene)ParentScene;
			bool result = Singleton<clSaveData>.Instance.IsPushNotification();
			if( false == result ) { Singleton<clSaveData>.Instance.SetPushNotification( true ); }
			else { Singleton<clSaveData>.Instance.SetPushNotification( false ); }
			Singleton<clSaveData>.Instance.Export();

			// The flag sent is the state before the tap: 1 when notifications were on, 0 when they
			// were off. Assigning m_async_auth replaces any push request coroutine still pending.
			long flag = 0;
			if( result ) { flag = 1; }
			scene.m_async_auth = scene.AsyncPushOpt( flag );
			return false;
		}
	}

	private class HomeDelegate : InputDelegate
	{
		public HomeDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			UnityEngine.Application.OpenURL( AppEnvAlt.ZaltevikID_Home );

			return false;
		}
	}

	private class RegistDelegate : InputDelegate
	{
		public RegistDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			// Type 1 here matches the type that DoUpdate accepts when a scheme reply arrives and
			// starts registration.
			LanbeTix.SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.OpenURL( 1 );

			return false;
		}
	}

	private class PresentDelegate : InputDelegate
	{
		public PresentDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene scene = (OptionScene)ParentScene;

			// Replaces any item coroutine still pending with a fresh request.
			scene.m_async_AtidItem = scene.AsyncProtoAtidItem();

			return false;
		}
	}

	private class GooglePlayDelegate : InputDelegate
	{
		public GooglePlayDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene scene = (OptionScene)ParentScene;

			// Signs out when the saved login flag is set, otherwise starts sign-in.
			if( Singleton<clSaveData>.Instance.IsOptGameCenterLogin() ) {
				scene.GetGameManager().SignOut();
			}
			else {
				scene.GetGameManager().InitGameCenter();
			}

			return false;
		}
	}

	private class AchievementDelegate : InputDelegate
	{
		public AchievementDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

		public override bool AnimeEndFunc( params object[] param )
		{
			OptionScene scene = (OptionScene)ParentScene;

			scene.GetGameManager().ShowAchievement();

			return false;
		}
	}

	public OptionScene( LocalSceneList parent ) : base( parent )
	{
		// Touches stay blocked until the loading coroutine finishes in DoUpdate.
		this.SetPermitBtnTouch( false );
	}

	public override void DoAwake()
	{
		// Create widow
		InitializeCommonGui();


		// Load gui
		m_gui = new clQGuiOption();
		// Each GUI is loaded here, but nothing is shown until AsyncLoadFunc sees all of them
		// ready.
		m_gui.Load();
		m_gui.SetDelegate( new OptionButtonDelegate( this ) );


		// Caption GUI
		m_caption = new clQGuiMenuCaption( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 );
		m_caption.Load();
		m_caption.SetDelegate( new CaptionDelegate( this ) );

		//Panel
		m_PanelSingle = new List<clQGuiOptionListSingle>();
		m_PanelSingle.Add( new clQGuiOptionListSingle() );
		m_PanelSingle.Add( new clQGuiOptionListSingle() );
		foreach( clQGuiOptionListSingle panel in m_PanelSingle ) {
			panel.Load();
		}
		m_PanelSingle[0].SetDelegate( new AttrDelegate( this ) );
		m_PanelSingle[1].SetDelegate( new NotificationDelegate( this ) );

		m_PanelYaji = new List<clQGuiOptionListYaji>();
		m_PanelYaji.Add( new clQGuiOptionListYaji() );
		m_PanelYaji.Add( new clQGuiOptionListYaji() );
		foreach( clQGuiOptionListYaji panel in m_PanelYaji ) {
			panel.Load();
		}
		m_PanelYaji[0].SetDelegate( new DownBGMDelegate( this ), new UpBGMDelegate( this ) );
		m_PanelYaji[1].SetDelegate( new DownSEDelegate( this ), new UpSEDelegate( this ) );

		m_PanelDouble = new clQGuiOptionListDouble();
		m_PanelDouble.Load();
		m_PanelDouble.SetDelegate( new HomeDelegate( this ), new RegistDelegate( this ) );

		m_PanelPresent = new clQGuiOptionListSingle();
		m_PanelPresent.Load();
		m_PanelPresent.SetDelegate( new PresentDelegate( this ) );

		m_PanelGoogle = new clQGuiOptionListDouble();
		m_PanelGoogle.Load();
		m_PanelGoogle.SetDelegate( new AchievementDelegate( this ), new GooglePlayDelegate( this ) );

		// These saved values are a snapshot for the first display. Volume changes later work on
		// the two volume fields.
		m_iBgmVolume = Singleton<clSaveData>.Instance.BgmVolume;
		m_iSeVolume = Singleton<clSaveData>.Instance.SeVolume;
		m_bIsAttr = Singleton<clSaveData>.Instance.IsAttrDisp();
		m_bIsNotification = Singleton<clSaveData>.Instance.IsPushNotification();
		m_bIsRegisted = Singleton<clSaveData>.Instance.IsZaltevikIdRegist();

		// The loading coroutine only starts running when DoUpdate calls MoveNext on it.
		m_async_func = AsyncLoadFunc();
		m_async_AtidReg = null;
		m_async_AtidItem = null;
		m_async_auth = null;
		mAtidItemProc = false;
	}

	//-----------------------------------------------------------------------------
	// &brief  毎フレームの更新処理
	//-----------------------------------------------------------------------------
	public override void DoUpdate()
	{
		switch( SceneState ) {
			case STATE.eState_Awake:
				// In the awake state, a null loader runs DoAwake again, which creates a new
				// loader. When the loader finishes, touches are enabled and the state moves to
				// update.
				if( m_async_func == null ) {
					// アセットバンドル未作成時に使用していた同期初期化
					DoAwake();
				}
				else {
					if( m_async_func.MoveNext() == false ) {
						SetPermitBtnTouch( true );
						m_async_func = null;
						SceneState = STATE.eState_Update;
					}
				}
				break;
			case STATE.eState_Update:
				// In the update state, one task advances per frame in this priority: loading, push
				// option, item request, registration. Scheme replies are checked only when none of
				// them is running.
				if( m_async_func != null ) {
					if( m_async_func.MoveNext() == false ) {
						m_async_func = null;
					}
				}
				else if( m_async_auth != null ) {
					if( m_async_auth.MoveNext() == false ) {
						m_async_auth = null;
					}
				}
				else if( m_async_AtidItem != null ) {
					if( m_async_AtidItem.MoveNext() == false ) {
						m_async_AtidItem = null;
					}
				}
				else if( m_async_AtidReg != null ) {
					if( m_async_AtidReg.MoveNext() == false ) {
						m_async_AtidReg = null;
						// After registration ends, the queued item request is restarted.
						if( mAtidItemProc ) {
							m_async_AtidItem = AsyncProtoAtidItem();
							mAtidItemProc = false;
						}
					}
				}
				else if( SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.IsReceive() ) {
					System.String code = SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.Code;
					System.String uri = SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.RedirectUri;
					int type = SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.Type;
					// The reply is cleared right after it is read, so each reply is handled once.
					// Only type 1 with a code other than "-1" starts registration.
					SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.ClearData();

					if( ( type == 1 ) && ( code != "-1" ) ) {
						m_async_AtidReg = AsyncAtidReg( code, uri );
					}
				}
				break;
		}

		// Every frame the panels are refreshed from the volume fields and saved flags, so changes
		// made by delegates show without separate redraw calls.
		m_PanelYaji[0].DebugChangeRegistValue( GetVolumeString( m_iBgmVolume ) );
		m_PanelYaji[1].DebugChangeRegistValue( GetVolumeString( m_iSeVolume ) );

		m_PanelSingle[0].BtnTexSwitch( Singleton<clSaveData>.Instance.IsAttrDisp() );
		m_PanelSingle[1].BtnTexSwitch( Singleton<clSaveData>.Instance.IsPushNotification() );

		m_PanelGoogle.ChangeGoogleTex( Singleton<clSaveData>.Instance.IsOptGameCenterLogin() );

		return;
	}

	private IEnumerator AsyncAtidReg( string code, string uri )
	{
		LandeLor.Net.AuthAtidReg proto = new LandeLor.Net.AuthAtidReg();
		// Sends the code and redirect URI and waits for the request to finish.
		proto.request_.Code = code;
		proto.request_.RedirectUri = uri;
		proto.Send();

		while( proto.IsRun() == true ) {
			yield return null;
		}

		// リクエストが終了した
		Int64 resp_code = (Int64)proto.GetResponseCode();
		// Only response code 0 marks the ID as registered, saves it and updates the panel texture.
		// Any other code ends the coroutine without a message.
		if( resp_code == 0 ) {
			Singleton<clSaveData>.Instance.SetZaltevikIdRegist( true );
			Singleton<clSaveData>.Instance.Export();
			m_PanelDouble.ChangeZaltevikTex( Singleton<clSaveData>.Instance.IsZaltevikIdRegist() );

			// popup
			int input_button = -1;
			GetPopupWindow1().SetText( Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_my_menu", "at_msg1" ) );
			GetPopupWindow1().In();
			// GetTouchButton is polled each frame. The popup stays open until it returns a
			// non-negative button.
			while( input_button < 0 ) {
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}
	}

	private IEnumerator AsyncProtoAtidItem()
	{
		// スクリーンタッチ制御
		m_PanelPresent.EnableTouchCheck( false, true );

		LandeLor.Net.AuthAtidItem proto = new LandeLor.Net.AuthAtidItem();
		proto.Send();

		while( proto.IsRun() == true ) {
			yield return null;
		}

		// リクエストが終了した
		Int64 resp_code = proto.GetResponseCodeValue();
		// Any non-negative response shows the result popup. The codes -20005 and -20006 set
		// mAtidItemProc and open the registration URL, so DoUpdate sends the item request again
		// after registration. Other negative codes only restore touches.
		if( resp_code >= 0 ) {
			int input_button = -1;

			// popup
			GetPopupWindow1().SetText( Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_my_menu", "at_msg2" ) );
			GetPopupWindow1().In();
			while( input_button < 0 ) {
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
		}
		else if( ( resp_code == -20005 ) || ( resp_code == -20006 ) ) {
			mAtidItemProc = true;
			LanbeTix.SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.OpenURL( 1 );
		}

		// スクリーンタッチ制御
		m_PanelPresent.EnableTouchCheck( true, true );

		yield break;
	}

	private IEnumerator AsyncPushOpt( Int64 flag )
	{
		// スクリーンタッチ制御
		m_PanelSingle[1].EnableTouchCheck( false, true );

		m_PushOpt = new LandeLor.Net.AuthPushOpt();
		m_PushOpt.request_.Flag = flag;
		m_PushOpt.Send();

		while( m_PushOpt.IsRun() == true ) {
			yield return null;
		}

		// リクエストが終了した
		Int64 resp_code = (Int64)m_PushOpt.GetResponseCode();
		if( resp_code >= 0 ) {
			// 本当は何も処理しない
		}
		else {
			// リクエストでエラーが起きたとき
		}

		// スクリーンタッチ制御
		m_PanelSingle[1].EnableTouchCheck( true, true );
	}

	public override void Sleep()
	{
		// Out each gui
		m_gui.Off();
		m_caption.Off();
	}

	public override void Resume()
	{
		// In each gui
		m_gui.In();
		m_caption.In();
	}

	//-----------------------------------------------------------------------------
	// &brief  ローカルシーン終了
	//-----------------------------------------------------------------------------
	public override void Leave()
	{
		// Resets the scheme watcher's scene number, which AsyncLoadFunc set to 2, then releases
		// the GUIs before this scene removes itself from the parent list.
		LanbeTix.SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.SetSceneNo( -1 );

		Release();
		Parent.PopScene();
	}

	public override void Release()
	{
		// Release only hides the GUIs. DoFinalize is what deletes them.
		if( m_gui != null ) {
			m_gui.Off();
		}
		if( m_caption != null ) {
			m_caption.Off();
		}
	}

	public override void DoFinalize()
	{
		if( m_gui != null ) { m_gui.Delete(); }
		if( m_caption != null ) { m_caption.Delete(); }
	}

	private IEnumerator AsyncLoadFunc()
	{
		GameManager.Instance.LoadingInfo = true;
		// Keeps the loading indicator on and yields each frame until the GUI, caption, panels and
		// message asset bundle data are all ready.
		while( m_gui.IsReady() == false || m_caption.IsReady() == false || IsPanelsReady() == false || Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() ) {
			yield return null;
		}

		// In each gui
		m_gui.In();
		m_caption.In();

		PanelsSetting();

		m_caption.ChangeText( "T_my_menu", "main_midasi2_29" );

		m_PanelYaji[0].ChangeTitle( "T_my_menu", "opt_title1" );
		m_PanelYaji[1].ChangeTitle( "T_my_menu", "opt_title2" );

		m_PanelSingle[0].ChangeText( "T_my_menu", "opt_title3" );
		m_PanelSingle[1].ChangeText( "T_my_menu", "opt_title4" );
		// コード強制103
		if( !Singleton<BelratorGlobal>.Instance.Code103 ) {
			m_PanelDouble.ChangeText( "T_my_menu", "opt_title5" );
		}
		// コード強制受け取り
		if( !Singleton<BelratorGlobal>.Instance.Code_Opt_Receive ) {
			m_PanelPresent.ChangeText( "T_my_menu", "opt_title6" );
		}
		m_PanelGoogle.ChangeText( "T_my_menu", "gpgs_title" );

		m_PanelYaji[0].DebugChangeRegistValue( GetVolumeString( m_iBgmVolume ) );
		m_PanelYaji[1].DebugChangeRegistValue( GetVolumeString( m_iSeVolume ) );

		m_PanelSingle[0].BtnTexSwitch( m_bIsAttr );
		m_PanelSingle[1].BtnTexSwitch( m_bIsNotification );
		// コード強制103
		if( !Singleton<BelratorGlobal>.Instance.Code103 ) {
			m_PanelDouble.ChangeZaltevikTex( m_bIsRegisted );
		}
		// コード強制受け取り
		if( !Singleton<BelratorGlobal>.Instance.Code_Opt_Receive ) {
			m_PanelPresent.BtnTexReceive();
		}

		m_PanelGoogle.ChangeGoogleTex( Singleton<clSaveData>.Instance.IsOptGameCenterLogin() );

		LanbeTix.SingletonMonoBehaviour<WatchZaltevikScheme>.Instance.SetSceneNo( 2 );
		GameManager.Instance.LoadingInfo = false;
	}

	/// <summary>
	/// Returns false at the first panel not yet ready. Panels hidden by the global flags are
	/// skipped.
	/// </summary>
	private bool IsPanelsReady()
	{
		foreach( clQGuiOptionListSingle panel in m_PanelSingle ) {
			if( panel.IsReady() == false ) {
				return false;
			}
		}

		foreach( clQGuiOptionListYaji panel in m_PanelYaji ) {
			if( panel.IsReady() == false ) {
				return false;
			}
		}

		// コード強制103
		if( !Singleton<BelratorGlobal>.Instance.Code103 ) {
			if( m_PanelDouble.IsReady() == false ) {
				return false;
			}
		}

		// コード強制受け取り
		if( !Singleton<BelratorGlobal>.Instance.Code_Opt_Receive ) {
			if( m_PanelPresent.IsReady() == false ) {
				return false;
			}
		}

		if( m_PanelGoogle.IsReady() == false ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Shows each panel and adds it to the option GUI in this order: BGM, SE, attribute,
	/// notification, the optional registration and present panels, then the Google panel.
	/// </summary>
	private void PanelsSetting()
	{
		foreach( clQGuiOptionListSingle panel in m_PanelSingle ) {
			panel.In();
		}

		foreach( clQGuiOptionListYaji panel in m_PanelYaji ) {
			panel.In();
		}

		m_gui.AddPanel( m_PanelYaji[0] );
		m_gui.AddPanel( m_PanelYaji[1] );
		m_gui.AddPanel( m_PanelSingle[0] );
		m_gui.AddPanel( m_PanelSingle[1] );

		// コード強制103
		if( !Singleton<BelratorGlobal>.Instance.Code103 ) {
			m_PanelDouble.In();
			m_gui.AddPanel( m_PanelDouble );
		}

		// コード強制受け取り
		if( !Singleton<BelratorGlobal>.Instance.Code_Opt_Receive ) {
			m_PanelPresent.In();
			m_gui.AddPanel( m_PanelPresent );
		}

		m_PanelGoogle.In();
		m_gui.AddPanel( m_PanelGoogle );
	}

	/// <summary>
	/// Level 4 gives "MAX", 0 gives "OFF", and any other value gives its digits. For example, 2
	/// gives "2".
	/// </summary>
	private String GetVolumeString( int volume )
	{
		String text;

		if( volume == 4 ) {
			text = "MAX";
		}
		else if( volume == 0 ) {
			text = "OFF";
		}
		else {
			text = volume.ToString();
		}

		return text;
	}

	public void UpBGM()
	{
		// Changes the level, stores it in the save data and exports it immediately. The new text
		// shows on the next DoUpdate.
		UpVolume( ref m_iBgmVolume );
		Singleton<clSaveData>.Instance.BgmVolume = m_iBgmVolume;
		Singleton<clSaveData>.Instance.Export();
	}

	public void DownBGM()
	{
		DownVolume( ref m_iBgmVolume );
		Singleton<clSaveData>.Instance.BgmVolume = m_iBgmVolume;
		Singleton<clSaveData>.Instance.Export();
	}

	public void UpSE()
	{
		UpVolume( ref m_iSeVolume );
		Singleton<clSaveData>.Instance.SeVolume = m_iSeVolume;
		Singleton<clSaveData>.Instance.Export();
	}

	public void DownSE()
	{
		DownVolume( ref m_iSeVolume );
		Singleton<clSaveData>.Instance.SeVolume = m_iSeVolume;
		Singleton<clSaveData>.Instance.Export();
	}

	public void UpVolume( ref int volume )
	{
		// Steps up by one with a cap of 4. For example, 3 becomes 4 and 4 stays 4. A value above 4
		// is reset to 4.
		if( volume < 4 ) {
			volume += 1;
		}
		else {
			volume = 4;
		}
	}

	public void DownVolume( ref int volume )
	{
		// Steps down by one with a floor of 0. For example, 1 becomes 0 and 0 stays 0. A negative
		// value is reset to 0.
		if( volume > 0 ) {
			volume -= 1;
		}
		else {
			volume = 0;
		}
	}
}

}	// namespace LandeLor.Game
