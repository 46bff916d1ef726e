/*
 * Plays the wave clear animation during battle and shows the wave number as digit images.
 * Initialize hides all five digit slots. In starts the entry animation from the OFF_00 phase.
 * SetWaveCnt turns on either the two-digit or the three-digit set and sets each digit's texture
 * from battle_en_pack.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
  public class clQGuiInfiniteWaveClear : clQGuiBase {
    public clQGuiInfiniteWaveClear() : base(PostRenderManager.emGuiLayer.DEFAULT) {
    }
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_battle_en";
      info.layout = "battle_en_sw_waveclear_anim_layout";
      info.anim_list.Add("battle_en_sw_waveclear_anim_anim");
      info.pack_list.Add("battle_en_pack");

      bundle_file_info_list.Add(info);
    }
    protected override void Initialize() {
      ImageView num1 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_00");
      ImageView num2 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_10");
      ImageView num3 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_001");
      ImageView num4 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_010");
      ImageView num5 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_100");

      num1.enabled = false;
      num2.enabled = false;
      num3.enabled = false;
      num4.enabled = false;
      num5.enabled = false;
    }

    public override void In() {
      // Same guards as the other panels: it runs only from OFF_00 and not when nouse is set. It
      // passes in_01 and en_ to StartAllAnimGoStop before bringing in the children.
      if (m_phase != emPhase.OFF_00) return;
      if (nouse) {
        return;
      }
      layout.Root.enabled = true;
      layout.Root.DoInLayout(true);
      layout.Root.DoAnimeLayout(true);

      layout.Root.StartAllAnimGoStop("in_01", "en_");
      for (int ii = 0; ii < child_list.Count; ++ii) child_list[ii].In();
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;
    }

    /// <summary>
    /// There is no range check here. Any count of 100 or more takes the three-digit branch.
    /// </summary>
    public void SetWaveCnt(int waveCnt) {

      // Below 100, a count of 8 gives the ones key bte_num_08 and the tens key bte_num_00 (8 / 10
      // = 0), so a single digit shows a leading zero.
      if (waveCnt < 100) {
        ImageView num1 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_00");
        ImageView num2 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_10");
        num1.enabled = true;
        num2.enabled = true;
        num1.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData("bte_num_" + (waveCnt % 10).ToString("D02")));
        num2.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData("bte_num_" + ((waveCnt / 10)).ToString("D02")));
      }
      else {
        // From 100 up, a count of 123 gives ones 3, tens 123 / 10 % 10 = 2 and hundreds 123 / 100
        // = 1.
        ImageView num1 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_001");
        ImageView num2 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_010");
        ImageView num3 = (ImageView)layout.Root.FindViewByExId("swtex_wave_num_num_100");
        num1.enabled = true;
        num2.enabled = true;
        num3.enabled = true;
        num1.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData("bte_num_" + (waveCnt % 10).ToString("D02")));
        num2.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData("bte_num_" + (waveCnt / 10 % 10).ToString("D02")));
        num3.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData("bte_num_" + (waveCnt / 100).ToString("D02")));
      }
    }
  }
}
