/*
 * テクスチャ用アセットバンドル読み込み処理
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace LandeLor.Game
{
	/// <summary>
	/// Keeps two kinds of icon data: a fixed monster icon atlas requested with its UV list in
	/// Initialize, and per-character stand textures requested on demand. Each stand texture is
	/// registered through a shared UV template with its placeholder name replaced. Callers either
	/// poll the getters that return null until loaded, or pass a character that is marked loading
	/// and then filled in by the load callback.
	/// </summary>
	public class IconTextureManager : LanbeTix.Singleton<IconTextureManager>, System.IDisposable
	{
		class CommonIconParam
		{
			public string tex;
			public clQGuiCharacter character;
			public int id;

			public CommonIconParam( string texname, clQGuiCharacter chara, int chara_id )
			{
				tex = texname;
				character = chara;
				id = chara_id;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.Game.IconTextureManager"/> class.
		/// </summary>
		public IconTextureManager()
		{

		}

		/// <summary>
		/// AssetBundleRequest.
		/// </summary>
		AssetBundleRequests mAssetBundleRequests = new AssetBundleRequests(150);
		AssetBundleRequests mCommonUvDataRequests = new AssetBundleRequests(150);

		/// <summary>
		/// UV data manager.
		/// </summary>
		LanbeTix.Gfx.TexUVListManager m_UvMan = new LanbeTix.Gfx.TexUVListManager();

		LanbeTix.Gfx.TexUVListManager m_StandUv = new LanbeTix.Gfx.TexUVListManager();

		/// <summary>
		/// Holds the names of stand textures with a request outstanding. IsTrying is true while
		/// this list is non-empty, and the first GetStandIconTexList overload checks it to avoid
		/// repeating a request.
		/// </summary>
		List<string> m_LoadList = new List<string>();

		string m_UvData;
		string m_standUvData;

		bool m_isRequest = false;

		List<AssetBundleRequest> bundle_list;

		bool m_isLoadEnd = false;

		/// <summary>
		/// Initialize.
		/// </summary>
		public void Initialize()
		{
			string[] file_list = {"Dl_monster_icon_pack_00_uvlist.xab", "Dl_monster_icon_pack_00.xab"};
			// Both bundles go in one batch. The callback reads the UV list at index 0 and the
			// texture at index 1 of bundle_list.
			bundle_list = mAssetBundleRequests.Request(file_list, AssetBundleRequest.CreateCallBack<int>(LoadedRequestData, 0));
			// The stand texture callbacks call Replace on m_standUvData, so they depend on this
			// template having loaded first.
			mCommonUvDataRequests.Request("dl_mtex_uvlist.xab", AssetBundleRequest.CreateCallBack<int>(LoadedCommonUVData, 0));
			m_isRequest = true;
		}

		public LanbeTix.Gfx.TexUVList GetIconTexList(int id)
		{
			LanbeTix.Gfx.TexUVList uv_list = null;
			if (!m_isLoadEnd)
			{
				return uv_list;
			}

			uv_list = m_UvMan.GetTexUVList("monster_icon_pack");
			return uv_list;
		}

		public LanbeTix.Gfx.TexUVData GetIconTexData(int id)
		{
			// Only the last four digits select the face: id 12345 gives "face_2345", and id 7 is
			// zero-padded to "face_0007".
			int chara_id = id % 10000;
			if (!m_isLoadEnd)
			{
				return null;
			}

			LanbeTix.Gfx.TexUVList list = GetIconTexList(id);
			return list.GetUVData("face_" + chara_id.ToString("D4"));
		}

		//--キャラクター用
		public void GetIconTexList(int id, clQGuiCharacter chara)
		{
			if (!m_isLoadEnd)
			{
				chara.SetDispLoading(true);
				chara.IsLoading = true;
				return;
			}

			chara.SetCharacter(id);
			chara.IsLoading = false;
		}

		public LanbeTix.Gfx.TexUVList GetStandIconTexList(int id)
		{
 			// Example: id 10042 gives "MTex0042". Returns null until that texture is registered;
 			// the first call starts the request and later calls find the name in m_LoadList and
 			// wait.
 			var texName = "MTex" + (id % 10000).ToString("D4");

			LanbeTix.Gfx.TexUVList uv_list = m_StandUv.GetTexUVList(texName);
			if (uv_list == null && m_LoadList.IndexOf(texName) < 0 )
			{
				string assetname = texName + ".xab";
				mAssetBundleRequests.Request(assetname, AssetBundleRequest.CreateCallBack<string>(LoadedNewTexture, texName));
				m_isRequest = true;
				m_LoadList.Add(texName);
			}

			return uv_list;
		}

		public void GetStandIconTexList(int id, clQGuiCharacter chara)
		{
			var texName = "MTex" + (id % 10000).ToString("D4");

			LanbeTix.Gfx.TexUVList uv_list = m_StandUv.GetTexUVList(texName);
			if(uv_list == null)
			{
					string assetname = texName + ".xab";
					mAssetBundleRequests.Request(assetname, AssetBundleRequest.CreateCallBack<CommonIconParam>(LoadedCommonIconTexuture, new CommonIconParam(texName, chara, id)));
					chara.SetDispLoading(true);
					chara.IsLoading = true;
				return;
			}

			chara.SetCharacter(id);
			chara.IsLoading = false;
		}

		public void Update()
		{
			if (m_isRequest && mAssetBundleRequests.IsTrying())
			{
				m_isRequest = false;
			}
		}

		public bool IsTrying()
		{
			bool result = false;

			if (m_LoadList.Count != 0)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Loaded main texture.
		/// </summary>
		/// <param name="req">Req.</param>
		private void LoadedRequestData(AssetBundleRequest req, int n)
		{
			if (req.HasError())
			{
				return;
			}

			// Reads both results from bundle_list rather than req. The first object of the UV
			// bundle is used as text and the first object of the texture bundle as the texture.
			// m_isLoadEnd turns true only when the texture bundle returned objects.
			AssetObjects objs0 = bundle_list[0].Response.Objects;
			AssetObjects objs1 = bundle_list[1].Response.Objects;
			if ( objs0 != null ){
				m_UvData = objs0[0].ToString();
			}
			if ( objs1 != null ){
				m_UvMan.Initialize( Encoding.UTF8.GetBytes( m_UvData ), objs1[0] as Texture2D );
				m_isLoadEnd = true;
			}
		}

		private void LoadedCommonUVData(AssetBundleRequest req, int n)
		{
			if (req.HasError())
			{
				return;
			}

			Object obj = req.Response.Objects[0];
			m_standUvData = obj.ToString();
		}

		private void LoadedNewTexture(AssetBundleRequest req, string tex)
		{
			if (req.HasError())
			{
				m_LoadList.Remove( tex );
				return;
			}

			// Replacing "dl_chara_pack" in the template registers each stand texture under its own
			// list name, e.g. "MTex0042". On error the name is removed from m_LoadList so a later
			// call can request it again.
			string data = m_standUvData.Replace( "dl_chara_pack", tex );
			m_StandUv.Initialize( Encoding.UTF8.GetBytes( data ), req.Response.Objects[0] as Texture2D );
			m_LoadList.Remove( tex );
		}

		private void LoadedCommonIconTexuture(AssetBundleRequest req, CommonIconParam param)
		{
			if (req.HasError())
			{
				return;
			}

			string data = m_standUvData.Replace( "dl_chara_pack", param.tex );
			m_StandUv.Initialize( Encoding.UTF8.GetBytes( data ), req.Response.Objects[0] as Texture2D );
			m_LoadList.Remove( param.tex );

			// Completes the loading state that GetStandIconTexList(id, chara) set on this
			// character.
			param.character.SetCharacter(param.id);
			param.character.IsLoading = false;
		}

		public void Dispose()
		{
			m_UvMan.Clear();
			m_LoadList.Clear();
			mAssetBundleRequests.CleanUp();
		}

		/// <summary>
		/// Clears only the stand textures and pending names. The monster atlas in m_UvMan stays
		/// loaded.
		/// </summary>
		public void ReleaseStand()
		{
			m_StandUv.Clear();
			m_LoadList.Clear();
			mAssetBundleRequests.CleanUp();
		}
	}
}
