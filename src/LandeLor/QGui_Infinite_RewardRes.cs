/*
 * Shows the infinite-mode reward result. It has a root panel with the area name, a reward panel
 * that shows the battle count as digit images and a scrolling list of reward icons, and an OK
 * button. The root only queues its layout and attaches the reward panel under "res" and the button
 * under "btn". The battle count and reward calls pass straight through to the reward panel, and
 * callers poll IsPushOKBtn to learn about the button.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
  public class clQGuiInfiniteRewardResRoot : clQGuiBase {
    clQGuiInfiniteRewardRes m_res;
    clQGuiButton m_OK;

    public clQGuiInfiniteRewardResRoot() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_root_res_mugen_00_layout";
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);

      m_res = new clQGuiInfiniteRewardRes();

      // The button gets its own layout and animation bundle. The root adds both children only
      // after both have been built.
      m_OK = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
      AssetBundleFileInfo file_info = new AssetBundleFileInfo();
      file_info.bundle = "Layout_result";
      file_info.layout = "result_sw_btn_anim_layout";
      file_info.anim_list.Add("result_sw_btn_anim_anim");
      file_info.pack_list.Add("result_pack");
      m_OK.AddBundleFileInfo(file_info);

      AddChild("res", m_res);
      AddChild("btn", m_OK);
    }

    public void SetAreaName(string areaName) {
      SetText("sw_areaname_areaname", areaName, false, false);
    }

    public void SetBattleCnt(int battleCnt) {
      m_res.SetBattleCnt(battleCnt);
    }

    public void AddReward(clQGuiInfiniteRewardIcon icon) {
      m_res.AddReward(icon);
    }
    public void RemoveReward(clQGuiInfiniteRewardIcon icon) {
      m_res.RemoveReward(icon);
    }
    public bool IsPushOKBtn() {
      return m_OK.GetOffEdge();
    }
  }

  public class clQGuiInfiniteRewardRes : clQGuiBase {
    /// <summary>
    /// Holds the icons added through AddReward so they can be removed again, while the scroll view
    /// holds them for display.
    /// </summary>
    List<clQGuiInfiniteRewardIcon> m_rewards;

    public clQGuiInfiniteRewardRes() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugenpop_00_layout";
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);

      m_rewards = new List<clQGuiInfiniteRewardIcon>();
    }
    /// <summary>
    /// Hides all five digit slots. SetBattleCnt turns on only the set it needs: the two-digit set
    /// (num_01, num_10) or the three-digit set (num_001, num_010, num_100).
    /// </summary>
    protected override void Initialize() {
      ImageView num1 = (ImageView)layout.Root.FindViewById("num_01"); 
      ImageView num2 = (ImageView)layout.Root.FindViewById("num_10"); 
      ImageView num3 = (ImageView)layout.Root.FindViewById("num_001"); 
      ImageView num4 = (ImageView)layout.Root.FindViewById("num_010"); 
      ImageView num5 = (ImageView)layout.Root.FindViewById("num_100");

      num1.enabled = false;
      num2.enabled = false;
      num3.enabled = false;
      num4.enabled = false;
      num5.enabled = false;

      LayoutUpdate = true;
    }

    public void SetBattleCnt(int battleCnt) {
      // Counts below 0 or above 1000 are ignored and leave the digits as they were.
      if (battleCnt < 0) return;
      if (battleCnt > 1000) return;

      // Below 100 the two-digit set is used. For 47, the ones digit is 47 % 10 = 7 and the tens
      // digit is 47 / 10 = 4, giving the keys res_num_mugen_07 and res_num_mugen_04. The D02
      // format pads each digit to two characters to match the key names.
      if (battleCnt < 100) {
        ImageView num1 = (ImageView)layout.Root.FindViewById("num_01");
        ImageView num2 = (ImageView)layout.Root.FindViewById("num_10");
        num1.enabled = true;
        num2.enabled = true;
        num1.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_num_mugen_" + (battleCnt % 10).ToString("D02")));
        num2.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_num_mugen_" + ((battleCnt / 10)).ToString("D02")));
      }
      else {
        // From 100 up the three-digit set is used. For 305, the ones digit is 5, the tens digit is
        // 305 / 10 % 10 = 0 and the hundreds digit is 305 / 100 = 3.
        ImageView num1 = (ImageView)layout.Root.FindViewById("num_001");
        ImageView num2 = (ImageView)layout.Root.FindViewById("num_010");
        ImageView num3 = (ImageView)layout.Root.FindViewById("num_100");
        num1.enabled = true;
        num2.enabled = true;
        num3.enabled = true;
        num1.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_num_mugen_" + (battleCnt % 10).ToString("D02")));
        num2.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_num_mugen_" + (battleCnt / 10 % 10).ToString("D02")));
        num3.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_num_mugen_" + (battleCnt / 100).ToString("D02")));
      }

    }

    public void AddReward(clQGuiInfiniteRewardIcon icon) {
      // The icon is kept in m_rewards and placed in the vertical scroll area named listspace.
      m_rewards.Add(icon); 
      AddInScrollViewY("listspace", icon);
    }
    public void RemoveReward(clQGuiInfiniteRewardIcon icon) {
      m_rewards.Remove(icon);
      RemoveFromScrollView("listspace", icon, true);
    }


  }
}
