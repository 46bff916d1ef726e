/*
 * Runs a store purchase flow that platform subclasses complete through the abstract Do* hooks:
 * each public call sets a state or error code first and then hands off to its hook. Initialize
 * must run first, because SendMessage and Release use the behaviour it creates. Receipts wait in a
 * FIFO queue that drops duplicates by raw receipt text; callers read the head with GetReceipt and
 * remove it with DequeueReceipt. RequestProductInfo rebuilds that queue from PlayerPrefs entries
 * indexed by a stored "start,end" range. The receipt sender, watcher and checker callbacks are
 * injected through setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LanbeTix {
  public abstract class PurchaseBase {
    public PurchaseBase() {
      // The capacities are only initial sizes, and both collections grow past them.
      receiptQueue = new Queue<PurchaseReceipt>( 16 );
      productList = new Dictionary<string, PurchaseProductInfo>( 6 );

      behaviour = null;
      state     = PurchaseState.None;
      // Stays Uninitialize until a subclass's DoInitialize sets another code.
      errorCode = PurchaseErrorCode.Uninitialize;

      receiptResult = PurchaseReceiptResult.None;
      receiptSender = null;
      receiptSendChecker = null;
      receiptWatcher = null;
      receiptConsumeChecker = null;

      isInitialized = false;
      isExistProductList = false;
    }

    private Dictionary<string, PurchaseProductInfo> productList { get; set; }
    private Queue<PurchaseReceipt> receiptQueue { get; set; }
    private Purchase behaviour { get; set; }
    /// <summary>
    /// Both checkers are stored by their setters and exposed through these getters, but nothing in
    /// this class invokes them.
    /// </summary>
    public  Func<PurchaseReceipt, bool> receiptSendChecker { get; private set; }
    public  Action<PurchaseReceipt> receiptSender { get; private set; }
    public  Func<PurchaseReceiptResult> receiptWatcher { get; private set; }
    public  Func<PurchaseReceiptResult, bool> receiptConsumeChecker { get; private set; }

    public PurchaseState state { get; private set; }
    public PurchaseErrorCode errorCode { get; private set; }
    public PurchaseReceiptResult receiptResult { get; private set; }
    public bool isInitialized { get; set; }
    public bool isExistProductList { get; set; }

    public void Initialize() {
      // SendMessage and Release both use behaviour, so this must run before any call that sends a
      // message.
      behaviour = Purchase.CreateTask();
      this.DoInitialize();
    }

    public void RequestProductInfo( string[] productIds ) {
      // The list is cleared before the fetch so entries from an earlier request cannot survive.
      productList.Clear();

      SetState( PurchaseState.GettingProductList );

      // LoadUnsentReceipt clears the queue before reloading it, so receipts held only in memory
      // are replaced by those stored in PlayerPrefs.
      LoadUnsentReceipt();

      this.DoRequestProductInfo( productIds );
    }

    public PurchaseProductInfo GetProductInfo( string productId ) {
      // An unknown id returns null instead of throwing KeyNotFoundException; a null id still makes
      // the Dictionary throw ArgumentNullException.
      if( productList.ContainsKey( productId ) == false ) {
        return null;
      }

      return productList[ productId ];
    }

    public void Payment( string productId, string extraData ) {
      var product = this.GetProductInfo( productId );
      // An unknown product ends the call with IllegalProduct and Failed, and the subclass is never
      // asked to pay.
      if( product == null ) {
        SetErrorCode( PurchaseErrorCode.IllegalProduct );
        SetState( PurchaseState.Failed );
        return;
      }

      // Kept so that EnqueueReceipt, called later when the store reports the receipt, can attach
      // this payment's extraData to it.
      transactionId = extraData;

      SetState( PurchaseState.Purchasing );

      this.DoPayment( productId, extraData );
    }

    protected abstract void DoInitialize();
    protected abstract void DoRequestProductInfo( string[] productIds );
    protected abstract void DoPayment( string productId );
    /// <summary>
    /// The default overload drops extraData; a subclass that needs it overrides this overload
    /// instead.
    /// </summary>
    protected virtual void DoPayment( string productId, string extraData ) {
      this.DoPayment( productId );
    }

    public virtual void FinishTransaction( string productId ) {
    }


    /// <summary>
    /// Returns false for an unknown product; otherwise it sets Consuming and returns whatever the
    /// subclass's DoConsume returns.
    /// </summary>
    public bool Consume( string productId ) {
      var product = this.GetProductInfo( productId );
      if( product == null ) {
        SetErrorCode( PurchaseErrorCode.IllegalProduct );
        SetState( PurchaseState.Failed );
        return false;
      }

      SetState( PurchaseState.Consuming );

      var is_consumed = this.DoConsume( productId );
      return is_consumed;
    }

    public abstract bool IsConsuming();
    protected abstract bool DoConsume( string productId );

    public void ConsumeAll() {
      // The queue may not change inside DoConsume, because changing a Queue during foreach throws
      // InvalidOperationException; it is cleared only after the loop.
      foreach( var receipt in receiptQueue ) {
        this.DoConsume( receipt.productId );
      }
      receiptQueue.Clear();
    }

    public void Release() {
      // A second call does nothing because behaviour is null by then. DoRelease runs before
      // Destroy so the subclass can still use behaviour.
      if( null != behaviour ) {
        DoRelease();
        behaviour.Destroy();
        behaviour = null;
      }
    }
    protected abstract void DoRelease();
    protected abstract void DoTest();

    public PurchaseReceipt MakeReceipt( string receiptParam, string transaction ) {
      var receipt = new PurchaseReceipt( receiptParam, transaction );
      return receipt;
    }

    public void EnqueueReceipt( string receiptParam ) {
      // Pairs the receipt with the extraData from the most recent Payment call.
      var receipt = this.MakeReceipt( receiptParam, transactionId );

      // Receipts are compared by raw text, so a receipt the store reports twice is queued only
      // once.
      if( this.HasSameReceipt( receipt ) ) {
        return;
      }

      this.SaveReceipt( receiptParam, transactionId );

      // 購入完了処理に引き渡す
      receiptQueue.Enqueue( receipt );
    }

    /// <summary>
    /// Peek leaves the receipt in the queue, so the caller must call DequeueReceipt after handling
    /// it. Returns null when the queue is empty.
    /// </summary>
    public PurchaseReceipt GetReceipt() {
      if( 0 >= this.GetReceiptCount() ) {
        return null;
      }
      var receipt = receiptQueue.Peek();
      return receipt;
    }

    public void DequeueReceipt() {
      // Does nothing on an empty queue; otherwise it removes the head and then calls
      // DeleteReceipt.
      if( 0 >= this.GetReceiptCount() ) {
        return;
      }

      receiptQueue.Dequeue();

      DeleteReceipt();
    }

    private bool HasSameReceipt( PurchaseReceipt receipt ) {
      foreach( var have in receiptQueue ) {
        // String == compares contents, not references. The scan is linear in the queue length.
        if( have.nativeReceipt == receipt.nativeReceipt ) {
          return true;
        }
      }
      return false;
    }

    
    /// <summary>
    /// Holds "start,end" as text, and the indices form the half-open range [start, end).
    /// </summary>
    const string KEY_RECEIPT_RANGE = "Purchase.ReceiptRange";
    long mUnsentStartIndex;
    long mUnsentEndIndex;

    private void DeleteReceipt() {
    }

    string transactionId;
    private void SaveReceipt( string receiptParam, string transaction ) {
    }

    private void LoadUnsentReceipt() {
      LoadRangeValue( out mUnsentStartIndex, out mUnsentEndIndex );

      receiptQueue.Clear();
      // End is exclusive, so a stored range of "2,5" loads indices 2, 3 and 4. An index with no
      // receipt key is skipped, and a missing transaction key yields an empty string.
      for( long i = mUnsentStartIndex; i < mUnsentEndIndex; i++ ) {
        var key = MakeReceiptKey( i );
        if( !PlayerPrefs.HasKey( key ) ) {
          continue;
        }
        var nativeReceipt = PlayerPrefs.GetString( key, string.Empty );

        var tkey = MakeTransactionKey( i );
        var transaction = PlayerPrefs.GetString( tkey, string.Empty );

        Debug.Log( "[purchase] unsend rece : " + nativeReceipt );
        Debug.Log( "[purchase] unsend trans : " + transaction );

        var receipt = MakeReceipt( nativeReceipt, transaction );
        receiptQueue.Enqueue( receipt );
      }
    }

    private string MakeReceiptKey( long i ) {
      // Index 3 gives "Purchase.Receipt[3]". This name and the transaction key differ in letter
      // case, so writers must use these exact formats.
      var key = "Purchase.Receipt[" + i + "]";
      return key;
    }
    private string MakeTransactionKey( long i ) {
      var key = "Purchase.transaction[" + i + "]";
      return key;
    }
    private string MakeRangeValue() {
      // A start of 2 and an end of 5 give "2,5", the format LoadRangeValue parses.
      var value = mUnsentStartIndex + "," + mUnsentEndIndex;
      return value;
    }
    private void LoadRangeValue( out long start, out long end ) {
      // With no stored key, "0,0" produces an empty range. TryParse sets its out value to 0 when
      // parsing fails.
      string value = PlayerPrefs.GetString( KEY_RECEIPT_RANGE, "0,0" );
      var sp = value.Split( new char[] { ',' } );

      long.TryParse( sp[ 0 ], out start );
      long.TryParse( sp[ 1 ], out end );
    }

    public int GetReceiptCount() {
      return receiptQueue.Count;
    }


    public void SetState( PurchaseState _state ) {
      state = _state;
    }
    public void ResetReceiptResult() {
      receiptResult = PurchaseReceiptResult.None;
    }
    public void SetReceiptResult( PurchaseReceiptResult result_ ) {
      receiptResult = result_;
    }
    public void SetErrorCode( PurchaseErrorCode _errorCode ) {
      errorCode = _errorCode;
    }
    public void ClearProductList() {
      productList.Clear();
    }
    public void AddProduct( PurchaseProductInfo info ) {
      // Dictionary.Add throws ArgumentException on a duplicate productId, so the same product
      // cannot be added twice without ClearProductList.
      productList.Add( info.productId, info );
    }

    public void DeletePrefs() {
      // Deletes the range key and every receipt and transaction key inside the stored range, then
      // resets the in-memory indices. The in-memory queue is left untouched.
      long start, end;
      LoadRangeValue( out start, out end );

      PlayerPrefs.DeleteKey( KEY_RECEIPT_RANGE );
      for( long i = start; i < end; i++ ) {
        var key = MakeReceiptKey( i );
        PlayerPrefs.DeleteKey( key );

        var tkey = MakeTransactionKey( i );
        PlayerPrefs.DeleteKey( tkey );
      }

      mUnsentStartIndex = mUnsentEndIndex = 0;
    }
    public void LogPrefs() {
      Debug.Log( "Purchase.LogPrefs" );
      // Logs the raw stored range text first, then parses it again to walk the existing receipt
      // and transaction pairs.
      string value = PlayerPrefs.GetString( KEY_RECEIPT_RANGE, "0,0" );
      Debug.Log( "  Range : " + value );

      long start, end;
      LoadRangeValue( out start, out end );
      for( long i = start; i < end; i++ ) {
        var key = MakeReceiptKey( i );
        if( !PlayerPrefs.HasKey( key ) ) {
          continue;
        }
        var receipt = PlayerPrefs.GetString( key, string.Empty );
        Debug.Log( " Receipt[" + i + "] : " + receipt );

        var tkey = MakeTransactionKey( i );
        var transaction = PlayerPrefs.GetString( tkey, string.Empty );
        Debug.Log( " Transaction[" + i + "] : " + transaction );
      }
    }


    public void SendMessage( PurchaseCommand cmd, string data ) {
      // The JSON is built by concatenation: the command goes in as a quoted integer and data is
      // inserted verbatim, so data must be valid "key":value pairs. For example, a command of
      // value 3 with data "\"a\":1" gives { "cmd":"3", "a":1 }.
      var json = "{ \"cmd\":\"" + (int)cmd + "\", " + data + " }";
      behaviour.SendMessage( "Send", json );
    }

    public void SendMessage( string jsonString ) {
      behaviour.SendMessage( "Send", jsonString );
    }
    public void SetReceiptSender( Action<PurchaseReceipt> _sender ) {
      receiptSender = _sender;
    }

    public void SendReceipt( PurchaseReceipt _receipt ) {
      // With no sender set, the receipt is dropped silently.
      if( null == receiptSender ) {
        return;
      }
      this.receiptSender( _receipt );
    }

    public void SetReceiptWatcher( Func<PurchaseReceiptResult> _watcher ) {
      receiptWatcher = _watcher;
    }
    
    public void SetReceiptConsumeChecker( Func<PurchaseReceiptResult, bool> _consumeChecker ) {
      receiptConsumeChecker = _consumeChecker;
    }
    public void SetReceiptSendChecker( Func<PurchaseReceipt, bool> _sendChecker ) {
      receiptSendChecker = _sendChecker;
    }



    public PurchaseReceiptResult WatchReceipt() {
      // Returns None when no watcher is set.
      if( null == receiptWatcher ) {
        return PurchaseReceiptResult.None;
      }
      return receiptWatcher();
    }

    public int GetUnsentReceiptCount() {
      return receiptQueue.Count;
    }

    public void Test() {
      foreach( var product in productList.Values ) {
        product.Log();
      }
    }

    public virtual void Test1() {
    }
    public virtual void Test2() {
    }
  }
}
