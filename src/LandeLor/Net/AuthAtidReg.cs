/*
 * Defines the command sent to "/quiz/auth/atid_reg". The request packs a code string and a
 * redirect URI, in that order, after the sub-URL. The response reads the response code, stops on a
 * negative value, and otherwise passes the rest to ExtraData.
 */
using System.Collections.Generic;

using LanbeTix;
using LandeLor.Game;

namespace LandeLor.Net
{
	public class AuthAtidReg : CommandBase<AuthAtidReg,AuthAtidReg.Request,AuthAtidReg.Response>
	{
		public AuthAtidReg():base(){
			SubUrl = "/quiz/auth/atid_reg";
		}

		//-------------------
		//リクエスト用集合体
		//-------------------
		public class Request : RequestBase 
		{
      /// <summary>
      /// Both default to the empty string, so an unset field is still packed as a value rather than
      /// left out.
      /// </summary>
      public string
        Code = string.Empty,
        RedirectUri = string.Empty;

      public Request():base()
      {}

			public override List<object> GetPreMessagePack(string SubUrl)
			{					
				PreMessagePacker pack = new PreMessagePacker(SubUrl);
				// The order of Add calls fixes each value's position in the packed list, so
				// swapping these two lines swaps the positions of Code and RedirectUri.
				pack.Add(Code);
        pack.Add(RedirectUri);

        return pack.Get();
			}
		}

    //-------------------
    //レスポンス用集合体
    //-------------------
    public class Response : ResponseBase {
      public Response():base(){}

      public override void SetPostMessageUnpack(Dictionary<object, object> objs){
        PostMessageUnpacker unpack = new PostMessageUnpacker(objs);
  
        unpack.Get(ref ResponseCode);

        // Error codes skip ExtraData so that no further fields are read.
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
