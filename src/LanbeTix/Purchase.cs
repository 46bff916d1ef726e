/*
 * Unity front end for in-app purchases. Static members wrap one shared PurchaseBase back end,
 * which Initialize always creates as PurchaseAndroid, and expose its state to the game. CreateTask
 * makes the single MonoBehaviour that drives the flow. The native side posts JSON to Send, which
 * updates state, queues receipts and stores product info. Each frame, Update runs the current
 * state method: it hands the head receipt to game-supplied delegates, watches the result, consumes
 * the product, and moves on until the queue is empty, at which point the state becomes Purchased.
 */
using UnityEngine;
using System;
using LitJson;

namespace LanbeTix
{
    /// <summary>
    /// Product description built from a native "product" message; all four values are kept as the
    /// strings received, so price is not parsed into a number.
    /// </summary>
    public class PurchaseProductInfo
    {
        public string productId { get; private set; }
        public string title { get; private set; }
        public string description { get; private set; }
        public string price { get; private set; }

        public PurchaseProductInfo(string _productId, string _title, string _desc, string _price)
        {
            productId = _productId;
            title = _title;
            description = _desc;
            price = _price;
        }

        public void Log()
        {
            var logStr = "--- Product[" + productId + "] ----\n";
            logStr += "  Title : " + title + "\n";
            logStr += "  Desc : " + description + "\n";
            logStr += "  Price : " + price;
        }

        public override string ToString()
        {
            return string.Format("[PurchaseProductInfo: productId={0}, title={1}, description={2}, price={3}]", productId, title, description, price);
        }
    }

    /// <summary>
    /// 課金クラス. IOS,Androidで共有します.
    /// </summary>
    public class Purchase : MonoBehaviour
    {
        /// <summary>
        /// Number of Error results after which a receipt is consumed even though the consume
        /// checker declined it.
        /// </summary>
        public const int RETRY_COUNT = 5;

        public static string LOG_GROUP = "purchase";
        /// <summary>
        /// Null until Initialize; while it is null, the status properties below return
        /// Error_Implementation, Idle, Idle and false instead of throwing.
        /// </summary>
        private static PurchaseBase mImpl;

        /// <summary>
        /// 認証用鍵
        /// </summary>
        private static string mLicenceKey = string.Empty;

        /// <summary>
        /// エラーコード取得
        /// </summary>
        public static PurchaseErrorCode errorCode
        {
            get { return mImpl == null ? PurchaseErrorCode.Error_Implementation : mImpl.errorCode; }
        }

        /// <summary>
        /// ステート取得
        /// </summary>
        public static PurchaseState state
        {
            get { return mImpl == null ? PurchaseState.Idle : mImpl.state; }
        }

        /// <summary>
        /// レシート送信結果取得
        /// </summary>
        public static PurchaseReceiptResult receiptResult
        {
            get { return mImpl == null ? PurchaseReceiptResult.Idle : mImpl.receiptResult; }
        }

        /// <summary>
        /// 初期化終了しているかどうか
        /// </summary>
        public static bool isInitialized
        {
            get { return mImpl == null ? false : mImpl.isInitialized; }
        }

        /// <summary>
        /// 認証用鍵
        /// </summary>
        public static string licenceKey
        {
            get { return mLicenceKey; }
            set { mLicenceKey = value; }
        }

        /// <summary>
        /// インスタンス生成
        /// </summary>
        private static bool mIsTaskCreated;
        /// <summary>
        /// Adds a "Purchase" GameObject carrying this component. A second call throws until the
        /// instance Destroy clears the static flag.
        /// </summary>
        public static Purchase CreateTask()
        {
            // 二重生成禁止
            if (mIsTaskCreated)
            {
                throw new System.Exception("PurchaseBehaviour.Create : already created");
            }

            GameObject go = new GameObject("Purchase");
            Purchase bh = go.AddComponent<Purchase>();
            mIsTaskCreated = true;

            return bh;
        }

        /// <summary>
        /// 初期化.クラスの生成は必須.
        /// </summary>
        public static void Initialize(
            System.Func<PurchaseReceipt, bool> sendChecker,
            System.Action<PurchaseReceipt> sender,
            System.Func<PurchaseReceiptResult> watcher,
            System.Func<PurchaseReceiptResult, bool> consumeChecker)
        {
            // SetReceiptDelegate dereferences mImpl, so the implementation is created first. A
            // repeat call replaces the earlier back end, and the delegates are registered before
            // mImpl.Initialize starts native setup.
            DebugLog.AddGroup(LOG_GROUP);

            // Android用を生成
            mImpl = new PurchaseAndroid();

            // 送信デリゲート
            SetReceiptDelegate(sendChecker, sender, watcher, consumeChecker);
            // ネイティブ初期化
            mImpl.Initialize();
        }

        /// <summary>
        /// 課金用の関数を呼ぶ
        /// </summary>
        public static void Payment(string productId, string extraData)
        {
            // Only Payment guards against a missing back end; the other static wrappers call mImpl
            // directly and need Initialize to have run.
            if (mImpl == null)
                throw new System.Exception("Purchase.Transact : mImpl is null");

            mImpl.Payment(productId, extraData);
        }

        /// <summary>
        /// アイテムのリクエスト（サーバー通信要）
        /// </summary>
        public static void RequestProductInfo(string[] productIds)
        {
            mImpl.RequestProductInfo(productIds);
        }

        /// <summary>
        /// アイテムの取得（ネイティブのみ通信）
        /// </summary>
        public static PurchaseProductInfo GetProductInfo(string productId)
        {
            return mImpl.GetProductInfo(productId);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        public static void Release()
        {
            if (mImpl != null) mImpl.Release();
        }

        /// <summary>
        /// 未送信レシートの数取得
        /// </summary>
        public static int GetUnsentReceiptCount()
        {
            return mImpl.GetUnsentReceiptCount();
        }

        /// <summary>
        /// 未送信レシートの存在チェック
        /// </summary>
        public static bool IsExistUnsentReceipt()
        {
            // For example, a count of 0 gives false and any positive count gives true.
            if (0 < GetUnsentReceiptCount()) return true;
            return false;
        }

        /// <summary>
        /// Prefsにより保存されている情報を削除．レシートデータが壊れてしまって送信できない場合に．
        /// </summary>
        public static void DeletePrefs()
        {
            // オフライン課金の場合は消費アイテムの情報を含んでいるので消費処理を行った後Prefsを削除する
            mImpl.ConsumeAll();
            mImpl.DeletePrefs();
        }

        /// <summary>
        /// Prefsの情報をログに流す．レシートデータの計算用．
        /// </summary>
        public static void LogPrefs()
        {
            mImpl.LogPrefs();
        }

        /// <summary>
        /// 送信メッセージ.
        /// </summary>
        public static void SendMessage(PurchaseCommand cmd, string data)
        {
            mImpl.SendMessage(cmd, data);
        }
        /// <summary>
        /// レシート送信専用デリゲートの登録.
        /// </summary>
        public static void SetReceiptDelegate(
            System.Func<PurchaseReceipt, bool> sendChecker,
            System.Action<PurchaseReceipt> sender,
            System.Func<PurchaseReceiptResult> watcher,
            System.Func<PurchaseReceiptResult, bool> consumeChecker)
        {
            mImpl.SetReceiptSendChecker(sendChecker);
            mImpl.SetReceiptSender(sender);
            mImpl.SetReceiptWatcher(watcher);
            mImpl.SetReceiptConsumeChecker(consumeChecker);
        }

        /// <summary>
        /// レシート送信結果のリセット.
        /// </summary>
        public static void ResetReceiptResult()
        {
            mImpl.ResetReceiptResult();
        }

        /// <summary>
        /// CanSendReceipt refuses to send until this flag is set, so queued receipts wait here even
        /// when the network is up.
        /// </summary>
        public static void ReceiveProductList()
        {
            mImpl.isExistProductList = true;
        }

        /// <summary>
        /// 更新関数.
        /// </summary>
        private Action update { get; set; }

        /// <summary>
        /// update holds the current state handler, and Update calls it once per frame: Idle, then
        /// WaitSendReceipt, then WaitConsume or WaitUntilSendableReceipt, and back to Idle.
        /// </summary>
        void Awake()
        {
            update = Update_Idle;
        }

        void Start()
        {
        }

        void Update()
        {
            update();
        }

        void Update_Idle()
        {
            // Polled every frame; nothing happens until all send conditions hold.
            if (!CanSendReceipt())
                return;

            SendReceipt();
        }

        bool CanSendReceipt()
        {
            // Checks run in order: network, product list received, at least one queued receipt,
            // sender set, then the optional game checker. A null checker counts as allowed.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return false;

            // アイテムリストを回収できていない状態では送らない
            if (!mImpl.isExistProductList)
                return false;

            // レシートがなければ送らない
            if (0 >= mImpl.GetReceiptCount())
                return false;

            // ゲームの事情でまだ送れない
            if (mImpl.receiptSender == null)
                return false;
            // The checker is given the receipt at the head of the queue, which is the same one
            // SendReceipt will send.
            if (mImpl.receiptSendChecker != null && !mImpl.receiptSendChecker(mImpl.GetReceipt()))
                return false;

            return true;
        }

        void SendReceipt()
        {
            // The receipt is only read, not dequeued, so it stays at the head until a consume
            // finishes in Update_WaitConsume.
            var receipt = mImpl.GetReceipt();
            // 送る
            if (mImpl.receiptSender != null)
            {
                mImpl.receiptSender(receipt);
            }
            else
            {
            }
            // 結果待ち
            update = Update_WaitSendReceipt;
        }

        void Update_WaitSendReceipt()
        {
            // With a watcher, the result is polled every frame while it is Sending. Without one,
            // control goes straight back to Idle; the receipt is still queued, so Idle sends it
            // again once the conditions hold.
            if (mImpl.receiptWatcher != null)
            {
                // 結果取得
                var result = mImpl.receiptWatcher();
                // Stored on every poll, so the public receiptResult shows Sending as well as the
                // final value.
                mImpl.SetReceiptResult(result);
                if (result != PurchaseReceiptResult.Sending)
                {
                    // 通信終わった→次Update先の状態に遷移は、ConsumeOrNextで

                    bool consumable = true;
                    // Consuming is the default. A checker can decline it; for example, when it
                    // returns false for a non-Error result, Next sends the same head receipt
                    // again.
                    if (mImpl.receiptConsumeChecker != null)
                    {
                        consumable = mImpl.receiptConsumeChecker(result);
                    }

                    if (!consumable && result == PurchaseReceiptResult.Error)
                    {
                        var receipt = mImpl.GetReceipt();
                        receipt.errorCount++;
                        // Trace: with RETRY_COUNT 5, the first four declined Errors increment
                        // errorCount and resend the receipt. The fifth makes errorCount equal 5
                        // and forces the consume, so the queue moves on.
                        if (receipt.errorCount == RETRY_COUNT)
                        {
                            consumable = true;
                        }
                    }

                    // レシート消化
                    if (consumable)
                    {
                        Consume();
                    }
                    // 消化しない or 通信が遅い 場合
                    else
                    {
                        Next();
                    }
                }
            }
            else
            {
                // Watcherが登録されていない場合は、送信終わったら次のフレームから始めるように待機状態へ
                update = Update_Idle;
            }
        }

        // レシート消化
        void Consume()
        {
            // If the back end refuses the consume, the receipt is not dequeued, and Next finds it
            // still at the head and sends it again.
            var receipt = mImpl.GetReceipt();
            if (mImpl.Consume(receipt.productId))
            {
                // 消化の完了を待つ
                update = Update_WaitConsume;
            }
            else
            {
                Next();
            }
        }

        void Update_WaitConsume()
        {
            // Polls the native consume each frame; the head receipt leaves the queue only after
            // IsConsuming turns false.
            if (mImpl.IsConsuming())
                return;

            // レシートを送りかけのキューから削除
            mImpl.DequeueReceipt();

            Next();
        }

        // 次
        void Next()
        {
            // それでも残っているときは、もう一度                        
            if (0 < mImpl.GetReceiptCount())
            {
                // When receipts remain, the next one is sent in this same frame if possible;
                // otherwise waiting moves to Update_WaitUntilSendableReceipt.
                if (CanSendReceipt())
                {
                    SendReceipt();
                }
                else
                {
                    // 送れる条件になるまで待つ
                    update = Update_WaitUntilSendableReceipt;
                }
            }
            // レシートの処理がなくなったら購入によるレシート送信が完了したと判断する
            else
            {
                Complete();
            }
        }

        // 状態遷移
        void Complete()
        {
            // Purchased is set only after the receipt queue has emptied, not when the store
            // reports the purchase.
            mImpl.SetState(PurchaseState.Purchased);
            update = Update_Idle;
        }

        /// <summary>
        /// 送れるまで待つ
        /// </summary>
        void Update_WaitUntilSendableReceipt()
        {
            // 送れるまで待つ
            if (!CanSendReceipt())
                return;

            SendReceipt();
        }

        #region "Native Api."
        /// <summary>
        /// ネイティブのメソッド（SendMessage）から呼ばれる.メッセージをコマンドに解釈する.
        /// </summary>
        /// <param name="jsonString">JSONのデータ.</param>
        public void Send(string jsonString)
        {
            // Entry point for native messages shaped like {"cmd": n, ...}. A missing cmd reads as
            // -1, and a value that matches no case here is ignored without error.
            Debug.Log("PurchaseBehaviour.Send JSON[" + jsonString + "]");

            var jdata = JsonMapper.ToObject(jsonString);
            if (jdata == null) throw new System.Exception("PurchaseBehaviour.Send : Illegal JSON[" + jsonString + "]");

            // The integer is cast directly to PurchaseCommand, so the numbering must agree with
            // the native side.
            var command = (PurchaseCommand)JsonUtil.GetInt(jdata, "cmd", -1);
            switch (command)
            {
                case PurchaseCommand.State:
                    {
                        ReceiveState(JsonUtil.GetObject(jdata, "state"));
                    }
                    break;
                case PurchaseCommand.Receipt:
                    {
                        // The "receipt" object is turned back into a JSON string before it is
                        // queued, and "key" carries the product id for FinishTransaction,
                        // defaulting to "NOT FOUND".
                        var receipt = JsonUtil.GetObject(jdata, "receipt").ToJson();
                        ReceiveReceipt(receipt);

						// ネイティブ（オフライン課金）用の ConsumeVendItems 初期化
						string productId = JsonUtil.GetString(jdata, "key","NOT FOUND");
						Debug.Log("[recieve key ] : " + productId);
						FinishTransaction(productId);
                    }
                    break;
                case PurchaseCommand.Product:
                    {
                        var product = JsonUtil.GetObject(jdata, "product");
                        ReceiveProduct(product);
                    }
                    break;
                case PurchaseCommand.Illegal:
                    {
                        throw new System.Exception("PurchaseBehaviour.Send : Illegal command [" + command + "]");
                    }
            }
        }

        /// <summary>
        /// ネイティブのメソッド（SendMessage）から呼ばれたメッセージ解析メソッド
        /// </summary>
        void ReceiveProduct(JsonData jdata)
        {
            if (jdata == null) throw new System.Exception("PurchaseBehaviour.ReceiveProduct : jdata is null");

            // A missing field becomes a placeholder such as "unknown id" rather than failing, so
            // the product is still added.
            var productId = JsonUtil.GetString(jdata, "id", "unknown id");
            var title = JsonUtil.GetString(jdata, "title", "unknown title");
            var desc = JsonUtil.GetString(jdata, "desc", "unknown desc");
            var price = JsonUtil.GetString(jdata, "price", "unknown price");
            var product = new PurchaseProductInfo(productId, title, desc, price);
            mImpl.AddProduct(product);
            product.Log();
        }

        /// <summary>
        /// ネイティブのメソッド（SendMessage）から呼ばれたメッセージ解析メソッド
        /// </summary>
        /// <param name="receiptJson">レシートのJSON.</param>
        void ReceiveReceipt(string receiptJson)
        {
            mImpl.EnqueueReceipt(receiptJson);
        }

        void FinishTransaction(string productId)
        {
            mImpl.FinishTransaction(productId);
        }

        void ReceiveState(JsonData jdata)
        {
            if (jdata == null)
                throw new System.Exception("PruchaseBehaviour.ReceiveState : jdata is null");

            // Both values arrive as strings; if TryParse fails, its result is 0, so an unreadable
            // state or error code becomes 0. isInitialized is only ever set to true here, never
            // cleared.
            var state = JsonUtil.GetString(jdata, "state", "0");
            var errorCode = JsonUtil.GetString(jdata, "errorcode", "0");

            int result;
            int.TryParse(state, out result);
            int errorCodeData;
            int.TryParse(errorCode, out errorCodeData);
            mImpl.SetState((PurchaseState)result);
            mImpl.SetErrorCode((PurchaseErrorCode)errorCodeData);

            if (mImpl.state == PurchaseState.Initialized)
                mImpl.isInitialized = true;
        }
        #endregion

        public void Destroy()
        {
            // Refuses while a purchase is in progress. Otherwise it clears the static flag so
            // CreateTask can run again, then destroys the GameObject through Unity's static
            // Destroy.
            if (state == PurchaseState.Purchasing)
            {
                throw new System.Exception("PurchaseBehaviour.Destroy : Now purchasing. Wait a minute until Purchased.");
            }

            mIsTaskCreated = false;
            Destroy(this.gameObject);
        }
    }
}
