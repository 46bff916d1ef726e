/*
 * Defines the command sent to "/quiz/auth/agreement", which its comment describes as agreeing to
 * the terms of use. The request packs one long flag after the sub-URL. The response reads the
 * response code first and passes the rest of the unpacker to ExtraData only when that code is not
 * negative.
 */
using UnityEngine;
using System.Collections.Generic;

using LanbeTix;
using LandeLor.Game;

namespace LandeLor.Net
{
  //利用規約への同意
  public class AuthAgreement : CommandBase<AuthAgreement,AuthAgreement.Request,AuthAgreement.Response>
  {
    public AuthAgreement():base()
    {
      SubUrl = "/quiz/auth/agreement";
    }

    //-------------------
    //リクエスト用集合体
    //-------------------
    public class Request : RequestBase 
    {
      /// <summary>
      /// Defaults to 0, so a caller that never sets it sends 0 as the only payload value.
      /// </summary>
      public long
        Flag = 0;

      public Request():base()
      {}

      public override List<object> GetPreMessagePack(string SubUrl)
      {					
        PreMessagePacker pack = new PreMessagePacker(SubUrl);

        pack.Add(Flag);

        return pack.Get();
      }
    }

    //-------------------
    //レスポンス用集合体
    //-------------------
    public class Response : ResponseBase 
    {
      public Response():base(){}

      public override void SetPostMessageUnpack(Dictionary<object, object> objs)
      {
        PostMessageUnpacker unpack = new PostMessageUnpacker(objs);
  
        unpack.Get(ref ResponseCode);

        // A negative code stops reading at once, so ExtraData runs only for non-negative codes;
        // NetGameSession's watch loop also treats negative codes as errors.
        if(ResponseCode < 0)
        {
          unpack.Terminate();
          return;
        }
        
        ExtraData(unpack);
        
        unpack.Terminate();
      }
    }
  }
}
