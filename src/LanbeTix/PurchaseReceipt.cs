/*
 * Wraps a raw store receipt string. The raw text is kept for duplicate checks, and its two-level
 * JSON is read: the outer object has "signature" and "purchase", and "purchase" is itself JSON
 * text holding productId. errorCount starts at zero and callers may change it.
 */
using System.Text;
using UnityEngine;
using LitJson;

namespace LanbeTix {
  public class PurchaseReceipt {
    /// <summary>
    /// Passed as the fallback argument for every field lookup below.
    /// </summary>
    static string UNKNOWN = "??unknown??";

    public PurchaseReceipt( string receiptParam, string transaction ) {
      errorCount = 0;
      transactionId = transaction;

      nativeReceipt = receiptParam;

      // For {"signature":"s","purchase":"{\"productId\":\"x\"}"}, the purchase text is parsed
      // again below and productId becomes "x".
      var jo = JsonMapper.ToObject( receiptParam );
      androidSignature = JsonUtil.GetString( jo, "signature", UNKNOWN );
      androidPurchase  = JsonUtil.GetString( jo, "purchase", UNKNOWN );

      var subjo = JsonMapper.ToObject( androidPurchase );

      productId        = JsonUtil.GetString( subjo, "productId", UNKNOWN );
      var orderId      = JsonUtil.GetString( subjo, "orderId", UNKNOWN );
      var purchaseToken = JsonUtil.GetString( subjo, "purchaseToken", UNKNOWN );
      var devPpayload   = JsonUtil.GetString( subjo, "developerPayload", UNKNOWN );
    }

    public string nativeReceipt { get; private set; }
    public string productId { get; private set; }
    public string androidSignature { get; private set; }
    public string androidPurchase { get; private set; }
    public string iosReceipt { get; private set; }
    public string transactionId { get; private set; }
    public int errorCount { get; set; }
  }
}
