/*
 * Shows a character image inside a battle card attack layout, with one of four layout sizes chosen
 * at construction. Awake builds the bundle's layout and animation names from that choice, and
 * Initialize finds the image view. SetCharaTexture applies a monster's stand texture. When that
 * texture list is not available yet, the monster id is kept, and DoUpdate retries the lookup each
 * frame until it succeeds.
 */
using UnityEngine;
using LanbeTix.Gfx;
using LanbeTix;

namespace LandeLor
{
	/// <summary>
	/// バトルカードの攻撃状態画面
	/// </summary>
	public class clQGuiBtlCardAttack : clQGuiBase
	{
		/// <summary>
		/// -1 means no texture is pending; any other value in m_CharaTexWait is a monster id still
		/// waiting for its texture.
		/// </summary>
		const int CHARATEXWAIT_NOACTION = -1;
		private ImageView m_view;
		private string m_loadName = "battle_sw_battle_ch_B0001_m";

		private int m_CharaTexWait = CHARATEXWAIT_NOACTION;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlCardAttack() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { 
			// Size 0 replaces the field's initial "_m" name with "_s".
			setLoadLayout(0);
		}
		public clQGuiBtlCardAttack( int size ) : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { 
			setLoadLayout(size);
		}

		private void setLoadLayout( int size ) {
			// Sizes outside 0 to 3 match no case and keep the current name. For example, size 2
			// loads "battle_sw_battle_ch_B0001_l_layout" with "battle_sw_battle_ch_B0001_l_anim".
			switch( size ) {
			case 0:
				m_loadName = "battle_sw_battle_ch_B0001_s"; break;
			case 1:
				m_loadName = "battle_sw_battle_ch_B0001_m"; break;
			case 2:
				m_loadName = "battle_sw_battle_ch_B0001_l"; break;
			case 3:
				m_loadName = "battle_sw_battle_ch_B0001_ll"; break;
			}
		}

		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = m_loadName + "_layout";
			info.anim_list.Add(m_loadName + "_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
				
			AssetBundleFileInfo info0 = new AssetBundleFileInfo();
			info0.bundle = "Layout_common";
			info0.pack_list.Add("common_00_pack");
			AddBundleFileInfo(info0);
		}
		
		/// <summary>
		/// 更新(ライブラリ依存)
		/// </summary>
		protected override void DoUpdate()
		{
			base.DoUpdate();
			UpdateCharaTexSet();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Initialize()
		{
			// m_view stays null until this runs, and SetTexture and SetCharaTexture dereference
			// it.
			m_view = layout.Root.FindViewByExId("B0001_B0001") as ImageView;
		}
		
		/// <summary>
		/// テクスチャーのセット
		/// </summary>
		public void SetTexture( TexUVList list, TexUVData data ) {
			m_view.SetTexture( list, data );
		}
		
		/// <summary>
		/// キャラテクスチャのセット
		/// </summary>
		public void SetCharaTexture( int monster_id ) {
			TexUVList texData = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetStandIconTexList( monster_id );
			if( texData != null ) {
				SetTexture( texData, texData.GetUVData( "body_0001" ) );
				// A successful set clears any earlier pending id, so a later retry cannot
				// overwrite this texture.
				m_CharaTexWait = CHARATEXWAIT_NOACTION;
			}
			else {
				m_CharaTexWait = monster_id;
			}
		}
		
		/// <summary>
		/// キャラテクスチャの更新
		/// </summary>
		private void UpdateCharaTexSet() {
			// The lookup repeats every frame while an id is pending, and stops once a texture is
			// applied.
			if( m_CharaTexWait != CHARATEXWAIT_NOACTION ) {
				TexUVList texData = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetIconTextureManager().GetStandIconTexList( m_CharaTexWait );
				if( texData != null ) {
					SetTexture( texData, texData.GetUVData( "body_0001" ) );
					m_CharaTexWait = CHARATEXWAIT_NOACTION;
				}
			}
		}
	}
}
