/*
 * Displays one entry in the infinite-mode reward list. It queues the entry layout, attaches an
 * item icon child under "item", hides one text part of the layout on Initialize, and lets the
 * caller set the reward count text. The reward id and type passed to the constructor are stored on
 * the instance.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
  public class clQGuiInfiniteRewardIcon : clQGuiBase {
    private clQGuiItem m_item; /// アイテムアイコン
    private int m_rewardId = -1; /// 報酬ＩＤ
    private int m_rewardType = -1; /// 報酬種類

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public clQGuiInfiniteRewardIcon(int rewardId, int rewardType) : base(PostRenderManager.emGuiLayer.POPUP1) {
      m_rewardId = rewardId;
      m_rewardType = rewardType;
    }

    /// <summary>
    /// ロード
    /// </summary>
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugen_kakutoku_layout";
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);

      m_item = new clQGuiItem();
      AddChild("item", m_item);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize() {
      AbsoluteLayout item_txt_nume = (AbsoluteLayout)layout.Root.FindViewByExId("sw_mugen_kakutoku_ch");
      // Hidden on every Initialize; nothing in this class shows it again.
      item_txt_nume.enabled = false;
    }

    public void SetRewardNum(string rewardNum) {
      SetText("sw_mugen_kakutoku_kakutokunum", rewardNum, false, false);
    }
  }
}
