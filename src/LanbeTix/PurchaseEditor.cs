/*
 * Implements the purchase hooks without a real store. Initialization succeeds immediately; a
 * product request sends one ProductInfoFetched JSON message per id, filled with made-up title,
 * description and price; a payment sends a Purchased message carrying the product id. Consuming
 * always succeeds and never stays pending. All messages go through the base SendMessage, so
 * Initialize must have run first.
 */
using UnityEngine;
using LitJson;

namespace LanbeTix {
  public class PurchaseEditor : PurchaseBase {
    public PurchaseEditor() {
    }

    class EditorProductInfo {
      public string id;
      public string title;
      public string desc;
      public string price;
    }
    class EditorProduct {
      public int cmd;
      public EditorProductInfo product;
      public EditorProduct() {
        product = new EditorProductInfo();
      }
    }

    internal class EditorReceiptInfo {
      public string productId;
    }
    internal class EditorReceipt {
      public int cmd;
      public EditorReceiptInfo receipt;
      public EditorReceipt() {
        receipt = new EditorReceiptInfo();
      }
    }

    protected override void DoInitialize() {
      SetState( PurchaseState.Initialized );
      SetErrorCode( PurchaseErrorCode.None );
      isInitialized = true;
    }

    protected override void DoRequestProductInfo( string[] productIds) {
      // One object is reused for every id. Each pass overwrites its fields and serializes them
      // before the next pass, so ids {"a","b"} send "Editor Title-0" for "a" and "Editor Title-1"
      // for "b".
      var product = new EditorProduct();
      product.cmd = (int)PurchaseCommand.ProductInfoFetched;

      for( int i = 0; i < productIds.Length; i++ ) {
        product.product.id    = productIds[ i ];
        product.product.title = "Editor Title-" + i;
        product.product.desc  = "Editor Desc-" + i;
        product.product.price = "Editor Price-" + i;

        var json = JsonMapper.ToJson( product );

        this.SendMessage( json );
      }

      // Both flags are set right after the messages are sent, without waiting for anything to
      // handle them.
      isExistProductList = true;
      SetState( PurchaseState.GotProductList );
    }

    /// <summary>
    /// Reached through the base two-argument overload, which drops extraData. LitJson serializes
    /// the public fields, giving {"cmd":…,"receipt":{"productId":…}}.
    /// </summary>
    protected override void DoPayment( string productId ) {
      var receipt = new EditorReceipt();
      receipt.cmd = (int)PurchaseCommand.Purchased;
      receipt.receipt.productId = productId;

      var json = JsonMapper.ToJson( receipt );

      this.SendMessage( json );
      SetState( PurchaseState.Purchased );
    }

    protected override void DoRelease() {
    }

    protected override bool DoConsume( string productId ) {
      // Always reports success, and IsConsuming below always returns false.
      return true;
    }

    public override bool IsConsuming() {
      return false;
    }

    protected override void DoTest() {
    }

  }
}
