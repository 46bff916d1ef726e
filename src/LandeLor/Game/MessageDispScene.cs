/*
 * Shows one server message in full, with an overlay behind it. The constructor takes the message
 * data and its Id. DoAwake loads the message widget and overlay and borrows the shared caption
 * from BelratorGlobal. The Awake stage pumps AsyncDataLoad until the widgets are ready. The Update
 * stage then pumps AsyncMessageLoad, which fills in the text, title, category and date, shows the
 * new marker and then clears the new flag in save data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LandeLor.Net;

namespace LandeLor.Game
{
    public class MessageDispScene : LocalSceneBase
    {

        public MessageDispScene( LandeLor.Game.LocalSceneList parent ,LandeLor.Net.InfomationList.Response.InformationData info, uint msgId ) : base( parent )
        {
			m_info = info;
			m_msgId = msgId;
            this.SetPermitBtnTouch( false );
        }

        public override void DoAwake()
        {
            this.m_gui	= new clQGuiMessageBoxMessage();
	        this.m_gui.Load();
        	
            // The caption belongs to BelratorGlobal, so this scene turns it on and off but does
            // not delete it in DoFinalize.
            this.m_qgui_caption = Singleton<BelratorGlobal>.Instance.Caption;
            // Replacing the shared caption's delegate routes its button to this scene's Leave.
            this.m_qgui_caption.SetDelegate( new CaptionButtonDelegate( this ) );
            
            this.m_overlay	= new clQGuiBackGroundOverlay( PostRenderManager.emGuiLayer.POPUP3 );
            this.m_overlay.Load();

			this.m_async_func = this.AsyncDataLoad();

			// Exclusive touch for the message layer; Release pops it.
			GameManager.Instance.QguiManager.PushTouchPriority( this.m_gui.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
        }

        public bool IsLocal
        {
            get;set;
        }

        public override void DoUpdate()
        {
            switch (this.SceneState)
            {
            case LocalSceneBase.STATE.eState_Awake:
                if (this.m_async_func == null)
                {
                    //シーン開始時処理
                    this.DoAwake();
                }
                else if (this.m_async_func.MoveNext() == false)
                {
                    this.SceneState = LocalSceneBase.STATE.eState_Update;
                    //読み込み完了時
					this.m_async_func = this.AsyncMessageLoad();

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
        }

        public override void Sleep()
        {
            this.m_qgui_caption.Off();
            this.m_gui.Off();
            if( this.m_overlay != null)             { this.m_overlay.Off(); }
        }

        public override void Resume()
        {
            this.m_qgui_caption.In();
            this.m_gui.In();
            if( this.m_overlay != null)             { this.m_overlay.In(); }
        }

        public override void Leave()
        {
            this.Release();
            this.Parent.PopScene();
        }

        public override void Release()
        {
            if( this.m_qgui_caption != null )	{ this.m_qgui_caption.Off(); }
            if( this.m_gui != null )			{ this.m_gui.Off(); }
            if( this.m_overlay != null)		    
			{ 
				this.m_overlay.Layer = PostRenderManager.emGuiLayer.POPUP3;
				this.m_overlay.Off(); 
				
			}
			// Pops the priority pushed in DoAwake; Leave calls this once before popping the scene.
			GameManager.Instance.QguiManager.PopTouchPriority();			
        }

		public override void DoFinalize()
        {
            if( this.m_gui != null )        { this.m_gui.Delete(); }
        }

		
		
		private System.Collections.IEnumerator AsyncDataLoad()
        {
			// 説明文が読み込みが完了までロード中
			GameManager.Instance.LoadingInfo = true;
			// The overlay is shown only after all three widgets report ready.
			while ( !this.m_gui.IsReady() || !this.m_qgui_caption.IsReady() || !this.m_overlay.IsReady() ) { yield return null; }

			string txt = Singleton<MessageManager>.Instance.GetMessage( "T_my_menu", "message_title" );
			this.m_qgui_caption.ChangeText( txt );
	        this.m_overlay.In();
		}
		
		private System.Collections.IEnumerator AsyncMessageLoad()
		{
			// The text widget is created here, once m_gui is ready, and added into it after it
			// loads.
			this.m_MessageText	= new clQGuiMessageBoxMessageText();
	        this.m_MessageText.Load();
			while ( !this.m_MessageText.IsReady() ) { yield return null; }
	       	this.m_MessageText.SetMessage( m_info.Body );
	        this.m_gui.AddText( this.m_MessageText );
	        this.m_gui.SetTitleText( m_info.Subject );
	        // Type is shifted down by one, the same mapping the list uses for its category.
	        this.m_gui.SetMessageCategory( (int)m_info.Type -1 );
	        this.m_gui.SetMessageDate( LanbeTix.Utility.GetDayStringFromUNIXTime(m_info.Time) );
	        // The new marker is read before the flag is cleared below, so it still shows on this
	        // view.
	        this.m_gui.SetDispNew( Singleton<BelratorGlobal>.Instance.SaveData.CheckMessageFlag( m_msgId ) );
	        this.m_gui.In();
			this.m_qgui_caption.In();
			Singleton<BelratorGlobal>.Instance.SaveData.SaveMessageFlag( m_msgId, false );
	        // Touch is enabled only after the content is filled in and shown.
	        this.SetPermitBtnTouch(true);
			
			GameManager.Instance.LoadingInfo = false;
		}

		
		
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
            public override bool AnimeEndFunc( params object[] param )
            {
                //コンテンツ内移動を行うのでローカルCaptionは使用しません。
                LocalSceneBase parent = (LocalSceneBase)this.ParentScene;
                // Leave releases the widgets and touch priority, then pops this scene so the list
                // below resumes.
                parent.Leave();
                return false;
            }
        }

        private clQGuiMessageBoxMessage          		m_gui = null;
		private clQGuiMessageBoxMessageText				m_MessageText = null;
        private clQGuiMenuCaption                  m_qgui_caption = null;
        private clQGuiBackGroundOverlay         m_overlay = null;
        
		private LandeLor.Net.InfomationList.Response.InformationData m_info;
		/// <summary>
		/// Save-data key for this message's new flag, read and cleared in AsyncMessageLoad.
		/// </summary>
		private uint m_msgId;
        //データ読み込み時に使用
        private System.Collections.IEnumerator m_async_func = null;

    }
}
