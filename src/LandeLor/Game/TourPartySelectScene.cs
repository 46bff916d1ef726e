/*
 * Drives the tour party selection screen, a paged, sortable list of helper characters. DoAwake
 * builds the party panel, the character list, and a sort popup with its own overlay.
 * MyHelperTopSend starts a fresh first page and MyHelperMoreSend fetches later pages; each
 * matching Result method turns server entries into PossessionData and appends them to Charas and
 * ViewChara. On devices that are not cheap, entries and icons come from shared global pools
 * indexed by data_index and panel_index, which reset with each top request. On cheap devices fresh
 * objects are allocated instead and released in Leave. The chosen sort type is saved and read back
 * at the next DoAwake.
 */
using System;
using System.Collections.Generic;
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
	public class TourPartySelectScene : LocalSceneBase
	{
		public  clQGuiBackGroundOverlay 	m_qgui_overlay;
		public  clQGuiMenuCaption			m_qgui_caption;
        public  clQGuiCharaList 			m_qgui_frame;
        private clQGuiPartySelect 			m_qgui_party;
		private clQGuiBackGroundOverlay 	m_qgui_overlay_sort;
		private clQGuiSortPopWin			m_sort;
		/// <summary>
		/// Filter codes sent as Select in each request. DoAwake and the all-refine case use all
		/// four values (1, 2, 3 and 8), while each single refine uses one.
		/// </summary>
		private List<long>					m_select_type;
		private long						m_sort_type;

		public CaptionButtonDelegate 		cap_btn_delegate;
		private List<PossessionData>		m_charas;
		private List<PossessionData>		m_view_charas;
		private List<PossessionData>		m_more_charas;
		/// <summary>
		/// panel_index counts panels made by NewCardStatusPanel and picks the next global character
		/// icon; data_index picks the next DataPool entry. MyHelperTopSend resets both to 0.
		/// </summary>
		private int							panel_index;
		private int							data_index;
		/// <summary>
		/// Total helper count reported by the last top request; RequestMore stops asking once
		/// Charas reaches it.
		/// </summary>
		private int							m_monster_max;

		/// <summary>
		/// The shared global possession list, reused for entries on devices that are not cheap.
		/// </summary>
		private List<PossessionData>		DataPool;
		private clQGuiMapRootEx				m_qgui_map_root;

		private PartyMyHelperTop			m_proto_helper_top;
		private PartyMyHelperMore			m_proto_helper_more;

		private int							m_detail_idx = -1;
		private int							m_decide_idx = -1;
		/// <summary>
		/// Starts at -1 and is set to 1 by each DoSort.
		/// </summary>
		public int							m_sort_btn = -1;		
		

		#region アクセサ
		public clQGuiBackGroundOverlay		SortOverlay
											{
												get{return m_qgui_overlay_sort;}
											}
		public clQGuiSortPopWin				SortPopup
											{
												get{return m_sort;}
											}
		public long							SortType
											{
												get{return m_sort_type;}
											}
		public List<PossessionData>			Charas
											{
												get{return m_charas;}
											}
		public List<PossessionData>			ViewChara
											{
												get{return m_view_charas;}
											}
		public List<PossessionData>			MoreChara
											{
												get{return m_more_charas;}
											}
		public clQGuiMapRootEx				MapRootUI
											{
												get {return m_qgui_map_root;}
											}
		public int							LOCAL
											{
												get;
												set;
											}
		#endregion
		#region パブリックメソッド
		public TourPartySelectScene() : base(null){}
		
		/// <summary>
		/// Button touch stays off until IsReady finds the base scene, list, sort popup and sort
		/// overlay all ready.
		/// </summary>
		public void Init( LocalSceneList parent, clQGuiMapRootEx root_ui )
		{
			Init( parent );
			m_qgui_map_root = root_ui;
			SetPermitBtnTouch( false );
		}
		
		public override void DoAwake()
		{
			InitializeLua( "Lua/Map/TourPartySelect.lua" );
			InitializeCommonGui();
			cap_btn_delegate = new CaptionButtonDelegate( this );
			m_qgui_overlay = Singleton<BelratorGlobal>.Instance.Overlay;
			m_qgui_caption = Singleton<BelratorGlobal>.Instance.Caption;
			m_qgui_caption.SetDelegate( cap_btn_delegate );
			m_qgui_party = new clQGuiPartySelect( PostRenderManager.emGuiLayer.POPUP3 );
			m_qgui_party.Load();
			m_qgui_frame = new clQGuiCharaList( clQGuiCharaList.ListType.eHelper, PostRenderManager.emGuiLayer.POPUP3 );
		 	m_qgui_frame.SetDelegate( new ListButtonDelegate( this ));
			m_qgui_frame.Load();
			m_qgui_overlay_sort = new clQGuiBackGroundOverlay( PostRenderManager.emGuiLayer.POPUP5 );
			m_qgui_overlay_sort.Load();
            m_sort = new clQGuiSortPopWin( PostRenderManager.emGuiLayer.POPUP5 );
			m_sort.SetDelegate( new SortButtonDelegate( this ));
			m_sort.Load();
			// The lists are presized to the holder limit. DataPool is assigned the global list
			// itself rather than a copy, so changes to its entries are seen elsewhere.
			m_charas = new List<PossessionData>( Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX );
			m_view_charas = new List<PossessionData>( Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX );
			m_more_charas = new List<PossessionData>( Singleton<BelratorGlobal>.Instance.Define.RULE_HOLDER_MAX );
			m_select_type = new List<long>();
			m_select_type.Add( 1L );
			m_select_type.Add( 2L );
			m_select_type.Add( 3L );
			m_select_type.Add( 8L );
			// Restores the sort type saved by the last DoSort.
			m_sort_type = Singleton<clSaveData>.Instance.SupportSortSelectType;
			DataPool = Singleton<BelratorGlobal>.Instance.PossessionList;
		}

		public override bool IsReady()
		{
			if( !base.IsReady() ){
				return false;
			}
			if( !m_qgui_frame.IsReady() ){
				return false;
			}
			if( !m_sort.IsReady() ){
				return false;
			}
			if( !m_sort.IsLoadEnd() ){
				return false;
			}
			if( !m_qgui_overlay_sort.IsReady() ){
				return false;
			}
			SetPermitBtnTouch( true );
			return true;
		}
		public void PartyDetail()
		{
			CharaDetailScene scene = new CharaDetailScene(Parent,true,true);
			scene.SetShowAbilityPanel(false,0);
			this.Parent.PushScene(scene);
		}
		#endregion
		#region オーバーライド
		/// <summary>
		/// The back key sets the same flag as the caption's back button, so both are read through
		/// PushedBack.
		/// </summary>
		public override void PushBackKey()
		{
			cap_btn_delegate.BackRequest();
		}
		/// <summary>
		/// Releases cheap-device data and deletes the GUI parts this scene created, but not the
		/// shared overlay and caption. Then it sets the global icon pool's wait flag.
		/// </summary>
		public override void Leave()
		{
			ReleasePossessionData();
			if( m_qgui_party != null ){
				m_qgui_party.Delete();
			}
			if( m_qgui_frame != null ){
				m_qgui_frame.Delete();
			}
			if( m_qgui_overlay_sort != null ){
				m_qgui_overlay_sort.Delete();
			}
			if( m_sort != null ){
				m_sort.Delete();
			}
			Singleton<BelratorGlobal>.Instance.SetCharaIconDataPoolWait( true );
		}
		#endregion
		#region プロトコール用
		/// <summary>
		/// Sends the first-page request with the current filter and sort, then resets the list
		/// state. Both indices go to 0, Charas and ViewChara are cleared, and on devices that are
		/// not cheap every pooled entry and global icon is reset for reuse. The count label stays
		/// blank until the result arrives.
		/// </summary>
		public void MyHelperTopSend( int party_no )
		{
			m_proto_helper_top = new PartyMyHelperTop();
			m_proto_helper_top.request_.Select = m_select_type;
			m_proto_helper_top.request_.Sort = m_sort_type;
			m_proto_helper_top.request_.No = party_no;
			m_proto_helper_top.Send();
			panel_index = 0;
			data_index = 0;
			Charas.Clear();
			ViewChara.Clear();
			if( !GameManager.Instance.IsCheapDevice() )
			{
				for( int i = 0; i < DataPool.Count; ++i  )
				{				
					DataPool[i]._info.ID = 0;
					DataPool[i]._inParty = false;
					DataPool[i]._use = false;
				}
				for( int j = 0; j < Singleton<BelratorGlobal>.Instance.CharaIconList.Count; j++ )
				{

					Singleton<BelratorGlobal>.Instance.CharaIconList[j].ClearDispStyle();
					Singleton<BelratorGlobal>.Instance.CharaIconList[j].UnuseLockLv( false );
				}
			}
			m_qgui_frame.SetListNum( string.Empty );
		}

		public bool MyHelperTopIsRun()
		{
			return m_proto_helper_top.IsRun();
		}

		/// <summary>
		/// Call only after MyHelperTopIsRun turns false. The request is dropped at the end, so
		/// neither this nor MyHelperTopIsRun works again until the next send.
		/// </summary>
		public void MyHelperTopResult()
		{	
			m_monster_max = (int)m_proto_helper_top.response_.TotalNum;
			m_qgui_frame.SetListNum( m_monster_max.ToString() );
			for( int i = 0; i < m_proto_helper_top.response_.MyHelperInfoList.Count; i++ )
			{
				MyHelperInfo helper = m_proto_helper_top.response_.MyHelperInfoList[i];
				PossessionData pos;
				CardData chara_data;
				// Cheap devices allocate a fresh entry; others take the next pooled entry, which
				// needs data_index to stay below DataPool.Count.
				if( GameManager.Instance.IsCheapDevice() )
				{
					pos = new PossessionData();
					pos._info = new CardData();
					chara_data = pos._info;
				}
				else
				{
					pos = DataPool[data_index];
					chara_data = pos._info ;
				}
				// Defaults are filled from the monster ID first, then overwritten with the
				// server's ID, unique ID, level, HP, attack and favorite.
				chara_data.SetDefaultData( (int)helper.MonsterId, 1 );
				chara_data.ID = (int)helper.MonsterId;
				chara_data.UniqueID = (int)helper.UniqueId;
				chara_data.Lv = (int)helper.MonsterLevel;
				chara_data.HP = (int)helper.Hp;
				chara_data.STR = (int)helper.Atk;
				chara_data.Favorite = (int) helper.Favorite;
				pos._info = chara_data;
				// A nonzero party number marks the entry as used and in a party. Zero leaves the
				// flags as they were, which MyHelperTopSend cleared on pooled entries.
				if( helper.InPatyNo != 0 )
				{
					pos._use = true;
					pos._inParty = true;
				}
				this.Charas.Add( pos );
				this.ViewChara.Add( pos );
				data_index++;
			}
			m_proto_helper_top = null;
		}
		public int GetMyHelperViewInfoCount()
		{
			return ViewChara.Count;
		}
		public PossessionData GetMyHelperViewInfoData( int idx )
		{
			return ViewChara[ idx ];
		}

		/// <summary>
		/// Example: with 100 helpers in total and 60 list entries, more is requested once the
		/// truncated scroll position reaches 5 (60 / 5 - 7), since integer division drops
		/// remainders.
		/// </summary>
		public bool RequestMore()
		{
			bool ret = false;
			if( Charas.Count < m_monster_max )
			{
				int panel_num = m_qgui_frame.GetListNum();
				if( m_monster_max != panel_num && (int)m_qgui_frame.GetScrollPos() >= ( panel_num / 5 ) - 7 )
				{
					ret = true;
				}
			}
			return ret;
		}

		public float NowPos()
		{
			return m_qgui_frame.GetScrollPos();
		}

		/// <summary>
		/// Unlike MyHelperTopSend, this keeps existing entries and indices, so results continue
		/// where the previous page ended. dir and baseid go to the server unchanged.
		/// </summary>
		public void MyHelperMoreSend( int dir, int baseid, int party_no )
		{
			m_proto_helper_more = new PartyMyHelperMore();
			m_proto_helper_more.request_.Select = m_select_type;
			m_proto_helper_more.request_.Sort = m_sort_type;
			m_proto_helper_more.request_.GetDir = dir;
			m_proto_helper_more.request_.BaseId = baseid;
			m_proto_helper_more.request_.No = party_no;
			m_proto_helper_more.Send();
		}

		public bool MyHelperMoreIsRun()
		{
			return m_proto_helper_more.IsRun();
		}

		public void MyHelperMoreResult()
		{
			// MoreChara holds only this page, while Charas and ViewChara keep growing with it.
			MoreChara.Clear();
			for( int i = 0; i < m_proto_helper_more.response_.MyHelperInfoList.Count; i++ )
			{
				MyHelperInfo helper = m_proto_helper_more.response_.MyHelperInfoList[i];
				PossessionData pos;
				CardData chara_data;

				if( GameManager.Instance.IsCheapDevice() )
				{
					pos = new PossessionData();
					pos._info = new CardData();
					chara_data = pos._info;
				}
				else
				{
					pos = DataPool[data_index];
					chara_data = pos._info ;
				}
				chara_data.SetDefaultData( (int)helper.MonsterId, 1 );
				chara_data.ID = (int)helper.MonsterId;
				chara_data.UniqueID = (int)helper.UniqueId;
				chara_data.Lv = (int)helper.MonsterLevel;
				chara_data.HP = (int)helper.Hp;
				chara_data.STR = (int)helper.Atk;
				chara_data.Favorite = (int) helper.Favorite;
				pos._info = chara_data;
				if( helper.InPatyNo != 0 )
				{
					pos._use = true;
					pos._inParty = true;
				}
				this.Charas.Add( pos );
				this.ViewChara.Add( pos );
				this.MoreChara.Add( pos );
				data_index++;
			}
			m_proto_helper_more = null;
		}
		public int GetMyHelperMoreInfoCount()
		{
			return MoreChara.Count;
		}
		public PossessionData GetMyHelperMoreInfoData( int idx )
		{
			return MoreChara[ idx ];
		}
		#endregion
		#region パネル
		/// <summary>
		/// Cheap devices get panels with no shared icon. Others bind the icon at panel_index, so
		/// panels must be created in order and no more of them than the icon list holds.
		/// </summary>
		public clQGuiCharaListPanel NewCardStatusPanel()
		{
			clQGuiCharaListPanel ret;
			if( GameManager.Instance.IsCheapDevice() )
			{
				ret = new clQGuiCharaListPanel( null, clQGuiCharaList.ListType.eParam, PostRenderManager.emGuiLayer.DEFAULT );
			}
			else
			{
				ret = new clQGuiCharaListPanel( Singleton<BelratorGlobal>.Instance.CharaIconList[panel_index], clQGuiCharaList.ListType.eParam, PostRenderManager.emGuiLayer.DEFAULT );
			}
			ret.SetDelegate( new PanelButtonDelegate( this ));
			// The panel ID is the creation order, starting at 0 after each top request.
			ret.PanelID = panel_index;
			panel_index++;
			return ret;
		}
		#endregion
		#region プロトコール
		public ProtoPartyList GetProtoPartySelectList()
		{
			return new ProtoPartyList();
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

		/// <summary>
		/// Stores the sort type, rebuilds the filter list from the refine choice, and saves both,
		/// so the next top or more request uses them. A refine type outside the five cases leaves
		/// the filter empty.
		/// </summary>
		public void DoSort( clSortMonster.SortType sort, clRefineMonster.RefineType refine )
		{
			m_sort_type = (int)sort;
			m_select_type.Clear();
			switch( refine )
			{
			case clRefineMonster.RefineType.eRefine_All:
				m_select_type.Add( 1L );
				m_select_type.Add( 2L );
				m_select_type.Add( 3L );
				m_select_type.Add( 8L );
				break;

			case clRefineMonster.RefineType.eRefine_Fire:
				m_select_type.Add( 1L );
				break;
				
			case clRefineMonster.RefineType.eRefine_Water:
				m_select_type.Add( 2L );
				break;
				
			case clRefineMonster.RefineType.eRefine_Wood:
				m_select_type.Add( 3L );
				break;

			case clRefineMonster.RefineType.eRefine_Void:
				m_select_type.Add( 8L );
				break;
			}
			m_sort_btn = 1;
			Singleton<clSaveData>.Instance.SupportSortSelectType = (byte)m_sort_type;
			Singleton<clSaveData>.Instance.SupportSortType = (byte)refine;
			Singleton<clSaveData>.Instance.Export();
		}

		/// <summary>
		/// Only on cheap devices are entries released: each is detached from its card data and
		/// removed, back to front, and then a garbage collection is forced. Pooled entries on other
		/// devices are left for reuse.
		/// </summary>
		public void ReleasePossessionData()
		{
			if( GameManager.Instance.IsCheapDevice() )
			{
				for( int i = Charas.Count - 1; i >= 0; i-- )
				{
					Charas[ i ]._info = null;
					Charas.RemoveAt( i );
				}
				System.GC.Collect();
			}
		}

		#region ボタン処理用クラス
		public class CaptionButtonDelegate : InputDelegate
		{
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
			/// <summary>
			/// Lets the back key raise the same flag as the caption's back animation.
			/// </summary>
			public void BackRequest()
			{
				pushed_back = true;
			}
		}

		private class ListButtonDelegate : InputDelegate
		{
			public ListButtonDelegate( MainSceneBase parent ) : base( parent ){}

	        /// <summary>
	        /// Click ID 0 opens the sort popup and its overlay, and gives the popup exclusive touch
	        /// until SortButtonDelegate pops it; ID 1 does nothing.
	        /// </summary>
	        public override bool AnimeEndFunc( params System.Object[] param )
	        {
	            if( param.Length >= 1 )
	            {
	                TourPartySelectScene scene = (TourPartySelectScene)ParentScene;
	                int click_id = int.Parse( param[ 0 ].ToString() );
	                if( click_id == 0 ){
	                    GameManager.Instance.QguiManager.PushTouchPriority( scene.SortPopup.Layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
	                    scene.SortOverlay.In();
	                    scene.SortPopup.In();
	                }else if( click_id == 1 ){
	                }
	            }
	            return false;
	        }
		}

		private class SortButtonDelegate : InputDelegate
		{
			public SortButtonDelegate( MainSceneBase parent ) : base( parent ){}
	        /// <summary>
	        /// param[0] is the sort button and param[1] the refine button, cast straight to their
	        /// enums, so both must be present and parse as ints. The popup is then closed and the
	        /// touch priority pushed when it opened is popped.
	        /// </summary>
	        public override bool AnimeEndFunc(params System.Object[] param)
	        {
	            TourPartySelectScene scene = (TourPartySelectScene)ParentScene;
	            int sort_btn = int.Parse( param[ 0 ].ToString() );
	            int refine_btn = int.Parse( param[ 1 ].ToString() );
	            scene.DoSort( (clSortMonster.SortType)sort_btn, (clRefineMonster.RefineType)refine_btn );
	            scene.SortOverlay.Off();
	            scene.SortPopup.Off();
	            GameManager.Instance.QguiManager.PopTouchPriority();
	            return false;
	        }
		}

		private class PanelButtonDelegate : InputDelegate
		{
			/// <summary>
			/// HoldFunc adds the frame time on each call and returns true each time the total
			/// reaches HOLD_TIME (1 second), then restarts the count and clears is_ending.
			/// AnimeEndFunc sets is_ending back to true.
			/// </summary>
			private const int HOLD_TIME = 1;
			private float hold_elapsed;
			private bool is_ending = true;
			public PanelButtonDelegate( MainSceneBase parent ) : base( parent ){}
	        public override bool HoldFunc(params System.Object[] param)
	        {
	            bool ret = false;
				hold_elapsed += Time.deltaTime;
	            if( hold_elapsed >= HOLD_TIME )
			  	{
			  		hold_elapsed = 0;
			  		is_ending = false;
			  		ret = true;
			  	}
	            return ret;
	        }
	        public override bool AnimeEndFunc(params System.Object[] param)
	        {
	        	if( is_ending )
	        	{
	            }
	            is_ending = true;
	            return false;
	        }
		}
		#endregion
	}
}
