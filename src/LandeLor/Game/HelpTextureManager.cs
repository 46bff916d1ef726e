/*
 * テクスチャ用アセットバンドル読み込み処理
 */

using UnityEngine;
using System.Collections.Generic;

namespace LandeLor.Game
{
	/// <summary>
	/// Loads one language-specific help bundle. For each queued name not loaded before, it
	/// registers the texture together with a shared UV list template renamed to that name.
	/// GetUVInfo then looks up both the list and the entry by that same name.
	/// </summary>
	class HelpTextureManager : LanbeTix.Singleton<HelpTextureManager>, System.IDisposable
	{
		private class BundleType
		{
			public const int Texture = 0;
			public const int TypeNum = 1;
		};

		private const int HELP_IMAGE_TYPE_NUM = 3;

		private AssetBundleRequests reqs;

		private List<AssetBundleRequest> bundle_list;

		private bool isLoading;

		//--リクエストするデータ名
		private List<string> name_list = new List<string>();
		/// <summary>
		/// Holds the names already registered. AddBundleFileInfo ignores these and names already
		/// queued, so each name is registered at most once.
		/// </summary>
		private List<string> loaded_name_list = new List<string>();
		LanbeTix.Gfx.TexUVListManager uvMan = new LanbeTix.Gfx.TexUVListManager();							//UVデータ管理クラス

		string[] m_uvData = new string[HELP_IMAGE_TYPE_NUM];

		//////////////////////////////////////////////
		// Public member.
		//

		///アセットバンドルで読み込む前に実行
		public void AddBundleFileInfo(string name)
		{
			if(!loaded_name_list.Contains(name)
				&& !name_list.Contains(name))
			{
				name_list.Add(name);
			}
		}

		///アセットバンドルで読み込む！
		public void LoadAssetBundleData()
		{
			reqs = new AssetBundleRequests(150);

			///開発環境に合わせて読み込みデータ名先を変更するとよいです。
			string[] list = new string[BundleType.TypeNum];
			// Only one bundle is requested whatever name_list holds; the queued names select
			// textures inside it. With language setting L it is "Dl_Tex_Help_L.xab".
			list[BundleType.Texture] = "Dl_Tex_Help_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage + ".xab";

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
			// Runs over BundleType.TypeNum entries, which is the length of the request array built
			// in LoadAssetBundleData.
			for (int i = 0; i < BundleType.TypeNum; ++i)
			{
				// On error, the queued names stay in name_list and are processed by the next
				// LoadAssetBundleData.
				if (!bundle_list[i].HasError())
				{
					AssetObjects objs = bundle_list[i].Response.Objects;

					SetAssetBundleData(objs, i);
				}
			}

			bundle_list = null;
			reqs = null;
			isLoading = false;
		}

		public void Update()
		{
			//自前で検査している理由はForceProcesssRequestsを使っているためです
			if (reqs != null && !reqs.IsTrying())
			{
				SetAssetBundleData();
			}
		}

		private void SetAssetBundleData(AssetObjects objs, int type)
		{
			switch (type)
			{
			case BundleType.Texture:
				//--テクスチャ・UVリストの登録
				SetAseetBundleTexture(objs);
				break;
			}
		}

		///テクスチャ、UVデータの登録
		private void SetAseetBundleTexture(AssetObjects objs)
		{
			string bg_tex_name;

			for (int i = 0; i < name_list.Count; ++i)
			{
				bg_tex_name = name_list[i];
				Texture2D texture = objs[bg_tex_name] as Texture2D;

				///テクスチャデータがなかった場合、言語分のデータを探してみると見つかるかも。
				///もしかしたら英語ロード環境で日本語しかデータがない場合があるかもしれないので。
				if (texture == null)
				{
					string buf = bg_tex_name + "_" + LanbeTix.Singleton<BelratorGlobal>.Instance.SettingLanguage;
					texture = objs[buf] as Texture2D;
				}

				// Each name needs at least three '_'-separated parts, and the third picks the
				// template. Example: "help_01_a" gives type "a" and template
				// "dl_helpa_pack_uvlist".
				string textypeName = bg_tex_name.Split('_')[2];
				string uvname = getUVListFilename(textypeName);
				///UVリストのデータの登録
				TextAsset uvListDatas = objs[uvname] as TextAsset;

				// The template names its entries "help_00_<type>". Replacing that text with the
				// real name makes the registered list match what GetUVInfo is later called with,
				// e.g. "help_00_a" becomes "help_01_a".
				string replaceText = uvListDatas.text.Replace("help_00_" + textypeName, bg_tex_name);

				///UVデータの作成
				uvMan.Initialize(System.Text.Encoding.UTF8.GetBytes(replaceText), texture);

				loaded_name_list.Add(bg_tex_name);
			}
			name_list.Clear();
		}

		private string getUVListFilename(string type)
		{
			return "dl_help" + type + "_pack_uvlist";
		}

		/// <summary>
		/// Gets the UV info.
		/// </summary>
		/// <returns>The UV info.</returns>
		/// <param name="key">Key.</param>
		public stTexUVInfo GetUVInfo(string key)
		{
			stTexUVInfo uv_info;

			uv_info.UVList = uvMan.GetTexUVList(key);
			uv_info.UVData = uvMan.GetUVData(key);

			return uv_info;
		}

		public void Dispose()
		{
			reqs = null;
			uvMan.Clear();
			uvMan = null;
			name_list.Clear();
			name_list = null;
			loaded_name_list.Clear();
			loaded_name_list = null;
			bundle_list = null;
		}
	}
}
