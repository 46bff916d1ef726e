/*
 * Holds the character icon textures and their UV lists behind a static instance made by Create.
 * The constructor queues 18 numbered entries. LoadData requests each entry's texture bundle and
 * the shared UV bundle, passing the entry index to the callbacks. Update is called each frame;
 * once the resource manager stops loading, it registers every UV list with its texture in uvMan
 * and sets IsReady, and the UV getters read from uvMan.
 */
using System;
using System.Collections.Generic;
using LanbeTix;

namespace LandeLor.Game
{
public class CharaIconTextureManager
{
	private const int CHARACTER_NUM = 18;

	private static CharaIconTextureManager sm_Instance = null;
	private AssetBundleRequests AssetBundleRequests = new AssetBundleRequests(150);
	public bool IsReady{private set; get;}

	private List<string> resTextureNameList;
	private List<string> resTexUVNameList;
	protected LanbeTix.Gfx.TexUVListManager	uvMan;
	protected List<byte[]> mDataUvFileList;
	protected List<UnityEngine.Texture2D>	mDataTextureList;
	protected List<string> m_TexNameList;

	public CharaIconTextureManager()
	{
		resTextureNameList = new List<string>();
		resTexUVNameList = new List<string>();
		mDataUvFileList = new List<byte[]>();
		mDataTextureList = new List<UnityEngine.Texture2D>();
		m_TexNameList = new List<string>();
		IsReady = false;
		uvMan = new LanbeTix.Gfx.TexUVListManager();

		for(int ii = 0; ii < CHARACTER_NUM; ii++) {
			// ii 0 gives "0001" and ii 17 gives "0018".
			AddLoadfileList("" + (ii + 1).ToString("D4"));
		}
	}
	
	public void AddLoadfileList(string path)
	{
		// The three name lists grow together, so index i names one entry's texture bundle, the
		// shared UV bundle and its short name; path "0001" becomes "card0001.xab".
		resTextureNameList.Add("card" + path + ".xab");
		resTexUVNameList.Add("dl_chara_pack_uvlist.xab");
		m_TexNameList.Add(path);
	}

	public void LoadData()
	{
		if(resTextureNameList.Count>0) {
			mDataTextureList = new List<UnityEngine.Texture2D>(resTextureNameList.Count);
			// Null slots are added first so that each load callback can write its texture by
			// index, whatever order the bundles arrive in.
			mDataTextureList.AddRange(new UnityEngine.Texture2D[resTextureNameList.Count]);
			mDataUvFileList = new List<byte[]>(resTextureNameList.Count);
			for(int i=0;i<resTextureNameList.Count;i++){
				string texName = resTextureNameList[i];
				string uvName = resTexUVNameList[i];
				AssetBundleRequests.Request(texName, AssetBundleRequest.CreateCallBack<int>(LoadedTextureAb, i), true);
				AssetBundleRequests.Request(uvName, AssetBundleRequest.CreateCallBack<int>(LoadedUvListAb, i), true);

			}
		}
	}

	private void LoadedTextureAb(AssetBundleRequest req, int n)
	{
		if (req.HasError())
		{
			// A failed load leaves that texture slot null.
			return;
		}
		mDataTextureList[n] = req.Response.Objects[0] as UnityEngine.Texture2D;
	}

	private void LoadedUvListAb(AssetBundleRequest req, int n)
	{
		if (req.HasError())
		{
			return;
		}
	}

	private void InitializeLayout()
	{
		// The shared UV text is renamed for each entry by replacing "dl_chara_pack" with the entry
		// number; for example, i 2 gives "0003", which matches the name stored in m_TexNameList.
		for(int i=0;i<resTextureNameList.Count;i++) {
			// DB版モンスター個別追加処理
			string uvDat = System.Text.Encoding.ASCII.GetString(mDataUvFileList[i]).Replace("dl_chara_pack", (i+1).ToString("D4"));
			byte[] u_list = System.Text.Encoding.ASCII.GetBytes(uvDat);
			uvMan.Initialize(u_list, mDataTextureList[i]);
		}
	}

	public void Update()
	{
		if(!IsReady) {
			if (LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.isLoading)
				return;
			InitializeLayout();
			IsReady = true;
		}
	}

	
	//モンスタのアイコンの顔UVデータを取得
	public LanbeTix.Gfx.TexUVData GetFaceUVData (int index){
		return uvMan.GetUVData("face_0001");
	}

	//モンスターのアイコンの体UVデータを取得
	public LanbeTix.Gfx.TexUVData GetBodyUVData (int index){
		return uvMan.GetUVData("body_0001");
	}
	
	//モンスタ番号からそのモンスター固有のUVリストを取って来る
	public LanbeTix.Gfx.TexUVList GetUVList (int monster_id){
		// The last four digits of the ID pick the entry: 10003 gives index 2, the "0003" list. An
		// index past the end of the list is replaced with 10.
		int texture_num = (monster_id % 10000) - 1;
		if(texture_num >= m_TexNameList.Count) {
			texture_num = 10; //例外
		}
		return uvMan.GetTexUVList(m_TexNameList[texture_num]);
	}

	//デフォルト顔と体取得
	public LanbeTix.Gfx.TexUVData GetFaceUVData (){
		return uvMan.GetUVData("face_0001");
	}
	
	public LanbeTix.Gfx.TexUVData GetBodyUVData (){
		return uvMan.GetUVData("body_0001");
	}

	//デバッグ用、アイコンテクスチャ数
	public int TestGetTexNum() {
		return m_TexNameList.Count;
	}
	
	//デバッグ用、インデックスからUVリスト取得
	public LanbeTix.Gfx.TexUVList TestGetUVListFromIndex(int index) {
		return uvMan.GetTexUVList(m_TexNameList[index]);
	}
	
	public static void Create()
	{
		// Create builds an instance only when none exists, and Release only drops the static
		// reference.
		if(!IsAlive())
		{
			sm_Instance = new CharaIconTextureManager();
		}
	}

	public static bool IsAlive()
	{
		return !(sm_Instance==null);
	}

	public static void Release()
	{
		sm_Instance = null;
	}

	public static CharaIconTextureManager Instance
	{
		get { return sm_Instance; }
	}
}
}
