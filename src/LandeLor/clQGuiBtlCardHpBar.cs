/*
 * Builds an HP frame layout with a separately loaded, animated bar child, and passes percentage
 * updates on to that bar. Awake creates the bar and attaches it under the name "bar", so
 * SetPercent can only be used after Awake.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// バトル　カードのＨＰゲージ
	/// </summary>
	public class clQGuiBtlCardHpBar : clQGuiBase
	{
		private clQGuiBar m_bar;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlCardHpBar() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
		
		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			// The bar gets its own bundle info below, not this frame's.
			m_bar = new clQGuiBar();
			
			// バトル
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_frm_hp_pl_layout";
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
			
			// バー
			AssetBundleFileInfo info2 = new AssetBundleFileInfo();
			info2.bundle = "Layout_battle";
			info2.layout = "battle_sw_frm_hp_pl_bar_layout";
			info2.anim_list.Add("battle_sw_frm_hp_pl_bar_anim");
			info2.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			m_bar.AddBundleFileInfo(info2);
			
			AddChild("bar", m_bar);
		}

		/// <summary>
		/// パーセンテージセット
		/// </summary>
		public void SetPercent(float percent, int frame = 0)
		{
			m_bar.SetPercent(percent, frame);
			// At zero or below, the value is still passed on first, and then the bar is switched
			// off; for example, SetPercent(-0.1f) both sets and hides it.
			if(percent <= 0.0f)
			{
				m_bar.Off();
			}
		}
	}
}
