using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Net {
	/// <summary>
	/// POSTs raw bytes with the given headers (no form encoding) and reports through an
	/// UrlRequestRawHandler: state_ REQUEST while under way, END when finished, with data_ (the
	/// reply body) or error_. UrlRequestManager completes the handler.
	/// </summary>
	public static class UrlRequestRaw {
		public static UrlRequestRawHandler Create(string url, byte[] data, Dictionary<string,string> headers) {
			return Create(new UrlRequestRawHandler(), url, data, headers);
		}

		/// <summary>
		/// Sends again with an existing handler (a retry): its old result is cleared and it is
		/// marked RESEND until the caller handles the new reply.
		/// </summary>
		public static UrlRequestRawHandler Create(UrlRequestRawHandler hn, string url, byte[] data, Dictionary<string,string> headers) {
			if (hn.state_ != UrlRequestRawHandler.State.INIT) {
				hn.hm_state_ = UrlRequestRawHandler.HM_State.RESEND;
			}
			if (hn.www_ != null) {
				hn.www_.Dispose();
				hn.www_ = null;
			}
			hn.data_ = null;
			hn.error_ = UrlRequestRawHandler.Error.NONE;
			hn.state_ = UrlRequestRawHandler.State.REQUEST;
			try {
				hn.www_ = new WWW(url, data, headers);
			} catch (System.Exception e) {
				Debug.LogWarning("UrlRequestRaw: " + url + " : " + e.Message);
				hn.error_ = UrlRequestRawHandler.Error.CANT_REQUEST;
				hn.state_ = UrlRequestRawHandler.State.END;
				return hn;
			}
			UrlRequestManager.Instance.Watch(hn);
			return hn;
		}
	}
}
