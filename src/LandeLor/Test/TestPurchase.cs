/*
 * Manual test scene for the purchase library, run as a chain of GUI states held in mGuiUpdate,
 * which DoOnGUI invokes on every GUI pass. The first state takes a license key and starts
 * Purchase.Initialize with four callbacks, and a waiting state polls Purchase.state until it reads
 * Initialized. The next state lets the product IDs be edited and requests their info, and a second
 * waiting state polls for GotProductList. The last state lists each product with a button that
 * fetches its info. The four callbacks approve every check and report success, and leaving the
 * scene releases the library.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;

namespace LandeLor.Test
{
	/// <summary>
	/// Scene whose whole behaviour comes from DoOnGUI and the state method currently stored in
	/// mGuiUpdate.
	/// </summary>
	public class TestPurchase : MainSceneBase
	{
		//--------------------------------------------------
		//	支払い関連.
		//--------------------------------------------------
		public string androidLicenseKey = null;
		/// <summary>
		/// Receives the list object itself from AppEnvAlt, not a copy, so IDs edited in the text
		/// fields also change the list AppEnvAlt holds.
		/// </summary>
		private List<string> productIds = null;

        //--------------------------------------------------
        //  追加.
        //--------------------------------------------------
		private PurchaseProductInfo mCurrentProductInfo = null;

		private LandeLor.Net.ShopPurchaseAndroid PurchaseAndroid = null;
		private LandeLor.Net.NetBase req_ = null;

		/// <summary>
		/// 初期化処理.
		/// </summary>
		protected override void DoAwake()
        {
            // Must run before productIds is read so that the list is filled.
            AppEnvAlt.SettingProductIds();
            this.productIds = AppEnvAlt.productIds;
            mCurrentProductInfo = null;
            // Starting state; each state method later replaces this delegate to move the scene
            // forward.
            mGuiUpdate = OnGUI_Initialize;
        }

		/// <summary>
		/// メイン処理の実行部.
		/// </summary>
		protected override bool DoUpdateLeave()
        {
            // Releases the purchase library when the scene is left, so a later scene starts from a
            // fresh Initialize.
            LanbeTix.Purchase.Release();
            return true;
        }

        //ボタン.
        void SetButtonFontSize( float scaleX )
        {
			// Font size scales with screen width and is truncated by the cast, e.g. 1280 × 0.02 =
			// 25.6 becomes 25.
			GUI.skin.button.fontSize = (int)( SystemManager.ScreenSize.x * scaleX );
        }

        //ラベル.
        void SetLabelFontSize( float scaleX )
        {
			GUI.skin.label.fontSize = (int)( SystemManager.ScreenSize.x * scaleX );
        }

        //ラベルアンカー.
        void SetLabelAnchor( TextAnchor anchor )
		{
			GUI.skin.label.alignment = anchor;
		}

		//OnGUIの処理アクションの予約変数.
		private Action mGuiUpdate = null;

		//OnGUIの処理アクション.
		protected override void DoOnGUI()
		{	
			// GUI.skin is shared and the state methods change it, so the font sizes and label
			// alignment are saved here and restored after the state method runs.
			var fontSize = GUI.skin.label.fontSize;
			var buttonSize = GUI.skin.button.fontSize;
			var anchor = GUI.skin.label.alignment;
            SetButtonFontSize( 0.02f );

            // The exit button is drawn in every state, so the scene can be left at any point.
            if ( GUI.Button( GUIUtil.PercentageRect(0,0,20,10), "終了" ) )
            {
				NextScene( "Boot" );
            }
			
			//処理実行.
			mGuiUpdate();
			GUI.skin.button.fontSize = buttonSize;
			GUI.skin.label.fontSize = fontSize;
			GUI.skin.label.alignment = anchor;
		}
		
		//初期化.
        void OnGUI_Initialize()
		{
            // Vertical layout in screen percent: the caption takes the 5% just above the text area
            // at h, and h then moves down 15 to clear the 10%-tall text area with a 5% gap.
            int h = 20;
            //ラベル設定.
            SetLabelFontSize( 0.02f );
            //ラベル整列を保存.
            var anchor = GUI.skin.label.alignment;
            //ラベルを左下寄せにする.
            GUI.skin.label.alignment = TextAnchor.LowerLeft;
			//ラベル描画.
			GUI.Label( GUIUtil.PercentageRect(0,h-5,100,5), "Android License Key:" );
			//整列を戻す.
			GUI.skin.label.alignment = anchor;
			//テキストへ描画.
			androidLicenseKey = GUI.TextArea( GUIUtil.PercentageRect(0,h,100,10), LandeLor.Game.GameManager.Instance.androidLicenseKey );
            h+=15;
            //初期化ボタン処理.
            if ( GUI.Button( GUIUtil.PercentageRect(0,h,20,10), "初期化" ) )
            {
                // Switching state before the call means the next GUI pass already polls
                // Purchase.state.
                mGuiUpdate = OnGUI_WaitInitialize;
                //購入処理初期化.
                LanbeTix.Purchase.licenceKey = androidLicenseKey;
                // The four callbacks below are handed to the library here.
                LanbeTix.Purchase.Initialize(
 	                SendChecker,
		            SendReceipt,
		            Watcher,
		            ConsumeChecker );
			}
		}

		void OnGUI_WaitInitialize()
		{
			// Stays in this state on every GUI pass until the library reports Initialized; there
			// is no other exit apart from the scene's exit button.
			if ( LanbeTix.Purchase.state != LanbeTix.PurchaseState.Initialized )
			{ return; }

            mGuiUpdate = OnGUI_RequestProductInfo;
		}

        void OnGUI_RequestProductInfo()
		{
            if ( GUI.Button( GUIUtil.PercentageRect(30,0,20,10), "履歴削除" ) )
            {
                LanbeTix.Purchase.DeletePrefs();
            }

			if ( GUI.Button( GUIUtil.PercentageRect(60,0,20,10), "Log" ) )
            {
                LanbeTix.Purchase.LogPrefs();
            }

            SetLabelFontSize( 0.03f );
            GUI.skin.label.alignment = TextAnchor.MiddleRight;

            // Rows start at 15% and each is 10% tall, so three products return 45, and after
            // adding 5 the request button is placed at 50%.
            int h = DisplayProductList(false,15);

            h+= 5;
            if ( GUI.Button( GUIUtil.PercentageRect(0,h,20,10), "商品情報要求" ) )
            {
				// ToArray passes the IDs as edited so far.
				LanbeTix.Purchase.RequestProductInfo( productIds.ToArray() );
				mGuiUpdate = OnGUI_WaitRequest;
            }

			return;            
		}

        void OnGUI_WaitRequest()
        {
            // Polls each GUI pass until the product list has arrived.
            if ( LanbeTix.Purchase.state != LanbeTix.PurchaseState.GotProductList )
		    { return; }

			mGuiUpdate = OnGUI_Purchase;
        }

        void OnGUI_Purchase()
        {
            if ( GUI.Button( GUIUtil.PercentageRect(30,0,20,10), "履歴削除" ) )
            {
                LanbeTix.Purchase.DeletePrefs();
            }

            SetLabelFontSize( 0.03f );
            GUI.skin.label.alignment = TextAnchor.MiddleRight;

            // Purchase mode shows the IDs read-only, so the list can no longer change after the
            // request.
            DisplayProductList(true,15);
            
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
            // Null until a product's info button has been pressed, or if GetProductInfo returned
            // null, and in that case no info panel is drawn.
            if ( mCurrentProductInfo != null )
            {
                SetLabelFontSize( 0.015f );
                SetLabelAnchor(TextAnchor.LowerLeft);
                string str = "商品情報："+"\n"+mCurrentProductInfo.ToString();
                GUI.Label( GUIUtil.PercentageRect(0,75,100,20), str );
            }

			SetLabelFontSize( 0.015f );
			SetLabelAnchor( TextAnchor.LowerLeft );
			GUI.Label( GUIUtil.PercentageRect(0,95,100,5), "Purchase.state = " + LanbeTix.Purchase.state );
        }

        /// <summary>
        /// Draws one 10%-tall row per product, starting at y percent, and returns the y below the
        /// last row. In edit mode the text fields write back into productIds. In purchase mode the
        /// grey field's return value is discarded, so typing there changes nothing.
        /// </summary>
        private int DisplayProductList( bool purchaseMode, int y )
		{
			for ( int c = 0; c < productIds.Count; ++c )
            {
                GUI.Label( GUIUtil.PercentageRect(0,y,5,10), c.ToString() );

                if ( purchaseMode )
                {
                    // The text field colour is shared through the skin, so it is restored right
                    // after the greyed field.
                    var origColor = GUI.skin.textField.normal.textColor;
                    GUI.skin.textField.normal.textColor = Color.gray;
                    GUI.TextField( GUIUtil.PercentageRect(10,y,50,10), productIds[c] );
                    GUI.skin.textField.normal.textColor = origColor;

                    if ( GUI.Button( GUIUtil.PercentageRect(60,y,20,10), "情報取得" ) )
                    {
						// Replaces any info shown before with this product's info.
						mCurrentProductInfo = LanbeTix.Purchase.GetProductInfo( productIds[c] );
                    }
					
                    if ( GUI.Button( GUIUtil.PercentageRect(80,y,20,10), "購入" ) )
                    {//購入.
                    }
                }
                else
                {
                    productIds[c] = GUI.TextField( GUIUtil.PercentageRect(10,y,50,10), productIds[c] );
                }
                y+=10;
            }
			return y;
		}

        //購入できるか検証 trueで購入可能.
        bool SendChecker( LanbeTix.PurchaseReceipt receipt )
        {
			// Approves every receipt.
			return true;
        }

        //領収書の送信.
        void SendReceipt( LanbeTix.PurchaseReceipt receipt )
        {
        }

        //領収書の照会.
        LanbeTix.PurchaseReceiptResult Watcher()
        {
			// Always reports the receipt query as succeeded.
			return LanbeTix.PurchaseReceiptResult.Succeeded;
        }

        //消化可能確認.
        bool ConsumeChecker( LanbeTix.PurchaseReceiptResult result )
        {
			// Allows every result to be consumed.
			return true;
        }
    }
}
