/*
 * Shows a popup list of gem purchase panels and reports panel touches to an InputDelegate. Each
 * panel added goes into the "buyjem" scroll view of the clQGuiShopGemBoard child and into m_panels
 * in the same order, so a panel's position in m_panels is the index passed to the delegate.
 * DoUpdate waits for the opening animation, then polls touches and panels, waits for a touched
 * panel to settle, and on ANIM_EN closes through Off. In and Off push and pop an exclusive touch
 * priority on the shared QguiManager.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiShopGem : clQGuiBase
	{
		/// <summary>
		/// The layer defaults to POPUP4 when the caller omits it, through the Optional and
		/// DefaultParameterValue attributes.
		/// </summary>
		public clQGuiShopGem([System.Runtime.InteropServices.Optional,System.Runtime.InteropServices.DefaultParameterValue(PostRenderManager.emGuiLayer.POPUP4)] PostRenderManager.emGuiLayer layer)
			:base(layer)
		{
		}

		//==============================================================
		//パブリックメソッド
		//==============================================================

		public int PanelNum{get{return m_panels.Count;}}

		//==============================================================
		//オーバーライド
		//==============================================================

		//==================================================
		//生成
		protected override void Awake()
		{
			//============
			//ボード
			m_board = new clQGuiShopGemBoard();

			//============
			//Shop
			AssetBundleFileInfo shop = new AssetBundleFileInfo();
			shop.bundle = "Layout_shop";
			shop.layout = "shop_root_sh01_layout";
			shop.anim_list.Add("shop_root_sh01_anim");
			shop.pack_list.Add("shop_pack");
			this.bundle_file_info_list.Add(shop);

			//============
			//Common
			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(common);

			//============
			// リスト
			m_panels = new List<clQGuiShopButtonGem>();

			//============
			//子供
			AddChild("shjem",m_board);
}

		//==================================================
		//開く
		public override void In()
		{
			// The exclusive priority is pushed before the base opening runs, and Off pops it after
			// the base closing, so each In needs one matching Off.
			LandeLor.Game.GameManager.Instance.QguiManager.PushTouchPriority(m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
			base.In();
		}

		//==================================================
		//閉じる
		public override void Off()
		{
			base.Off();
			LandeLor.Game.GameManager.Instance.QguiManager.PopTouchPriority();
		}

		//==================================================
		//更新
		protected override void DoUpdate()
		{
			switch(m_phase){	
				//==================================================
				//展開
				case emPhase.ANIM_IN:
				{
					if(layout.Root.CheckAnimation() == false){
						this.EnableTouchCheck(true,true);
						layout.Root.StartAllAnimLoop("lo_");
						m_phase = emPhase.ON_00;
					}
				}
				break;
					
					
				//==================================================
				//表示中
				case emPhase.ON_00:
				{
					//============
					//外部のタッチリストを参照
					TouchInfo touch = InputManager.Instance.GetTouchInfo(0);
					// Only touch 0 is read; with no active touch the layout gets no touch update
					// this frame.
					if(touch != null){
						layout.Root.TouchUpdate(touch);
					}
					//============
					//ボタンの判定処理
					for(int i = 0 ; i < m_panels.Count ; i++){
						// A panel reporting GetOffEdge is stored, touch checking is switched off
						// and the phase moves to ANIM_TOUCH. The scan stops only when a delegate
						// is set and OffEdgeFunc returns false; otherwise later panels are still
						// checked, and one reporting an edge in the same frame replaces
						// m_TouchButton.
						if(m_panels[i].GetOffEdge() == true){
							m_TouchButton = m_panels[i];
							EnableTouchCheck(false, true);
							m_phase = emPhase.ANIM_TOUCH;
							//============
							//タッチイベント
							if(m_delegate!=null&&!m_delegate.OffEdgeFunc(i)){
								break;
							}
						}
					}
				}
				break;
					
				//==================================================
				//選択処理
				case emPhase.ANIM_TOUCH:
				{
					// Touch checking comes back only once the touched panel reports IsWaiting;
					// FindIndex matches by reference and yields -1 if that panel was removed from
					// m_panels meanwhile.
					if(m_TouchButton.IsWaiting() == true){
						this.EnableTouchCheck(true,true);
						m_phase = emPhase.ON_00;
						//============
						//パネルアニメ終了のイベント呼び
						if(m_delegate!=null){
							int index = m_panels.FindIndex(obj => obj == m_TouchButton);
							m_delegate.AnimeEndFunc(index);
						}
					}
				}
				
				break;
					
					//==================================================
					//収納
				case emPhase.ANIM_EN:
				{
					// Off is called once the closing animation ends, so the touch priority is
					// popped here as well.
					if(layout.Root.CheckAnimation() == false){
						Off();						
					}
				}
				break;
			}
		}

		//============================================
		///パネル挿入処理
		public void AddGemButton(clQGuiShopButtonGem button)
		{
			m_board.AddInScrollViewY("buyjem",button);
			m_panels.Add(button);

		}

		///パネル削除処理
		public void RemovePanel()
		{
			if(m_panels.Count == 0){
				return;
			}
			// Removes the most recently added panel; an empty list is a no-op.
			RemovePanel(m_panels[m_panels.Count-1]);
		}

		///パネル削除処理
		public void RemovePanel(int index)
		{
			// Indices at or past the end are ignored.
			if(index>=m_panels.Count){
				return;
			}
			RemovePanel(m_panels[index]);
		}

		///パネル削除処理
		public void RemovePanel(clQGuiShopButtonGem view)
		{
			m_board.RemoveFromScrollView("buyjem",view,true);
			m_panels.Remove(view);
		}

		///パネル削除処理
		public void ClearPanel()
		{
			// m_panels is cleared only after the loop, because removing from it inside the foreach
			// would invalidate the enumerator.
			foreach (clQGuiShopButtonGem panel in m_panels)
			{
				m_board.RemoveFromScrollView("buyjem",panel,true);
			}
			m_panels.Clear();
		}

		//============================================
		/// プログラム側にBuyするデリゲートを送る
		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

		///////////////////////////////////////////////
		/// テキスト設定処理
		public void SetGemButtonText(int index,string name,string price,bool isSale)
		{
			// Same bound check as RemovePanel(int): indices at or past the end are ignored.
			if(index >= PanelNum){
				return;
			}

			m_panels[index].SetNameText(name);
			m_panels[index].SetPriceText(price);
			m_panels[index].SetSale(isSale);
		}

		private clQGuiShopGemBoard m_board;
		private List<clQGuiShopButtonGem> m_panels;
		private InputDelegate m_delegate;
		private clQGuiButton m_TouchButton;
	}

	/// <summary>
	/// Board placed under the shop as child "shjem"; it lists its own shop layout plus the event
	/// and common bundles, and its "buyjem" scroll view holds the gem panels.
	/// </summary>
	class clQGuiShopGemBoard : clQGuiBase
	{
		public clQGuiShopGemBoard()
			:base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		//==================================================
		//生成
		protected override void Awake()
		{
			//============
			//板
			m_buttons = new List<clQGuiShopButtonGem>();
		
		
			AssetBundleFileInfo shop = new AssetBundleFileInfo();
			shop.bundle = "Layout_shop";
			shop.layout = "shop_sw_shgem_layout";
			shop.pack_list.Add("shop_pack");
			this.bundle_file_info_list.Add(shop);

			AssetBundleFileInfo evt = new AssetBundleFileInfo();
			evt.bundle = "Layout_event";
			bundle_file_info_list.Add(evt);
			
			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(common);
		}

		//============================================
		//パネルチェック
		private List<clQGuiShopButtonGem> m_buttons;
	}
}
