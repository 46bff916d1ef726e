/*
 * Stat view of the party edit panel: level, HP, attack and cost values, a status icon and two
 * ability slot buttons. Awake builds the slots, and Initialize fills the fixed labels from the
 * T_Party message bank. Callers then push values with SetNumStr and show or hide them with
 * SetNumDraw. Slots can be reached by checked index or as the whole array.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor {
	// パーティー編成のステータス表示クラス
	public class clQGuiPartyEditStatusTypeA : clQGuiBase
	{
		/// <summary>
		/// Number of ability slots. It sizes the array and bounds GetAbilityButton.
		/// </summary>
		const int ABILITY_NUM = 2;
	
		LandeLor.Game.clQGuiPartyEditStatusAbility[] m_ability;
		string[] m_level_str;

		public clQGuiPartyEditStatusTypeA() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_edit_type_a_layout";
				fi.pack_list.Add( "party_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			{
				var fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			m_ability = new clQGuiPartyEditStatusAbility[ ABILITY_NUM ];
			
			for ( int i = 0; i < ABILITY_NUM; ++i )
			{
				m_ability[ i ] = new clQGuiPartyEditStatusAbility();
				// Names are built from a 1-based index, giving ch_abi_01 and ch_abi_02.
				AddChild( "ch_abi_0" + ( i + 1 ).ToString(), m_ability[ i ] );
			}
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();

			((TextView)this.layout.FindViewById( "hp" )).Text =
					MessageManager.Instance.GetMessage( "T_Party", "party_edit_hp" );
			((TextView)this.layout.FindViewById( "atk" )).Text =
					MessageManager.Instance.GetMessage( "T_Party", "party_edit_atk" );
			((TextView)this.layout.FindViewById( "cost" )).Text =
					MessageManager.Instance.GetMessage( "T_Party", "party_edit_cost" );
		}

		// ステータス部分のセット
		public void SetNumStr( int level, string hp, string attack, string cost )
		{
			// A negative level blanks the level text. Otherwise the level is inserted into the
			// party_lock_lv message, and the other three strings are shown as given.
			if( level < 0 )
			{
				((TextView)this.layout.FindViewById( "lv" )).Text = string.Empty;
			}
			else
			{
				((TextView)this.layout.FindViewById( "lv" )).Text = TextReplace.Instance.Num( MessageManager.Instance.GetMessage( "T_Party", "party_lock_lv" ), level );
			}
			((TextView)this.layout.FindViewById( "hp_num" )).Text = hp;
			((TextView)this.layout.FindViewById( "atk_num" )).Text = attack;
			((TextView)this.layout.FindViewById( "cost_num" )).Text = cost;
		}

		// ステータス表記
		public void SetNumDraw( bool isDraw)
		{
			((TextView)this.layout.FindViewById( "lv" )).Show = isDraw;
			((TextView)this.layout.FindViewById( "hp_num" )).Show = isDraw;
			((TextView)this.layout.FindViewById( "atk_num" )).Show = isDraw;
			((TextView)this.layout.FindViewById( "cost_num" )).Show = isDraw;
		}

		// セット アイコンのテクスチャ
		public void SetStatusTexture( TexUVList uvlist, TexUVData uvdata )
		{
			((ImageView)this.layout.FindViewById( "st_base" )).SetTexture( uvlist, uvdata );
		}

		// ボタンのアビリティクラスを返す
		public clQGuiPartyEditStatusAbility GetAbilityButton ( int index )
		{
			// Out-of-range indices such as 2 or -1 return null instead of throwing.
			if( index < 0 || ABILITY_NUM <= index )
			{
				return null;
			}

			return m_ability[ index ];
		}

		/// <summary>
		/// Returns the array itself, so callers share the slots held here.
		/// </summary>
		public clQGuiPartyEditStatusAbility[] AbilityButton {
			get {
				return m_ability;
			}
		}
	}
}
