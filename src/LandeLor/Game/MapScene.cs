/*
 * Drives the quest map screen: it builds the map, caption, overlay and quest-list GUIs, runs the
 * Lua script "Lua/Map/Map.lua", and exposes helpers that the script calls to send server requests,
 * open sub-scenes and read results. Server work goes through small wrapper classes (MapList,
 * QuestList, KeyUseResuest, clGachaRedisplay) that are sent once and then polled each frame
 * through Wait or IsRun. Sub-scenes are pushed onto a LocalSceneList stack that receives input and
 * updates ahead of the Lua script. Results from those sub-scenes come back through callbacks wired
 * in DoAwake into fields read by the PartyNo and Helper properties. Leaving the scene unwinds that
 * stack one scene per frame before releasing the GUIs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LandeLor.Net;
using LandeLor.Game.Common;

namespace LandeLor.Game
{
	/// <summary>
	/// Scene component for the map screen; its lifecycle runs DoAwake, then DoStart, then
	/// DoUpdateMain each frame, and DoUpdateLeave repeatedly until it returns true.
	/// </summary>
	public class MapScene : GameSceneBase
	{
		//
		// Member Variables
		//

		private CaptionButtonDelegate cap_btn_delegate;

		private clQGuiBackGroundOverlay m_qgui_overlay;

		private clQGuiMapContainerEx m_qgui_map_container;
		private clQGuiMapRootEx m_qgui_map_root;

		public clQGuiMenuCaption m_qgui_caption;
		private clQGuiQuestList m_qgui_quest_list;

		/// <summary>
		/// Receives the string result from the active local scene through SetLocalReturnValue.
		/// </summary>
		private string m_local_scene_return = string.Empty;
		/// <summary>
		/// Stack of local scenes shown over the map; the top entry gets back-key input and is
		/// released first on leave.
		/// </summary>
		public LocalSceneList m_local_scene;
		public int m_local_scene_return2 = 0;

		// 前処理のシーケンス番号保持変数
		private uint 	m_pre_sequence = 0u;

		/// <summary>
		/// True only on a frame where the back key was pressed with no local scene open and no web
		/// view visible; any frame without a back press clears it.
		/// </summary>
		private bool	m_is_back_key;

		// 処理するシーケンスの番号
		public int PRE_SEQ_PROLOGUE 			= 1;
		public int PRE_SEQ_SUMMON_REDISPLAY		= 2;
		public int PRE_SEQ_QUEST_REWARD			= 4;
		public int PRE_SEQ_EVENT_RESULT			= 5;		// イベント報酬
		public int PRE_SEQ_LOGIN_BONUS			= 7;		// ログインボーナス
		public int PRE_SEQ_ACHIEVEMENT			= 10;
		public int PRE_SEQ_POPUP_WINDOW			= 13;
		public int PRE_SEQ_REVIEW_WRITE			= 15;
		public int PRE_SEQ_QUEST_CONTINUE		= 17;
		public int PRE_SEQ_INFORMATION			= 19;
		public int PRE_SEQ_TUTORIAL				= 21;
		public int PRE_SEQ_MAP_CHANGE			= 23;	// マップ切り替え
		public int PRE_SEQ_MAP_ANIMATION		= 25;	// マップ更新アニメーション
		public int PRE_SEQ_FROM_TOURNAMENT		= 29;	// 武神舞踏会から来た
		public int PRE_SEQ_FROM_SUBJUGATION		= 30;	// 魔神討伐(魔神降臨)から来た
		public int PRE_SEQ_RE_ENTER				= 32;	// シーンの再表示が必要か


		/// <summary>
		/// 指定したシーケンスを有効にする。
		/// </summary>
		public void SetPreSequence( int no )
		{
			// Each sequence number maps to one bit, bit no-1, so numbers 1 to 32 fit the uint. For
			// example, PRE_SEQ_QUEST_REWARD (4) sets bit 3, adding 8. Setting one number twice has
			// no extra effect.
			this.m_pre_sequence |= 1u << ( no - 1 );
		}

		public bool IsPrologue()
		{
			// Reads the prologue bit without clearing it, unlike GetPreSequenceNo.
			return ( this.m_pre_sequence & ( 1u << ( PRE_SEQ_PROLOGUE - 1 ) ) ) != 0;
		}

		/// <summary>
		/// Pops the lowest pending sequence and returns its number, or 0 when none is pending. With
		/// QUEST_REWARD (4) and LOGIN_BONUS (7) set, m_pre_sequence is 72. The first call returns 4
		/// and leaves 64, the second returns 7, and the third returns 0. Lower-numbered sequences
		/// therefore always run first.
		/// </summary>
		public int GetPreSequenceNo()
		{
			int result = 0;

			for( int cnt = 1; cnt <= 32; cnt++ )
			{
				uint mask = 1u << ( cnt - 1 );

				if( ( m_pre_sequence & mask ) != 0u )
				{
					// Clearing the bit before returning makes each set sequence come back exactly
					// once.
					m_pre_sequence &= ~mask;
					result = cnt;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Party and helper choices written by SetPartySelectParam and SetHelperUserNameParam when
		/// a local scene reports its result; they stay at their defaults until then.
		/// </summary>
		private int				m_party_no;
		private int				m_helper_unique_id;
		private int				m_helper_user_id;
		private int				m_follow_kind;
		private string			m_helper_user_name = string.Empty;

		public int PartyNo {
			get{ return m_party_no; }
		}
		public int HelperCharaID {
			get{ return m_helper_unique_id; }
		}
		public int HelperUserID {
			get{ return m_helper_user_id; }
		}
		public int HelperFollowType {
			get{ return m_follow_kind; }
		}

		public string HelperUserName {
			get { return m_helper_user_name; }
		}

		public override bool PermitBtnTouch()
		{
			return permitBtnTouch;
		}

		//
		// MonoBehaviour member functions
		//

		protected override void DoAwake()
		{
			// ローディング開始
			GameManager.Instance.LoadingInfo = true;

			// キャプション画像の読み込み等は ComponentTranslater で行っているので読まない

			InitializeCommonGui();	// NowLoading、背景スクリーン、カットインGUIの実体生成

			// The list is built and all four result callbacks are attached before its DoAwake
			// runs, so any scene it creates can already report back.
			this.m_local_scene = new LocalSceneList( this );
			m_local_scene.SetReturnValueFunc = this.SetLocalReturnValue;
			m_local_scene.SetReturnValueInt4Func = this.SetPartySelectParam;
			m_local_scene.SetReturnValueStr1Func = this.SetHelperUserNameParam;
			m_local_scene.SetReturnPermitBtnTouch = this.SetPermitBtnTouchParam;
			m_local_scene.DoAwake();


			#region Map Retina
			//MapSceneViewへの適応処理
			LanbeTix.Gfx.PostRenderManager.Instance.SetLetterBoxDisplay( false );
			#endregion	//Map

			// The web view is created at wake time with CallbackWebView as its handler; later code
			// destroys and recreates it rather than hiding it.
			GameManager.Instance.CreateWebView(CallbackWebView);
		}


		protected override void DoStart()
		{
			base.DoStart();

			// The map container sits on the BACKGROUND layer and the map root on DEFAULT, so
			// banners and buttons draw above the map art.
			this.m_qgui_map_container = new clQGuiMapContainerEx( LanbeTix.Gfx.PostRenderManager.emGuiLayer.BACKGROUND );
			this.m_qgui_map_container.Load();

			this.m_qgui_map_root = new clQGuiMapRootEx( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
			this.m_qgui_map_root.Load();
			// Banner touches on the map root are routed through a BunnerTouchDelegate bound to
			// this scene.
			this.m_qgui_map_root.SetDelegate( new BunnerTouchDelegate( this ) );

			this.cap_btn_delegate = new CaptionButtonDelegate(this);
			// The caption and overlay are shared objects from BelratorGlobal, not created here,
			// which is why DoUpdateLeave only turns them off and does not delete them.
			this.m_qgui_caption = BelratorGlobal.Instance.Caption;
			this.m_qgui_caption.SetDelegate(this.cap_btn_delegate);
			m_qgui_overlay = BelratorGlobal.Instance.Overlay;

			this.m_qgui_quest_list = new clQGuiQuestList( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3 );
			this.m_qgui_quest_list.Load();

			// Lua is initialised last, after every GUI object is created and has started loading.
			InitializeLua( "Lua/Map/Map.lua" );
		}

		/// <summary>
		/// A Lua function that does not exist is ignored silently; the arguments are passed to the
		/// script as (type, id).
		/// </summary>
		public void CallLuaFunction( string func, string type, long id )
		{
			LuaInterface.LuaFunction f = m_lua.GetFunction( func );
			if( f != null )
			{
				f.Call( new object[]{ type, id } );
			}
		}

		/// <summary>
		/// Local scenes may install their own delegate on the shared caption, so this puts the
		/// map's delegate back when returning.
		/// </summary>
		public void ResumeFromLocalScene()
		{
			this.m_qgui_caption.SetDelegate(this.cap_btn_delegate);
		}

		/// <summary>
		/// Maps stack vertically as 2, then 1, then 3. Going up from 2 gives 1, and from 1 gives 3.
		/// Map 3 or any unknown id gives -1, meaning there is no map above.
		/// </summary>
		public int GetUpperNextMapId( int NowMapId )
		{
			int NextMapId = -1;
			switch (NowMapId) {
			case 1:
				NextMapId = 3;
				break;
			case 2:
				NextMapId = 1;
				break;
			case 3:
				NextMapId = -1;
				break;
			}
			return NextMapId;
		}

		/// <summary>
		/// The reverse of GetUpperNextMapId: 3 goes down to 1, and 1 goes down to 2. Map 2 or any
		/// unknown id gives -1.
		/// </summary>
		public int GetLowerNextMapId( int NowMapId )
		{
			int NextMapId = -1;
			switch (NowMapId) {
			case 1:
				NextMapId = 2;
				break;
			case 2:
				NextMapId = -1;
				break;
			case 3:
				NextMapId = 1;
				break;
			}
			return NextMapId;
		}

		/// <summary>
		/// WebViewプラグイン呼び出し時に渡されるコールバック
		/// </summary>
		/// <param name="msg">Message.</param>
		private void CallbackWebView(string msg) {
			Debug.Log("callback : " + msg);

			// Any message containing "EXIT" means the page was closed, so the web view is rebuilt
			// to be ready for the next open.
			if (msg.IndexOf("EXIT") >= 0) {
				// ×ボタンで閉じられた場合再生成
				GameManager.Instance.DestroyWebView();
				GameManager.Instance.CreateWebView(CallbackWebView);
			} else {
				// ":"で区切られているメッセージの場合は中にもう一つメッセージが入っている可能性がある
				string[] messages = msg.Split(':');

				// Only messages with at least three ':' parts are handled. For example,
				// "x:open,42:y" has the command "open,42" in its second part; shorter messages are
				// ignored.
				if (messages.Length > 2) {
					//メッセージを","で分割
					string[] commands = messages[1].Split(',');
					// The command needs both a type and an id; fewer than two comma fields drops
					// the message.
					if (commands.Length < 2)
					{
						return;
					}
					// ×ボタンで閉じられた場合再生成
					if (commands[0].IndexOf("EXIT") >= 0) {
						GameManager.Instance.DestroyWebView();
						GameManager.Instance.CreateWebView(CallbackWebView);
					} else {
						string type = commands[0];
						// A non-numeric id makes long.Parse throw; with the example above, the
						// type is "open" and the id is 42, and both go to Lua's BunnerCallback.
						long id = long.Parse(commands[1]);
						CallLuaFunction("BunnerCallback", type, id);
					}

					// 終わったら閉じる
					GameManager.Instance.DestroyWebView();
					// After any handled command the web view is torn down and recreated, which
					// closes the page.
					GameManager.Instance.CreateWebView(CallbackWebView);
				}
			}
		}

		/// <summary>
		/// インフォメーションを開く
		/// </summary>
		public void OpenBrowse() {
			// The information URL is read from the global data each time, so its current value is
			// used.
			GameManager.Instance.OpenWebView(GetGlobal().InformationUrl);
		}

		/// <summary>
		/// Sends the map-list request at once; the caller polls Wait on the returned object.
		/// </summary>
		public MapList RequestMapList( int mapId )
		{
			MapList req = new MapList();
			req.Request( mapId );
			return req;
		}


		protected override void DoUpdateMain()
		{
			// Local scenes update before Lua, so the script sees their results in the same frame.
			this.m_local_scene.DoUpdate();

			UpdateLua(Time.deltaTime);

			// The back key is ignored while a network session is running, so a request is never
			// cut off by navigation.
			if( LanbeTix.InputManager.Instance.EdgeBackButton && ( LanbeTix.SingletonMonoBehaviour<NetGameSession>.Instance.IsRun == false ) )
			{
				// Priority order: first the top local scene, then a visible web view, and only
				// then the map itself through m_is_back_key.
				if( this.m_local_scene.Count > 0 )
				{
					m_local_scene.Current.PushBackKey();
				}
				else if( GameManager.Instance.IsVisiblityWebView() ){
					GameManager.Instance.DestroyWebView();
					GameManager.Instance.CreateWebView(CallbackWebView);
				}
				else {
					this.m_is_back_key = true;
				}
			}
			else
			{
				this.m_is_back_key = false;
			}
		}


		/// <summary>
		/// GameSceneBase::Leave() の中でメモリ解放処理を行っているので、メモリリーク注意
		/// </summary>
		/// <returns></returns>
		protected override bool DoUpdateLeave()
		{
			// Every GUI is turned off on each call, even on calls that return early while local
			// scenes are still unwinding.
			this.m_qgui_caption.Off();
			this.m_qgui_map_container.Off();
			this.m_qgui_map_root.Off();
			this.m_qgui_overlay.Off();
			this.m_qgui_quest_list.Off();

			// One local scene is released and popped per call, and returning false makes the
			// caller try again, so a stack of three scenes needs four calls to finish leaving.
			if( this.m_local_scene.Count > 0 )
			{
				this.m_local_scene.Current.Release();
				this.m_local_scene.PopScene();
				return false;
			}

			// The GameObject-based sub-scenes are destroyed here along with all of their
			// components; nulling the fields prevents a second destroy.
			if( this.m_giftbox_obj != null )
			{
				GameObject.Destroy( this.m_giftbox_obj );
				this.m_giftbox_obj = null;
			}

			if( this.m_infobox_obj != null )
			{
				GameObject.Destroy( this.m_infobox_obj );
				this.m_infobox_obj = null;
			}

			if( this.m_btl_party_select_obj != null )
			{
				GameObject.Destroy( this.m_btl_party_select_obj );
				this.m_btl_party_select_obj = null;
			}

			if( this.m_tour_entry_obj != null )
			{
				GameObject.Destroy( this.m_tour_entry_obj );
				this.m_tour_entry_obj = null;
			}

			if( this.m_qgui_map_container != null )
			{
				this.m_qgui_map_container.Delete();
				this.m_qgui_map_container = null;
			}

			if( this.m_qgui_map_root != null )
			{
				this.m_qgui_map_root.Delete();
				this.m_qgui_map_root = null;
			}

			if( this.m_qgui_quest_list != null )
			{
				this.m_qgui_quest_list.Delete();
				this.m_qgui_quest_list = null;
			}

			// The base leave runs only after this scene's own GUIs are deleted.
			base.DoUpdateLeave();


			if( this.GetPopupWindow1() != null )
			{
				this.GetPopupWindow1().Out();
			}

			if( this.GetPopupWindow2() != null )
			{
				this.GetPopupWindow2().Out();
			}

			// Loading is turned back on so the next scene starts behind the loading display,
			// matching DoAwake.
			GameManager.Instance.LoadingInfo = true;

			return true;
		}

		/// <summary>
		/// Roots of the sub-scenes made by the Create*SubScene methods; each is null while its
		/// sub-scene is not open.
		/// </summary>
		private GameObject	m_giftbox_obj;
		private GameObject	m_btl_party_select_obj;
		private GameObject	m_tour_entry_obj;
		private GameObject	m_gem_shop_obj;
		private GameObject	m_infobox_obj;
		private GameObject	m_magic_tour_entry_obj;

		protected override void DoOnGUI()
		{
			GameManager.Instance.QguiManager.OnGUI();
		}

		// 生成処理はこれで行う
		public void CreateLocalScene( string name )
		{
			// The class is looked up by the name "LandeLor.Game." plus name in the executing
			// assembly. Its constructor must take the LocalSceneList as its only argument.
			Assembly asm = Assembly.GetExecutingAssembly();
			LocalSceneBase scene = ( LocalSceneBase )asm.CreateInstance(
				string.Format("LandeLor.Game." + name ),
				false,
				BindingFlags.CreateInstance | BindingFlags.Default,
				null,
				new object[]{ this.m_local_scene },
				null,
				null );

			// The new scene becomes the top of the stack and starts receiving the back key and
			// updates.
			this.m_local_scene.PushScene( scene );
		}


		// ギフトサブシーン生成
		// 戻ってくるとき時の画面を作って表示させておくのが大変なので、ローカルシーンは使わず
		// 新規にサブシーンを作る方式を採用。
		// ただ、ほかのローカルシーンはGameObjectがアクティブになっているかマイナス位置に配
		// 置されているかで見え隠れを制御しているが、こちらはGameObject生成破棄で見え隠れ制御で
		// こちらのやり方のほうが筋がよいので、あわせてローカルシーンもGameObjectを動的に
		// 生成や破棄するやり方に変更すべきか？
		public void CreateGiftBoxSubScene()
		{
			// An existing GameObject is reused, but each call adds another GiftBoxScene component
			// to it before pushing that component.
			if( this.m_giftbox_obj == null )
			{
				this.m_giftbox_obj = new GameObject( "GiftBoxScene" );
			}
			GiftBoxScene scene = this.m_giftbox_obj.AddComponent<GiftBoxScene>();
			scene.Init( this.m_local_scene, m_qgui_map_root );

			// The sub-scene is pushed onto the local stack, so back-key handling and the leave
			// sequence treat it like any other local scene.
			this.m_local_scene.PushScene( scene );
		}

		/// <summary>
		/// Destroying the GameObject removes every GiftBoxScene component added to it.
		/// </summary>
		public void DestroyGiftBoxSubScene()
		{
			if( this.m_giftbox_obj != null )
			{
				GameObject.Destroy( this.m_giftbox_obj );
				this.m_giftbox_obj = null;
			}

		}

		/// <summary>
		/// Same pattern as the gift box, except GemShopScene is initialised without the map root.
		/// </summary>
		public void CreateGemShopSubScene()
		{
			if( this.m_gem_shop_obj == null )
			{
				this.m_gem_shop_obj = new GameObject( "GemShopSubScene" );
			}
			GemShopScene scene = this.m_gem_shop_obj.AddComponent<GemShopScene>();
			scene.Init( this.m_local_scene );

			this.m_local_scene.PushScene( scene );
		}

		public void DestroyGemShopSubScene()
		{
			if( this.m_gem_shop_obj != null )
			{
				GameObject.Destroy( this.m_gem_shop_obj );
				this.m_gem_shop_obj = null;
			}
		}

		// お知らせ(インフォ)サブシーン
		public void CreateInfoBoxSubScene()
		{
			// The info sub-scene reuses MessageBoxScene through its InitHome entry, with the map
			// root passed in.
			if( this.m_infobox_obj == null )
			{
				this.m_infobox_obj = new GameObject( "MessageBoxScene" );
			}
			MessageBoxScene scene = this.m_infobox_obj.AddComponent<MessageBoxScene>();
			scene.InitHome( this.m_local_scene, m_qgui_map_root );

			this.m_local_scene.PushScene( scene );
		}

		public void DestroyInfoBoxSubScene()
		{
			if( this.m_infobox_obj != null )
			{
				GameObject.Destroy( this.m_infobox_obj );
				this.m_infobox_obj = null;
			}
		}


		/// <summary>
		/// Same create-or-reuse pattern for party selection; its choice returns through
		/// SetPartySelectParam.
		/// </summary>
		public void CreateBtlPartySelectSubScene()
		{
			if( this.m_btl_party_select_obj == null )
			{
				this.m_btl_party_select_obj = new GameObject( "BtlPartySelectSubScene" );
			}
			BtlPartySelectScene scene = this.m_btl_party_select_obj.AddComponent<BtlPartySelectScene>();
			scene.Init( this.m_local_scene, m_qgui_map_root );

			this.m_local_scene.PushScene( scene );
		}

		public void DestroyBtlPartySelectSubScene()
		{
			if( this.m_btl_party_select_obj != null )
			{
				GameObject.Destroy( this.m_btl_party_select_obj );
				this.m_btl_party_select_obj = null;
			}
		}

		/// <summary>
		/// from is passed straight to TournamentEntryScene.Init to tell it where the entry began.
		/// </summary>
		public void CreateTournamentEntrySubScene(int from)
		{
			if( this.m_tour_entry_obj == null )
			{
				this.m_tour_entry_obj = new GameObject( "TournamentEntryScene" );
			}
			TournamentEntryScene scene = this.m_tour_entry_obj.AddComponent<TournamentEntryScene>();
			scene.Init( this.m_local_scene, m_qgui_map_root, from );

			this.m_local_scene.PushScene( scene );
		}

		public void DestroyTournamentEntrySubScene()
		{
			if( this.m_tour_entry_obj != null )
			{
				GameObject.Destroy( this.m_tour_entry_obj );
				this.m_tour_entry_obj = null;
			}
		}

		/// <summary>
		/// Same create-or-reuse pattern, keeping its GameObject in m_magic_tour_entry_obj.
		/// </summary>
		public void CreateSagelympicsEntrySubScene()
		{
			if( this.m_magic_tour_entry_obj == null )
			{
				this.m_magic_tour_entry_obj = new GameObject( "SagelympicsEntryScene" );
			}
			SagelympicsEntryScene scene = this.m_magic_tour_entry_obj.AddComponent<SagelympicsEntryScene>();
			scene.Init( this.m_local_scene, m_qgui_map_root );

			this.m_local_scene.PushScene( scene );
		}

		public void DestroySagelympicsEntrySubScene()
		{
			if( this.m_magic_tour_entry_obj != null )
			{
				GameObject.Destroy( this.m_magic_tour_entry_obj );
				this.m_magic_tour_entry_obj = null;
			}
		}

		public override bool IsReady()
		{
			if( !base.IsReady() )
			{
				return false;
			}

			// A GUI that is already null counts as ready, so this also works after the GUIs are
			// deleted in DoUpdateLeave.
			if( this.m_qgui_map_container != null )
			{
				if( !this.m_qgui_map_container.IsReady() )
				{
					return false;
				}
			}

			if( this.m_qgui_map_root != null )
			{
				if( !this.m_qgui_map_root.IsReady() )
				{
					return false;
				}
			}

			if( this.m_qgui_quest_list != null )
			{
				if( !this.m_qgui_quest_list.IsReady() )
				{
					return false;
				}
			}

			return true;
		}

		public clQGuiMapContainerEx GetMapContainer()
		{
			return this.m_qgui_map_container;
		}

		public clQGuiMapRootEx GetMapRootUI()
		{
			return this.m_qgui_map_root;
		}

		public clQGuiBackGroundOverlay GetBGOverlay()
		{
			return this.m_qgui_overlay;
		}

		public clQGuiQuestList GetQuestListUI()
		{
			return this.m_qgui_quest_list;
		}

		/// <summary>
		/// The request is sent on creation; poll Wait before reading quest info.
		/// </summary>
		public QuestList RequestQuestList( long mapId, long areaId )
		{
			QuestList req = new QuestList();
			if( req != null )
			{
				req.Request( mapId, areaId );
			}
			return req;
		}

		public QuestData RequestQuestData( long questId, long questType, long eventType, long partyNo,
										   long helperCharaId, long helperUserId, long helperFollowType )
		{
			QuestData data = new QuestData();
			if( data != null )
			{
				// The request is sent first, and then a provisional resume record is saved, with
				// zeros for the fields not yet known, so a failed start can still be reported
				// later.
				data.Request( questId, questType, eventType, partyNo,
							  helperCharaId, helperUserId, helperFollowType );

				//開始前のセーブ　Provisional
				QuestResumeData.SaveProvisionalDataToProfile( questId, questType, eventType, 0, 0, 0.0f );
			}
			return data;
		}

		/// <summary>
		/// Sends the key-use request for the quest; poll Wait before reading the times.
		/// </summary>
		public KeyUseResuest RequestKeyUse( long questId )
		{
			KeyUseResuest req = new KeyUseResuest();
			req.Request( questId );
			return req;
		}

		public QuestPanel NewQuestPanel()
		{
			return new QuestPanel();
		}

		void SetLocalReturnValue( string str )
		{
			m_local_scene_return = str;
		}

		/// <summary>
		/// Stores all four values together, so PartyNo and the helper properties always come from
		/// the same selection.
		/// </summary>
		void SetPartySelectParam( int party, int unique, int user_id, int follow )
		{
			m_party_no = party;
			m_helper_unique_id = unique;
			m_helper_user_id = user_id;
			m_follow_kind = follow;
		}
		void SetHelperUserNameParam( string helperName )
		{
			m_helper_user_name = helperName;
		}
		void SetPermitBtnTouchParam( bool flag)
		{
			permitBtnTouch = flag;
		}

		private SubjugationData m_subjugationData;
		public SubjugationData SubjugationInfo
		{
			get{ return m_subjugationData;}
			set{ m_subjugationData = value;}
		}
		private EndlessDungeonData m_endlessDungeonData;
		public EndlessDungeonData EndlessDungeonInfo
		{
			get{ return m_endlessDungeonData;}
			set{ m_endlessDungeonData = value;}
		}

		// 実績IDをセーブデータへ反映
		public void SetAchievementData( QuestMap.Response map_resp )
		{
			// Returning early on an empty list skips the Export, so the save data is written only
			// when there is something to add.
			if( map_resp.AchieveIdList.Count == 0 )
			{
				return;
			}

			for( int i = 0; i < map_resp.AchieveIdList.Count; i++ )
			{
				clSaveData.Instance.SetAchievementID( (int)map_resp.AchieveIdList[i] );
			}
			// All ids are set first and exported once at the end, not once per id.
			clSaveData.Instance.Export();
		}

		// ログインボーナス情報を設定
		public void SetLoginBonusData( QuestMap.Response map_resp )
		{
			BelratorGlobal global = BelratorGlobal.Instance;
			// The lap count is copied even when there is no bonus data.
			global.m_laps = (int)map_resp.Loop;

			// The daily list is rebuilt only when the server sends bonuses, and it reads days 0 to
			// 6 using the first reward of each day.
			if( map_resp.DailyLoginBonuses.Count > 0 )
			{
				global.m_dailyLoginBonusIndex = (int)map_resp.DailyLoginBonusIndex;
				global.m_dailyLoginBonuslist.Clear();

				// Stays true until the day after the current index, which marks the days already
				// collected.
				bool before_next = true;
				for( int day = 0; day < 7; day++ )
				{
					if( day == map_resp.DailyLoginBonusIndex + 1L )
					{
						before_next = false;
					}

					LoginBonusScene.LoginBonusInfo info = new LoginBonusScene.LoginBonusInfo();
					info.item_type = (int)map_resp.DailyLoginBonuses[day][0].BonusId;
					info.item_id = (int)map_resp.DailyLoginBonuses[day][0].ItemId;
					info.item_num = (int)map_resp.DailyLoginBonuses[day][0].Count;

					// States with index 2: days 0 and 1 get 1 (collected), day 2 gets 2 (today),
					// day 3 gets 3 (next), and days 4 to 6 get 0.
					if( day == map_resp.DailyLoginBonusIndex )
					{
						info.get_state = 2;
					}
					else if( day == map_resp.DailyLoginBonusIndex + 1L )
					{
						info.get_state = 3;
					}
					else if( before_next )
					{
						info.get_state = 1;
					}
					else
					{
						info.get_state = 0;
					}
					global.m_dailyLoginBonuslist.Add( info );
				}
			}

			// The accumulation list is also rebuilt only when the server sends entries.
			if( map_resp.AccumulationLoginBonuses.Count > 0 )
			{
				global.m_AccumulationLoginTimes = (int)map_resp.AccumulationLoginTimes;
				global.m_accumLoginBonuslist.Clear();

				for( int i = 0; i < map_resp.AccumulationLoginBonuses.Count; i++ )
				{
					LoginBonusScene.LoginBonusInfo info = new LoginBonusScene.LoginBonusInfo();
					info.item_type = (int)map_resp.AccumulationLoginBonuses[i].BonusId;
					info.item_id = (int)map_resp.AccumulationLoginBonuses[i].ItemId;
					info.item_num = (int)map_resp.AccumulationLoginBonuses[i].Count;
					// Every accumulation entry gets state 2, the same value the daily list uses
					// for today.
					info.get_state = 2;
					global.m_accumLoginBonuslist.Add( info );
				}
			}
		}

		/// <summary>
		/// The resume flag lives on BelratorGlobal, so it outlives this scene.
		/// </summary>
		public int GetQuestResumeServerFlag()
		{
			return BelratorGlobal.Instance.ResumeFlag;
		}

		public void SetQuestResumeServerFlag( int flag )
		{
			BelratorGlobal.Instance.ResumeFlag = flag;
		}

		public string GetQuestResumeKey()
		{
			return QuestResumeData.LoadFromProfile();
		}

		public void DeleteQuestResumeKey()
		{
			QuestResumeData.DeleteFromProfile();
		}

		public QuestResumeData CreateQuestResumeData( string resumeKey )
		{
			QuestResumeData data = new QuestResumeData( resumeKey );
			// Returns null when the stored key does not yield usable resume data, so callers need
			// only a null check.
			return data.IsEnable() ? data : null;
		}

		// クエスト失敗を送信
		public QuestResultRequest SendQuestFail()
		{
			// Returns null when nothing is sent, meaning the resume flag is zero or no quest data
			// is available.
			QuestResultRequest req = null;

			// A live quest in the global data is marked failed and sent in full.
			if( BelratorGlobal.Instance.QuestData != null )
			{
				if( GetQuestResumeServerFlag() != 0 )
				{
					Debug.Log( "===== SEND QUEST RESULT (FAILED) =====" );
					BelratorGlobal.Instance.QuestData.Result.SetQuestStatusFailed();
					req = new QuestResultRequest();
					req.SendQuestResult( BelratorGlobal.Instance.QuestData );
				}
			}
			else if( GetQuestResumeServerFlag() != 0 )
			{
				Debug.Log( "===== SEND QUEST RESULT (FAILED) [Provisiona] =====" );
				QuestResumeData resume = BelratorGlobal.Instance.QuestResumeData;
				// Without live quest data, only a provisional record can be reported, using its
				// id, type and event type.
				if( resume != null && resume.IsProvisional )
				{
					req = new QuestResultRequest();
					req.SendQuestResult( resume.QuestId, resume.QuestType, resume.EventType );
				}
			}

			return req;
		}

		public clGachaRedisplay NewGachaRedisplay()
		{
			return new clGachaRedisplay();
		}

		public ProtoCampaignReview GetReviewProto()
		{
			return new ProtoCampaignReview();
		}

		public void OpenReviewUrl()
		{
			// The review link is read from the message table under "System" and "REVIEW_URL_AND",
			// then opened externally.
			string url = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "System", "REVIEW_URL_AND" );
			Application.OpenURL( url );
		}

		public clQGuiEventResult NewQGuiEventResult()
		{
			return new clQGuiEventResult();
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Captionボタンのデリゲートクラス。
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public class CaptionButtonDelegate : InputDelegate
		{
			/// <summary>
			/// Set when the caption animation ends and cleared by PushedBack.
			/// </summary>
			private bool pushed_back = false;

			public CaptionButtonDelegate( LandeLor.Core.MainSceneBase parent ) : base( parent ) { }

			public override bool AnimeEndFunc( params object [] param )
			{
				pushed_back = true;

				return false;
			}

			/// <summary>
			/// Reads and clears the flag in one step, so each animation end is reported once.
			/// </summary>
			public bool PushedBack()
			{
				bool value = pushed_back;

				pushed_back = false;

				return value;
			}
		}


		/// <summary>
		/// Wraps one QuestMap request: Request sends it, Wait is polled until it returns 1, and
		/// only then do the readers use the response.
		/// </summary>
		public class MapList
		{
			private int m_mapId;
			private QuestMap m_req;
			private int m_reqStatus;

			public MapList()
			{
			}

			public int MapId
			{
				get{ return m_mapId; }
			}

			/// <summary>
			/// The request is sent immediately; m_reqStatus 0 means it is pending.
			/// </summary>
			public void Request( int mapId )
			{
				m_mapId = mapId;

				// マップ情報取得
				m_req = new QuestMap();
				m_req.request_.MapId = mapId;
				m_req.Send();

				if( m_req == null )
				{
					m_reqStatus = -1;
				}
				else
				{
					m_reqStatus = 0;
				}
			}

			/// <summary>
			/// Returns -1 on failure or if never requested, 0 while pending, and 1 when done. A
			/// failed result sticks; the check is repeated only until the request stops running.
			/// </summary>
			public int Wait()
			{
				if( m_req == null )
				{
					return -1;
				}

				if( m_reqStatus < 0 )
				{
					return m_reqStatus;
				}

				if( !m_req.IsRun() )
				{
					if( m_req.GetResponseCode() == ResponseCode.Ok )
					{
						m_reqStatus = 1;

						// IsMap1Clear is reset and then set from the entry with MapId 2, which is
						// true only when its MapState is 2.
						BelratorGlobal.Instance.IsMap1Clear = false;
						for( int i = 0; i < m_req.response_.MapInfoList.Count; ++i )
						{
							if( m_req.response_.MapInfoList[i].MapId == 2 )
							{
								BelratorGlobal.Instance.IsMap1Clear = ( m_req.response_.MapInfoList[i].MapState == 2 );
							}
						}
					}
					else
					{
						m_reqStatus = -1;
					}
				}

				return m_reqStatus;
			}

			public MapData CreateMapData( int mapId )
			{
				MapData data = new MapData();
				int	   index = FindMapIndex( mapId );

				// The id should be checked first, since FindMapIndex returns -1 for a map id not
				// in the response.
				QuestMap.Response.MapInfo info = m_req.response_.MapInfoList[index];
				data.MapId = info.MapId;
				data.MapName = info.MapName;
				// The id is padded to two digits, so MapId 3 gives "map_03".
				data.MapResourceName = "map_" + info.MapId.ToString( "D02" );

				data.AreaInfoList = m_req.response_.MapAreaInfoList;
				// Map 3 uses sub id 1 only when the areas at list positions 3, 4 and 5 all have
				// AreaState 3; otherwise it uses 0. The area list needs at least six entries for
				// this check.
				if( data.MapId == 3 && 
				    data.AreaInfoList[3].AreaState == 3 &&
				    data.AreaInfoList[4].AreaState == 3 &&
				    data.AreaInfoList[5].AreaState == 3)
				{
					data.MapSubId = 1;
				}
				else
				{
					data.MapSubId = 0;
				}
				return data;
			}

			public int GetHomeMapId()
			{
				return (int)m_req.response_.HomeMap;
			}

			public int GetNumMap()
			{
				return m_req.response_.MapInfoList.Count;
			}

			public QuestMap.Response.MapInfo GetMapInfo( int no )
			{
				return m_req.response_.MapInfoList[FindMapIndex( no )];
			}

			public QuestMap.Response GetMapProtoResponse()
			{
				return m_req.response_;
			}

			// MapId(1 <= MapId <= 3) より、インデックス情報を求める。
			// 配列は Server から並び順を保証されていない。よってこのような
			// 配列添字を生成する関数は必須。
			public int FindMapIndex( int MapId )
			{	
				// A linear search returns the first matching position, or -1 if no entry has that
				// MapId.
				int ret = -1;
				for( int i = 0 ; i < m_req.response_.MapInfoList.Count ; i ++ )
				{
					if( MapId == m_req.response_.MapInfoList[i].MapId )
					{
						ret = i;
						break;
					}
				}
				return ret;
			}

			/// <summary>
			/// True only when the map is present with MapState 2; a missing map counts as locked.
			/// </summary>
			public bool IsUnlock( int MapId )
			{
				bool bRet = false;
				for( int i = 0 ; i < m_req.response_.MapInfoList.Count ; i ++ )
				{
					if( m_req.response_.MapInfoList[i].MapId == MapId )
					{
						if( m_req.response_.MapInfoList[i].MapState == 2 )
						{
							bRet = true;
						}
						break;
					}
				}
				return bRet;
			}
		}

		/// <summary>
		/// Holds one map's data from CreateMapData. MapLoad creates its GUI, and IsReady applies
		/// area states once that GUI is ready.
		/// </summary>
		public class MapData
		{
			private clQGuiMapBaseEx m_map;
			private long m_mapId;
			private string m_mapName;
			private string m_mapResourceName;
			private int m_map_sub_id;
			private int m_loadStatus;

			private QuestMap.Response.MapInfo m_mapInfo;
			private List<QuestMap.Response.MapAreaInfo> m_mapAreaInfoList;

			public MapData()
			{
				this.m_mapId = 0;
				this.m_mapName = null;
				m_map = null;
				m_mapResourceName = null;
				m_loadStatus = 0;
				m_mapAreaInfoList = null;
				m_map_sub_id = 0;
			}

			public List<QuestMap.Response.MapAreaInfo> AreaInfoList
			{
				get{ return m_mapAreaInfoList;}
				set{ m_mapAreaInfoList = value;}
			}

			public long MapId
			{
				get{ return m_mapId; }
				set{ m_mapId = value; }
			}

			public string MapName
			{
				get{ return m_mapName; }
				set{ m_mapName = value; }
			}

			public string MapResourceName
			{
				get{ return m_mapResourceName; }
				set{ m_mapResourceName = value; }
			}

			public int MapSubId
			{
				get{ return m_map_sub_id;}
				set{ m_map_sub_id = value;}
			}

			// MapAreaInfo の個数。
			public int GetNumArea()
			{
				return m_mapAreaInfoList.Count;
			}

			public QuestMap.Response.MapAreaInfo GetAreaInfo( int no )
			{
				return m_mapAreaInfoList[no];
			}

			public clQGuiMapBaseEx Map
			{
				get{ return m_map; }
			}

			public void MapLoad()
			{
				// A map that is already loaded is left as is, and nothing happens until an area
				// list is set.
				if( m_map == null )
				{
					if( this.m_mapAreaInfoList == null )
					{
						return;
					}
					int area_count = this.m_mapAreaInfoList.Count;
					long mapId = this.m_mapId;
					// Map 1 uses clQGuiMap01, map 2 uses clQGuiMap02, and map 3 uses clQGuiMap3b
					// when MapSubId is 1, or clQGuiMap03 otherwise.
					if( 1 <= mapId && mapId <= 3 )
					{
						switch( (int)( mapId - 1L ) )
						{
						case 0:
							// マップ01
							m_map = new clQGuiMap01();
							break;
						case 1:
							m_map = new clQGuiMap02();
							break;
						case 2:
							if(m_map_sub_id == 1){
								m_map = new clQGuiMap3b();
							}else{
								m_map = new clQGuiMap03();
							}
							break;
						}
					}
					m_map.Load();
					// Status 1 means loading; IsReady moves it to 2.
					m_loadStatus = 1;
				}
			}

			/// <summary>
			/// Only the reference and status are reset; nothing is called on the GUI itself.
			/// </summary>
			public void MapUnload()
			{
				if( m_map != null )
				{
					m_map = null;
					m_loadStatus = 0;
				}
			}

			public bool IsReady()
			{
				if( m_map == null )
				{
					return false;
				}
				else
				{
					// Every call made while the GUI reports ready runs InitializeMap again, which
					// reapplies the area marks.
					if( m_map.IsReady() )
					{
						InitializeMap();
						m_loadStatus = 2;
					}
					return ( m_loadStatus == 2 );
				}
			}

			private void InitializeMap()
			{
                // The position in the area list is used as the area index on the map GUI.
                for( int i = 0 ; i < m_mapAreaInfoList.Count ; i ++ )
                {
					long AreaState = m_mapAreaInfoList[i].AreaState;
					// AreaState 1 means locked, 2 means unlocked with a NEW mark, and 3 means
					// unlocked with a clear mark; any other value leaves the area as loaded.
					if( 1 <= AreaState && AreaState <= 3 )
					{
						switch( (int)( AreaState - 1L ) )
						{
                        case 0:
                            // ロックされている
                            m_map.SetAreaLocked( i, true );
                            break;
                        case 1:
                            m_map.SetAreaLocked( i, false );
                            // 未クリア(NEWマーク)
                            m_map.SetNewMark( i, true );
                            break;
                        case 2:
                            m_map.SetAreaLocked( i, false );
                            m_map.SetClearMark( i, true );
							break;
						}
					}
                }

                // On map 1, area 3 is forced back to locked with no NEW mark until the save data
                // records a tour play, which overrides the server state above.
                if( 1 == m_mapId ){
					if( !clSaveData.Instance.IsTourPlay() )
					{
						m_map.SetAreaLocked( 3, true );
						m_map.SetNewMark( 3, false );
					}
                }

				//ここから演出終了時のアニメーション
				long mapId = this.m_mapId;
				// Parts whose unlock animation has already played are set straight to their end
				// state. Map 1 checks animations 1 and 2, map 3 checks 3 to 5 for sub id 0 or 6
				// for sub id 1, and map 2 has none.
				if( 1 <= mapId && mapId <= 3 )
				{
					switch( (int)( mapId - 1L ) )
					{
					case 0:
						if( clSaveData.Instance.IsMapAnimEnd( 1 ) ){
							m_map.SetPartsEnd(0);
						}
						if( clSaveData.Instance.IsMapAnimEnd( 2 ) ){
							m_map.SetPartsEnd(1);
						}
						break;
					case 1:
						break;
					case 2:
						if(m_map_sub_id == 0){
							if( clSaveData.Instance.IsMapAnimEnd( 3 ) ){
								m_map.SetPartsEnd(0);
							}
							if( clSaveData.Instance.IsMapAnimEnd( 4 ) ){
								m_map.SetPartsEnd(1);
							}
							if( clSaveData.Instance.IsMapAnimEnd( 5 ) ){
								m_map.SetPartsEnd(2);
							}
						}else{
							if( clSaveData.Instance.IsMapAnimEnd( 6 ) ){
								m_map.SetPartsEnd(0);
							}
						}

						break;
					}
				}
			}

			/// <summary>
			/// Passes the map id, sub id and area list to the global helper, which makes the
			/// decision.
			/// </summary>
			public int NeedToDoMapAnim(){//animにするか演出なしにするかを判定
				return BelratorGlobal.Instance.GetNeadToDoMapAnimId((int)m_mapId,m_map_sub_id,m_mapAreaInfoList);
			}

			public int NeedToDoMapChange(){//animにするか演出なしにするかを判定
				return BelratorGlobal.Instance.GetNeadToDoMapChange((int)m_mapId,m_map_sub_id,m_mapAreaInfoList);
			}

		}

		public class QuestList
		{
			private QuestShow m_req;
			private int m_status;
			private List<QuestShow.Response.QuestInfo> m_infoList;

			public QuestList()
			{
			}

			public int GetNumInfo()
			{
				return m_infoList.Count;
			}

			public QuestShow.Response.QuestInfo GetQuestInfo( int no )
			{
				return m_infoList[no];
			}

			public void Request( long mapId, long areaId )
			{
				m_req = new QuestShow();
				m_req.request_.MapId  = mapId;
				m_req.request_.AreaId = areaId;
				m_req.Send();

				m_status = 0;
			}

			/// <summary>
			/// Returns -1 if never requested or on failure, 0 while pending, and 1 once the quest
			/// info list is stored; GetNumInfo and GetQuestInfo need 1.
			/// </summary>
			public int Wait()
			{
				if( m_req == null )
				{
					return -1;
				}

				if( m_status < 0 )
				{
					return m_status;
				}

				if( !m_req.IsRun() )
				{
					if( m_req.GetResponseCode() == ResponseCode.Ok )
					{
						m_infoList = m_req.response_.QuestInfoLst;
						m_status = 1;
					}
					else
					{
						m_status = -1;
					}
				}

				return m_status;
			}
		}


		public class KeyUseResuest
		{
			private QuestMapKeyUse m_req;
			private int     m_status;
			private long    m_getTime;
			private long	m_remainTime;

			public KeyUseResuest()
			{
			}

			public void Request( long questId )
			{
				m_req = new QuestMapKeyUse();
				m_req.request_.QuestId = questId;
				m_req.Send();
			}

			/// <summary>
			/// Success is checked first because m_req is nulled on success, so later calls keep
			/// returning 1 instead of -1.
			/// </summary>
			public int Wait()
			{
				if( m_status == 1 ) {
					return 1;
				}

				if( m_req == null )
				{
					return -1;
				}

				if( m_status < 0 )
				{
					return m_status;
				}

				if( !m_req.IsRun() )
				{
					// The local time of receipt is recorded with the remaining seconds, so
					// CurrentRemainTime can count down without another request.
					if( m_req.GetResponseCode() == ResponseCode.Ok )
					{
						m_remainTime = m_req.response_.KeyRemainTime;
						m_req = null;
						m_status = 1;
						m_getTime = LanbeTix.Utility.GetCurrentUnixTime();
					}
					else
					{
						// On failure both times are zeroed and the status sticks at -1.
						m_getTime = 0L;
						m_remainTime = 0L;
						m_status = -1;
					}
				}

				return m_status;
			}

			public long GetTime
			{
				get{ return m_getTime; }
			}

			public long RemainTime
			{
				get{ return m_remainTime; }
				set{ m_remainTime = value; }
			}

			public long CurrentRemainTime
			{
				get{
					long   now = LanbeTix.Utility.GetCurrentUnixTime();
					// With a receipt time of 1000, 300 seconds remaining and now 1100, this gives
					// 200; it goes negative once the time has passed.
					long  remain = this.m_getTime + this.m_remainTime - now;
					return remain;
				}
			}
		}

		public class QuestPanel
		{
			private clQGuiQuestListButton m_button;
			public QuestPanel()
			{
				// Each panel builds its own button on POPUP3, the same layer as the quest list,
				// and starts loading it; IsReady reports when loading is done.
				m_button = new clQGuiQuestListButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3 );
				m_button.Load();
			}

			public clQGuiQuestListButton Button
			{
				get { return m_button; }
			}

			public bool IsReady()
			{
				if( !m_button.IsReady() )
				{
					return false;
				}
				return true;
			}

			public void SetNumber( int num )
			{
				m_button.SetQuestNumber( num );
			}

			public void SetName( string name )
			{
				m_button.SetQuestName( name );
			}

			public void SetNote( string note )
			{
				m_button.SetQuestNote( note );
			}

			/// <summary>
			/// State 2 shows the NEW mark, state 3 shows the clear mark, and state 1 or any other
			/// value shows neither.
			/// </summary>
			public void SetState( int state )
			{
				switch( state )
				{
				case 1:
					m_button.SetIsClear( false );
					m_button.SetIsNew( false );
					break;
				case 2:
					m_button.SetIsClear( false );
					m_button.SetIsNew( true );
					break;
				case 3:
					m_button.SetIsClear( true );
					m_button.SetIsNew( false );
					break;
				default:
					m_button.SetIsClear( false );
					m_button.SetIsNew( false );
					break;
				}
			}

			public void SetMP( int mp2 )
			{
				m_button.SetUseMp( mp2 );
			}

			public void In()
			{
				m_button.In();
			}

			public void Out()
			{
				m_button.Out();
			}
		}

		public class clGachaRedisplay
		{
			private GachaRedisplay m_req;
			private clSummonInfo m_summon_info;

			public clGachaRedisplay()
			{}

			/// <summary>
			/// Request must be called before IsRun, GetCount or Redisplay, since they read m_req.
			/// </summary>
			public void Request()
			{
				m_req = new GachaRedisplay();
				m_req.Send();
			}

			public bool IsRun()
			{
				return m_req.IsRun();
			}

			public int GetCount()
			{
				return m_req.response_.ResultList.Count;
			}
			
			// 0origin
			public void Redisplay( int idx )
			{
				// The global summon info is kept so GetRedisplayType can be called, but only after
				// a Redisplay call.
				m_summon_info = BelratorGlobal.Instance.SummonInfo;
				m_summon_info.RecoverGachaInfo( m_req.response_.ResultList[idx] );
			}

			// ガチャの種別を取得
			public int GetRedisplayType()
			{
				return m_summon_info.GetRedisplayType();
			}
		}
	}

}
