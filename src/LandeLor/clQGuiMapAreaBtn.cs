/*
 * Defines the map's area button. Awake registers its animated layout and texture pack, and
 * Initialize hides the clear and new marks. The public methods then toggle those marks or write a
 * label into the area-name text view.
 */
using UnityEngine;
using LandeLor.Game;
using LanbeTix;

namespace LandeLor
{
	public class clQGuiMapAreaBtn : clQGuiButton
	{
	// 初期化 /////////////////////////////////////////////////////////
	/**
	* @brief コンストラクタ
	*/
	public clQGuiMapAreaBtn() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT){}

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
		info.layout = "map_sw_btn_area_anim_layout";
        info.anim_list.Add("map_sw_btn_area_anim_anim");
		info.pack_list.Add("map_com_pack");
        this.AddBundleFileInfo(info);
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

    public void SetText(string str)
    {
        // This forwards to the base two-argument SetText with a fixed view name, so callers pass
        // only the label text.
        SetText("sw_area_00_arename_00", str);
    }
	}
}
