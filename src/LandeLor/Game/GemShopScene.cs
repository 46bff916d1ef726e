/*
 * Runs the in-app gem purchase screen as a local sub-scene whose flow is driven by the Lua script
 * GemShop.lua, which calls back into the public methods here. The script fetches the item list
 * from the game server through CreateShowProtocol. It then collects store product ids with
 * AddPurchaseProductInfo and asks the purchase library for prices with RequestPurchaseProductInfo.
 * WaitPurchasePayment is polled to turn library state into small integer codes, and
 * PurchasePayment starts a payment with the transaction id from a ProtoTrxStart. Receipts go
 * through the four callbacks registered in DoAwake: SendReceipt posts the receipt to the server,
 * Watcher polls the reply, and ConsumeChecker decides whether the purchase is consumed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Text;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Script;
using LandeLor.Game.Menu;
using LandeLor.Core;
using LandeLor.Net;

namespace LandeLor.Game {
public class GemShopScene : LocalSceneBase {
	public clQGuiBackGroundOverlay	m_qgui_overlay;
	public clQGuiMenuCaption		m_caption;
	public clQGuiShopGem			m_gui;
	
	private List<clQGuiShopButtonGem> m_buttons;

	/// <summary>
	/// productIds follows the order of the server item list, while productInfo only gains entries
	/// for products the store returned, so the two lists can differ in length and index.
	/// </summary>
	public List<string> productIds = new List<string>();
	public List<clProductInfo> productInfo = new List<clProductInfo>();
	public string m_transaction_id = string.Empty;
	/// <summary>
	/// Read by Watcher to report the purchase price and cleared after every server reply; nothing
	/// in this class assigns it, so it is set from outside before payment.
	/// </summary>
	public string item_id_for_metaps = string.Empty;
	
	public GemShopScene() : base(null) {}
	public GemShopScene(LocalSceneList parent) : base(parent){}
	
	//	プロダクト情報
	public class clProductInfo {
		public ItemData	item;
		public string	title;
		public string	price;
	}

	//	ショップ画面一覧電文クラス
	public class ProtoShopShow {
		private ShopShow	m_proto ;
		public ProtoShopShow(){m_proto = new ShopShow();}
		public void Send(){m_proto.Send();}
		public bool IsRun(){return m_proto.IsRun();}
		public int GetItemListCount(){return m_proto.response_.ItemDataList.Count;}
		public ItemData GetItemListData(int idx){return  m_proto.response_.ItemDataList[idx];}
	}

	//	ショップ決済開始電文クラス
	public class ProtoTrxStart {
		private ShopTrxstart m_proto;
		public ProtoTrxStart() {m_proto = new ShopTrxstart();}
		public void Send(string item_id){m_proto.request_.ItemId = item_id; m_proto.Send();}
		public bool IsRun(){return m_proto.IsRun();}
		public string GetTransactionId(){return m_proto.response_.TransactionId;}
	}

	//	ショップ決済キャンセル電文クラス
	public class ProtoTrxCancel {
		private ShopTrxcancel m_proto;
		public ProtoTrxCancel() { m_proto = new ShopTrxcancel(); }
		public void Send(string transactionid) { m_proto.request_.TransactionId = transactionid; m_proto.Send(); }
		public bool IsRun() { return m_proto.IsRun(); }
	}


	public bool	GotInitialize		{ get { return mGotInitialize; } }
	public bool	GotProductList		{ get { return mGotProductList; } }
	public bool	SendingReceipt		{ get { return mSendingReceipt; } }
	public bool	Deficient			{ get { return mDeficient; } }
	
	/// <summary>
	/// PriceButtonDelegate forwards price-button taps only while this is 0.
	/// </summary>
	public	int	LOCAL				{ get; set; }

	private bool					mGotInitialize;
	private bool					mGotProductList;
	private bool					mSendingReceipt;
	private ProtoShopShow			m_proto_show;
	private bool mDeficient;
	private ShopPurchaseAndroid ProtoPurchaseAndroid;
	private NetBase req_ ;
	private bool mbtnpush;

	private class CaptionButtonDelegate : InputDelegate {
		public CaptionButtonDelegate(MainSceneBase parent) : base(parent) {}
		public override bool AnimeEndFunc(params object[] param) {
			LocalSceneBase scene = (LocalSceneBase)ParentScene;
			scene.Leave();
			return false;
		}
	}

	private class PriceButtonDelegate : InputDelegate {
		public PriceButtonDelegate(MainSceneBase parent) : base(parent) {}
		public override bool AnimeEndFunc(params object[] param) {
			// param[0] is the tapped button's index, parsed from its string form and passed to the
			// Lua callback.
			if (param.Length >= 1) {
				GemShopScene scene = (GemShopScene)ParentScene;
				if (scene.LOCAL == 0) {
					int n = int.Parse(param[0].ToString());
					Debug.Log("Buy : " + n);
					scene.CallLuaFunction("CallBackBuyButton",n);
				}
			}
			return false;
		}
	}
	
	public void Init(LocalSceneList parent) {
		base.Init(parent);
	}

	// -------------------------------------------------------
	public override void DoAwake() {
		InitializeLua("Lua/Shop/GemShop.lua");
		
		//	共通
		this.m_qgui_overlay	= new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP4);
		this.m_qgui_overlay.Load();
		this.m_caption		= new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);		
		this.m_gui			= new clQGuiShopGem(PostRenderManager.emGuiLayer.POPUP4);
		this.m_buttons		= new List<clQGuiShopButtonGem>();
		
		// タブ部ボタンのデリゲートを初期化
		this.m_caption.SetDelegate(new CaptionButtonDelegate(this));
		this.m_gui.SetDelegate(new PriceButtonDelegate(this));

		//	共通ボタンのデリゲートを初期化
		InitializeCommonGui();
		
		//	Caption
		this.m_caption.Load();
		//	GUI		
		this.m_gui.Load();
		// The flags are reset on each awake, so WaitPurchasePayment reports initialization and the
		// product list again for a new visit.
		this.mDeficient = false;
		this.mGotInitialize = false;
		this.mGotProductList = false;
		this.mSendingReceipt = false;

		Purchase.licenceKey = GameManager.Instance.androidLicenseKey;
		// Watcher dereferences req_, which only SendReceipt assigns, so it depends on a receipt
		// having been sent before it is polled.
		Purchase.Initialize(SendChecker, SendReceipt, Watcher, ConsumeChecker);

	}
	// -------------------------------------------------------
	public override bool IsReady() {
		if (!base.IsReady()) {
			return false;
		}
		if (!this.m_qgui_overlay.IsReady()) {return false;}
		if(!this.m_caption.IsReady()) {return false;}
		if(!this.m_gui.IsReady()) {return false;}

		return true;
	}
	// -------------------------------------------------------
	public override void Sleep() {
		LuaFunction f = m_lua.GetFunction ("Sleep");
		if (f != null) { f.Call (); }
	}
	public override void Resume() {
		LuaFunction f = m_lua.GetFunction ("Resume");
		if (f != null) { f.Call (); }
	}
	public override void Leave() {
		LuaFunction f = m_lua.GetFunction ("Leave");
		if (f != null) { f.Call (); }
		
		// Both popups are closed and the purchase library is released after the script's Leave.
		// The library is initialized again only in DoAwake.
		GetPopupWindow1().Out();
		GetPopupWindow2().Out();
		Purchase.Release();
	}
	// -------------------------------------------------------
	public override void Release() {
		if (this.m_qgui_overlay != null) {
			this.m_qgui_overlay.Off();
		}
		if (this.m_caption != null) {
			this.m_caption.Off();
			this.m_caption.Delete();
		}
		if (this.m_gui != null) {
			this.m_gui.Off();
			this.m_gui.Delete();
		}
	}

	// -------------------------------------------------------
	public clQGuiShopButtonGem CreateButton() {
		return new clQGuiShopButtonGem();
	}
	public clQGuiPopWin01 GetOneButtonPopup() {
		return GetPopupWindow1();
	}
	public clQGuiPopWin02 GetTwoButtonPopup() {
		return GetPopupWindow2();
	}
	
	//	画面下部ボタンのタッチ無効化
	public void DisableBtnTouch() {
		// Blocks the back action and gives the SYSTEM GUI layer exclusive touch priority;
		// EnableBtnTouch restores normal priority.
		IsAbleBack = false;
		GameManager.Instance.QguiManager.SetTouchPriority( PostRenderManager.emGuiLayer.SYSTEM, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
	}
	//	画面下部ボタンのタッチ有効化
	public void EnableBtnTouch() {
		IsAbleBack = true;
		GameManager.Instance.QguiManager.SetTouchPriority( PostRenderManager.emGuiLayer.SYSTEM, clQGuiManager.emGuiTouchPriority.NORMAL );
	}

	public bool WaitPurchaseInitialize() {
		if (LanbeTix.Purchase.state == PurchaseState.Initialized) return true;
		Debug.Log("Init : " + LanbeTix.Purchase.state.ToString());
		return false;
	}

	public void AddPurchaseProductInfo() {
		for(int i=0;i<m_proto_show.GetItemListCount();i++) {
			// Ids are appended in server-list order, so productIds[i] corresponds to
			// GetItemListData(i); WaitPurchasePayment relies on this pairing.
			productIds.Add(m_proto_show.GetItemListData(i).ID);
		}
	}

	public void RequestPurchaseProductInfo() {
		LanbeTix.Purchase.RequestProductInfo(productIds.ToArray());
	}

	public ProtoShopShow CreateShowProtocol() {
		m_proto_show = new ProtoShopShow();
		return m_proto_show;
	}

	public ProtoTrxStart GetProtoShopTrxstart() {
		return new ProtoTrxStart();
	}

	public ProtoTrxCancel GetProtoShopTrxcancel() {
		return new ProtoTrxCancel();
	}

	public bool IsReceiptResultNone() {
		return LanbeTix.Purchase.receiptResult == PurchaseReceiptResult.None;
	}
	
	public void PurchasePayment(int index,string TransactionId) {
		m_transaction_id = TransactionId;
		// index refers to productInfo, the store-confirmed list, and not to productIds.
		LanbeTix.Purchase.Payment(productInfo[index].item.ID,m_transaction_id);
	}

	// 戻り値が -1 の時はまだ待ち
	public int WaitPurchasePayment() {
		// Result codes: -1 still waiting, 4 library initialized, -3 initialization failed, 1
		// receipt accepted (including an improper result), 2 error or failure, 0 canceled, 3
		// product list ready.
		int result = -1;
		if (!mGotInitialize) {
			if (LanbeTix.Purchase.isInitialized) {
				mGotInitialize = true;
				result = 4;
			}
			// Until initialization has been seen, only 4 or -3 can be returned; a Failed state
			// overrides 4 when both hold in the same call.
			if (LanbeTix.Purchase.state == PurchaseState.Failed) {
				result = -3;
			}
			return result;
		}
		// Receipt results take priority over the purchase state. Each one is reset after it is
		// read, so it is reported only once.
		switch (LanbeTix.Purchase.receiptResult) {
			case LanbeTix.PurchaseReceiptResult.Succeeded:
				LanbeTix.Purchase.ResetReceiptResult();
				result = 1;
				break;
			case LanbeTix.PurchaseReceiptResult.improper: // 既に消費データがあった場合
				LanbeTix.Purchase.ResetReceiptResult();
				result = 1;
				break;
			case LanbeTix.PurchaseReceiptResult.Error:
				LanbeTix.Purchase.ResetReceiptResult();
				result = 2;
				break;
		}
		if (result != -1) {
			return result;
		}
		switch (LanbeTix.Purchase.state) {
			case LanbeTix.PurchaseState.Canceled:
				result = 0;
				break;
			case LanbeTix.PurchaseState.Failed:
				result = 2;
				break;
			case LanbeTix.PurchaseState.GotProductList:
				if (!mGotProductList) {
					// Products the store did not return are skipped, and each kept entry pairs the
					// store's title and price with the server item at the same index i.
					for (int i = 0; i < productIds.Count; ++i) {
						LanbeTix.PurchaseProductInfo info = LanbeTix.Purchase.GetProductInfo(productIds[i]);
						if (info != null) {
							clProductInfo newInfo = new clProductInfo();
							newInfo.item = m_proto_show.GetItemListData(i);
							string title = info.title;
							// Androidの場合は　"名称 (アプリ名)"という形で送られてくるので、それを取り除く
							if (title.IndexOf(" (") != -1) title = title.Substring(0, title.IndexOf(" ("));
							newInfo.title = title;
							newInfo.price = info.price;
							productInfo.Add(newInfo);
						}
					}
					LanbeTix.Purchase.ReceiveProductList();
					mGotProductList = true;
					// Code 3 is returned only on the first call in this state; mGotProductList
					// makes later calls fall through to -1.
					result = 3;
				}
				break;
		}
		return result;
	}
	/// <summary>
	/// Accepts every receipt for sending.
	/// </summary>
	private bool SendChecker(LanbeTix.PurchaseReceipt receipt) {
		return true;
	}
	private void SendReceipt(LanbeTix.PurchaseReceipt receipt) {
		// 送信
		//	サーバへ送信
		this.ProtoPurchaseAndroid = new ShopPurchaseAndroid();
		this.req_				= this.ProtoPurchaseAndroid;
		string String_Encoded = string.Empty;
		string String_Signature = string.Empty;
		if(receipt.androidPurchase != null) {
			// The purchase data is UTF-8 encoded then Base64 encoded, the signature is sent as is,
			// and a missing part is sent as an empty string.
			String_Encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt.androidPurchase));
		}
		if(receipt.androidSignature != null) {
			String_Signature = receipt.androidSignature;
		}
		this.ProtoPurchaseAndroid.request_.Response	= String_Encoded;
		this.ProtoPurchaseAndroid.request_.Signature	= String_Signature;
		this.req_.Send();
		this.mSendingReceipt = true;
	}

	private LanbeTix.PurchaseReceiptResult Watcher() {
		LanbeTix.PurchaseReceiptResult r = LanbeTix.PurchaseReceiptResult.Sending;
		// The result stays Sending while the request runs. Once it finishes, a response code of 0
		// or more means success, -40003 maps to improper, and any other value maps to Error.
		if(!this.req_.IsRun()) {
			long RespCode	= this.req_.GetResponseCodeValue();
			Debug.Log("App Svr Resp : " + RespCode);
			if(0 <= RespCode) {
				//	成功
				double price = 0;
				if(item_id_for_metaps != string.Empty) {
					string str_jp = Singleton<MessageManager>.Instance.GetMessage("T_Shop", item_id_for_metaps);
					// Everything except digits and dots is stripped before parsing, e.g. a message
					// "¥1,200" gives "1200" and a price of 1200.
					Regex regex = new Regex("[^.0-9]");
					price = double.Parse(regex.Replace(str_jp, string.Empty));
				}
				Metaps.TrackPurchase(item_id_for_metaps, price);
				r = LanbeTix.PurchaseReceiptResult.Succeeded;
			}else
			if(RespCode == -40003) {
				//	不正
				r = LanbeTix.PurchaseReceiptResult.improper;
			}else {
				//	エラー
				r = LanbeTix.PurchaseReceiptResult.Error;
			}
			// Cleared after every reply, whatever the outcome, and mSendingReceipt drops so
			// SendingReceipt reports false.
			item_id_for_metaps = string.Empty;
			this.mSendingReceipt = false;
		}
		return r;
	}
	
	//	消費チェック
	private bool ConsumeChecker(PurchaseReceiptResult result) {
		bool r = true;
		// Only an Error result refuses consumption; Succeeded and improper both return true.
		if(result == LanbeTix.PurchaseReceiptResult.Error) {
			//	取り消し
			r				= false;
		}
		return r;
	}
}
}
