/*
 * Defines the command sent to "/quiz/auth/atid_item", which its summary says is received when an
 * item is bought. The request adds nothing beyond what PreMessagePacker builds from the sub-URL.
 * The response reads the response code and terminates at once when that code is negative;
 * otherwise it passes the unpacker to ExtraData before terminating.
 */
using System.Collections.Generic;

using LanbeTix;
using LandeLor.Game;

namespace LandeLor.Net
{
  /// <summary>
  /// アイテムを購入した時に受信する
  /// </summary>
  public class AuthAtidItem : CommandBase<AuthAtidItem,AuthAtidItem.Request,AuthAtidItem.Response> {
    public AuthAtidItem()
      :base(){
      SubUrl = "/quiz/auth/atid_item";
    }

    /// <summary>
    /// 送信クラス
    /// </summary>
    public class Request : RequestBase {
      public Request():base(){
      }

      public override List<object> GetPreMessagePack(string SubUrl){
        // No values are added, so the packed list holds only what PreMessagePacker builds from
        // SubUrl.
        PreMessagePacker pack = new PreMessagePacker(SubUrl);
        return pack.Get();
      }
    }

    //-------------------
    //レスポンス用集合体
    //-------------------
    /// <summary>
    /// 受信クラス
    /// </summary>
    public class Response : ResponseBase {
      public Response():base(){}

      public override void SetPostMessageUnpack(Dictionary<object, object> objs){
        PostMessageUnpacker unpack = new PostMessageUnpacker(objs);
  
        unpack.Get(ref ResponseCode);

        // Further fields are read only for non-negative codes, matching how NetGameSession treats
        // negative codes as errors.
        if(ResponseCode < 0){
          unpack.Terminate();
          return;
        }
        
        ExtraData(unpack);
        
        unpack.Terminate();
      }
    }
  }
}
