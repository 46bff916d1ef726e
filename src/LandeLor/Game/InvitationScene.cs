/*
 * Lets the player type an invitation or serial code and send it to the server. Tapping the text
 * field opens the touch-screen keyboard, and OnGuiUpdate copies the finished text, minus spaces,
 * into the send field. Request chooses the protocol by code length. DoUpdate then pumps
 * AsyncCheckResponse until the reply arrives and the result popup is dismissed. m_bIsWaitRes
 * records which request is pending and gates that pumping; both AsyncCheckResponse and
 * AsyncDispCodeErr set it back to -1 and re-enable touch on the GUI when done.
 */
using System;
using UnityEngine;
using LanbeTix.Gfx;
using LanbeTix;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LandeLor.Net;


namespace LandeLor.Game
{
	public class InvitationScene : LocalSceneBase 
	{
		public InvitationScene( LandeLor.Game.LocalSceneList parent ) : base( parent )
		{
			this.SetPermitBtnTouch( false );
		}


		public override void DoAwake()
		{

			this.m_gui		= new clQGuiFriendInviteCode( PostRenderManager.emGuiLayer.POPUP4 );
			this.m_caption	= new clQGuiMenuCaption( PostRenderManager.emGuiLayer.POPUP4 );
			this.m_gui.Load();
			this.m_caption.Load();

			this.m_gui.SetDelegate( new InvitationCodeButtonDelegate( this ), new SendButtonDelegate( this ) , new TextDelegate( this ) );
			this.m_caption.SetDelegate( new CaptionButtonDelegate( this ) );
			this.InitializeCommonGui();

			// Pumped by the Awake stage of DoUpdate; when it finishes, the widgets are shown and
			// touch is enabled.
			this.m_async_func = this.AsyncDataLoad();
			Singleton<BelratorGlobal>.Instance.CreateStaticLayout();    
		}

		public override void DoUpdate()
		{
			switch( this.SceneState )
			{
			case LocalSceneBase.STATE.eState_Awake:
				if( this.m_async_func == null )
				{
					//シーン開始時処理
					this.DoAwake();
				}
				else if( this.m_async_func.MoveNext() == false )
				{
					this.m_gui.In();
					this.m_caption.In();
					this.SetPermitBtnTouch(true);
					this.SceneState = LocalSceneBase.STATE.eState_Update;
				}
				break;

			case LocalSceneBase.STATE.eState_Update:
				//常時駆動処理
				if( this.m_async_func != null )
				{
					if ( this.m_async_func.MoveNext() == false ) { this.m_async_func = null; }
				}
				break;
			}

			// Pumps the response or error coroutine whatever the scene state, so a pending request
			// keeps running in any stage.
			if( this.m_bIsWaitRes != -1 )
			{
				if( this.m_async_wait_res != null )
				{
					if ( this.m_async_wait_res.MoveNext() == false ) { this.m_async_wait_res = null; }
				}
			}

		}
		public override void OnGuiUpdate()
		{
			// Acts only while a keyboard session is open, and does nothing until the player closes
			// the keyboard.
			if( isKeyboard==true )
			{
				if( keyboard.done == true )
				{
					if( keyboard.text!=null && keyboard.text!=string.Empty)
					{
						// Both ASCII and full-width spaces are stripped, so "12 34" becomes "1234"
						// and the length checks in Request count only code characters.
						keyboard.text = keyboard.text.Replace( " ", string.Empty );
						keyboard.text = keyboard.text.Replace( "　", string.Empty );
						this.m_gui.SetSendText( keyboard.text );
					}
					else
					{
						// An empty entry puts the placeholder prompt back into the field.
						string text = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "mm_invcode_input" );
						this.m_gui.SetSendText( text );
					}
					// Undoes what AwakeKeyboard set up: overlay off, touch priority popped, back
					// allowed again.
					isKeyboard = false;
					this.GetGlobal().Overlay.Out();
					this.PopTouchPriority();
					this.IsAbleBack = true;
				}
			}
		}
		private System.Collections.IEnumerator AsyncDataLoad()
		{
			while( !this.IsReady() || !this.m_gui.IsReady() || !this.m_caption.IsReady() ) { yield return null; }
			this.m_caption.ChangeText ( "T_my_menu", "main_midasi2_28" );

			this.m_gui.ChangeText_00( "T_my_menu" , "uf_invcode_00" );
			this.m_gui.ChangeText_01( "T_my_menu" , "uf_invcode_01" );
			this.m_gui.ChangeText_02( "T_my_menu" , "uf_invcode_02" );
			this.m_gui.ChangeBtnText( "T_my_menu" , "uf_btn_b2" );

			string text = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "mm_invcode_input" );
			this.m_gui.SetInviteErrorText( text );
			this.m_gui.SetSendText( text );
		}

		private System.Collections.IEnumerator AsyncCheckResponse()
		{
			// 通信が終わるまで待つ
			while ( this.m_req.IsRun() ) { yield return null; }

			// レスポンスコードが正常だったら
			if( this.m_req.GetResponseCode() == ResponseCode.Ok )
			{
			    // -1 means no popup button has been touched; the loop below polls until
			    // GetTouchButton returns a non-negative value.
			    int input_button = -1;
				string text;
				// Only 0 (invite) or 1 (serial) reach here, and each gets its own success message.
				if( this.m_bIsWaitRes == 0 ) { text = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "uf_invcode_03" ); }
				else						 { text = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "uf_invcode_04" ); }

			    GetPopupWindow1().SetText( text );
				GetPopupWindow1().In();
				// Back is blocked while the popup is open so the scene cannot leave mid-dialog.
				this.IsAbleBack = false;
				while ( input_button < 0 )
				{
					input_button = GetPopupWindow1().GetTouchButton();
					yield return null;
				}
				GetPopupWindow1().Out();
				this.IsAbleBack = true;
			}
			// Reached for any response code; a non-Ok reply shows no popup and just re-enables
			// input.
			this.m_gui.EnableTouchCheck( true , true );
			this.m_req = null;
			this.m_bIsWaitRes = -1;
		}

		public override void Sleep()
		{
			this.m_gui.Off();
			this.m_caption.Off();
		}

		public override void Resume()
		{
			this.m_gui.In();
			this.m_caption.In();
		}

		public override void Leave()
		{
			this.Release();
			this.Parent.PopScene();
		}

		public override void Release()
		{
			if( this.m_gui != null		)	{ this.m_gui.Off(); }
			if( this.m_caption != null )	{ this.m_caption.Off(); }

		}

		public override void DoFinalize()
		{
			if( this.m_gui != null )		{ this.m_gui.Delete(); }
			if( this.m_caption != null ){	this.m_caption.Delete(); }
		}
		
		
		/// <summary>
		/// The overlay and exclusive touch priority are pushed only when no session is open, so
		/// reopening the keyboard does not stack them; OnGuiUpdate pops them once, on completion.
		/// </summary>
		public void  AwakeKeyboard()
		{

			if(isKeyboard == false)
			{
				this.GetGlobal().Overlay.In();
				this.PushTouchPriority( "POPUP5", "EXCLUSIVE" );
				this.IsAbleBack = false;
			}
			isKeyboard = true;
			// Each call opens a new keyboard with empty text, replacing any earlier handle.
			keyboard = TouchScreenKeyboard.Open( string.Empty, TouchScreenKeyboardType.Default );
			
		}

		public bool IsKeyboardEnd()
		{
			return keyboard.done;
		}

		/// <summary>
		/// Returns empty until a keyboard exists and has been closed, which is how
		/// SendButtonDelegate ignores sends made before any input.
		/// </summary>
		public string GetInputText()
		{
			if( keyboard != null )
			{
				if( keyboard.done )
				{
					return keyboard.text;
				}
			}
			return string.Empty;
		}
		public int GetInputTextLength()
		{
			if( keyboard.done )
			{
				return keyboard.text.Length;
			}
			return 0;
		}
	
		/// <summary>
		/// Code length picks the request: 9 characters go to the invite protocol, 11 to the serial
		/// protocol, and any other length shows the format error popup. For example, "ABCDEFGHI"
		/// has length 9 and is sent as an invite code.
		/// </summary>
		public void Request()
		{
			string value =  this.m_gui.GetSendText();
			int len = value.Length;
			
			if( len == 9 )
			{
				this.InviteRequest( value );
			}
			else if( len == 11 )
			{
				this.SerialRequest( value );
			}
			else
			{
				this.m_bIsWaitRes = 99;
				this.m_async_wait_res = this.AsyncDispCodeErr();
				// Input on the GUI stays off until the error popup is closed.
				this.m_gui.EnableTouchCheck( false , true );
			}
		}
		
		private void InviteRequest( string code )
		{
			// プロトコルクラス生成
			this.m_ProtoInvite = new InviteInput();

			// リクエスト値調整
			this.m_ProtoInvite.request_.Code = code;

			// サーバに送信
			this.m_ProtoInvite.Send();

			// レスポンスチェック
			this.m_req = this.m_ProtoInvite;
			
			// 0 marks an invite request for AsyncCheckResponse's message choice, and a value other
			// than -1 turns on response pumping in DoUpdate.
			this.m_bIsWaitRes = 0;
			this.m_async_wait_res = this.AsyncCheckResponse();
			this.m_gui.EnableTouchCheck( false , true );
		}
		
		private void SerialRequest( string code )
		{
			// プロトコルクラス生成
			this.m_ProtoSerial = new SerialCodeInput();

			// リクエスト値調整
			this.m_ProtoSerial.request_.Code = code;

			// サーバに送信
			this.m_ProtoSerial.Send();

			// レスポンスチェック
			this.m_req = this.m_ProtoSerial;

			// 1 marks a serial request.
			this.m_bIsWaitRes = 1;
			this.m_async_wait_res = this.AsyncCheckResponse();
			this.m_gui.EnableTouchCheck( false , true );
		}
		
		private System.Collections.IEnumerator AsyncDispCodeErr()
		{
			int input_button = -1;
			string text = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "uf_invcode_05" );

		    GetPopupWindow1().SetText( text );
			GetPopupWindow1().In();
			this.IsAbleBack = false;
			while ( input_button < 0 )
			{
				input_button = GetPopupWindow1().GetTouchButton();
				yield return null;
			}
			GetPopupWindow1().Out();
			this.IsAbleBack = true;
			
			this.m_gui.EnableTouchCheck( true , true );
			// Back to idle, which stops DoUpdate from pumping.
			this.m_bIsWaitRes = -1;
		}
		
		void ExportString(string exportData)
		{
		}
		
		private class CaptionButtonDelegate : InputDelegate
		{
			public CaptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				LocalSceneBase parent = (LocalSceneBase)this.ParentScene;
				parent.Leave();
				return false;
			}
		}
		private class InvitationCodeButtonDelegate : InputDelegate
		{
			public InvitationCodeButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				return false;
			}
		}
		private class SendButtonDelegate : InputDelegate
		{
			public SendButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				InvitationScene parent = (InvitationScene)this.ParentScene;
				// The keyboard must have produced text first, but the code actually sent is read
				// from the GUI field in Request.
				if( parent.GetInputText() != null && parent.GetInputText()!=string.Empty )
				{
					parent.Request();
					
				}
				return false;
			}
		}
		private class TextDelegate : InputDelegate
		{
			public TextDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
			public override bool AnimeEndFunc( params object[] param )
			{
				InvitationScene parent = (InvitationScene)this.ParentScene;
				parent.AwakeKeyboard();
				return false;
			}
		}
		

		private clQGuiFriendInviteCode m_gui = null;
		private clQGuiMenuCaption		m_caption = null;

		private LandeLor.Net.NetBase		m_req;
		private LandeLor.Net.InviteInput	m_ProtoInvite;
		private LandeLor.Net.SerialCodeInput	m_ProtoSerial;

		private System.Collections.IEnumerator			m_async_func = null;
		private System.Collections.IEnumerator			m_async_wait_res = null;
		/// <summary>
		/// -1 idle, 0 invite request pending, 1 serial request pending, 99 format error popup
		/// showing.
		/// </summary>
		private int m_bIsWaitRes = -1;
		
		private bool isKeyboard = false;
		private TouchScreenKeyboard keyboard = null;
	}
}
