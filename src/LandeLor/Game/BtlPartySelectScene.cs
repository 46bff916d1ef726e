/*
 * Sets up the battle party selection screen. DoAwake loads the Lua script, attaches a back-button
 * delegate to the shared caption, and builds a helper list, while the party select panel is
 * created lazily. Most other members are thin entry points: protocol wrapper factories, a panel
 * factory, and setters that pass chosen values to the parent scene list's return-value callbacks.
 * DoAwake pushes an exclusive touch priority and Leave pops it, so those two calls must pair up.
 */
using UnityEngine;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;
using Node = System.Xml.XmlNode;
using Element = System.Xml.XmlElement;
using LandeLor.Net;
using Resource = LanbeTix.ResourceManager;
using Message = LanbeTix.MessageManager;

namespace LandeLor.Game
{
	public class BtlPartySelectScene : LocalSceneBase
	{
		private clQGuiMapRootEx				m_qgui_map_root;
		private clQGuiBackGroundOverlay		m_qgui_overlay;
		private clQGuiMenuCaption			m_qgui_caption;
		private clQGuiHelpSelectList		m_qgui_frame;
		private clQGuiPartySelect			m_qgui_party;
		public CaptionButtonDelegate		cap_btn_delegate;

		private BtlPartySelectScene() : base(null){}

#region アクセサ
		public clQGuiMapRootEx	MapRootUI
								{
									get {return m_qgui_map_root;}
								}

		// The script (Lua/Map/BtlPartySelect.lua) fills and reads both lists through these.
		public clQGuiHelpSelectList	HelpListUI
								{
									get {return m_qgui_frame;}
								}

		public clQGuiBase		PartySelectUI
								{
									get {return m_qgui_party;}
								}

		public int				LOCAL
								{
									get;
									set;
								}
#endregion
#region パブリックメソッド
		/// <summary>
		/// Button touch stays off until IsReady finds the base scene ready.
		/// </summary>
		public void Init( LocalSceneList parent, clQGuiMapRootEx root_ui )
		{
			Init( parent );
			m_qgui_map_root = root_ui;
			SetPermitBtnTouch( false );
		}
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Map/BtlPartySelect.lua" );
			cap_btn_delegate = new CaptionButtonDelegate( this );
			m_qgui_overlay = Singleton<BelratorGlobal>.Instance.Overlay;
			m_qgui_caption = Singleton<BelratorGlobal>.Instance.Caption;
			m_qgui_caption.SetDelegate( cap_btn_delegate );
			m_qgui_frame = new clQGuiHelpSelectList( 1,PostRenderManager.emGuiLayer.POPUP4 );
			m_qgui_frame.Load();
			// This exclusive priority for POPUP3 is undone only by the PopTouchPriority in Leave.
			GameManager.Instance.QguiManager.PushTouchPriority( PostRenderManager.emGuiLayer.POPUP3, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
		}

		public override bool IsReady()
		{
			if( !base.IsReady() ){
				return false;
			}
			SetPermitBtnTouch( true );
			return true;
		}

		public void InitPartySelect()
		{
			// The party panel is created and loaded on the first call only; later calls just reset
			// its valid pages.
			if( m_qgui_party == null ){
				m_qgui_party = new clQGuiPartySelect( PostRenderManager.emGuiLayer.POPUP3 );
				m_qgui_party.Load();
			}
			m_qgui_party.ClearValidPage();
		}		

		public void PartyDetail( int user_id, int unique_id )
		{
			// Opens a detail scene for another user's card, given by user and unique ID, with the
			// ability panel and skill popup turned off, and pushes it on top of this scene.
			CharaDetailScene scene = new CharaDetailScene( Parent, true, false );
			scene.SetShowAbilityPanel(false,0);
			scene.SetOthersCard( user_id, unique_id );
			scene.IsSkillPopup = false;
			this.Parent.PushScene(scene);
		}
		
		public override void Leave()
		{
			GameManager.Instance.QguiManager.PopTouchPriority();
		}
#endregion
#region パブリックメソッド( プロトコール )
		public ProtoHelperList GetProtoPartyHelperList()
		{
			return new ProtoHelperList();
		}

		public ProtoPartyList GetProtoPartySelectList()
		{
			return new ProtoPartyList();
		}
#endregion
#region オーバーライド
		/// <summary>
		/// The device back key acts like the caption's back button: it only sets the delegate's
		/// flag, which PushedBack then reports.
		/// </summary>
		public override void PushBackKey()
		{
			cap_btn_delegate.AnimeEndFunc();
		}
#endregion
#region パネル生成処理
		public clQGuiHelpSelectListItemFriend NewFriendHelperPanel()
		{
			return new clQGuiHelpSelectListItemFriend();
		}
#endregion
#region パーティ編成の戻り値設定
		public void SetReturnValue( string str )
		{
			if( this.Parent.SetReturnValueFunc != null )
			{
				this.Parent.SetReturnValueFunc( str );
			}
		}
		
		/// <summary>
		/// Each of these setters does nothing when the parent has not registered the matching
		/// callback.
		/// </summary>
		public void SetPartySelectParam( int party, int unique, int helper_user_id, int follow )
		{
			if( this.Parent.SetReturnValueInt4Func != null )
			{
				this.Parent.SetReturnValueInt4Func( party, unique, helper_user_id, follow );
			}
		}

		private void SetHelperUserNameParam( string helper_user_name )
		{
			if( this.Parent.SetReturnValueStr1Func != null )
			{
				this.Parent.SetReturnValueStr1Func( helper_user_name );
			}
		}
#endregion
#region ボタン処理用クラス
		public class CaptionButtonDelegate : InputDelegate
		{
			/// <summary>
			/// PushedBack returns the flag and clears it, so a press is reported only to the first
			/// poll after it.
			/// </summary>
			private bool pushed_back;
			public CaptionButtonDelegate( MainSceneBase parent ) : base( parent )
			{
				pushed_back = false;
			}
			public override bool AnimeEndFunc(params object[] param)
			{
				pushed_back = true;
				return false;
			}
			public bool PushedBack()
			{
				bool ret = pushed_back;
				pushed_back = false;
				return ret;
			}
		}
#endregion
	}
}
