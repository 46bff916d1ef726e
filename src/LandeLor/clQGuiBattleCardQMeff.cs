/*
 * Builds a battle layout for the card's QM effect that starts hidden, and starts its animations on
 * request. Awake registers one bundle with one layout, one animation and a region-specific pack,
 * then sets nouse, so In and OneShot return at once until something clears it. Both require the
 * OFF_00 phase. In plays the "in_" animations and moves to ANIM_IN, while OneShot plays from "in_"
 * through "en_" and moves to ANIM_ST. IsPlay reports whether the root animation is still running.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// バトル　カードのＱＭエフェクト
	/// </summary>
	class clQGuiBattleCardQMeff : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleCardQMeff() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			// バトル
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_qm_info_eff_layout";
			info.anim_list.Add("battle_sw_qm_info_eff_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
			
			nouse = true;	// 最初お非表示
		}

		/// <summary>
		/// 表示する
		/// </summary>
		public override void In()
		{
			// A call made while the effect is already showing or animating is ignored, so the
			// animation is not restarted.
			if(m_phase != emPhase.OFF_00)
			{
				return;
			}
			
			if(nouse)
			{
				return;
			}
				
			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop("in_");
			
			for(int ii=0; ii<child_list.Count; ++ii)
			{
				child_list[ii].In();
			}
			layout.Root.SetActiveGameObject(true);
			LayoutDraw = true;

			m_phase = emPhase.ANIM_IN;
		}

		/// <summary>
		/// 表示する(ワンショット)
		/// </summary>
		public override void OneShot()
		{
			if(m_phase != emPhase.OFF_00)
			{
				return;
			}
			
			if(nouse)
			{
				return;
			}
			
			layout.Root.enabled = true;
			// Unlike In, the children get OneShot and the root GameObject is not activated here.
			layout.Root.StartAllAnimGoStop("in_", "en_");
			
			for(int ii=0; ii<child_list.Count; ++ii)
			{
				child_list[ii].OneShot();
			}
			LayoutDraw = true;
				
			m_phase = emPhase.ANIM_ST;
		}
		
		/// <summary>
		/// アニメ再生中かどうか
		/// </summary>
		public bool IsPlay()
		{
			return layout.Root.CheckAnimation();
		}
	}
}
