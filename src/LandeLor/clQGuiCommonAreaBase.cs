/*
 * Builds a map area panel from its own layout plus a child view for the "new" icon layout,
 * attached under the name "new". Initialize hides the clear and new marks. Callers then turn those
 * marks on or off, and swap either the base texture for a given map and area or the area base for
 * the lock texture.
 */
using UnityEngine;
using LandeLor.Game;
using LanbeTix;

namespace LandeLor
{
	public class clQGuiCommonAreaBase : clQGuiBase
	{
		clQGuiBase m_NewIcon;

	// 初期化 /////////////////////////////////////////////////////////
	/**
	* @brief コンストラクタ
	*/
	public clQGuiCommonAreaBase() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT){}

	/**
	* @brief 初期化
	*
	* @par    内容
	* 描画レイアウトを設定してください
	*/
	override protected void Awake()
	{
		AssetBundleFileInfo info = new AssetBundleFileInfo();
		info.bundle = "Layout_map";
		info.layout = "map_sw_common_area_layout";
		info.pack_list.Add("map_com_pack");
		this.bundle_file_info_list.Add(info);


        m_NewIcon = new clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
        AssetBundleFileInfo new_info = new AssetBundleFileInfo();
        new_info.bundle = "Layout_map";
        new_info.layout = "map_sw_new_layout";
        new_info.anim_list.Add("map_sw_new_anim");
        new_info.pack_list.Add("map_com_pack");
        m_NewIcon.AddBundleFileInfo(new_info);
        AddChild("new",m_NewIcon);
	}

	/**
	* @brief 初期化
	*
	* @par    内容
	* 必要に応じて、内（Script/System/QAppに追加）容を書き換え下さい
	*/
	override protected void Initialize()
	{
        DispClearMark(false);
        DispNewMark(false);
	}

	public void DispClearMark(bool flag)
	{
		layout.Root.FindViewById("clear").enabled = flag;
	}

	public void DispNewMark(bool flag)
	{
		layout.Root.FindViewById("new").enabled = flag;
	}

	/// <summary>
	/// マップIDとエリアIDからどのエリア名かを検索し
	/// それに合わせたテクスチャに変更する
	/// </summary>
	public void ChangeAreaNameTexture( int MapId, int AreaId )
	{
		// The name joins both ids with an underscore, e.g. MapId 3 and AreaId 2 give
		// "map_areabase3_2", which is looked up in map_com_pack.
		string texName = "map_areabase" + MapId.ToString() + "_" + AreaId.ToString();

		ChengeTexture("base", "map_com_pack", texName);
	}

	/// <summary>
	/// ロックエリアだった場合のテクスチャを差し替える
	/// </summary>
	public void SetLockArea()
	{
		// This targets the "areabase" view, not the "base" view that ChangeAreaNameTexture
		// changes, so the two calls touch different parts of the layout.
		ChengeTexture("areabase", "map_com_pack", "map_areabase_lock");
	}
	}
}
