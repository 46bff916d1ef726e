/*
 * Runs the gift box screen. DoAwake loads the Lua script, hooks delegates into the shared caption
 * and a new gift box list, and gives that list exclusive touch priority until Leave pops it. Two
 * protocol requests are used: PresentBoxShow for listing and PresentBoxGet for receiving. Each is
 * sent, polled with IsRun and then read through getters. The getters read the request object from
 * the last send, so before any send the field is null and they throw. RequestMore tells the caller
 * when to fetch more entries as the list scrolls toward its end.
 */
using System;
using UnityEngine;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Net;
using Resource = LanbeTix.ResourceManager;

namespace LandeLor.Game
{
	public class GiftBoxScene : LocalSceneBase
	{
		public clQGuiBackGroundOverlay		m_qgui_overlay;
		public clQGuiMenuCaption			m_qgui_caption;
		public clQGuiGiftBox                m_qgui_giftbox;
		private clQGuiMapRootEx				m_qgui_map_root;

		public CaptionButtonDelegate		cap_btn_delegate;
		private GiftBoxDelegate				gift_box_delegate;
		/// <summary>
		/// Total gift count as last given to SetMapRootUiGiftNum; RequestMore compares it with the
		/// panel count.
		/// </summary>
		public int							m_gift_sum;

		private PresentBoxShow				m_proto_box_show;
		private PresentBoxGet				m_proto_box_get;

		#region アクセサ
		public int LOCAL
		{
			get;
			set;
		}
		#endregion

		#region パブリックメソッド
		public GiftBoxScene() : base(null){}
		
		public void Init( LocalSceneList parent, clQGuiMapRootEx root_ui )
		{
			Init( parent );
			m_qgui_map_root = root_ui;
		}
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Map/GiftBox.lua" );
			cap_btn_delegate = new CaptionButtonDelegate( this );
			gift_box_delegate = new GiftBoxDelegate( this );
			m_qgui_overlay = Singleton<BelratorGlobal>.Instance.Overlay;
			m_qgui_caption = Singleton<BelratorGlobal>.Instance.Caption;
			m_qgui_caption.SetDelegate( cap_btn_delegate );
			m_qgui_giftbox = new clQGuiGiftBox( PostRenderManager.emGuiLayer.POPUP4 );
			m_qgui_giftbox.SetDelegate( gift_box_delegate );
			m_qgui_giftbox.Load();
			GameManager.Instance.QguiManager.PushTouchPriority( m_qgui_giftbox.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
		}

		public override bool IsReady()
		{
			if( !base.IsReady() ){
				return false;
			}
			// Also waits until the downloaded message asset bundle has finished loading before
			// enabling button touch.
			if( Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData() )
			{
				return false;
			}
			SetPermitBtnTouch( true );
			return true;
		}

		public override void Leave()
		{
			GameManager.Instance.QguiManager.PopTouchPriority();
		}
		#endregion

		#region オーバーライド
		/// <summary>
		/// The null check covers a back key that arrives before DoAwake has created the delegate.
		/// </summary>
		public override void PushBackKey()
		{
			if( cap_btn_delegate != null )
			{
				cap_btn_delegate.AnimeEndFunc();
			}
		}
		#endregion

		#region プレゼントボックス
		/// <summary>
		/// Keeps the count for RequestMore and mirrors it on the map root UI's gift number.
		/// </summary>
		public void SetMapRootUiGiftNum( int num )
		{
			m_gift_sum = num;
			m_qgui_map_root.SetGiftNum( num );
		}
		#endregion

		#region プロトコール
		/// <summary>
		/// Each send replaces the previous request object, so results from an earlier send can no
		/// longer be read.
		/// </summary>
		public void ProtoGiftBoxShowSend( long dir, long id )
		{
			m_proto_box_show = new PresentBoxShow();
			m_proto_box_show.request_.GetDir = dir;
			m_proto_box_show.request_.BaseId = id;
			m_proto_box_show.Send();
		}
		
		public bool IsProtoGiftBoxShowRun()
		{
			return m_proto_box_show.IsRun();
		}
		public int GetGiftBoxShowPresentCount()
		{
			return m_proto_box_show.response_.PresentInfoList.Count;
		}
		public PresentInfo GetGiftBoxShowPresentInfo( int idx )
		{
			return m_proto_box_show.response_.PresentInfoList[ idx ];
		}
		public int GetGiftBoxShowPresentNum()
		{
			return (int)m_proto_box_show.response_.PresentNum;
		}

		public void ProtoGiftBoxGetSend( long id, long lastid )
		{
			m_proto_box_get = new PresentBoxGet();
			m_proto_box_get.request_.GetId = id;
			m_proto_box_get.request_.LastId = lastid;
			m_proto_box_get.Send();
		}
		
		public bool IsProtoGiftBoxGetRun()
		{
			return m_proto_box_get.IsRun();
		}
		public int GetGiftBoxGetPresentCount()
		{
			return m_proto_box_get.response_.PresentInfoList.Count;
		}
		public PresentInfo GetGiftBoxGetPresentInfo( int idx )
		{
			return m_proto_box_get.response_.PresentInfoList[ idx ];
		}
		/// <summary>
		/// Checks the transport response code; GetGiftBoxGetResult gives the result field from the
		/// response body instead.
		/// </summary>
		public bool IsGiftBoxGetOK()
		{
			return m_proto_box_get.GetResponseCode() == ResponseCode.Ok;
		}
		public int GetGiftBoxGetResult()
		{
			return (int)m_proto_box_get.response_.Result;
		}
		public int GetGiftBoxGetPresentNum()
		{
			return (int)m_proto_box_get.response_.PresentNum;
		}
		#endregion

		#region パネル
		public clQGuiListPanel_Gift NewGiftBoxPanel()
		{
			return new clQGuiListPanel_Gift();
		}
		public GiftPanelDelegate NewGiftPanelDelegate()
		{
			return new GiftPanelDelegate( this );
		}
		#endregion
		// すべて表示していないならtrueを返す
		public bool RequestMore()
		{
			// Example: with 40 gifts and 20 panels, more is requested once the truncated scroll
			// position reaches 15 (20 - 5). When the panel count equals the total, the result is
			// false.
			bool ret = false;
			int panel_num = m_qgui_giftbox.m_panels.Count;
			if( m_gift_sum != panel_num && (int)m_qgui_giftbox.GetScrollPos() >= panel_num - 5 )
			{
				ret = true;
			}
			return ret;
		}
		
		#region ボタン処理用クラス
		public class CaptionButtonDelegate : InputDelegate
		{
			private bool enable_back;
			private bool pushed_back;
			public CaptionButtonDelegate( GiftBoxScene parent ) : base( parent ){
				enable_back = true;
				pushed_back = false;
			}
			/// <summary>
			/// Back is reported only while enabled, but a press made while it is disabled is still
			/// cleared by PushedBack.
			/// </summary>
			public override bool AnimeEndFunc(params object[] param)
			{
				pushed_back = true;
				return false;
			}
			public bool PushedBack()
			{
				bool ret = pushed_back;
				pushed_back = false;
				return ret && enable_back;
			}
			public void EnableBack( bool flag )
			{
				enable_back = flag;
			}
		}

		private class GiftBoxDelegate : InputDelegate
		{
			private bool pushed_back;
	
			public GiftBoxDelegate( MainSceneBase parent ) : base( parent ){
				pushed_back = false;
			}
	        /// <summary>
	        /// Only records the press and logs the tapped item ID; param[0] must parse as an int,
	        /// or int.Parse throws.
	        /// </summary>
	        public override bool AnimeEndFunc(params System.Object[] param)
	        {
	            pushed_back = true;
	            if( param.Length >= 1 )
	            {
	                int item_id = int.Parse( param[0].ToString() );
	                Debug.Log( "Touch ListButton : " + item_id );
	            }
	            return false;
	        }
			public bool PushedBack()
			{
				bool ret = pushed_back;
				pushed_back = false;
				return ret;
			}
		}

		public class GiftPanelDelegate : InputDelegate
		{
			public GiftPanelDelegate( MainSceneBase parent ) : base( parent ){
			}
	        /// <summary>
	        /// Only logs the panel and button IDs; calls with fewer than two parameters are
	        /// ignored.
	        /// </summary>
	        public override bool AnimeEndFunc(params System.Object[] param)
	        {

	            if( param.Length >= 2 )
	            {
	                int panel_id = int.Parse( param[0].ToString() );
	                int btn_id = int.Parse( param[1].ToString() );
	                Debug.Log( "Touch PanelButton : " + panel_id + " , " + btn_id );
	            }
	            return false;
	        }
		}
		#endregion
	}
}
