using System;

using UnityEngine;
using System.Diagnostics;

namespace LanbeTix {
	public static class DebugUtil {
		//LANBETIX_DEBUG が未定義なら呼び出しごと除かれる
		[Conditional("LANBETIX_DEBUG")]
		public static void Assert(bool condition,string message) {
			// Only reached when LANBETIX_DEBUG is defined; a false condition throws with message as
			// the text.
			if( condition == false ){
				throw new Exception(message);
			}
		}
	}
}
