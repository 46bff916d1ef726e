/*
 * ダウンロードメッセージ読み込み処理
 */

using UnityEngine;
using System.Collections.Generic;

namespace LandeLor.Game
{
	/// <summary>
	/// Loads the downloaded message banks: the bundle "msg_&lt;language&gt;.xab" (e.g. msg_JP.xab)
	/// holds one text asset per bank, named after the bank (T_Party, Monster_name, ...), and each
	/// is registered with the MessageManager under that name.
	/// </summary>
	public class DlMessageManager : LanbeTix.Singleton<DlMessageManager>, System.IDisposable
	{
		private AssetBundleRequests reqs;

		private List<AssetBundleRequest> bundle_list;

		private bool isLoading;

		public DlMessageManager()
		{
		}

		public void LoadMessageData()
		{
			reqs = new AssetBundleRequests(150);
			string[] list = { "msg_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab" };
			bundle_list = reqs.Request(list);
			isLoading = true;
		}

		public bool IsLoadingAssetBundleData()
		{
			return isLoading;
		}

		private void SetAssetBundleData()
		{
			for (int i = 0; i < bundle_list.Count; ++i)
			{
				// A failed bundle registers nothing; its labels then read as missing.
				if (bundle_list[i].HasError())
				{
					continue;
				}
				AssetObjects objs = bundle_list[i].Response.Objects;
				for (int k = 0; k < objs.Count; ++k)
				{
					TextAsset textAsset = objs[k] as TextAsset;
					if (textAsset != null)
					{
						LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.RegisterBank(textAsset.name, textAsset.bytes);
					}
				}
			}

			bundle_list = null;
			reqs = null;
			isLoading = false;
		}

		public void Update()
		{
			if (reqs != null && !reqs.IsTrying())
			{
				SetAssetBundleData();
			}
		}

		public void Dispose()
		{
			reqs = null;
			bundle_list = null;
		}
	}
}
