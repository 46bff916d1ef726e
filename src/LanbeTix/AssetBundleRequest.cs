using System;
using System.Collections;
using System.IO;

using UnityEngine;

using LanbeTix;
using LandeLor;

/// <summary>
/// Loads one downloaded asset bundle (a "*.xab" name listed in the server's sum.bytes) and
/// hands back every object in it (Response.Objects).
///
/// Path: a bundle already in the data cache (DataCacheControler.ExistInternal) is read straight
/// from persistentDataPath/.data/name (DataCacheControler.InternalPath) and opened with
/// AssetBundle.CreateFromMemoryImmediate. Otherwise it is
/// downloaded from the asset CDN (DataCacheControler.ExternalUri: AppEnvAlt.AssetDataBaseUri with
/// the data version, platform and name) by an UriDataRequest with the listed length, its trailer
/// checked against the list (CanDecrypt), unscrambled (Decrypt) and stored in the cache
/// (SaveInternal) before it is opened the same way. The trailer stays on the stored file; the
/// bundle reader ignores it.
///
/// Requests run as workers of the data cache's queue ("DataCache"), so at most that many load
/// at once and one name never loads twice at the same time. Requests made together
/// (AssetBundleRequests.Request with a list) finish and call back in the order they were asked
/// for.
/// </summary>
public class AssetBundleRequest
	: UriDataRequestBase
{
	private const string LogTag = "[bundle request] ";

	public RequestType Request = new RequestType();

	[Serializable]
	public class RequestType
	{
		public string Name;
		public CallBack CallBack;
		/// <summary>
		/// true: the bundle is unloaded as soon as its objects are taken (the objects stay);
		/// false: it stays loaded until the request is disposed.
		/// </summary>
		public bool Unload;
	}

	public ResponseType Response = new ResponseType();

	[Serializable]
	public class ResponseType
	{
		/// <summary>
		/// null until the bundle has loaded, and after a failure.
		/// </summary>
		public AssetObjects Objects;
		public DataError Error;
	}

	public delegate void CallBack(AssetBundleRequest req);

	public class CallBackBind<TValue>
	{
		CallBack CallBack_;
		TValue Value;

		public CallBackBind(CallBack cb, TValue value)
		{
			CallBack_ = cb;
			Value = value;
		}

		public void Function(AssetBundleRequest req)
		{
			CallBack_(req, Value);
		}

		public delegate void CallBack(AssetBundleRequest req, TValue value);
	}

	/// <summary>
	/// A callback that also receives value (e.g. the index the caller gave the request).
	/// </summary>
	public static CallBack CreateCallBack<TValue>(CallBackBind<TValue>.CallBack cb, TValue value)
	{
		return new CallBack(new CallBackBind<TValue>(cb, value).Function);
	}

	protected UriDataRequestWorker.Handle Worker;

	// 同時に頼まれた一つ前のリクエスト: this one reports only after it.
	private AssetBundleRequest Previous;
	private bool Reported;
	private bool Loaded;
	private UriDataRequest Download;
	private AssetBundle Bundle;

	public AssetBundleRequest()
	{
	}

	/// <summary>
	/// True once the request has ended without objects (failed or cancelled); false while it
	/// is still loading.
	/// </summary>
	public override bool HasError()
	{
		if (IsTrying())
		{
			return false;
		}
		return Response == null || Response.Objects == null;
	}

	public override DataError GetError()
	{
		return (Response == null) ? null : Response.Error;
	}

	public bool Try(string name, CallBack cb, bool unload, AssetBundleRequest previous)
	{
		bool ret = TryAnd(delegate() {
			this.Request.Name = name;
			this.Request.CallBack = cb;
			this.Request.Unload = unload;
			this.Previous = previous;
			DataCacheControler dcc = SingletonMonoBehaviour<DataCacheControler>.Instance;
			this.Worker = StartWorker(dcc.WorkerName, name, Coroutine());
		});
		return ret;
	}

	private bool Cancelled()
	{
		return State == StateType.Cancel;
	}

	public override IEnumerator Coroutine()
	{
		DataCacheControler dcc = SingletonMonoBehaviour<DataCacheControler>.Instance;
		string name = Request.Name;
		if (Cancelled())
		{
			OnCancel();
			yield break;
		}

		if (!dcc.ExistInternal(name))
		{
			if (!dcc.ExistExternal(name))
			{
				Fail(DataError.Id.UnknownFile, name);
				yield break;
			}
			// ダウンロード
			DataCacheControler.Stat listed = dcc.GetStat(name);
			Download = new UriDataRequest(dcc.ExternalUri(name), listed.Length);
			while (Download.IsTrying())
			{
				if (Cancelled())
				{
					Download.TryCancel();
					OnCancel();
					yield break;
				}
				Per = Download.Per * 9 / 10;
				yield return 0;
			}
			if (Download.HasError())
			{
				Response.Error = Download.GetError() ?? new DataError(DataError.Id.ClientTimeOut);
				Debug.LogWarning(LogTag + name + " : " + Response.Error.ToString());
				DisposeDownload();
				OnFailure();
				yield break;
			}
			byte[] data = Download.Response.Data;
			DisposeDownload();
			DataCacheControler.Stat stat = dcc.CanDecrypt(name, ref data);
			if (stat == null)
			{
				Fail(DataError.Id.MissMatchSumBytes, name);
				yield break;
			}
			if (!dcc.Decrypt(ref data))
			{
				Fail(DataError.Id.CantDecodeAssetBundle, name);
				yield break;
			}
			try
			{
				dcc.SaveInternal(stat, data);
			}
			catch (IOException e)
			{
				Fail(DataError.Id.IoException, name + " " + e.Message);
				yield break;
			}
		}

		// キャッシュから開く
		byte[] stored;
		try
		{
			stored = File.ReadAllBytes(dcc.InternalPath(name));
		}
		catch (IOException e)
		{
			Fail(DataError.Id.CantOpenFile, name + " " + e.Message);
			yield break;
		}
		AssetBundle bundle = AssetBundle.CreateFromMemoryImmediate(stored);
		if (bundle == null)
		{
			Fail(DataError.Id.CantDecodeAssetBundle, name);
			yield break;
		}
		Response.Objects = new AssetObjects(name, bundle.LoadAll());
		if (Request.Unload)
		{
			bundle.Unload(false);
		}
		else
		{
			Bundle = bundle;
		}
		Per = 100;
		OnComplate();
	}

	private void Fail(DataError.Id id, string detail)
	{
		Response.Error = new DataError(id);
		Debug.LogWarning(LogTag + Response.Error.ToString() + " : " + detail);
		OnFailure();
	}

	protected override bool CopyResponse()
	{
		return Response.Objects != null;
	}

	protected override void OnCancel()
	{
		DisposeDownload();
		Request.CallBack = null;
	}

	protected override void OnComplate()
	{
		Finish();
	}

	protected override void OnFailure()
	{
		DisposeDownload();
		Finish();
	}

	/// <summary>
	/// The worker's part is over; the result is reported once the previous request of the same
	/// batch has reported (outside the worker queue, so waiting holds no loading slot).
	/// </summary>
	private void Finish()
	{
		Loaded = true;
		if (Previous == null || Previous.Reported || !Previous.IsTrying())
		{
			Report();
		}
		else
		{
			StartCoro(WaitPrevious());
		}
	}

	private IEnumerator WaitPrevious()
	{
		while (Previous != null && !Previous.Reported && Previous.IsTrying())
		{
			yield return 0;
		}
		if (State == StateType.Trying)
		{
			Report();
		}
	}

	private void Report()
	{
		Reported = true;
		Previous = null;
		State = StateType.Finish;
		CallBack cb = Request.CallBack;
		// Cleared before the call, so the callback runs at most once.
		Request.CallBack = null;
		if (cb != null)
		{
			cb(this);
		}
	}

	private void DisposeDownload()
	{
		if (Download == null)
		{
			return;
		}
		Download.Dispose();
		Download = null;
	}

	protected override void FreeManaged()
	{
		if (Worker != null)
		{
			// Only a worker still loading is stopped; StopWorker would otherwise mark a finished
			// request as cancelled.
			if (IsTrying() && !Loaded)
			{
				StopWorker(Worker);
			}
			Worker = null;
		}
		// A result still waiting for the previous request is not reported any more.
		TryCancel();
		DisposeDownload();
		Previous = null;
		if (Bundle != null)
		{
			Bundle.Unload(false);
			Bundle = null;
		}
	}

	protected override void FreeUnManaged()
	{
	}
}
