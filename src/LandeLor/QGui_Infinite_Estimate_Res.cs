/*
 * Builds the infinite-mode result popup: three rows for battle, turn and time results, each with a
 * new-record badge, plus an estimate panel that plays its own entry animation. The base result
 * class queues its layout in Awake, fills the turn and time captions and hides every badge in
 * Initialize, and then offers setters that look up each row's views by id on every call. The three
 * result subclasses differ only in which estimate panel they create through the doAwake hook and
 * attach under the "hyouka" slot. The three estimate panels differ only in the layout and
 * animation names they load.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
  /// <summary>
  /// Each row is an AbsoluteLayout with the id res1, res2 or res3 for battle, turn and time. Views
  /// are found by finding the row first and then the child by ex id, so the same ex ids repeat
  /// across the three rows.
  /// </summary>
  public class clQGuiInfiniteEstimateRes : clQGuiBase {

    public clQGuiInfiniteEstimateRes() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    /// <summary>
    /// Empty hook for subclasses. It runs at the start of Awake, before this class queues its own
    /// bundle info, so a subclass can create and attach its child there.
    /// </summary>
    virtual protected void doAwake() {}
    protected override void Awake() {
      doAwake();

      // One bundle entry names the layout, its animation and the UV pack. The caption textures set
      // in Initialize come from this same result_pack.
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugenpop_01_layout";
      info.anim_list.Add("result_sw_mugenpop_01_anim");
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);
    }
    /// <summary>
    /// Only the turn and time rows get a caption texture here; the battle row keeps what its layout
    /// holds. All three badges start hidden, and only the On...NewRecord methods turn them back on,
    /// so a row without a record stays plain.
    /// </summary>
    protected override void Initialize() {
      AbsoluteLayout battle_obj = (AbsoluteLayout)layout.Root.FindViewById("res1");
      AbsoluteLayout turn_obj = (AbsoluteLayout)layout.Root.FindViewById("res2");
      AbsoluteLayout time_obj = (AbsoluteLayout)layout.Root.FindViewById("res3");
      ImageView turn_txt = (ImageView)turn_obj.FindViewByExId("swtex_mugen_res_txt");
      ImageView time_txt = (ImageView)time_obj.FindViewByExId("swtex_mugen_res_txt");
      ImageView battle_newrecord = (ImageView)battle_obj.FindViewByExId("swtex_mugen_res_newrec");
      ImageView turn_newrecord = (ImageView)turn_obj.FindViewByExId("swtex_mugen_res_newrec");
      ImageView time_newrecord = (ImageView)time_obj.FindViewByExId("swtex_mugen_res_newrec");

      turn_txt.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_mugentxt_01"));
      time_txt.SetTexture(uvMan.GetTexUVList("result_pack"), uvMan.GetUVData("res_mugentxt_02"));

      battle_newrecord.enabled = false;
      turn_newrecord.enabled = false;
      time_newrecord.enabled = false;
    }
    /// <summary>
    /// Writes the same string into the number and its shadow so both stay in step. Setting only one
    /// would leave the other showing the old value. The row and views are looked up again on each
    /// call rather than cached.
    /// </summary>
    public void SetBattleText(string str) {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res1");
      TextView txt = (TextView)obj.FindViewByExId("swtex_mugen_res_num");
      txt.Text = str;  
      TextView txt_shadow = (TextView)obj.FindViewByExId("swtex_mugen_res_num_shadow");
      txt_shadow.Text = str;
    }
    /// <summary>
    /// Same steps as SetBattleText, for the turn row res2.
    /// </summary>
    public void SetTurnText(string str) {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res2");
      TextView txt = (TextView)obj.FindViewByExId("swtex_mugen_res_num");
      txt.Text = str;
      TextView txt_shadow = (TextView)obj.FindViewByExId("swtex_mugen_res_num_shadow");
      txt_shadow.Text = str;
    }
    /// <summary>
    /// Same steps as SetBattleText, for the time row res3.
    /// </summary>
    public void SetTimeText(string str) {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res3");
      TextView txt = (TextView)obj.FindViewByExId("swtex_mugen_res_num");
      txt.Text = str;
      TextView txt_shadow = (TextView)obj.FindViewByExId("swtex_mugen_res_num_shadow");
      txt_shadow.Text = str;
    }
    /// <summary>
    /// Only shows the badge. Nothing in this class hides it again except Initialize.
    /// </summary>
    public void OnBattleNewRecord() {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res1");
      ImageView image = (ImageView)obj.FindViewByExId("swtex_mugen_res_newrec");
      image.enabled = true;
    }
    public void OnTurnNewRecord() {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res2");
      ImageView image = (ImageView)obj.FindViewByExId("swtex_mugen_res_newrec");
      image.enabled = true;
    }
    public void OnTimeNewRecord() {
      AbsoluteLayout obj = (AbsoluteLayout)layout.Root.FindViewById("res3");
      ImageView image = (ImageView)obj.FindViewByExId("swtex_mugen_res_newrec");
      image.enabled = true;
    }
  }

  /// <summary>
  /// Result popup that carries the Good estimate panel.
  /// </summary>
  public class clQGUiInfiniteEstimateResGood : clQGuiInfiniteEstimateRes {
    clQGuiInfiniteEstimateGood m_good;

    public clQGUiInfiniteEstimateResGood() : base() {}
    /// <summary>
    /// Overrides the hook so the panel is built and attached under the hyouka slot before the base
    /// Awake queues the result layout.
    /// </summary>
    protected override void doAwake() {
      m_good = new clQGuiInfiniteEstimateGood();
      AddChild("hyouka", m_good);
    }
  }

  public class clQGuiInfiniteEstimateResGreat : clQGuiInfiniteEstimateRes {
    clQGuiInfiniteEstimateGreat m_great;
    
    public clQGuiInfiniteEstimateResGreat() : base() {}
    protected override void doAwake() {
      m_great = new clQGuiInfiniteEstimateGreat();
      AddChild("hyouka", m_great);
    }
  }

  public class clQGuiInfiniteEstimateResExcellent : clQGuiInfiniteEstimateRes {
    clQGuiInfiniteEstimateExcellent m_excellent;

    public clQGuiInfiniteEstimateResExcellent() : base() {}
    protected override void doAwake() {
      m_excellent = new clQGuiInfiniteEstimateExcellent();
      AddChild("hyouka", m_excellent);
    }
  }

  /// <summary>
  /// Estimate panel whose In plays its st_-prefixed animations. Great and Excellent below repeat
  /// the same steps with their own layout.
  /// </summary>
  public class clQGuiInfiniteEstimateGood : clQGuiBase {
    public clQGuiInfiniteEstimateGood() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugen_hyouka1_layout";
      info.anim_list.Add("result_sw_mugen_hyouka1_anim");
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);
    }
    public override void In() {
      // Starts only from the OFF_00 phase, so a call while the panel is already animating or shown
      // does nothing. A panel flagged nouse stays off.
      if (m_phase != emPhase.OFF_00) return;
      if (nouse) {
        return;
      }
      layout.Root.enabled = true;
      layout.Root.DoInLayout(true);
      layout.Root.DoAnimeLayout(true);

      // Starts every animation whose name begins with st_, then brings in the children in list
      // order before marking the layout drawable.
      layout.Root.StartAllAnimGoStop("st_");
      for (int ii = 0; ii < child_list.Count; ++ii) child_list[ii].In();
      LayoutDraw = true;
      // Moving to ANIM_IN makes any later In return early at the phase check.
      m_phase = emPhase.ANIM_IN;
    }
  }

  public class clQGuiInfiniteEstimateGreat : clQGuiBase {
    public clQGuiInfiniteEstimateGreat() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugen_hyouka2_layout";
      info.anim_list.Add("result_sw_mugen_hyouka2_anim");
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);
    }
    public override void In() {
      // Same entry sequence as the Good panel.
      if (m_phase != emPhase.OFF_00) return;
      if (nouse) {
        return;
      }
      layout.Root.enabled = true;
      layout.Root.DoInLayout(true);
      layout.Root.DoAnimeLayout(true);

      layout.Root.StartAllAnimGoStop("st_");
      for (int ii = 0; ii < child_list.Count; ++ii) child_list[ii].In();
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;
    }
  }

  public class clQGuiInfiniteEstimateExcellent : clQGuiBase {
    public clQGuiInfiniteEstimateExcellent() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_result";
      info.layout = "result_sw_mugen_hyouka3_layout";
      info.anim_list.Add("result_sw_mugen_hyouka3_anim");
      info.pack_list.Add("result_pack");

      bundle_file_info_list.Add(info);
    }
    public override void In() {
      // Same entry sequence as the Good panel.
      if (m_phase != emPhase.OFF_00) return;
      if (nouse) {
        return;
      }
      layout.Root.enabled = true;
      layout.Root.DoInLayout(true);
      layout.Root.DoAnimeLayout(true);

      layout.Root.StartAllAnimGoStop("st_");
      for (int ii = 0; ii < child_list.Count; ++ii) child_list[ii].In();
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;
    }
  }
}
