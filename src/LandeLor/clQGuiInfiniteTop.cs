/*
 * Runs the infinite-mode top screen: time limit, own record, wave count, level caption and banner,
 * plus rule, ranking and challenge buttons that callers poll. Awake queues the event layout and
 * the common pack, builds the three buttons and requests the language-specific UV list bundle.
 * SetBanner later requests the banner texture bundle. The two load callbacks store the UV text and
 * the texture, and each then calls trySetBannerTexture. That method applies the banner only when
 * both loads are done and Initialize has found the banner view, so the order in which the loads
 * finish does not matter.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using UnityEngine;
using System.Text;

namespace LandeLor {
  public class clQGuiInfiniteTop : clQGuiBase {
    clQGuiButton m_RuleBtn; // ルールボタン
    clQGuiButton m_RankBtn; // ランキングボタン
    clQGuiButton m_Challenge; // 挑戦ボタン
    private string m_uvData;
    private bool m_IsSetBanner;
    private Texture2D m_Texture;
    /// <summary>
    /// Two separate request queues, so IsLoadedAssetBundle can wait on the UV list and the banner
    /// texture together.
    /// </summary>
    AssetBundleRequests m_common = new AssetBundleRequests(150);
    AssetBundleRequests m_bundle = new AssetBundleRequests(150);
    TextView m_Limit; // 制限時間
    TextView m_Score; // 自分の記録
    TextView m_MagicPower; // 魔力
    ImageView m_Banner; // バナー
    ImageView m_Level; // レベル
    ScrollView m_Title; // タイトル
    /// <summary>
    /// A private UV manager, separate from the base uvMan. It is filled from the downloaded UV text
    /// and the banner texture.
    /// </summary>
    TexUVListManager m_UvMan = new TexUVListManager();


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public clQGuiInfiniteTop() : base(PostRenderManager.emGuiLayer.POPUP3) { }

    /// <summary>
    /// ロード
    /// </summary>
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_event";
      info.layout = "event_sw_evtop_02_layout";
      info.pack_list.Add("event_pack");
      bundle_file_info_list.Add(info);

      AssetBundleFileInfo info_com = new AssetBundleFileInfo();
      info_com.bundle = "Layout_common";
      info_com.pack_list.Add("common_00_pack");
      // The common entry names only a pack and no layout.
      AddBundleFileInfo(info_com);

      m_RuleBtn = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
      AssetBundleFileInfo info1 = new AssetBundleFileInfo();
      info1.bundle = "Layout_event";
      info1.layout = "event_sw_ev_btn_a_anim_layout";
      info1.anim_list.Add("event_sw_ev_btn_a_anim_anim");
      info1.pack_list.Add("event_pack");
      m_RuleBtn.AddBundleFileInfo(info1);

      m_RankBtn = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
      AssetBundleFileInfo info2 = new AssetBundleFileInfo();
      info2.bundle = "Layout_event";
      info2.layout = "event_sw_ev_btn_a_anim_layout";
      info2.anim_list.Add("event_sw_ev_btn_a_anim_anim");
      info2.pack_list.Add("event_pack");
      m_RankBtn.AddBundleFileInfo(info2);

      m_Challenge = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
      AssetBundleFileInfo info3 = new AssetBundleFileInfo();
      info3.bundle = "Layout_event";
      info3.layout = "event_sw_ev_btn_bl_anim_layout";
      info3.anim_list.Add("event_sw_ev_btn_bl_anim_anim");
      info3.pack_list.Add("event_pack");
      m_Challenge.AddBundleFileInfo(info3);

      AddChild("btn_a_00", m_RuleBtn);
      AddChild("btn_a_01", m_RankBtn);
      AddChild("btn_bl", m_Challenge);

      // The UV list file name carries the language setting, so each language loads its own list.
      m_common.Request("dl_event_pack_uvlist_" + BelratorGlobal.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>(LoadedCommonUVData, 0), true);
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize() {
      m_Limit = (TextView)layout.Root.FindViewById("txt_02");
      m_Score = (TextView)layout.Root.FindViewById("txt_01_num");
      m_Level = (ImageView)layout.Root.FindViewById("clatxt");
      m_MagicPower = (TextView)layout.Root.FindViewById("mp_num");
      m_Title = (ScrollView)layout.Root.FindViewById("titletxt");
      m_Banner = (ImageView)layout.Root.FindViewById("ev_banner");

      // Sets the txt part of each button to its label texture from event_pack.
      m_RuleBtn.ChengeTexture("txt", "event_pack", "ev_btn_txt_00");
      m_RankBtn.ChengeTexture("txt", "event_pack", "ev_btn_txt_01");
      m_Challenge.ChengeTexture("txt", "event_pack", "ev_btn_bltxt_01");

      // 常時邪魔なため非表示
      AbsoluteLayout magic_power_plate = (AbsoluteLayout)layout.Root.FindViewByExId("sw_evtop_02_mp");
      magic_power_plate.enabled = false;
    }
    public void SetWaveCnt(string waveCnt) {
      TextView txt = (TextView)layout.Root.FindViewByExId("sw_evtop_02_txt_03_num");
      txt.Text = waveCnt;
    }
    public bool IsPushRule() {
      return m_RuleBtn.GetOffEdge();
    }
    public bool IsPushRankBtn() {
      return m_RankBtn.GetOffEdge();
    }
    public bool IsPushChallengeBtn() {
      return m_Challenge.GetOffEdge();
    }
    public void SetTimeLimit(string limit) {
      m_Limit.Text = limit;
    }

    public void SetMagicPower(string text) {
      m_MagicPower.Text = text;
    }
    public void SetLevelFromQuestID(int questID) {
      // Only the last two digits of the quest id pick the level. For example, 3012 % 100 = 12
      // leads SetLevel to the key ev_clatxt_12.
      int level = questID % 100;
      SetLevel(level);
    }
    public void SetLevel(int level) {
      TexUVList uvlist = uvMan.GetTexUVList("event_pack");
      // D2 pads the level to two digits, so level 5 looks up ev_clatxt_05.
      TexUVData data = uvMan.GetUVData("ev_clatxt_" + level.ToString("D2"));
      m_Level.SetTexture(uvlist, data);
    }
    public void SetTitle(string text) {
      ((TextView)layout.Root.FindViewById("title_txt")).Text = text;
    }
    //バナー設定
    public void SetBanner(int textureId) {
      // The bundle name is built from the texture id and the language setting. The request
      // callback stores the texture and then tries to apply the banner.
      string texname = getEventTextureName(textureId);
      Debug.Log("texture_name : " + texname);
      m_bundle.Request(texname + ".xab", AssetBundleRequest.CreateCallBack<RequestParam>(LoadedBundleTexture, new RequestParam(texname, m_Banner)), true);
      // Clears the stored texture and the applied flag so that trySetBannerTexture waits for the
      // new texture.
      m_IsSetBanner = false;
      m_Texture = null;
    }
    private string getEventTextureName(int textureId) {
      return "Dl_Tex_event_" + textureId.ToString() + "_" + BelratorGlobal.Instance.SettingLanguage;
    }
    public bool IsLoadedAssetBundle() {
      // True once neither queue is still trying. A finished request may still have failed, so this
      // does not mean the banner was set.
      return (!m_common.IsTrying()) && (!m_bundle.IsTrying());
    }
    void LoadedBundleTexture(AssetBundleRequest rq, RequestParam param) {
      Debug.Log("callback LoadedBundleTexture");
      if (rq.HasError()) {
        return;
      }
      // Takes the first object in the bundle. If it is not a Texture2D, the cast gives null and
      // the banner stays unset.
      m_Texture = (rq.Response.Objects[0] as Texture2D);
      trySetBannerTexture();
    }
    void LoadedCommonUVData(AssetBundleRequest rq, int index) {
      Debug.Log("callback LoadedCommonUVData");
      if (rq.HasError()) {
        return;
      }
      var obj = rq.Response.Objects[0];
      // The UV list is kept as text and is only turned into UTF-8 bytes when the banner is
      // applied.
      m_uvData = obj.ToString();
      trySetBannerTexture();
    }

    /// <summary>
    /// Needs the texture, the UV text and the banner view. m_Banner is only found in Initialize, so
    /// a load that finishes before then does nothing here, and TrySetBannerTexture has to be called
    /// again later.
    /// </summary>
    void trySetBannerTexture() {
      if (m_IsSetBanner == true) {
        return;
      }
      if (m_Texture != null && m_uvData != null && m_Banner != null) {
        // The UV manager is rebuilt from both inputs, and the banner then takes its UV entry from
        // the dl_event_pack list.
        m_UvMan.Initialize(Encoding.UTF8.GetBytes(m_uvData), m_Texture);
        var list = m_UvMan.GetTexUVList("dl_event_pack");
        var data = list.GetUVData("event_l_1040001");
        m_Banner.SetTexture(list, data);
      }
    }
    public void TrySetBannerTexture() {
      trySetBannerTexture();
    }
    /// <summary>
    /// Carries the texture name and the target view along with the banner request.
    /// </summary>
    class RequestParam {
      public string texname;
      public ImageView image;
      public RequestParam(string texname, ImageView image) {
        this.texname = texname;
        this.image = image;
      }
    }
  }
}
