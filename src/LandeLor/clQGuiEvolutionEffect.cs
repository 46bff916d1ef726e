/*
 * Shows a popup with a monster's details: name, race, cost, level, max level, HP, attack, element,
 * rarity stars and up to three skill rows, with a detail button and an OK button. Awake registers
 * the party2, summon and common bundles and creates both buttons and the three skill buttons, and
 * the public Initialize then sets the button textures and skill kinds. The number setters draw
 * values digit by digit with summon_03_pack images: they hide every digit slot first, then fill
 * slots starting from the ones digit. DoUpdate waits for the entry animation, then reports a
 * button's list index to the delegate when the button is released and again when its animation
 * ends.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiEvolutionEffect : clQGuiBase
	{
		//----ボタン
		private const int DETAIL_BUTTON = 0;
		private const int OK_BUTTON = 1;

		/// <summary>
		/// Number of rarity star slots, named "root_sinkaen2_rare1" through "root_sinkaen2_rare9".
		/// </summary>
		private const int RARITY_MAX = 9;


		private List<clQGuiButton> m_button;

		private clQGuiButton m_TouchButton;

		// コールバック
		private InputDelegate m_delegate;

		/// <summary>
		/// Three skill rows in the order quick magic, burst magic and ability, matching the index
		/// that SetSkillData receives.
		/// </summary>
		private List<clQGuiCharaSkillButton> m_Ability;

		//===================================================================================================
		/*!
         *  @brief		コンストラクタ
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public clQGuiEvolutionEffect( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4 )
			: base( layer )
		{
		}

		//============================================================
		/*
		*@brief  初期化
		*@param  なし
		*@retval なし
		*/
		//============================================================
		protected override void Awake()
		{
			AssetBundleFileInfo party2_param = new AssetBundleFileInfo();
			party2_param.bundle = "Layout_party2";
			party2_param.layout = "party2_root_sinkaen2_layout";
			party2_param.pack_list.Add("party_pack");
			AddBundleFileInfo( party2_param );

			AssetBundleFileInfo summon_param = new AssetBundleFileInfo();
			summon_param.bundle = "Layout_summon";
			summon_param.pack_list.Add("summon_03_pack");
			AddBundleFileInfo( summon_param );

			AssetBundleFileInfo common_param = new AssetBundleFileInfo();
			common_param.bundle = "Layout_common";
			common_param.pack_list.Add("common_00_pack");
			AddBundleFileInfo( common_param );

			//ボタン
			m_button = new List<clQGuiButton>();

			const int BUTTON_NUM = 2;
			for( int i = 0; i < BUTTON_NUM; i++ )
			{
				clQGuiButton btn = new clQGuiButton();
				AssetBundleFileInfo button_param = new AssetBundleFileInfo();
				button_param.bundle = "Layout_party2";
				// The detail button uses the edit_btn_01 layout and animation, and the OK button
				// uses edit_btn_02.
				if( i == DETAIL_BUTTON )
				{
					button_param.layout = "party2_sw_edit_btn_01_anim_layout";
					button_param.anim_list.Add( "party2_sw_edit_btn_01_anim_anim" );
				}
				else
				{
					button_param.layout = "party2_sw_edit_btn_02_anim_layout";
					button_param.anim_list.Add( "party2_sw_edit_btn_02_anim_anim" );
				}
				button_param.pack_list.Add( "party_pack" );
				btn.AddBundleFileInfo( button_param );
				AssetBundleFileInfo common_param2 = new AssetBundleFileInfo();
				common_param2.bundle = "Layout_common";
				common_param2.pack_list.Add( "common_00_pack" );
				bundle_file_info_list.Add( common_param2 );
				AddChild( "btn_0" + (i + 1), btn );
				m_button.Add( btn );
			}

			//スキルアビリティ
			m_Ability = new List<clQGuiCharaSkillButton>();

			// Each skill button is loaded right away and attached as "skill_1" to "skill_3";
			// Initialize assigns their kinds later.
			for( int i = 0; i < 3; i++ )
			{
				clQGuiCharaSkillButton Ability = new clQGuiCharaSkillButton( 0 );
				Ability.SetButtonType();
				Ability.Load();
				AddChild( "skill_" + ( i + 1 ), Ability );
				m_Ability.Add( Ability );
			}
		}

		//============================================================
		/*
		*@brief  更新処理
		*@param  なし
		*@retval なし
		*/
		//============================================================
		protected override void DoUpdate()
		{
			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					if( !layout.Root.CheckAnimation() )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					// The loop does not stop at the first release, so if both buttons are released
					// in the same update, both get OffEdgeFunc and the later one becomes
					// m_TouchButton.
					for( int i = 0; i < m_button.Count; i++ )
					{
						if( m_button[i].GetOffEdge() )
						{
							EnableTouchCheck( false );
							m_phase = emPhase.ANIM_TOUCH;

							m_TouchButton = m_button[i];

							if( m_delegate != null )
							{
								m_delegate.OffEdgeFunc( i );
							}
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					if( m_TouchButton.IsWaiting() )
					{
						EnableTouchCheck( true );
						m_phase = emPhase.ON_00;

						if( m_delegate != null )
						{
							// The button is mapped back by identity: the detail button reports
							// DETAIL_BUTTON and anything else reports OK_BUTTON.
							if( m_TouchButton == m_button[DETAIL_BUTTON] )
								m_delegate.AnimeEndFunc( DETAIL_BUTTON );
							else
								m_delegate.AnimeEndFunc( OK_BUTTON );
						}
					}
					break;
			}
		}

		//===================================================================================================
		/*!
         *  @brief		初期化
         *  @param[in]	なし						
         *  @return 	なし
         */
		//===================================================================================================
		public void Initialize()
		{
			//ボタン
			m_button[DETAIL_BUTTON].ChengeTexture( "txt", "party_pack", "party_btn_l_txt3" );
			m_button[OK_BUTTON].ChengeTexture( "txt", "party_pack", "party_btn_r_txt6" );
			//スキルアビリティ
			m_Ability[0].SetSkillKind( (int)clQGuiCharaSkillButton.emSkillType.QuickMagic );
			m_Ability[1].SetSkillKind( (int)clQGuiCharaSkillButton.emSkillType.BurstMagic );
			m_Ability[2].SetSkillKind( (int)clQGuiCharaSkillButton.emSkillType.Ability );


			// The as cast yields null if the view is not an ImageView, and the next statement uses
			// the result without a check.
			ImageView base_pic = layout.Root.FindViewById( "name_base" ) as ImageView;
			base_pic.IsOutScreenUpdate = true;
		}

		//===================================================================================================
		/*!
         *  @brief		名前の設定
         *  @param[in]	name	名前						
         *  @return 	なし
         */
		//===================================================================================================
		public void SetName( string name )
		{
			SetText( "root_sinkaen2_name_txt", name );
		}

		//===================================================================================================
		/*!
         *  @brief		種族の設定
         *  @param[in]	id		モンスターID					
         *  @return 	なし
         */
		//===================================================================================================
		public void SetSpecies( int id )
		{
			// The ID is zero-padded to four digits, so 12 becomes "race_0012", which is looked up
			// in the "Race_name" messages.
			string race_code = "race_" + id.ToString( "D4" );
			SetText( "root_sinkaen2_species_txt", Singleton<MessageManager>.Instance.GetMessage( "Race_name", race_code ) );
		}

		//===================================================================================================
		/*!
         *  @brief		コストの設定
         *  @param[in]	num		コスト					
         *  @return 	なし
         */
		//===================================================================================================
		public void SetCost( int num )
		{
			// Slot names run from the ones digit upward, so index i in this array holds the 10^i
			// digit.
			string[] cost_object = {"num_a_000001", 
				 "num_a_000010", 
				 "num_a_000100", 
				 "num_a_001000", 
				 "num_a_010000", 
				 "num_a_100000"};

			AbsoluteLayout cost = (AbsoluteLayout)layout.Root.FindViewByExId( "root_sinkaen2_cost_num" );
			ImageView pic;
			// The digit count comes from the decimal string; for example, 1234 gives 4, which
			// fills slots 0 to 3 with 4, 3, 2, 1 and leaves the two highest slots hidden.
			int length = num.ToString().Length; //数字の桁数

			//全ての非表示
			for( int i = 0; i < cost_object.Length; i++ )
			{
				pic = (ImageView)cost.FindViewById( cost_object[i] );
				pic.Show = false;
			}
			//後ろから表示するようにする
			for( int i = 0; i < length; i++ )
			{
				// Values with more than six digits show only their lowest six.
				if( i >= cost_object.Length )
					break;
				pic = (ImageView)cost.FindViewById( cost_object[i] );
				pic.Show = true;
				// Each digit selects a UV entry such as "summon_num_a_04"; dividing by 10 moves
				// the next digit into the ones place.
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_a_0" + (num % 10) ) );
				num /= 10;
			}
		}

		//===================================================================================================
		/*!
         *  @brief		レベルの設定
         *  @param[in]	num		レベル					
         *  @return 	なし
         */
		//===================================================================================================
		public void SetLevel( int num )
		{
			// The slot set depends on the digit count: num_1 is used alone for one digit, num_01
			// and num_10 for two, and num_001, num_010 and num_100 for three or more.
			string[] lv_object = {"num_1",
				"num_01",
				"num_10",
				"num_001",
				"num_010",
				"num_100"};

			AbsoluteLayout lv = (AbsoluteLayout)layout.Root.FindViewByExId( "root_sinkaen2_lv_num" );
			ImageView pic;
			int length = num.ToString().Length; //数字の桁数

			//全ての非表示
			for( int i = 0; i < lv_object.Length; i++ )
			{
				pic = (ImageView)lv.FindViewById( lv_object[i] );
				pic.Show = false;
			}
			//後ろから表示するようにする
			if( length == 1 )
			{
				pic = (ImageView)lv.FindViewById( lv_object[0] );
				pic.Show = true;
				// A single digit is drawn straight from num; for example, 7 uses
				// "summon_num_c_07".
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_c_0" + num ) );
			}
			else if( length == 2 )
			{
				// For two digits, slot 1 takes the ones digit and slot 2 the tens; for example, 45
				// puts 5 in num_01 and 4 in num_10.
				for( int i = 1; i < 3; i++ )
				{
					pic = (ImageView)lv.FindViewById( lv_object[i] );
					pic.Show = true;
					pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_c_0" + (num % 10) ) );
					num /= 10;
				}
			}
			else
			{
				// Three or more digits always fill exactly three slots, so 1234 shows only 234.
				for( int i = 3; i < 6; i++ )
				{
					pic = (ImageView)lv.FindViewById( lv_object[i] );
					pic.Show = true;
					pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_c_0" + (num % 10) ) );
					num /= 10;
				}
			}
		}

		//===================================================================================================
		/*!
         *  @brief		最大レベルの設定
         *  @param[in]	num		最大レベル
         *  @return 	なし
         */
		//===================================================================================================
		public void SetMaxLevel( int num )
		{
			// Uses the "b" digit images and three slots, ones first; more than three digits shows
			// only the lowest three.
			string[] max_lv_object = {"num_b_001", 
				 "num_b_010", 
				 "num_b_100"};

			AbsoluteLayout max_lv = (AbsoluteLayout)layout.Root.FindViewByExId( "root_sinkaen2_max_num" );
			ImageView pic;
			int length = num.ToString().Length; //数字の桁数

			//全ての非表示
			for( int i = 0; i < max_lv_object.Length; i++ )
			{
				pic = (ImageView)max_lv.FindViewById( max_lv_object[i] );
				pic.Show = false;
			}
			//後ろから表示するようにする
			for( int i = 0; i < length; i++ )
			{
				if( i >= max_lv_object.Length )
					break;
				pic = (ImageView)max_lv.FindViewById( max_lv_object[i] );
				pic.Show = true;
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_b_0" + (num % 10) ) );
				num /= 10;
			}
		}

		//===================================================================================================
		/*!
         *  @brief		HPの設定
         *  @param[in]	num		HP					
         *  @return 	なし
         */
		//===================================================================================================
		public void SetHpNum( int num )
		{
			// HP uses the same six-slot ones-first layout and "a" digit images as the cost.
			string[] hp_object = {"num_a_000001", 
				"num_a_000010", 
				"num_a_000100", 
				"num_a_001000", 
				"num_a_010000",
				"num_a_100000"};

			AbsoluteLayout hp = (AbsoluteLayout)layout.Root.FindViewByExId( "root_sinkaen2_hp_num" );
			ImageView pic;
			int length = num.ToString().Length; //数字の桁数

			//全ての非表示
			for( int i = 0; i < hp_object.Length; i++ )
			{
				pic = (ImageView)hp.FindViewById( hp_object[i] );
				pic.Show = false;
			}
			//後ろから表示するようにする
			for( int i = 0; i < length; i++ )
			{
				if( i >= hp_object.Length )
					break;
				pic = (ImageView)hp.FindViewById( hp_object[i] );
				pic.Show = true;
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_a_0" + (num % 10) ) );
				num /= 10;
			}
		}

		//===================================================================================================
		/*!
         *  @brief		攻撃力の設定
         *  @param[in]	num		攻撃力					
         *  @return 	なし
         */
		//===================================================================================================
		public void SetAtkNum( int num )
		{
			// Attack follows the same six-slot pattern as the cost and HP setters, under its own
			// "atk" container.
			string[] atk_object = {"num_a_000001", 
				"num_a_000010", 
				"num_a_000100", 
				"num_a_001000", 
				"num_a_010000",
				"num_a_100000"};

			AbsoluteLayout atk = (AbsoluteLayout)layout.Root.FindViewByExId( "root_sinkaen2_atk_num" );
			ImageView pic;
			int length = num.ToString().Length; //数字の桁数

			//全ての非表示
			for( int i = 0; i < atk_object.Length; i++ )
			{
				pic = (ImageView)atk.FindViewById( atk_object[i] );
				pic.Show = false;
			}
			//後ろから表示するようにする
			for( int i = 0; i < length; i++ )
			{
				if( i >= atk_object.Length )
					break;
				pic = (ImageView)atk.FindViewById( atk_object[i] );
				pic.Show = true;
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_num_a_0" + (num % 10) ) );
				num /= 10;
			}
		}

		//============================================================
		/*
		*@brief  属性の設定
		*@param  type	属性
		*@retval なし
		*/
		//============================================================
		public void SetType( BelratorGlobal.emElement type )
		{
			// The element's numeric value is formatted with two digits, so 3 selects
			// "common_icon_type_l_03".
			int i = (byte)type;
			ImageView pic = (ImageView)layout.Root.FindViewByExId( "root_sinkaen2_type" );
			pic.SetTexture( uvMan.GetTexUVList( "common_00_pack" ), uvMan.GetUVData( "common_icon_type_l_" + i.ToString( "D02" ) ) );
		}

		//===================================================================================================
		/*!
         *  @brief		レアリティ
         *  @param[in]	rarity		レアリティ値
         *  @param[in]	monster_id	モンスターID
         *  @return 	なし
         */
		//===================================================================================================
		public void SetRarity( int rarity, int monster_id )
		{
			// A rarity above 9 leaves every star untouched.
			if( rarity > RARITY_MAX )
				return;

			int rarity_max = Singleton<BelratorGlobal>.Instance.GetMonsterRarityMax( monster_id );

			for( int j = 1; j <= RARITY_MAX; j++ )
			{
				ImageView pic = (ImageView)layout.Root.FindViewByExId( "root_sinkaen2_rare" + j );

				// Stars above the monster's own maximum rarity are hidden; this loop never sets
				// Show back to true.
				if( j > rarity_max )
					pic.Show = false;
			}

			// Stars 1 to rarity get the lit image, and stars between rarity and the maximum keep
			// their current look; for example, rarity 3 with a maximum of 5 hides stars 6 to 9,
			// lights 1 to 3, and leaves 4 and 5 as they were.
			for( int i = 1; i <= rarity; i++ )
			{
				ImageView pic = (ImageView)layout.Root.FindViewByExId( "root_sinkaen2_rare" + i );
				pic.SetTexture( uvMan.GetTexUVList( "summon_03_pack" ), uvMan.GetUVData( "summon_rare_02_eff" ) );
			}
		}

		//===================================================================================================
		/*!
         *  @brief		スキル/アビリティの設定
         *  @param[in]	index	画面に配置した順番
         *  @param[in]	id		id
         *  @return 	なし
         */
		//===================================================================================================
		public void SetSkillData( int index, int id )
		{
			// A negative ID hides that row; index must be 0 to 2, since m_Ability holds three
			// rows.
			if( id < 0 )
			{
				m_Ability[index].Off();
			}
			else
			{
				m_Ability[index].In();

				// スキル
				string name;
				string label;
				string skill;
				// Index 0 reads quick magic and index 1 charge magic; any other index is treated
				// as an ability, and each case uses its own message group, key prefix and comment
				// builder.
				switch( index )
				{
					case 0:
						name = "Qm_name";
						label = "qm_id_";
						skill = Singleton<BelratorGlobal>.Instance.CreateQuickMagicComment( id );
						break;
					case 1:
						name = "Cm_name";
						label = "cm_id_";
						skill = Singleton<BelratorGlobal>.Instance.CreateChargeMagicComment( id );
						break;
					default:
						name = "Ab_name";
						label = "ab_id_";
						skill = Singleton<BelratorGlobal>.Instance.CreateAbilityComment( id );
						break;
				}
				// The name key is the prefix plus the ID; for example, index 0 with ID 12 looks up
				// "qm_id_12" in "Qm_name".
				m_Ability[index].SetSkillName( Singleton<MessageManager>.Instance.GetMessage( name, label + id ) );
				m_Ability[index].SetSkillText( skill );
			}
		}

		#region 制御クラスよりの要求系

		//============================================================
		/*
		*@brief  通常のコールバック設定
		*@param  なし
		*@retval なし
		*/
		//============================================================
		public void SetDelegate( InputDelegate clDelegate )
		{
			m_delegate = clDelegate;
		}

		#endregion
	}
}
