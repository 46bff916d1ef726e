/**
 *  @file   ItemListScene.cs
 *  @brief  アイテム一覧のローカルシーン
 *  @date   2014/01/31
 */
//------------------------------------------------------------
using System.Collections;
using System.Collections.Generic;
using LandeLor.Net;
using ItemInfo = LandeLor.Net.ItemTop.Response.ItemInfo;

namespace LandeLor.Game
{
	//------------------------------------------------------------
	/**
	 *  @brief  アイテム一覧のローカルシーン
	 */
	public class ItemListScene : LocalSceneBase
	{
		//======================================================================
		// private 変数

		// GUI
		private clQGuiMenuCaption m_caption = null ;	///< タイトル
	    /// <summary>
	    /// Scrolling list that receives one filled panel per owned item kind and is shown only
	    /// after all entries are added.
	    /// </summary>
	    private clQGuiItemList m_list = null;
		/// <summary>
		/// Loaded first and waited on before the per-item panels are created; it is never added to
		/// the list.
		/// </summary>
		private clQGuiItemListPanel m_preload = null;
		/// <summary>
		/// Panels built in the async init, used by the same index as the sorted item entries.
		/// </summary>
		private List<clQGuiItemListPanel> m_panels = null;

		// 実行するコンテンツ判別番号
		private int m_stat = 0 ;							///< 実行するコンテンツ判別番号

		// 通信データ
		private ItemTop m_ItemNetwork = null ;				///< 通信
		private List<ItemInfo> m_ItemInfo = null;		///< アイテム情報(表示順に並び変える)

		//------------------------------------------------------------
		// システム系
		private IEnumerator m_async_func = null ;			///< 非同期処理

		private const int ITEM_TYPE_MAX = 22;			///<	アイテムの種類 ※ 22種類 + めしくい妖精

		//======================================================================
		// public メソッド

		/**
		 *  コンストラクタ
		 */
		public ItemListScene( LocalSceneList parent )
		: base( parent )
		{
		}

		/**
		 *  起動
		 */
		public override void DoAwake()
		{
			m_ItemNetwork = new ItemTop();

			m_caption = new clQGuiMenuCaption( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4 );
			m_caption.SetDelegate(new CaptionButtonDelegate(this));
			m_list = new clQGuiItemList();
			m_preload = new clQGuiItemListPanel();
			m_preload.Load();
			m_panels = new List<clQGuiItemListPanel>();

			m_caption.Load();
	  		m_list.Load();

			InitializeCommonGui();

			// Sent only after every GUI part has started loading; chkData polls this request from
			// the coroutine.
			m_ItemNetwork.Send();

			m_async_func = AsyncInitFunc();

		}

		/**
		 *  更新
		 */
		public override void DoUpdate()
		{
			// In the awake state, the first frame has no coroutine yet and runs DoAwake. Later
			// frames advance the coroutine and switch to the update state once it ends, which also
			// covers the no-item popup coroutine that can replace it.
			switch ( SceneState ) {
			case STATE.eState_Awake:
				if ( m_async_func == null ) {
					DoAwake();
				} else if ( m_async_func.MoveNext() == false ) {
					SceneState = STATE.eState_Update;
				}
				break;

			case STATE.eState_Update:
				break ;
			}
		}

		/**
		 *  停止
		 */
		public override void Sleep()
		{
			// Hides only the caption and brings the main menu back; Resume in turn brings only the
			// caption in.
			m_caption.Off();
		    LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.In();
		}

		/**
		 *  復帰
		 */
		public override void Resume()
		{
			m_caption.In();
		}

		/**
		 *  終了
		 */
		public override void Leave()
		{
			GetPopupWindow1().Out();
			GetPopupWindow2().Out();

			// Turns the caption and list off before the scene pops itself from the parent list.
			Release();
 
			// pazzle戻る
			Parent.PopScene();

			LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.In();
		}

		/**
		 *  破棄
		 */
		public override void Release()
		{
			if(m_caption != null) m_caption.Off();
		    if (m_list != null) m_list.Off();
		}

		/**
		 *  最終破棄
		 */
		public override void DoFinalize()
		{
		    if (m_list != null)   m_list.Delete();
		    if(m_caption != null) m_caption.Delete();
			if (m_preload != null) m_preload.Delete();
		}
		//======================================================================
		// private メソッド

		/**
		 *  非同期関数
		 */
		private IEnumerator AsyncInitFunc()
		{
			bool is_loaded = false ;

			// Set while loading and cleared either on the no-item branch or at the end of this
			// coroutine.
			GameManager.Instance.LoadingInfo = true;

			//------------------------------------------------------------
			// 通信データの取得が終わるまで待機
			int dataget_result = 0 ;
			// chkData returns 0 while the request runs, then 1 on success or -1 on failure, so the
			// loop ends on the first frame the result is nonzero.
			while ( dataget_result == 0 ) {
				dataget_result = chkData() ;

				yield return null ;
			}
			while (!m_preload.IsReady())
			{
				yield return null;
			}
			// One panel is built for each of the ITEM_TYPE_MAX kinds, or for each received item
			// entry if there are more. They are created only after the preload panel is ready and
			// are reused by index below.
			for (int i = 0; i < System.Math.Max(ITEM_TYPE_MAX, m_ItemInfo.Count); ++i)
			{
				var panel = new clQGuiItemListPanel();
				panel.Load();
				m_panels.Add(panel);
			}

			// Readiness is recomputed every frame, so the loop ends only on a frame where the
			// scene, caption, list and every panel report ready together.
			while (!is_loaded)
			{
				is_loaded = this.IsReady() ;
				is_loaded &= m_caption.IsReady();
				is_loaded &= m_list.IsReady(); 
				is_loaded &= this.IsReady();
			    foreach (var item in m_panels)
			    {
			        is_loaded &= item.IsReady();
			    }
                yield return null ;
            }
			SetPermitBtnTouch( true ) ;


			//------------------------------------------------------------
			// 準備のできたGUIからイン
			m_caption.ChangeText(
			      LanbeTix.Singleton<LanbeTix.MessageManager>.Instance
			          .GetMessage("T_Party", "party_menu_item")
			      );
			m_caption.In();

			// On failure no item is shown and the scene leaves at once.
			if ( dataget_result > 0 ) {

				//------------------------------------------------------------
				// 表示順の昇順に並び替え
				ItemInfoComparer comp = new ItemInfoComparer();
				m_ItemInfo.Sort( comp );

				//------------------------------------------------------------
				// アイテム種類数取得
				int itemtype_num = getItemTypeNum();

				// With no entries, m_async_func is replaced by the popup coroutine, which DoUpdate
				// advances from the next frame. This coroutine is never resumed, so the loading
				// flag is cleared here.
				if ( itemtype_num == 0 ) {
					m_async_func = AsyncNoItemPopup();
					GameManager.Instance.LoadingInfo = false;
			        yield return null;
				} else {
					for ( int i = 0; i < itemtype_num; ++i ) {	// アイテム種類分のループ
						// アイテム名
						string item_name = getItemName( i );
						// 所持数
						string item_num = getItemNumStr( i );
						// テクスチャ情報
						stTexUVInfo info = getItemTexInfo( i );
                        // Index i is within m_panels because at least m_ItemInfo.Count panels were
                        // created.
                        m_panels[i].SetItemName(item_name);
                        m_panels[i].SetItemNum(item_num);
                        m_panels[i].SetItemTexture(info.UVList, info.UVData);
                        m_list.AddList(m_panels[i]);
					}
				    m_list.In();
				}
			} else {
				Leave();
			}
			GameManager.Instance.LoadingInfo = false;
		}

		private IEnumerator AsyncNoItemPopup()
		{
			// "アイテムを所持していません"
			GetPopupWindow1().SetText(
			      LanbeTix.Singleton<LanbeTix.MessageManager>.Instance
			          .GetMessage("T_Party", "party_item_cmn_zero")
			      );
			GetPopupWindow1().In();
	
			int touch_button = -1;
	
			// Any button index of zero or more ends the wait, then the popup closes and the scene
			// leaves.
			while ( touch_button < 0 ) {
				touch_button = GetPopupWindow1().GetTouchButton();

				yield return null;
			}
	
			GetPopupWindow1().Out();
			Leave();
		}


		/**
		 *  初期化 - 通信
		 */
		private int chkData()
		{
			// The result is read only once the request stops running; on failure an empty list is
			// stored so Count still works later.
			if ( m_ItemNetwork.IsRun() == false )
			{
				if ( m_ItemNetwork.GetResponseCode() == ResponseCode.Ok )
				{
					m_ItemInfo = m_ItemNetwork.response_.ItemInfoList;

  					m_stat = 1 ;
 				} else {

					m_ItemInfo = new List<ItemInfo>();
 					m_stat = -1 ;
				}
			}

			// m_stat stays 0 until the request finishes and keeps its last value on later calls.
			return m_stat ;
		}

		private int getItemTypeNum()
		{
			return m_ItemInfo.Count;
		}
		
		private string getItemName( int index )
		{
			// Type and id form the message key, e.g. type 3 and id 12 give item_3_12 in the
			// Item_name table.
			int type = (int)m_ItemInfo[index].ItemType;
			int id   = (int)m_ItemInfo[index].ItemId;
			
			return LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Item_name", string.Format( "item_{0}_{1}", type, id ) );
		}
		
		private string getItemNumStr( int index )
		{
			return m_ItemInfo[index].ItemNum.ToString();
		}
		
		private stTexUVInfo getItemTexInfo( int index )
		{
			int type = (int)m_ItemInfo[index].ItemType;
			int id   = (int)m_ItemInfo[index].ItemId;
			
			return LanbeTix.Singleton<DlTextureManager>.Instance.GetItemUVInfo( type , id );
		}
	    /// <summary>
	    /// Set on the caption in DoAwake; when the caption button animation ends it makes the
	    /// owning scene leave and returns false.
	    /// </summary>
	    private class CaptionButtonDelegate : InputDelegate
	    {
	        public CaptionButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent)
	        {
	        }
	        public override bool AnimeEndFunc(params object[] param)
	        {
	            var parent = (LocalSceneBase) ParentScene;
	            parent.Leave();
	            return false;
	        }
	    }
	}
}
