/*
 * Downloads one URI through a per-frame coroutine started on a pooled worker, with up to TryCount
 * tries. Every try after the first waits RetryWait seconds, then polls a WWW handle. A try ends
 * when progress stalls for TimeOut seconds, the transport reports an error, or the body fails the
 * length check. Success stores the bytes in Response.Data, and failure after the last try stores
 * the last message in Response.Error. Both outcomes finish the request and run the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LanbeTix;
using LandeLor.Game;

public class UriDataRequest
	: UriDataRequestBase
{
	private const string LogTag = "[data request] ";

	public RequestType Request = new RequestType();
	
	[Serializable]
	public class RequestType
	{
		public string Uri;
		public uint Length;
		public CallBack CallBack;
		public object Arguments;

		/// <summary>
		/// Seconds without any change in progress before a try is abandoned; the timer restarts
		/// whenever progress moves.
		/// </summary>
		public float TimeOut = 30.0f;
		public int TryCount = 3;
		public float RetryWait = 5.0f;
	}
	
	public ResponseType Response = new ResponseType();
	
	[Serializable]
	public class ResponseType
	{
		public byte[] Data;
		public DataError Error;
	}
	
	protected UriDataRequestWorker.Handle Worker;
	
	protected WWW Handle;
	
	public UriDataRequest()
	{
	}
	
	public UriDataRequest(string uri, uint len = 0, CallBack cb = null)
	{
		Try(uri, len, cb);
	}

	public delegate void CallBack(UriDataRequest cb);

	/// <summary>
	/// Binds an extra value to a two-argument callback so it fits the one-argument CallBack; for
	/// example, CreateCallBack(handler, index) calls handler(req, index).
	/// </summary>
	public class CallBackBind<TValue>
	{
		CallBack CallBack_;
		TValue Value;

		public CallBackBind(CallBack cb, TValue value)
		{
			CallBack_ = cb;
			Value = value;
		}

		public void Function(UriDataRequest req)
		{
			CallBack_(req, Value);
		}

		public delegate void CallBack(UriDataRequest req, TValue value);
	}

	public static CallBack CreateCallBack<TValue>(CallBackBind<TValue>.CallBack cb, TValue value)
	{
		return new CallBack(new CallBackBind<TValue>(cb, value).Function);
	}
	
	/// <summary>
	/// True whenever no data is stored, including while the download is still running.
	/// </summary>
	public override bool HasError()
	{
		return Response.Data == null;
	}

	public override DataError GetError()
	{
		return Response.Error;
	}

	public bool Try(string uri, uint len = 0, CallBack cb = null)
	{
		bool ret = TryAnd(delegate() {
			this.Request.Uri = uri;
			this.Request.Length = len;
			this.Request.CallBack = cb;
			this.Worker = StartWorker("UriDataRequest", uri, Coroutine());
		});
		
		return ret;
	}
	
	public override IEnumerator Coroutine()
	{
		if (!IsTrying())
		{
			OnCancel();
			yield break;
		}
		
		string errstr = null;
		
		for (int i = 0; i < Request.TryCount; i++)
		{
			errstr = null;
			Percentage_ = 0;
			float temp_elapsed = 0f;
			if (i > 0)
			{
				temp_elapsed = 0f;
				while (true)
				{
					yield return 0;
					temp_elapsed += UnityEngine.Time.deltaTime;
					if (!IsTrying())
					{
						OnCancel();
						yield break;
					}
					if (temp_elapsed >= Request.RetryWait)
					{
						break;
					}
				}
			}

			DisposeHandle();
			Handle = new WWW(Request.Uri);

			temp_elapsed = 0f;
			float prev = Handle.progress;
			while (!Handle.isDone)
			{
				yield return 0;
				temp_elapsed += UnityEngine.Time.deltaTime;
				if (!IsTrying())
				{
					OnCancel();
					yield break;
				}
				float now = Handle.progress;
				// Progress maps to 0–90 plus a bonus that shrinks with each try. With TryCount 3
				// and progress 0.5, the first try gives 50 and the third gives 46.
				Per = (int)(now * 90f + 5f * (Request.TryCount - i) / Request.TryCount);
				if (prev != now)
				{
					prev = now;
					temp_elapsed = 0f;
				}
				// A timeout records the error and ends this try.
				if (temp_elapsed >= Request.TimeOut)
				{
					errstr = DataError.ToString(DataError.Id.ClientTimeOut);
					break;
				}
			}
			// A timed-out try skips the response check and moves on to the next try.
			if (errstr != null)
			{
				continue;
			}
			// A transport error becomes the message.
			if (Handle.error != null) {
				errstr = Handle.error;
			}
			else
			{
				if (CopyResponse())
				{
					errstr = null;
					OnComplate();
					yield break;
				}
				errstr = DataError.ToString(DataError.Id.MissMatchSumBytes);
			}
		}

		Response.Error = new DataError(errstr);
		OnFailure();
		yield break;
	}
	
	/// <summary>
	/// Cancel only releases the handle: the state is not set to Finish and no callback runs.
	/// </summary>
	protected override void OnCancel()
	{
		DisposeHandle();
	}
	
	protected override void OnComplate()
	{
		DisposeHandle();
		State = StateType.Finish;
		DoCallBack();
	}
	
	protected override void OnFailure()
	{
		DisposeHandle();
		State = StateType.Finish;
		DoCallBack();
	}
	
	protected override bool CopyResponse()
	{
		if (this.Handle.error != null || this.Handle.bytes == null)
		{
			return false;
		}
		// A zero Length accepts any size; otherwise the downloaded byte count must equal it.
		if (Request.Length != 0 && Request.Length != this.Handle.bytesDownloaded)
		{
			return false;
		}
		Response.Data = this.Handle.bytes;
		Per = 100;
		return true;
	}
	
	/// <summary>
	/// The callback and its arguments are cleared after the call, so each Try calls back at most
	/// once.
	/// </summary>
	private void DoCallBack()
	{
		if (this.Request.CallBack == null)
		{
			return;
		}
		this.Request.CallBack(this);
		this.Request.CallBack = null;
		this.Request.Arguments = null;
	}
	
	private void DisposeHandle()
	{
		if (this.Handle == null)
		{
			return;
		}
		this.Handle.Dispose();
		this.Handle = null;
	}
	
	protected override void FreeManaged()
	{
		if (Worker != null)
		{
			StopWorker(Worker);
			this.Worker = null;
		}
		this.Request = null;
		this.Response = null;
	}

	protected override void FreeUnManaged()
	{
		this.DisposeHandle();
	}
}
