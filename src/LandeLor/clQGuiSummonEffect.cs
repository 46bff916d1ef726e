/*
 * Summon reveal effect that builds a rarity-specific animation child at construction and lets the
 * caller skip it, poll for its end, or hide it.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonEffect : clQGuiBase
	{
		private clQGuiSummonRarity m_rarity;
		public clQGuiSummonEffect(int rarity , [System.Runtime.InteropServices.Optional,System.Runtime.InteropServices.DefaultParameterValue(PostRenderManager.emGuiLayer.POPUP4)] PostRenderManager.emGuiLayer layer)
			:base(layer)
		{
			RALITY = rarity;
			m_rarity = new clQGuiSummonRarity();

			UnityEngine.Debug.Log("RALITY : "+ RALITY);
			AssetBundleFileInfo rarityInfo = new AssetBundleFileInfo();
			rarityInfo.bundle = "Layout_summon";
			// The layout and animation names use RALITY - 1 after a "0", so rarity 3 selects
			// "summon_sw_sum_rare_02_layout".
			rarityInfo.layout = "summon_sw_sum_rare_0"+(RALITY-1)+"_layout";
			rarityInfo.anim_list.Add("summon_sw_sum_rare_0"+(RALITY-1)+"_anim");
			rarityInfo.pack_list.Add("summon_03_pack");
			m_rarity.AddBundleFileInfo(rarityInfo);

			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			m_rarity.AddBundleFileInfo(common);

			AddChild("enshutu",m_rarity);
		}
		public int RALITY{get;set;}

		protected override void Awake()
		{

			AssetBundleFileInfo rarity = new AssetBundleFileInfo();
			rarity.bundle = "Layout_summon";
			rarity.layout = "summon_root_sum_en_layout";
			rarity.pack_list.Add("summon_03_pack");
			this.bundle_file_info_list.Add(rarity);

		}

		public void AnimSkip()
		{
			// Jumps the rarity animation to frame 20 + (RALITY - 1) * 2; e.g. rarity 3 gives frame
			// 24.
			m_rarity.SetAnimeFrame(20+(RALITY-1)*2);

		}

		public bool IsEndAnime()
		{
			return m_rarity.IsAnimeEnd();
		}

		public void Hide()
		{
			// After this IsEndAnime returns true, because m_rarity.Hide sets its phase to ON_00.
			m_rarity.Hide();
			layout.Root.enabled = false;
		}
	}
}
