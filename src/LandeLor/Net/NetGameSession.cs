/*
 * A singleton MonoBehaviour that sends every command request, signs it, watches it until a result
 * arrives, and drives the error popups. Request packs the command with MessagePack and prefixes a
 * signature line built from UserId, SessionId, RequestCount and a Blake2b hash. For the start and
 * login paths it RSA-encrypts the body, and it records the handler in WatchList. Each frame,
 * Update scans WatchList from the newest entry: a finished request with a non-negative code, or a
 * code judged THROUGH, is marked OK and removed. Any other result switches to NOTICE and opens a
 * one- or two-button popup, whose per-frame function chooses to continue, retry, go to the error
 * scene, open the download page, or open the maintenance page. CreateAuthStart and CreateAuthLogin
 * reset the counters before sending, and the SetResponse overloads store the session ID and user
 * ID that every later signature uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

//in-app
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor.Net
{
  using Net = LanbeTix.Net;

  /// <summary>
  /// レスポンス受信管理クラス
  /// considered to become Session
  /// </summary>
  public class NetGameSession : SingletonMonoBehaviour<NetGameSession> {

    //------------------------------------
    // 送受信データのやり取りの管理
    //------------------------------------
    private class WatchData {
      /// <summary>
      /// Kept writable and shared with the caller, because ReRequest sends again through this same
      /// handler object and Update sets its hm_state_ to report the final outcome.
      /// </summary>
      public Net.UrlRequestRawHandler
        handler_ = null;

      /// <summary>レスポンスクラス</summary>
      public NetBase 
        proto_{get; private set;}

      /// <summary>パス</summary>
      public string
        suburl_{get; private set;}

      public WatchData(Net.UrlRequestRawHandler handler,NetBase proto,string suburl){
        handler_ = handler;
        proto_ = proto;
        suburl_ = suburl;
      }
    }

    private const string        ProtocolVersionKey = "Protocol-Version";

        // ステージング用
    private const string        StagingRSAPublic = "<RSAKeyValue><Modulus>ALRy9TuVrn6xZJ2zGpk9hXca76LAF2SOceFcTZ0UwdFQU30kHUMWUycOjq7/PiDY5IZzE7DmBxpyvIAQYmXd680qYrXnWzo3CNsbBKdhHrfYd+J1A1PQ9mGTYdx6btIYXwNmH5mNikPanHYHrMYbjZNHAjNyY+nVFsH+fxM6nnxfPyxjrC9dPwF1aza1aDQ5pdShDQqgKVDs9BJat9Fs2e2RbhXykTn1xcBEVB0r9xGQabxbjY4HiK1h81KyLD/CXSCG4YVu08nJE6elyns+teL9uS9o7Tmy+x12vx/SK25fPxuyTx65dKro4esgIsAVY210NhMJSIqwjqz0OjUk2T8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        // 認証用//
    private const string        AuthRSAPublic = "<RSAKeyValue><Modulus>ALRy9TuVrn6xZJ2zGpk9hXca76LAF2SOceFcTZ0UwdFQU30kHUMWUycOjq7/PiDY5IZzE7DmBxpyvIAQYmXd680qYrXnWzo3CNsbBKdhHrfYd+J1A1PQ9mGTYdx6btIYXwNmH5mNikPanHYHrMYbjZNHAjNyY+nVFsH+fxM6nnxfPyxjrC9dPwF1aza1aDQ5pdShDQqgKVDs9BJat9Fs2e2RbhXykTn1xcBEVB0r9xGQabxbjY4HiK1h81KyLD/CXSCG4YVu08nJE6elyns+teL9uS9o7Tmy+x12vx/SK25fPxuyTx65dKro4esgIsAVY210NhMJSIqwjqz0OjUk2T8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    /// <summary>
    /// Byte length of the Blake2b output in MakeUniqueId; written as hex, the ID is 36 characters.
    /// </summary>
    private const int           UniqueIdLength = 18; //とりあえず18バイト
    /// <summary>
    /// Byte length of the Blake2b hash in each signature line; written as hex, it is 32 characters.
    /// </summary>
    private const int           HashLength = 16;     //とりあえず16バイトにしておく
    /// <summary>
    /// Set to true whenever Update scans a watch entry, and cleared when an entry finishes
    /// successfully or is passed through.
    /// </summary>
    private bool
        m_is_run;

    public bool
        IsRun {get{return m_is_run;}}

    private MiniMessagePack.MiniMessagePacker
      MPacker = new MiniMessagePack.MiniMessagePacker();
    private Dictionary<string,string> 
      HttpHeader = new Dictionary<string,string>();

    private RSACryptoServiceProvider
      RSAProvider;

    /// <summary>
    /// Starts at the production URL; ChangeToStaging replaces it, and every Request and ReRequest
    /// prefixes it to the sub-URL.
    /// </summary>
    private string
      BaseUrl = AppEnvAlt.ActBaseUrl_product_jp;

    private int
      ProtocolVersion = AppEnvAlt.ProtoVer;
    private long
      UserId = 0;
    private string
      SessionId = string.Empty;//ログイン認証用のセッションIDであり、サーバーからのレスポンスを格納する

    /// <summary>
    /// Realize increments this for each response that carries data, and CreateAuthStart and
    /// CreateAuthLogin reset it to 1. It appears both in the signature text and in the hashed
    /// bytes.
    /// </summary>
    private long
      RequestCount = 1;//ソケット通信開始時の count は 1 とします。

    /// <summary>
    /// Request appends one entry per call; Update removes an entry once it succeeds, passes
    /// through, or is resolved by a popup. NowConnecting reports whether any entry remains.
    /// </summary>
    private List<WatchData>
      WatchList = new List<WatchData>();

    //------------------------------------
    // デバッグ用
    //------------------------------------
    private string
      debug_resp_ = "----";

    /// <summary>
    /// A value of -1 means no failure. Update treats 0 in response_data_type_miss as an empty
    /// response and any other value as bad data. Request resets both fields, and Update resets each
    /// one after reporting it.
    /// </summary>
    public int
      request_data_type_miss = -1,
      response_data_type_miss = -1;

    /// <summary>
    /// ERR_WATCH scans WatchList, NOTICE calls notice_update every frame, and SUSPEND does nothing.
    /// </summary>
    private enum emState{
      ERR_WATCH,
      SUSPEND,
      NOTICE,
    }    

    private enum ErrorProcPtn{
      DISP,       //通信エラー表示
      APPVERUP,   //アプリバージョン更新
      MAINTENANCE,//サーバメンテナンス中
      FATAL,      //致命的なエラー
      THROUGH,    //Responseで問題なし
    }

    /// <summary>
    /// WAIT is returned on every frame while a popup is still open; the other values tell Update
    /// how to resolve check_watch_.
    /// </summary>
    private enum emNoticeResult{
      WAIT,
      CONTINUE,
      TOERRSCENE,
      RETRY,
      APPUPDATE,
      MAINTENANCE_WEB,
    }
  
    /// <summary>
    /// Steps of the popup: create the window if needed, wait for it to load, set text and animate
    /// in, wait for a touch, then wait for the out animation.
    /// </summary>
    private enum emWindowState{
      INIT,
      INIT_WAIT,
      SET,
      DISP,
      END_ANIM,
      OFF,
    }

    private clQGuiInAppPopWin01
      PopWinBtn1_;
    private clQGuiInAppPopWin02
      PopWinBtn2_;
    private emState
      state_;
    private string
      err_label_;
    /// <summary>
    /// For the OK popup: 0 continues, 1 goes to the error scene, and any other value leads to the
    /// app update. For the Yes/No popup: 1 selects the maintenance button image and the maintenance
    /// page, and any other value means retry.
    /// </summary>
    private int
      after_pop_;
    private emWindowState
      win_state_;
    /// <summary>
    /// Set by DispErrNoticeOK or DispErrNoticeYN, and called by Update once per frame while state_
    /// is NOTICE.
    /// </summary>
    private System.Func<emNoticeResult> notice_update;
    private bool
      yes_no_;
    /// <summary>
    /// The entry whose outcome the current popup decides; Update sets it while scanning and clears
    /// it once the entry is removed.
    /// </summary>
    private WatchData
      check_watch_;

    private NetGameSession(){
      HttpHeader.Add(ProtocolVersionKey,ProtocolVersion.ToString());
      HttpHeader.Add("OSKAND","1");

      RSAProvider = new System.Security.Cryptography.RSACryptoServiceProvider();
      // Loads the public key that Request uses only to encrypt bodies sent to the start and login
      // sub-URLs.
      RSAProvider.FromXmlString("<RSAKeyValue><Modulus>ALRy9TuVrn6xZJ2zGpk9hXca76LAF2SOceFcTZ0UwdFQU30kHUMWUycOjq7/PiDY5IZzE7DmBxpyvIAQYmXd680qYrXnWzo3CNsbBKdhHrfYd+J1A1PQ9mGTYdx6btIYXwNmH5mNikPanHYHrMYbjZNHAjNyY+nVFsH+fxM6nnxfPyxjrC9dPwF1aza1aDQ5pdShDQqgKVDs9BJat9Fs2e2RbhXykTn1xcBEVB0r9xGQabxbjY4HiK1h81KyLD/CXSCG4YVu08nJE6elyns+teL9uS9o7Tmy+x12vx/SK25fPxuyTx65dKro4esgIsAVY210NhMJSIqwjqz0OjUk2T8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");//公開鍵を設定する。
    }

    /// <summary>
    /// Clears and rebuilds the headers so that they match the current ProtocolVersion after the
    /// base URL changes.
    /// </summary>
    public void ChangeToStaging(){
      BaseUrl = AppEnvAlt.ActBaseUrl_Staging_jp;
      ProtocolVersion = AppEnvAlt.ProtoVer;
      HttpHeader.Clear();
      HttpHeader.Add(ProtocolVersionKey,ProtocolVersion.ToString());
      HttpHeader.Add("OSKAND","1");
    }
    public void ChangeToStagingForDebug(){
    }

    //リクエスト先のサーバにリクエストを送る
    public Net.UrlRequestRawHandler Request(NetBase proto,string suburl){
      // Reset before packing, so that a failure flag left over from an earlier request is not read
      // as belonging to this one.
      request_data_type_miss = -1;
      response_data_type_miss = -1;
      byte[] mdatmsg = MPacker.Pack(proto.GetPreMessagePack()) as byte[];//送信データをMessagePack化する
      // The signature is computed over the plain packed bytes, before any encryption, so its hash
      // covers the unencrypted body.
      byte[] sigdatmsg = CreateSignatureData(mdatmsg);
      if(suburl == "/quiz/auth/login" || suburl == "/quiz/auth/start"){//起動時の通信時には暗号化する。
        // Passing false selects PKCS#1 v1.5 padding, which limits the input to the key's modulus
        // length minus 11 bytes; a larger packed body makes Encrypt throw a
        // CryptographicException.
        mdatmsg = RSAProvider.Encrypt(mdatmsg,false);
      }
      // The body sent is the ASCII signature line followed directly by the body bytes.
      byte[] requestdata = CreateRequestData(sigdatmsg,mdatmsg);
      Net.UrlRequestRawHandler handler;
      // If packing flagged a failure, nothing is sent; the bare handler is still watched, and
      // Update reports NET_ERR_REQUEST_NULL for the newest entry.
      if(request_data_type_miss != -1){//データ化失敗したらエラー表示
        handler = new Net.UrlRequestRawHandler();//doneに絶対にならないUrlRequestRawHandlerを発行する
      }
      else{
        handler = Net.UrlRequestRaw.Create(BaseUrl + suburl,
          requestdata,HttpHeader);
      }
      // The entry is added even in the failure case, so that Update has an entry to attach the
      // error popup to.
      WatchData data = new WatchData(handler,proto,suburl);
      WatchList.Add(data);

      return handler;
    }

    //レスポンスをクラスに変換する
    public Dictionary<object,object> Realize(Net.UrlRequestRawHandler hn){
      // Returns null when no data has arrived, and also when unpacking does not yield a
      // dictionary.
      if(hn.data_ != null){
        // The counter rises before unpacking, so even data that fails to unpack advances it.
        // Example: after login the count is 1, the first request is signed with 1, and its
        // response raises the count to 2 for the next request.
        RequestCount++;//カウンタ
        Dictionary<object,object> objs = (Dictionary<object,object>)MPacker.Unpack(hn.data_);

        if(objs == null){
          return null;
        }
        return objs;
      }
      return null;
    }
    //再リクエスト
    private void ReRequest(WatchData watch){
      byte[] msgpack = MPacker.Pack(watch.proto_.GetPreMessagePack()) as byte[];//送信データをMessagePack化する
      byte[] signature = CreateSignatureData(msgpack);
      byte[] request_data = CreateRequestData(signature,msgpack);
      Net.UrlRequestRaw.Create(watch.handler_,BaseUrl + watch.suburl_,request_data,HttpHeader);
    }

    public AuthStart CreateAuthStart(string auth_id,int app_ver,int data_ver, bool ResetMarathonUser)
    {
      AuthStart proto = new AuthStart();
      proto.request_.ApplicationVersion = app_ver;
      proto.request_.DataVersion = data_ver;
      proto.request_.AuthId = auth_id;
      proto.request_.Os = 1;
      // The token is sent only when it is not empty and differs from the saved PushToken, so an
      // unchanged token is not sent again.
      string token = Platform.GetGcmRegisterId();
      if(token != string.Empty && 
        token != Singleton<clSaveData>.Instance.PushToken){
        proto.request_.PushToken = token;
      }
      if(ResetMarathonUser){
        proto.request_.ResetMarathon = 1;
      }
      else{
        proto.request_.ResetMarathon = 0;
      }
      // These are reset before Send, so the start request is signed with count 1, user 0 and an
      // empty session ID.
      RequestCount = 1;
      UserId = 0;
      SessionId = string.Empty;
      proto.Send();
      return proto;
    }

    /// <summary>
    /// ヒント付きユニークIDの作成
    /// hintは誰が作ったユニークIDなのか区別するのに使う
    /// </summary>
    public static string MakeUniqueId(string hint){
      // A GUID string is 36 characters, which is longer than UniqueIdLength, so the hashing branch
      // below always runs.
      string unique = System.Guid.NewGuid().ToString();
      if(hint != string.Empty){
        // A non-empty hint appends the local time string and the hint before hashing, so different
        // hints give different inputs.
        unique += System.DateTime.Now.ToString() + hint;
      }
      if(unique.Length > UniqueIdLength){
        // Encoding.ASCII replaces any non-ASCII character in the date text or the hint with '?'
        // before hashing.
        byte[] data = System.Text.Encoding.ASCII.GetBytes(unique);
        var conf = new Blake2Sharp.Blake2BConfig{
          OutputSizeInBytes = UniqueIdLength
        };
        byte[] hash = Blake2Sharp.Blake2B.ComputeHash(data,conf);
        unique = string.Empty;
        foreach(byte datum in hash){
          // Each byte becomes two lowercase hex digits, so the 18 hash bytes give a 36-character
          // ID.
          unique += datum.ToString("x2");
        }
      }  
      return unique;
    }
  
    //AuthStartの結果格納処理
    //Sessionで実施
    public bool SetResponse(AuthStart proto)
    {
      // On an error code the stored session ID and user ID stay unchanged, and false is returned.
      if(proto.response_.ResponseCode < 0)
      {
        return false;
      }
      SessionId = proto.response_.SessionId;
      UserId = proto.response_.UserId;
      return true;
    }

    public AuthLogin CreateAuthLogin(){
      AuthLogin proto = new AuthLogin();
      // Without a saved AuthId, nothing is sent and the counters are not reset; the caller gets
      // back a proto whose ResponseCode is NoAuthId.
      if(Singleton<clSaveData>.Instance.AuthId == null){
        proto.response_.ResponseCode = ResponseCode.NoAuthId;
        return proto;
      }

      // Reset only after the AuthId check, so the login request is signed with count 1, user 0 and
      // an empty session ID.
      RequestCount = 1;
      UserId = 0;
      SessionId = string.Empty;

      proto.request_.AuthId = Singleton<clSaveData>.Instance.AuthId;
      proto.request_.AplicationVersion = Singleton<BelratorGlobal>.Instance.AppVer;
      proto.request_.DataVersion = Singleton<BelratorGlobal>.Instance.DataVer;
      proto.request_.Os = 1;
      string token = Platform.GetGcmRegisterId();
      if(token != string.Empty && 
        token != Singleton<clSaveData>.Instance.PushToken){
        proto.request_.PushToken = token;
      }
      proto.request_.DeviceName = Platform.GetDeviceName();
      proto.request_.OsVersion = Platform.GetOsVersion();
      
      proto.Send();
      return proto;
    }

    //AuthLoginの結果格納処理
    public bool SetResponse(AuthLogin proto)
    {
      if(proto.response_.ResponseCode < 0)
      {
        return false;
      }
      SessionId = proto.response_.SessionId;
      UserId = proto.response_.UserId;
      return true;
    }

    private byte[] CreateRequestData(byte[] sigdata, byte[] data)
    {
      byte[] Total = new byte[sigdata.Length + data.Length];
      sigdata.CopyTo(Total,0);
      data.CopyTo(Total,sigdata.Length);

      return Total;
    }

    /// <summary>
    /// Builds "//belrator:&lt;UserId&gt;:&lt;SessionId&gt;:&lt;RequestCount&gt;:&lt;hash&gt;\r\n".
    /// Example: user 0, an empty session and count 1 give "//belrator:0::1:" followed by 32 hex
    /// characters and CRLF.
    /// </summary>
    private byte[] CreateSignatureData(byte[] data)
    {
      // The values are read once, so the count in the text and the count in the hash always match.
      long userId = UserId;
      string sessionId = SessionId;
      var reqCount = RequestCount;

      string sigdata = "//belrator:";
      sigdata += userId.ToString();
      sigdata += ":";
      sigdata += sessionId;
      sigdata += ":";
      sigdata += reqCount.ToString() + ":";
      sigdata += CreateHash(reqCount, data) + "\r\n";

      byte[] data2 = System.Text.Encoding.ASCII.GetBytes(sigdata);
      return data2;
    }

    /// <summary>
    /// Hashes the body followed by the count in ASCII decimal. Example: count 12 appends the bytes
    /// '1' and '2'. The 16-byte Blake2b result is returned as lowercase hex.
    /// </summary>
    private string CreateHash(long count, byte[] data)
    {
      byte[] data2 = System.Text.Encoding.ASCII.GetBytes(count.ToString());

      byte[] data3 = new byte[data.Length + data2.Length];
      data.CopyTo(data3, 0);
      data2.CopyTo(data3, data.Length);

      var conf = new Blake2Sharp.Blake2BConfig{
        OutputSizeInBytes = HashLength
      };
      byte[] hash = Blake2Sharp.Blake2B.ComputeHash(data3,conf);

      string str = string.Empty;
      for(int endex=0;endex < hash.Length;endex++)
      {
        str += hash[endex].ToString("x2");
      }

      return str;
    }

    /// <summary>
    /// Must run before Update relies on the state: it starts watching with no popup open.
    /// </summary>
    public void Initialize(){
      state_ = emState.ERR_WATCH;
      win_state_ = emWindowState.OFF;
    }

    void OnApplicationQuit()
    {
    }
    /// <summary>
    /// Creates popup 0 (one button) or popup 1 (two buttons) only on first use, and keeps it
    /// afterwards. It returns true only when the window was just created, so the caller knows to
    /// wait for IsReady before showing it.
    /// </summary>
    private bool PopWinInit(int no){
      bool created = false;
      if(no == 0 && PopWinBtn1_ == null){
        PopWinBtn1_ = new clQGuiInAppPopWin01(PostRenderManager.emGuiLayer.SYSTEM);
        PopWinBtn1_.ManagerCanDestroy = false;
        PopWinBtn1_.UseInAppResource = true;
        PopWinBtn1_.Load();
        PopWinBtn1_.SetOffsetPos(270,480);
        created = true;
      }
      if(no == 1 && PopWinBtn2_ == null){
        PopWinBtn2_ = new clQGuiInAppPopWin02(PostRenderManager.emGuiLayer.SYSTEM);
        PopWinBtn2_.ManagerCanDestroy = false;
        PopWinBtn2_.UseInAppResource = true;
        PopWinBtn2_.Load();
        PopWinBtn2_.SetOffsetPos(270,480);
        created = true;
      }
      return created;
    }

    // Use this for initialization
    void Start () {

    }

    //通信中か確認用
    /// <summary>
    /// 通信中か確認用関数
    /// </summary>
    public bool NowConnecting(){
      return(WatchList.Count > 0);
    }
    /// <summary>
    /// レスポンスを監視してエラー表示を行う関数
    /// </summary>
    // Update is called once per frame
    void Update () {
      DebugText.DrawUL("SVR:"+debug_resp_);
      if(Singleton<BelratorGlobal>.Instance.NetEmulation){
        DebugText.DrawUL("NET:EMUMODE");
      }
      switch(state_){
      case emState.ERR_WATCH:
      //vvvv requestでのエラー
        if(request_data_type_miss != -1){//データ化失敗
          GameManager.Instance.LoadingInfo = false;
          DispErrNoticeOK("NET_ERR_REQUEST_NULL",1);
          check_watch_ = WatchList[WatchList.Count-1];
          request_data_type_miss = -1;
        }
      //vvvv response行列を監視してエラーチェック
        for(int cnt = WatchList.Count-1;cnt >= 0 && state_ == emState.ERR_WATCH;cnt--){
          check_watch_ = WatchList[cnt];
          Net.UrlRequestRawHandler hn = WatchList[cnt].handler_;
          debug_resp_ = "SEND";
          m_is_run = true;
          
          if(hn.IsDone()){
            string err_label = string.Empty;
            NetGameSession.ErrorProcPtn err_proc = ErrorProcPtn.DISP;
            // A transport error is always FATAL: an OK popup followed by the error scene.
            if(hn.HasError()){
              debug_resp_ = "WWW Failed";
              err_proc = ErrorProcPtn.FATAL;
              err_label = "NET_ERR_0001";
            }
            else{
              ResponseCode resp_code = check_watch_.proto_.GetResponseCode();
              debug_resp_ = ((long)resp_code).ToString();
              
              // This flag is a single shared field rather than a per-entry one, so it is reported
              // against whichever finished entry is being checked.
              if(response_data_type_miss != -1){//データ化失敗
                err_proc = ErrorProcPtn.FATAL;
                if(response_data_type_miss == 0){
                  err_label = "NET_ERR_RESPONSE_NULL";
                }
                else{
                  err_label = "NET_ERR_RESPONSE_DATA";
                }
                response_data_type_miss = -1;
              }

              else if(resp_code >= 0){
                hn.hm_state_ = Net.UrlRequestRawHandler.HM_State.OK;
                WatchList.Remove(check_watch_);
                check_watch_ = null;
                m_is_run = false;
              }
              else{
                err_proc = WatchErrorJudge(resp_code);
                err_label = "SV_RESP_CODE_"+((int)resp_code).ToString();
              }
            }
            // A null value here means the entry was already removed as a success; only remaining
            // entries get a popup or a pass-through.
            if(check_watch_ != null){
              // The second argument to DispErrNoticeOK picks what follows: 0 continues, 1 goes to
              // the error scene, and 2 leads to the app update. Maintenance uses the Yes/No popup
              // with value 1.
              switch(err_proc){
              case ErrorProcPtn.DISP:
                GameManager.Instance.LoadingInfo = false;
                DispErrNoticeOK(err_label,0);
                break;
              case ErrorProcPtn.APPVERUP:
                GameManager.Instance.LoadingInfo = false;
                DispErrNoticeOK(err_label,2);
                break;
              case ErrorProcPtn.MAINTENANCE:
                GameManager.Instance.LoadingInfo = false;
                DispErrNoticeYN(err_label,1);
                break;
              case ErrorProcPtn.FATAL:
                GameManager.Instance.LoadingInfo = false;
                DispErrNoticeOK(err_label,1);
                break;
              // THROUGH is handled like success, so the handler becomes OK even though the code is
              // negative.
              case ErrorProcPtn.THROUGH:
                hn.hm_state_ = Net.UrlRequestRawHandler.HM_State.OK;
                WatchList.Remove(check_watch_);
                check_watch_ = null;
                m_is_run = false;
                break;
              }
            }
          }
        }
        break;
      case emState.SUSPEND:
        break;
      //vvvv 通知ウィンドウモード
      case emState.NOTICE:
        // With no update function set, the session returns to watching instead of staying in
        // NOTICE.
        if(notice_update != null){
          switch(notice_update()){
          // The entry is marked OK and dropped, so the caller carries on with the error code it
          // received.
          case emNoticeResult.CONTINUE:
            check_watch_.handler_.hm_state_ = Net.UrlRequestRawHandler.HM_State.OK;
            WatchList.Remove(check_watch_);
            check_watch_ = null;
            state_ = emState.ERR_WATCH;
            break;
          // The entry is marked FATAL and removed after the scene change is requested.
          case emNoticeResult.TOERRSCENE:
            ToErrScene(check_watch_.proto_);
            check_watch_.handler_.hm_state_ = Net.UrlRequestRawHandler.HM_State.FATAL;
            WatchList.Remove(check_watch_);
            check_watch_ = null;
            state_ = emState.ERR_WATCH;
            break;
          // The entry stays in WatchList, and the same handler is sent again, so the next watch
          // pass checks it anew.
          case emNoticeResult.RETRY:
            ReRequest(check_watch_);
            state_ = emState.ERR_WATCH;
            break;
          case emNoticeResult.APPUPDATE:
            // The download URL comes from the message table's InApp section before the app quits.
            string url = Singleton<MessageManager>.Instance.GetMessage("InApp","DownLoad_URL_AND");
            Application.OpenURL(url);
            Application.Quit();
            state_ = emState.ERR_WATCH;
            break;
          // The maintenance page opens in a web view whose callback is CallbackWebView, and the
          // entry is closed as FATAL.
          case emNoticeResult.MAINTENANCE_WEB:
            string mt_url = Singleton<MessageManager>.Instance.GetMessage("InApp","Maintenance_URL");
            GameManager.Instance.CreateWebView(new WebView.CallBack(CallbackWebView));
            GameManager.Instance.OpenWebView(mt_url);
            check_watch_.handler_.hm_state_ = Net.UrlRequestRawHandler.HM_State.FATAL;
            WatchList.Remove(check_watch_);
            check_watch_ = null;
            state_ = emState.ERR_WATCH;
            break;
          }
        }
        else{
          state_ = emState.ERR_WATCH;
        }
        break;
      }
    }
  //------------------------------
  // エラー表示
  //------------------------------
    /// <summary>
    /// エラー表示時にエラー画面に行く関数
    /// </summary>
    private void ToErrScene(NetBase proto){
      Singleton<BelratorGlobal>.Instance.ToErrScene(proto);
      // Returns to watching so that the next entry can be checked on the following frame.
      state_ = emState.ERR_WATCH;
    }
    
    /// ＯＫボタン単体
    private void DispErrNoticeOK(string label,int after_pop){
      GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.SYSTEM,
        clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
      err_label_ = label;
      after_pop_ = after_pop;
      notice_update = DispErrNoticeOKUpdate;//デリゲートで関数を呼び出す
      state_ = emState.NOTICE;
      win_state_ = emWindowState.INIT;
    }
    /// <summary>
    /// Advances the one-button popup by one step per call, and returns WAIT until the out animation
    /// ends.
    /// </summary>
    private emNoticeResult DispErrNoticeOKUpdate(){
      emNoticeResult result = emNoticeResult.WAIT;
      switch(win_state_){
      case emWindowState.INIT:
        if(PopWinInit(0)){
          win_state_ = emWindowState.INIT_WAIT;
        }
        else{
          win_state_ = emWindowState.SET;
        }
        break;
      case emWindowState.INIT_WAIT:
        if(PopWinBtn1_.IsReady()){
          win_state_ = emWindowState.SET;
        }
        break;
      case emWindowState.SET:
        PopWinBtn1_.SetText("Net_err",err_label_);
        //アニメーションを開始する
        PopWinBtn1_.In();
        win_state_ = emWindowState.DISP;
        break;
      case emWindowState.DISP:
        // Any touched button closes the popup; which button was touched is not used.
        if(PopWinBtn1_.GetTouchButton() >= 0){
          //アニメーションを開始する
          PopWinBtn1_.Out();
          win_state_ = emWindowState.END_ANIM;
        }
        break;
      case emWindowState.END_ANIM:
        if(!PopWinBtn1_.IsAnim()){
          GameManager.Instance.QguiManager.PopTouchPriority();
          win_state_ = emWindowState.OFF;
          // Example: the FATAL path passes 1, so closing the popup returns TOERRSCENE.
          if(after_pop_ == 0){
            result = emNoticeResult.CONTINUE;
          }
          else if(after_pop_ == 1){
            result = emNoticeResult.TOERRSCENE;
          }
          else{
            result = emNoticeResult.APPUPDATE;
          }
        }
        break;
      }
      return result;
    }
    /// Ｙｅｓ／Ｎｏボタン
    private void DispErrNoticeYN(string label,int after_pop){
      GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.SYSTEM,
        clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
      err_label_ = label;
      after_pop_ = after_pop;
      notice_update = DispErrNoticeYNUpdate;//デリゲートで関数を呼び出す
      state_ = emState.NOTICE;
      win_state_ = emWindowState.INIT;
      yes_no_ = false;
    }
    private emNoticeResult DispErrNoticeYNUpdate(){
      emNoticeResult result = emNoticeResult.WAIT;
      switch(win_state_){
      case emWindowState.INIT:
        if(PopWinInit(1)){
          win_state_ = emWindowState.INIT_WAIT;
        }
        else{
          win_state_ = emWindowState.SET;
        }
        break;
      case emWindowState.INIT_WAIT:
        if(PopWinBtn2_.IsReady()){
          win_state_ = emWindowState.SET;
        }
        break;
      case emWindowState.SET:
        // With after_pop_ equal to 1, a different image is used for the right-hand button text.
        if(after_pop_ == 1){
          PopWinBtn2_.ChangeImageText("pop_btn_btxt_l_00","pop2_btn_btxt_r_01");
        }
        else{
          PopWinBtn2_.ChangeImageText("pop_btn_btxt_l_00","pop_btn_btxt_r_00");
        }
        
        PopWinBtn2_.SetText("Net_err",err_label_);
        //アニメーションを開始する
        PopWinBtn2_.In();
        win_state_ = emWindowState.DISP;
        break;
      case emWindowState.DISP:
        if(PopWinBtn2_.GetTouchButton() >= 0){
          //アニメーションを開始する
          PopWinBtn2_.Out();
          // Button 0 counts as yes; any other touched button counts as no.
          if(PopWinBtn2_.GetTouchButton() == 0){
            yes_no_ = true;
          }
          else{
            yes_no_ = false;
          }
          
          win_state_ = emWindowState.END_ANIM;
        }
        break;
      case emWindowState.END_ANIM:
        if(!PopWinBtn2_.IsAnim()){
          GameManager.Instance.QguiManager.PopTouchPriority();
          win_state_ = emWindowState.OFF;
          // Example: a maintenance code calls DispErrNoticeYN with 1, so yes leads to
          // MAINTENANCE_WEB and no leads to TOERRSCENE; with any other value, yes means RETRY.
          if(yes_no_){
            if(after_pop_ == 1){
              result = emNoticeResult.MAINTENANCE_WEB;
            }
            else{
              result = emNoticeResult.RETRY;
            }
          }
          else{
            result = emNoticeResult.TOERRSCENE;
          }
        }
        break;
      }
      return result;
    }
    /// <summary>
    /// Maps a negative response code to its handling. Codes not listed fall back to DISP: an OK
    /// popup, after which the entry is closed as OK.
    /// </summary>
    private ErrorProcPtn WatchErrorJudge(ResponseCode code){
      ErrorProcPtn proc = ErrorProcPtn.DISP;

      switch(code){
      case ResponseCode.ERROR_DB_SQL_ERROR:
      case ResponseCode.ERROR_DB_CONNECT_ERROR:
      case ResponseCode.ERROR_REQUEST_ILLEGAL:
      case ResponseCode.ERROR_REQUEST_NOTFOUND:
      case ResponseCode.ERROR_SESSION_TIMEOUT:
      case ResponseCode.ERROR_SESSION_NOTFOUND:
      case ResponseCode.ERROR_SERVER_ERROR:
      case ResponseCode.ERROR_AUTH_ACCOUNT:
      case ResponseCode.ERROR_CLIENT_DIRECT_ACCESS:
        proc = ErrorProcPtn.FATAL;
        break;
      case ResponseCode.ERROR_CLIENT_BAD_VERSION:
      case ResponseCode.ERROR_CLIENT_BAD_PROTOCOL:
        proc = ErrorProcPtn.APPVERUP;
        break;
      case ResponseCode.ERROR_SERVER_MAINTENANCE:
        proc = ErrorProcPtn.MAINTENANCE;
        break;
      // THROUGH makes Update mark the handler OK, so the caller must read and handle this code
      // itself.
      case ResponseCode.ERROR_CLIENT_STAMINA:
        proc = ErrorProcPtn.THROUGH;
        break;
      }

      return proc;
    } 
    /// <summary>
    /// WebViewからのコールバック関数
    /// </summary>
    private void CallbackWebView(string msg)
    {
      Debug.Log("callback : " + msg);
      if(msg.IndexOf("EXIT") == 0){
        string[] commands = msg.Split(',');
        if(commands[0].IndexOf("EXIT") == 0)
        {
          GameManager.Instance.DestroyWebView();
        }
      }
      else{
        GameManager.Instance.DestroyWebView();
        GameManager.Instance.CreateWebView(new WebView.CallBack(CallbackWebView));
      }      
    }
  }
}
