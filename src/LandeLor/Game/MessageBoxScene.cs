/*
 * Lists server messages page by page and opens a detail scene for the tapped entry. The Awake
 * stage pumps AsyncDataLoad until the widgets and static layout are ready. It then switches to
 * Update and starts AsyncMessageButtonLoad, which requests the page after m_lastMessageId, builds
 * up to 30 buttons and marks recent messages new in save data. In the Update stage, RequestMore
 * starts another page load when the server reports more and the list is scrolled near its end;
 * m_bIsWaitReq holds off a second load while one runs. Every received page is kept in m_pages so a
 * flat button index can be mapped back to its message.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;
using LandeLor.Net;


namespace LandeLor.Game
{
	public class MessageBoxScene : LocalSceneBase
	{
        public MessageBoxScene( LandeLor.Game.LocalSceneList parent ): base( parent )
        {
            this.SetPermitBtnTouch( false );
        }
        private MessageBoxScene() : base( null ){}

		public bool IsLocal
		{
			get;set;
		}
		
		/// <summary>
		/// Sets the parent and map root; only with a map root does the scene build the static
		/// layout and fade POPUP1 around loads.
		/// </summary>
		public void InitHome( LocalSceneList parent ,clQGuiMapRootEx root_ui )
		{
			this.Init( parent );
			this.m_map_root = root_ui;
			if( this.m_map_root != null ) { Singleton<BelratorGlobal>.Instance.CreateStaticLayout(); }
		}

        public override void DoAwake()
        {
            this.m_gui		=   new clQGuiMessageBoxList();
            this.m_caption	=   new clQGuiMenuCaption2( PostRenderManager.emGuiLayer.POPUP4 );
            this.m_bg		=   new clQGuiBackGround( PostRenderManager.emGuiLayer.BACKGROUND );
            
            this.m_buttons = new List<clQGuiMessageBoxListButton>();
            this.m_infos = new List<MessageBoxScene.stMessageInfo>();            

	        this.m_gui.Load();
            this.m_caption.Load();
            this.m_bg.Load();
            
            this.m_caption.SetDelegate( new CaptionButtonDelegate( this ) );

            this.m_async_func = this.AsyncDataLoad();

            this.m_gui.SetDelegate( new MenuButtonDelegate( this ) );
            
            // Exclusive touch for the list layer; Release pops it, so each DoAwake must be matched
            // by one Release.
            GameManager.Instance.QguiManager.PushTouchPriority( this.m_gui.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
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
                    // The state changes before the first page is requested, so the Update branch
                    // pumps that first load.
                    this.SceneState = LocalSceneBase.STATE.eState_Update;
                    //読み込み完了時
                    this.m_async_func = this.AsyncMessageButtonLoad();

                }
                break;

            case LocalSceneBase.STATE.eState_Update:
                //常時駆動処理
                if( this.m_async_func != null )
                {
                    if ( this.m_async_func.MoveNext() == false ) { this.m_async_func = null; }
                }
                // m_bIsWaitReq is set here and cleared only at the end of AsyncMessageButtonLoad,
                // so no further page load starts until the current one finishes.
                if( this.RequestMore() == true && this.m_bIsWaitReq==false)
                {
                	this.m_async_func = this.AsyncMessageButtonLoad();
                	this.m_bIsWaitReq = true;
                }
                break;
            }
        }

        public override void Sleep()
        {
        	// Shows the main menu while a detail scene sits on top; Resume puts it back into
        	// button-only mode.
        	if( Singleton<BelratorGlobal>.Instance.MainMenu != null )
			{
				Singleton<BelratorGlobal>.Instance.MainMenu.In();
			}
            this.m_caption.Off();
            this.m_gui.Off();
            this.m_bg.Off();
        }
        
        public override void Resume()
        {
            if (this.m_bg != null)
            {
                this.m_bg.In();
            }

            if (Singleton<BelratorGlobal>.Instance.MainMenu != null)
            {
                Singleton<BelratorGlobal>.Instance.MainMenu.DispButtonOnly();
            }
            this.m_caption.In();
            this.m_gui.In();
            // Restarting AsyncDataLoad shows the widgets and caption text again after returning
            // from a detail scene; the Update branch pumps it.
            this.m_async_func = this.AsyncDataLoad();

        }

        public override void Leave()
        {
            this.Release();
            this.Parent.PopScene();
        }

        public override void Release()
        {
        	if (this.m_bg != null)
            {
            	// AsyncDataLoad moves the background to DEFAULT, so its layer is put back before
            	// it is turned off.
            	this.m_bg.Layer = PostRenderManager.emGuiLayer.BACKGROUND;
                this.m_bg.Off();
            }

        	if( Singleton<BelratorGlobal>.Instance.MainMenu != null )
			{
				Singleton<BelratorGlobal>.Instance.MainMenu.In();
			}
            if( this.m_caption != null)			{ this.m_caption.Off(); }
            if( this.m_gui != null)				{ this.m_gui.Off(); }
			GameManager.Instance.QguiManager.PopTouchPriority();
        }

        public override void DoFinalize()
        {
            if( this.m_caption != null)    {   this.m_caption.Delete(); }
            if( this.m_gui != null)        {   this.m_gui.Delete(); }
            if( this.m_bg != null)         {   this.m_bg.Delete(); }
        }

        
        
        private System.Collections.IEnumerator AsyncDataLoad()
        {
			// 説明文が読み込みが完了までロード中
			GameManager.Instance.LoadingInfo = true;

            // フェードアウト開始
            if (this.m_map_root != null) { PostRenderManager.FadeOut( PostRenderManager.emGuiLayer.POPUP1 ); }
            // Waits for all three widgets and the shared static layout before setting text or
            // showing anything.
            while ( !this.m_gui.IsReady() || !this.m_caption.IsReady() || !this.m_bg.IsReady() || !Singleton<BelratorGlobal>.Instance.IsReadyStaticLayout() ) { yield return null; }
            
            this.m_caption.ChangeText ( "T_my_menu", "mm_msgbox_lbl_biglbl" );

			if( Singleton<BelratorGlobal>.Instance.MainMenu != null )
			{
				Singleton<BelratorGlobal>.Instance.MainMenu.DispButtonOnly();
			}
            this.m_gui.In();
			this.m_caption.In();
            this.m_bg.Layer = PostRenderManager.emGuiLayer.DEFAULT;
            this.m_bg.In();

			GameManager.Instance.LoadingInfo = false;

            if (this.m_map_root != null) { PostRenderManager.FadeIn(PostRenderManager.emGuiLayer.POPUP1); }

		}
		
		private System.Collections.IEnumerator AsyncMessageButtonLoad()
		{
			GameManager.Instance.LoadingInfo = true;

            // フェードアウト開始
            if (this.m_map_root != null) { PostRenderManager.FadeOut( PostRenderManager.emGuiLayer.POPUP1 ); }

			// プロトコルを発行
			this.SendGetMessageBox( 0, m_lastMessageId );

			// 通信が終わるまで待つ
			while ( this.m_proto.IsRun() ) { yield return null; }

			// buttons holds only this page's new buttons, while m_buttons accumulates every page
			// for RequestMore's count.
			List<clQGuiMessageBoxListButton> buttons = new List<clQGuiMessageBoxListButton>();
			List<MessageBoxScene.stMessageInfo> infoList = new List<MessageBoxScene.stMessageInfo>();
			m_messageSum = this.m_proto.response_.InformationDataList.Count;
			// Each response is kept so GotoMessageDispScene can reach messages from earlier pages.
			this.m_pages.Add( this.m_proto );
			int messageNum = this.getMessageNum();
			// A page shows at most 30 entries; GotoMessageDispScene applies the same cap when
			// mapping indexes.
			if( messageNum > 30 )
			{
				messageNum = 30;
			}
			for( int i = 0; i < messageNum; i++ )
			{
				MessageBoxScene.stMessageInfo info = new MessageBoxScene.stMessageInfo();
				info.type = this.m_proto.response_.InformationDataList[i].Type;
				info.title = this.m_proto.response_.InformationDataList[i].Subject;
				info.date = LanbeTix.Utility.GetDayStringFromUNIXTime(m_proto.response_.InformationDataList[i].Time);
				info.message = this.m_proto.response_.InformationDataList[i].Body;
				
				long nowTime = Utility.GetCurrentUnixTime();
				long elapsedTime = nowTime - this.m_proto.response_.InformationDataList[i].Time;
				
				// Messages younger than m_limitDay seconds are flagged new in save data and older
				// ones are cleared, and is_new is read back from the saved flag. A message sent 2
				// days ago has elapsedTime 172800, below 259200, so it is marked new.
				if(elapsedTime < m_limitDay)
				{
					Singleton<BelratorGlobal>.Instance.SaveData.SaveMessageFlag( (uint)(this.m_proto.response_.InformationDataList[i].Id), true );
				}
				else
				{
					Singleton<BelratorGlobal>.Instance.SaveData.SaveMessageFlag( (uint)(this.m_proto.response_.InformationDataList[i].Id), false );
				}
				info.is_new = Singleton<BelratorGlobal>.Instance.SaveData.CheckMessageFlag( (uint)(this.m_proto.response_.InformationDataList[i].Id) );
				// The Id of the last shown entry becomes the base Id for the next page request.
				if( i == messageNum-1 )
				{
					this.m_lastMessageId = (int)this.m_proto.response_.InformationDataList[i].Id;
				}
				
				infoList.Add( info );
			}
			
			for( int i = 0; i < messageNum; i++ )
			{
				clQGuiMessageBoxListButton button = new clQGuiMessageBoxListButton();
				button.Load();
				this.m_buttons.Add( button );
				buttons.Add( button );
			}

			// 読み込み終わるまで待機
			bool is_ready = false;
			// Polls each new button once per frame until all have loaded; the loop always yields
			// at least once.
			while ( !is_ready )
			{
				is_ready = true;
				foreach ( clQGuiMessageBoxListButton button in buttons )
				{
					is_ready &= button.IsReady();
				}
				yield return null;
			}

			for( int i = 0; i < buttons.Count; i++ )
			{
				//ボタンを適切に配置。。
				buttons[i].SetMessageType( 0 );
				buttons[i].SetTitleText( infoList[i].title );
				buttons[i].SetDate( infoList[i].date );
				// The stored type is passed minus one, so type 1 becomes category 0.
				buttons[i].SetMessageCategory( infoList[i].type - 1 );
				buttons[i].SetDispNew( infoList[i].is_new );
				buttons[i].In();
				this.m_gui.AddBtn( buttons[i] );
			}
			// Clearing this lets DoUpdate's RequestMore check start the next page.
			m_bIsWaitReq = false;
			this.SetPermitBtnTouch(true);
            // フェードイン
            if (this.m_map_root != null) { PostRenderManager.FadeIn(PostRenderManager.emGuiLayer.POPUP1); }

            // 読み込み中オフ
			GameManager.Instance.LoadingInfo = false;

		}
		
		/// <summary>
		/// True only when the last response's IsNext is 1 and the scroll position is within 10 of
		/// the total button count; with 30 buttons, a scroll position of 20 or more triggers a
		/// load.
		/// </summary>
		public bool RequestMore()
		{
			bool retval = false;
			
			long isNext = this.m_proto.response_.IsNext;
			if( isNext == 1 )
			{
				int scrollPos = (int)m_gui.GetScrollPos();
				if( scrollPos >= (m_buttons.Count - 10) )
				{
					retval = true;
				}
			}
			return retval;
		}
		

		public void SetMapRootUiInfoNum( int num )
		{
            this.m_map_root.SetInfoNum( num );
		}

        /// <summary>
        /// Creates a fresh InfomationList on each call, so m_proto refers to the latest request and
        /// earlier ones survive only in m_pages.
        /// </summary>
        private void SendGetMessageBox( long dir, long id )
    	{
    		m_proto = new LandeLor.Net.InfomationList();
    	
    		// リクエスト値調整
    		this.m_proto.request_.GetDir = dir;
    		this.m_proto.request_.BaseId = id;
    	
    	
    		// サーバに送信
    		this.m_proto.Send();
    	}

		private int getMessageNum()
		{
			return this.m_proto.response_.InformationDataList.Count;
		}
		
		/// <summary>
		/// Walks the stored pages in order, subtracting each page's shown count until the index
		/// falls inside one. With pages of 30 and 12 entries, index 35 skips the first page and
		/// opens entry 5 of the second. An index past all pages opens nothing.
		/// </summary>
		private void GotoMessageDispScene( int index )
		{
			foreach( LandeLor.Net.InfomationList page in this.m_pages )
			{
				int n = Math.Min( page.response_.InformationDataList.Count, 30 );
				if( index < n )
				{
					this.Parent.PushScene ( new MessageDispScene( Parent ,page.response_.InformationDataList[index], (uint)(page.response_.InformationDataList[index].Id) ) );
					return;
				}
				index -= n;
			}
		}
		
        private class MenuButtonDelegate : InputDelegate
        {
            public MenuButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) {}
            public override bool AnimeEndFunc( params object[] param )
            {
                MessageBoxScene parent = (MessageBoxScene)this.ParentScene;
				// The first parameter is parsed from its string form as the flat button index
				// across all pages.
				int value = int.Parse( param[0].ToString() );
				parent.GotoMessageDispScene( value );
                parent.IsLocal = true;
                return false;
            }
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

        private clQGuiMessageBoxList            m_gui = null;
        private clQGuiMenuCaption2              m_caption = null;
        private clQGuiMapRootEx                 m_map_root = null;
        private clQGuiBackGround                m_bg = null;
		
		
		private List<clQGuiMessageBoxListButton> m_buttons;
		private List<MessageBoxScene.stMessageInfo> m_infos;
		
		//データ読み込み時に使用
		private System.Collections.IEnumerator m_async_func = null;
		private LandeLor.Net.InfomationList m_proto;
		private List<LandeLor.Net.InfomationList> m_pages = new List<LandeLor.Net.InfomationList>();
		
		private int m_lastMessageId = 0;
		private int m_messageSum = 0;
		
		private struct stMessageInfo
    	{
    		public long type;
    		public string date;
    		public string title;
    		public string message;
    		public bool is_new;
    	}
		
		/// <summary>
		/// 259200 seconds is 3 × 86400, compared against each message's age in seconds.
		/// </summary>
		private const int m_limitDay = 259200;//3日付で「new」を表示
		
		private bool m_bIsWaitReq = false;

	}
}
