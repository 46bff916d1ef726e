/*
 * セリフ用アセットバンドル読み込み処理
 */

using UnityEngine;
using System.Collections.Generic;

namespace LandeLor.Game
{

	/// <summary>
	/// Queues message bank names, requests one asset bundle per name, and once the requests stop
	/// trying registers each bundle's first object as text bytes with the message manager under the
	/// queued name.
	/// </summary>
	public class DlTalkManager : LanbeTix.Singleton<DlTalkManager>, System.IDisposable
	{
		private AssetBundleRequests reqs;

		private List<AssetBundleRequest> bundle_list;

		private bool isLoading;

		//--リクエストするデータ名
		private List<string> name_list = new List<string>();

		public DlTalkManager()
		{
		}

		public void AddBundleFileInfo(string name)
		{
			name_list.Add(name);
		}

		public void LoadAssetBundleData()
		{
			reqs = new AssetBundleRequests(150);

			///開発環境に合わせて読み込みデータ名先を変更するとよいです。
			string[] list = new string[name_list.Count];
			for (int i = 0; i < name_list.Count; ++i)
			{
				// Example: name "quest" with language setting L requests "msg_quest_L.xab". Index
				// i here matches name_list index i, and SetAssetBundleData relies on that pairing.
				list[i] = "msg_" + name_list[i] + "_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab";
			}
			bundle_list = reqs.Request(list);
			isLoading = true;
		}
		public void SetInProgress()
		{
			LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Add(bundle_list);
		}

		public bool IsLoadingAssetBundleData()
		{
			return isLoading;
		}

		private void SetAssetBundleData()
		{
			for (int i = 0; i < bundle_list.Count; ++i)
			{
				if (!bundle_list[i].HasError())
				{
					AssetObjects objs = bundle_list[i].Response.Objects;

					//--メッセージの登録
					TextAsset textAsset = objs[0] as TextAsset;

					// A bundle that reports an error is skipped, so that name gets no bank, but
					// every queued name is still cleared below.
					LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.RegisterBank(name_list[i], textAsset.bytes);
				}
			}

			name_list.Clear();
			bundle_list = null;
			reqs = null;
			isLoading = false;
		}

		/// <summary>
		/// Must be called every frame. Completion is found by polling IsTrying, and a non-null reqs
		/// marks a batch still waiting to be registered.
		/// </summary>
		public void Update()
		{
			//自前で検査している理由はForceProcesssRequestsを使っているためです
			if (reqs != null && !reqs.IsTrying())
			{
				SetAssetBundleData();
			}
		}

		public void Dispose()
		{
			reqs = null;
			name_list.Clear();
			name_list = null;
			bundle_list = null;
		}
	}
}
