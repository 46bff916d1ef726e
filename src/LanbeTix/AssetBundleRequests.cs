using System.Collections.Generic;

/// <summary>
/// A set of asset bundle requests made by one owner (a panel, a manager, a scene). Each Request
/// starts loading at once; the set tells whether any is still loading, whether any failed, and
/// can cancel or release them all.
/// </summary>
public class AssetBundleRequests
{
	private List<AssetBundleRequest> Requests;

	/// <summary>
	/// capacity: how many requests the set expects (it still grows past it).
	/// </summary>
	public AssetBundleRequests(int capacity)
	{
		Requests = new List<AssetBundleRequest>(capacity);
	}

	/// <summary>
	/// Loads one bundle by file name (e.g. "Effect_ef_menu.xab"); cb is called when it has
	/// loaded or failed. unload: see AssetBundleRequest.RequestType.Unload.
	/// </summary>
	public AssetBundleRequest Request(string name, AssetBundleRequest.CallBack cb = null, bool unload = false)
	{
		AssetBundleRequest req = new AssetBundleRequest();
		req.Try(name, cb, unload, null);
		Requests.Add(req);
		return req;
	}

	/// <summary>
	/// Loads several bundles; the returned list is in the order of names, and cb is called for
	/// each of them in that order.
	/// </summary>
	public List<AssetBundleRequest> Request(IList<string> names, AssetBundleRequest.CallBack cb = null, bool unload = false)
	{
		List<AssetBundleRequest> list = new List<AssetBundleRequest>(names.Count);
		AssetBundleRequest previous = null;
		foreach (string name in names)
		{
			AssetBundleRequest req = new AssetBundleRequest();
			req.Try(name, cb, unload, previous);
			Requests.Add(req);
			list.Add(req);
			previous = req;
		}
		return list;
	}

	public bool IsTrying()
	{
		foreach (AssetBundleRequest req in Requests)
		{
			if (req.IsTrying())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when a finished request has no objects (it failed or was cancelled).
	/// </summary>
	public bool HasError()
	{
		foreach (AssetBundleRequest req in Requests)
		{
			if (req.HasError())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The error of the first failed request, or null.
	/// </summary>
	public DataError GetError()
	{
		foreach (AssetBundleRequest req in Requests)
		{
			DataError error = req.GetError();
			if (error != null)
			{
				return error;
			}
		}
		return null;
	}

	/// <summary>
	/// Asks every request still loading to stop; returns how many were asked. They call back no
	/// more.
	/// </summary>
	public int TryCancel()
	{
		int count = 0;
		foreach (AssetBundleRequest req in Requests)
		{
			if (req.TryCancel())
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Stops whatever still loads and releases every request of the set; the set is empty after.
	/// </summary>
	public void CleanUp()
	{
		foreach (AssetBundleRequest req in Requests)
		{
			req.Dispose();
		}
		Requests.Clear();
	}
}
