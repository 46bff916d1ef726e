/*
 * A party menu screen with one root layout and six child buttons that share a single button
 * layout. Awake queues the bundles, creates the buttons and attaches them as children. Initialize
 * then gives each button its caption image, picking the button by its enPartyMenuContent value,
 * and GetButton uses the same values so callers can fetch the button for a menu entry.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	//-------------------------------------------------------------------------
	// パーティメニュー画面
	//-------------------------------------------------------------------------
	public class clQGuiPartyMenu : clQGuiBase
	{
		/// <summary>
		/// Every enPartyMenuContent value used as an index in Initialize or GetButton must be below
		/// this count, or the array access throws.
		/// </summary>
		private const int		BUTTON_NUM	= 6;

		private clQGuiButton[]		m_button;

		public clQGuiPartyMenu() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

        protected override void Awake()
        {
            {
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_party2";
				info.layout		= "party2_root_menu_layout";
				info.pack_list.Add( "party_pack" );

				base.bundle_file_info_list.Add( info );
			}
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_common";
				info.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info );
			}

            m_button = new clQGuiButton[BUTTON_NUM];
			
			for (int i = 0; i < BUTTON_NUM; i++)
			{
                m_button[i] = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
				{
					clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();
		
					info.bundle		= "Layout_party2";
					info.layout		= "party2_sw_btn_menu_anim_layout";
					info.anim_list.Add( "party2_sw_btn_menu_anim_anim" );
					info.pack_list.Add( "party_pack" );
					m_button[i].AddBundleFileInfo( info );
				}
				{
					clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();
		
					info.bundle		= "Layout_common";
					info.pack_list.Add( "common_00_pack" );

					base.bundle_file_info_list.Add( info );
				}
				
				// Children are named "btn_" plus two digits, so i = 3 gives "btn_03".
				AddChild("btn_" + i.ToString("D2"), m_button[i]);
			}
        }

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Each call swaps the image of the view named btn_txt inside that button, taking the
			// texture from party_pack.
			m_button[(int)enPartyMenuContent.Pasive].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt1" );
			m_button[(int)enPartyMenuContent.Evolution].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt2" );
			m_button[(int)enPartyMenuContent.Selle].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt3" );
			m_button[(int)enPartyMenuContent.ShortCut].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt4" );
			m_button[(int)enPartyMenuContent.Favorite].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt5" );
			m_button[(int)enPartyMenuContent.Refine].ChengeTexture( "btn_txt", "party_pack", "party_menu_btn_txt6" );
		}

        public override void In()
        {
            base.In();
        }

		protected override void DoUpdate()
		{
            base.DoUpdate();
        }

        public clQGuiButton GetButton(enPartyMenuContent type)
        {
            // The enum value is used directly as the array index, so it must lie between 0 and
            // BUTTON_NUM - 1.
            return m_button[(int)type];
        }
	}
}	//	namespace LandeLor
