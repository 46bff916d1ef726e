/*
 * テクスチャ用アセットバンドル読み込み処理
 */

using UnityEngine;
using System.Collections.Generic;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	/// <summary>
	/// Collects bundle and texture-pack pairs and loads each bundle under a language-suffixed name.
	/// When Update sees the batch finish, it registers each listed texture with its UV list in
	/// uvMan. It also records which UV list each entry key belongs to, so later lookups need only
	/// the key.
	/// </summary>
	public class DlTextureManager : LanbeTix.Singleton<DlTextureManager>, System.IDisposable
	{
		public class AssetBundleFileInfo
		{
			public string bundle;			//バンドルデータ名
			public List<string> pack_list = new List<string>();	//リストの中にあるテクスチャデータ名
		};
		/// <summary>
		/// The order of this list must match the names passed to Request, because
		/// SetAssetBundleData pairs bundle_list[i] with bundle_file_info_list[i].
		/// </summary>
		protected List<AssetBundleFileInfo> bundle_file_info_list = new List<AssetBundleFileInfo>();	//アセットバンドルで読み込んだデータをセットするのバッファ

		private AssetBundleRequests reqs;

		private List<AssetBundleRequest> bundle_list;

		private bool isLoading;

		TexUVListManager uvMan = new TexUVListManager();							//UVデータ管理クラス

		//--UVリスト判別用
		private Dictionary<string, string> m_ContainUVListNameList = new Dictionary<string, string>();	//key:テクスチャ名 value:uvlist名

		//////////////////////////////////////////////
		// Public member.
		//

		///アセットバンドルで読み込む前に実行
		public void AddBundleFileInfo(AssetBundleFileInfo info)
		{
			bundle_file_info_list.Add(info);
		}

		///アセットバンドルで読み込む！
		public void LoadAssetBundleData()
		{
			reqs = new AssetBundleRequests(150);

			///開発環境に合わせて読み込みデータ名先を変更するとよいです。
			string[] list = new string[bundle_file_info_list.Count];
			for (int i = 0; i < bundle_file_info_list.Count; ++i)
			{
				// Example: bundle "Dl_Tex_Item" with language setting L becomes
				// "Dl_Tex_Item_L.xab".
				list[i] = bundle_file_info_list[i].bundle + "_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab";
			}
			bundle_list = reqs.Request(list);

			isLoading = true;
		}

		///データを読みこんで終わったかどうか調査
		public bool IsLoadingAssetBundleData()
		{
			return isLoading;
		}

		///アセットバンドルのデータをセットしていく
		private void SetAssetBundleData()
		{
			for (int i = 0; i < bundle_list.Count; ++i)
			{
				if (!bundle_list[i].HasError())
				{
					AssetObjects objs = bundle_list[i].Response.Objects;

					// Every pack name in the info is looked up in this same bundle's objects. An
					// errored bundle skips all of its packs.
					for (int j = 0; j < bundle_file_info_list[i].pack_list.Count; ++j)
					{
						SetAseetBundleTexture(objs, bundle_file_info_list[i].pack_list[j]);
					}
				}
			}

			bundle_file_info_list.Clear();
			bundle_list = null;
			reqs = null;
			isLoading = false;
		}

		///テクスチャ、UVデータの登録
		private void SetAseetBundleTexture(AssetObjects objs, string packname)
		{
			string pack_key = packname;
			Texture2D texture = objs[pack_key] as Texture2D;

			///テクスチャデータがなかった場合、言語分のデータを探してみると見つかるかも。
			///もしかしたら英語ロード環境で日本語しかデータがない場合があるかもしれないので。
			if (texture == null)
			{
				// Fallback: if "pack" is absent, it tries "pack_L". The UV list lookup below uses
				// whichever key this ends on, so after the fallback it reads "pack_L_uvlist".
				pack_key += "_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage;
				texture = objs[pack_key] as Texture2D;
			}

			///UVリストのデータの登録
			TextAsset uvListDatas = objs[pack_key + "_uvlist"] as TextAsset;

			///UVデータの作成
			uvMan.Initialize(uvListDatas.bytes, texture);

			// The same UV list bytes feed both uvMan and the key-to-list index, so the two agree
			// on names.
			CreateTargetUVList(uvListDatas.bytes);
		}

		private void CreateTargetUVList(byte[] uvListBytes)
		{
			string uvlist = System.Text.Encoding.ASCII.GetString(uvListBytes);
			string listName = string.Empty;

			string[] lineArray = uvlist.Split('\n');
			for (int i = 0; i < lineArray.Length ; ++i)
			{
				if (lineArray[i].Length > 0)
				{
					string[] data = lineArray[i].Split(',');
					if (i == 0)
					{
						listName = data[0];
					}
					else
					{
						string key = data[0];
						if (! m_ContainUVListNameList.ContainsKey(key))	m_ContainUVListNameList.Add(key, listName);
					}
				}
			}
		}

		/// <summary>
		/// Must be called every frame. Completion is found by polling IsTrying, and a non-null reqs
		/// marks an outstanding batch.
		/// </summary>
		public void Update()
		{
			//自前で検査している理由はForceProcesssRequestsを使っているためです
			if (reqs != null && !reqs.IsTrying())
			{
				SetAssetBundleData();
			}
		}

		/// <summary>
		/// Gets the tex list.
		/// </summary>
		/// <returns>The tex list.</returns>
		/// <param name="tex">Tex.</param>
		public TexUVList GetTexList(string tex)
		{
			return uvMan.GetTexUVList(tex);
		}

		/// <summary>
		/// Gets the UV data.
		/// </summary>
		/// <returns>The UV data.</returns>
		/// <param name="key">Key.</param>
		public TexUVData GetUvData(string key)
		{
			return uvMan.GetUVData(key);
		}

		/// <summary>
		/// Gets the UV info.
		/// </summary>
		/// <returns>The UV info.</returns>
		/// <param name="tex">Tex.</param>
		/// <param name="key">Key.</param>
		public stTexUVInfo GetUVInfo(string tex, string key)
		{
			stTexUVInfo uv_info;

			uv_info.UVList = uvMan.GetTexUVList(tex);
			uv_info.UVData = uvMan.GetUVData(key);
			return uv_info;
		}
		/// <summary>
		/// Resolves the list name from the index built by CreateTargetUVList. An unknown key logs a
		/// warning and returns both fields null, which ItemIconModel treats as not loaded yet and
		/// retries on the next frame.
		/// </summary>
		public stTexUVInfo GetUVInfo(string key)
		{
			stTexUVInfo uv_info;
			uv_info.UVData = null;
			uv_info.UVList = null;

			if(!m_ContainUVListNameList.ContainsKey(key))
			{
				Debug.LogWarning("テクスチャデータ取得失敗 key: " + key);
				return uv_info;
			}

			uv_info = GetUVInfo(m_ContainUVListNameList[key], key);
			return uv_info;
		}
		/// <summary>
		/// Gets the item UV info.
		/// </summary>
		/// <returns>The item UV info.</returns>
		/// <param name="item_type">Item type.</param>
		/// <param name="item_id">Item identifier.</param>
		public stTexUVInfo GetItemUVInfo(int item_type, int item_id)
		{
			return GetUVInfo(GetItemTextureKey(item_type, item_id));
		}

		/// <summary>
		/// Type 2 uses the id's text as the key, e.g. id 105 gives "105". Type 3 indexes a fixed
		/// table, so item_id must be 0 to 12, and ids 1 and 2 both give the gem icon. Any other
		/// type returns string.Empty, which GetUVInfo reports as a missing key.
		/// </summary>
		public string GetItemTextureKey(int item_type, int item_id)
		{
			string key = string.Empty;
			switch (item_type)
			{
			case 2:
			{
				key = item_id.ToString();
				break;
			}
			case 3:
			{
				string[] keyList = {
						string.Empty,							//[0]
						"common_icon_gem",
						"common_icon_gem",
						"common_icon_coin",						//[3]
						"common_icon_friendp",					//[4]
						"ticket_00",
						"ticket_03",
						"ticket_01",
						"ticket_04",
						"ticket_02",
						"ticket_05",
						"key_00",								//[11]
						"key_01",								//[12]
				};
				key = keyList[item_id];
			}
				break;
			}

			return key;
		}

		/// <summary>
		/// After this, uvMan and bundle_file_info_list are null, so no other member may be called.
		/// </summary>
		public void Dispose()
		{
			reqs = null;
			uvMan.Clear();
			uvMan = null;
			bundle_file_info_list.Clear();
			bundle_file_info_list = null;
			bundle_list = null;
		}
	}
}
