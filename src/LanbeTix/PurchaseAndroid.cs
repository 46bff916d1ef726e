/*
 * Android PurchaseBase that drives a Java billing manager through Unity's JNI bridge. DoInitialize
 * creates the Java instance, passes Purchase.licenceKey to it as the public key, and initializes
 * it. Payments go through only while the Java side reports service state OK. A product request
 * rebuilds the Java-side id list and then requests it, and consume calls and consume progress are
 * passed straight to Java.
 */
using UnityEngine;
using System;

namespace LanbeTix
{
    public class PurchaseAndroid : PurchaseBase
    {
        enum MainState
        {
            Failure = -1,
            Wait = 0,
            Success = 1,
            Bought = 2,
        }

        /// <summary>
        /// サービスの状態
        /// </summary>
        enum ServiceState
        {
            /// <summary>
            /// Mirrors the integer returned by GetServiceState; only OK, which is 1, enables
            /// payments.
            /// </summary>
            StartError = -2,
            SetupError = -1,
            Uninitialize = 0,
            OK = 1,
        };

        AndroidJavaClass mBillingClass;
        AndroidJavaObject mBillingObject;

        /// <summary>
        /// Androidネイティブクラス初期化.
        /// </summary>
        protected override void DoInitialize()
        {
            // 課金ライブラリのClassの生成
            mBillingClass = new AndroidJavaClass("jp.co.belletra.asdk.billing.BillingManager");
            // 課金ライブラリのInstalce生成
            mBillingObject = mBillingClass.CallStatic<AndroidJavaObject>("CreateInstance");
            // Purchase.licenceKey is read at this point, so it must be set before
            // Purchase.Initialize runs.
            mBillingObject.CallStatic("SetBillingPublicKey", Purchase.licenceKey);
            // インターフェース 初期化
            mBillingObject.Call("Initialize");
        }

        /// <summary>
        /// 課金支払い.
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        /// 
        protected override void DoPayment(string productId)
        {
            // When the service is not OK, the payment is dropped here without changing any state
            // or error code.
            if (!IsServiceEnabled())
                return;

            // This overload always sends the fixed extra-data string "exdata".
            mBillingObject.Call("Payment", productId, "exdata");
        }

        protected override void DoPayment(string productId, string extraData)
        {
            if (!IsServiceEnabled())
                return;

            mBillingObject.Call("Payment", productId, extraData);
        }

        /// <summary>
        /// インスタンス削除
        /// </summary>
        protected override void DoRelease()
        {
            // Called on the Java class as a static, not on the instance created in DoInitialize.
            mBillingClass.CallStatic("DeleteInstance");
        }

        /// <summary>
        /// プロダクト情報のリクエスト
        /// </summary>
        protected override void DoRequestProductInfo(string[] productIds)
        {

            // リクエストしたいアイテムを探して
            mBillingObject.Call("ClearProductInfo");
            // The Java list is cleared first so ids from an earlier request don't carry over; each
            // id is then added, and a single request is sent.
            foreach (string productId in productIds)
            {
                mBillingObject.Call("AddProductInfo", productId);
            }

            mBillingObject.Call("RequestProductInfo");
        }

        /// <summary>
        /// 消化
        /// </summary>
        protected override bool DoConsume(string productId)
        {
            // The Java result is returned as it is; Purchase.Consume treats false as "not
            // consumed" and resends the receipt.
            bool result = mBillingObject.Call<bool>("Consume", productId);
            return result;
        }

        public override bool IsConsuming()
        {
            // Polled every frame by Purchase.Update_WaitConsume; the receipt is dequeued once this
            // returns false.
            bool result = mBillingObject.Call<bool>("IsConsuming");
            return result;
        }

        protected override void DoTest()
        {
        }


        bool IsServiceEnabled()
        {
            // The Java int is cast straight to ServiceState; any value other than 1 counts as
            // disabled.
            var info = (ServiceState)mBillingObject.Call<Int32>("GetServiceState");
            if (info == ServiceState.OK)
            {
                return true;
            }
            return false;
        }

        public override void Test1()
        {
            mBillingObject.Call("Test1", "Test1Arg");
        }

        public override void Test2()
        {
            var items = new string[4];
            items[0] = "a20";
            items[1] = "a21";
            items[2] = "a22";
            items[3] = "a23";
            mBillingObject.Call("Test3", "Test3Arg", items);
        }
    }
}
