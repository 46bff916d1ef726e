using System.Collections.Generic;

namespace LandeLor.Net
{
	using Net = LanbeTix.Net;

	/// <summary>
	/// One server command as NetGameSession sees it. Send hands it to the session, IsRun stays true
	/// until the session has accepted the reply (or sent the user to the error scene), and the reply
	/// is turned into the response the first time GetResponseCode is called after it arrived.
	/// </summary>
	public abstract class NetBase
	{
		/// <summary>Path after the server base address, e.g. "/quiz/auth/login"; set by each command.</summary>
		public string SubUrl = string.Empty;

		protected Net.UrlRequestRawHandler handler_ = null;
		protected bool parsed_ = false;

		// Response side, given by CommandBase.
		protected abstract ResponseBase GetResponseBase();
		protected abstract void ResetResponse();

		/// <summary>
		/// Packs the request and gives it to the session. A command still running is not sent
		/// again. Each send starts from a fresh response, so a reused command holds only the
		/// latest reply.
		/// </summary>
		public void Send()
		{
			if(IsRun()) {
				return;
			}
			ResetResponse();
			parsed_ = false;
			handler_ = null;
			handler_ = LanbeTix.SingletonMonoBehaviour<NetGameSession>.Instance.Request(this, SubUrl);
		}

		/// <summary>
		/// True from Send until the session marks the reply handled (OK or FATAL); false for a
		/// command that was never sent.
		/// </summary>
		public bool IsRun()
		{
			if(handler_ == null) {
				return false;
			}
			return !handler_.IsHmOK() && !handler_.IsHmFatal();
		}

		/// <summary>
		/// The reply's code. The first call after the reply has arrived reads it (Realize, which
		/// also moves the session's request count on) and unpacks the response; later calls give
		/// the cached code. Before the reply, or for a command never sent, the response's current
		/// code is returned (Nil, or what the caller preset).
		/// </summary>
		public ResponseCode GetResponseCode()
		{
			if(handler_ != null && !parsed_ && handler_.IsDone()) {
				parsed_ = true;
				Parse();
			}
			return GetResponseBase().ResponseCode;
		}

		public long GetResponseCodeValue()
		{
			return (long)GetResponseCode();
		}

		/// <summary>Request body as a positional list (see RequestBase.PreMessagePacker).</summary>
		public abstract List<object> GetPreMessagePack();

		// Reads the reply once. A missing body sets response_data_type_miss to 0, a body that is
		// not a reply map or whose fields do not fit sets it to 1; the session then shows the
		// matching error. The code is left negative in both cases.
		private void Parse()
		{
			ResponseBase res = GetResponseBase();
			NetGameSession session = LanbeTix.SingletonMonoBehaviour<NetGameSession>.Instance;
			if(handler_.HasError()) {
				res.ResponseCode = ResponseCode.ERROR_SERVER_ERROR;
				return;
			}
			Dictionary<object, object> objs = null;
			try {
				objs = session.Realize(handler_);
			}
			catch(System.Exception e) {
				UnityEngine.Debug.LogWarning("NetBase: reply of " + SubUrl + " is not a map: " + e.Message);
				session.response_data_type_miss = 1;
				res.ResponseCode = ResponseCode.ERROR_SERVER_ERROR;
				return;
			}
			if(objs == null) {
				session.response_data_type_miss = 0;
				res.ResponseCode = ResponseCode.ERROR_SERVER_ERROR;
				return;
			}
			objs = ResponseBase.Normalize(objs) as Dictionary<object, object>;
			object code;
			if(!objs.TryGetValue(0L, out code) || !(code is long)) {
				session.response_data_type_miss = 1;
				res.ResponseCode = ResponseCode.ERROR_SERVER_ERROR;
				return;
			}
			// Set here as well as by the response's own unpack, so that a response class that
			// declares its own ResponseCode field still reports the reply's code through this one.
			res.ResponseCode = (ResponseCode)(long)code;
			ResponseBase.PostMessageUnpacker.TypeMissCount = 0;
			try {
				res.SetPostMessageUnpack(objs);
			}
			catch(System.Exception e) {
				UnityEngine.Debug.LogWarning("NetBase: reply of " + SubUrl + " does not fit: " + e.Message);
				session.response_data_type_miss = 1;
			}
			if(ResponseBase.PostMessageUnpacker.TypeMissCount > 0) {
				session.response_data_type_miss = 1;
			}
		}
	}
}
