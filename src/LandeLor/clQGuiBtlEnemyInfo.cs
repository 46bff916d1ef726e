/*
 * Shows an enemy's HP bar, element icon and a two-digit turn counter. Awake attaches a
 * clQGuiBtlCardHpBar child under "hp_enemyl", and Initialize builds a NumView over the turn digit
 * images. DoUpdate moves from ANIM_IN straight to ON_00 without waiting for an animation. It turns
 * the view off when the closing animation ends, and disables the root layout in OFF_00. The
 * setters pass their values to the bar, the icon view or the NumView, so they depend on Awake and
 * Initialize having run.
 */
using UnityEngine;
using LanbeTix.Gfx;
using LanbeTix;
using LandeLor.Game.Menu;

namespace LandeLor
{
	/// <summary>
	/// バトルの敵情報
	/// </summary>
	public class clQGuiBtlEnemyInfo : clQGuiBase
	{
		private clQGuiBtlCardHpBar m_bar;
		private NumView m_turn;
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlEnemyInfo(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT) : base(layer) { }
		
		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			m_bar = new clQGuiBtlCardHpBar();
			
			// バトル
			AssetBundleFileInfo info0 = new AssetBundleFileInfo();
			info0.bundle = "Layout_battle";
			info0.layout = "battle_sw_battle_enm_info_layout";
			info0.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info0);
			
			// 共通
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_common";
			AddBundleFileInfo(info);
			
			// ＨＰバー
			AddChild("hp_enemyl", m_bar);
		}
		
		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			// 数字に使うイメージのビュー
			const int MAX_DIGIT = 2;
			// Row index 0 holds "num_01" and "num_10"; row index 1 holds only "num_1", and its
			// second slot is left null.
			ImageView[,] num2DViews = new ImageView[MAX_DIGIT, 2];
			
			num2DViews[0, 0] = layout.Root.FindViewById("num_01") as ImageView;
			num2DViews[0, 1] = layout.Root.FindViewById("num_1") as ImageView;
			
			num2DViews[1, 0] = layout.Root.FindViewById("num_10") as ImageView;
			num2DViews[1, 1] = null;
			
			m_turn = new NumView(MAX_DIGIT, num2DViews, uvMan.GetTexUVList(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack")));
			m_turn.SetTextureName("battle_enm_info_turn_num", string.Empty);
			m_turn.IsCentering = true;
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch(m_phase)
			{
			case emPhase.ANIM_IN:
				// There is no animation check here, so ON_00 is reached on the first update after
				// ANIM_IN is set.
				m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_00:
				break;

			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}
		
		public void SetHpPercent(float percent, int frame = 0)
		{
			// Through clQGuiBtlCardHpBar.SetPercent, a percentage of zero or below also hides the
			// bar.
			m_bar.SetPercent(percent, frame);
		}

		/// <summary>
		/// 種族テクスチャのセット
		/// </summary>
		public void SetElement( LandeLor.Game.BelratorGlobal.emElement element )
		{
			ImageView view = layout.FindViewById("type") as ImageView;

			// Looks up the plain "battle_pack" name here, not the region-adjusted name that Awake
			// loads.
			TexUVList texUVList = uvMan.GetTexUVList("battle_pack");
			string uvName = string.Empty;
			// Each of the four handled elements maps to a numbered common icon; for example, WATER
			// uses "common_icon_type_02".
			switch( element ) {
			case LandeLor.Game.BelratorGlobal.emElement.FIRE:
				uvName = "common_icon_type_01";
				break;
			case LandeLor.Game.BelratorGlobal.emElement.WATER:
				uvName = "common_icon_type_02";
				break;
			case LandeLor.Game.BelratorGlobal.emElement.TREE:
				uvName = "common_icon_type_03";
				break;
			case LandeLor.Game.BelratorGlobal.emElement.NONE:
				uvName = "common_icon_type_04";
				break;
			}

			TexUVData uvData = uvMan.GetUVData(uvName);
			view.SetTexture(texUVList, uvData);
		}
		
		public void SetTurnNum(int num)
		{
			// m_turn exists only after Initialize, so this cannot be called earlier.
			m_turn.SetNum(num);
		}
	}
}
