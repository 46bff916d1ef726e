/*
 * Icon buttons for the party screens. Three of them, clQGuiBaseIconButton, clQGuiCharaIconButton
 * and clQGuiCharaStatPanel, wrap a clQGuiCharacter child and pass their setters straight through
 * to it, while clQGuiItemIconButton wraps a clQGuiItem. Each loads its own animated layout from
 * the party bundle plus the common pack in Awake. The two icon buttons reduce character IDs modulo
 * 10000 before display, but the stat panel passes its ID unchanged. The stat panel can also put
 * its ability-synthesis flags back to their defaults when it is released.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    //-------------------------------------------------------------------------
    // キャラ強化素材選択ボタン
    //-------------------------------------------------------------------------
    public class clQGuiBaseIconButton : clQGuiButton
    {
        /// <summary>
        /// Created in Awake, so every setter in this class needs Awake to have run first.
        /// </summary>
        private clQGuiCharacter m_character;
        private AssetBundleRequest m_req;

        public clQGuiBaseIconButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

        protected override void Awake()
        {
			clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

			info.bundle		= "Layout_party2";
			info.layout		= "party2_sw_btn_kyo_ch_anim_layout";
			info.anim_list.Add( "party2_sw_btn_kyo_ch_anim_anim" );
			info.pack_list.Add( "party_pack" );

			base.bundle_file_info_list.Add( info );
			{
				clQGuiBase.AssetBundleFileInfo info2 = new  clQGuiBase.AssetBundleFileInfo();

				info2.bundle		= "Layout_common";
				info2.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info2 );
			}

			// アイコン読み込む
			m_character			= new clQGuiCharacter();
			base.AddChild( "ch", m_character );
		}

		public override void	Delete()
		{
			// Delete does nothing while m_inhibite_delete is set, so the base deletion is skipped
			// entirely.
			if( m_inhibite_delete )	return;

            base.Delete();
		}

		public void SetFavorite(bool favorite)
		{
			m_character.SetDispFavorite(favorite);
		}

		public void SetCheckBox(bool check)
		{
			m_character.SetDispCheckbox(check);
		}

		public void SetRarity(int rarity)
		{
			// One rarity value feeds both the character rarity and the rarity display.
			m_character.SetCharaRarity(rarity);
			m_character.SetRarity(rarity);
		}

		public void SetType(Game.BelratorGlobal.emElement type)
		{
			m_character.SetCharaElement(type);
		}

		public void SetBaseText(string base_text, string lv_text)
		{
			// Sets two separate text views: the base label and the level label.
			SetText( "sw_kyo_ch_kyo_base", base_text );
            SetText( "sw_kyo_ch_kyo_lv", lv_text );
		}

		public void	SetTexture( int id )
		{
			// Only the last four digits pick the image, so id 21005 is passed on as 1005.
			id %= 10000;
			m_character.SetCharacter( id );
		}

        public void SetShowIcon(bool show)
        {
            m_character.SetShowIcon(show);
        }

		public void HideIconData()
		{
			m_character.HideIconData();
		}

		public ImageView GetIconClone()
		{
			return m_character.GetIconClone();
		}

		// クランクのテクスチャは不要
		public void HideParamIcon()
		{
			// Hides both the rarity and the status displays of the wrapped icon.
			m_character.HideRarity();
			m_character.HideStatus();
		}
    }    // public class clQGuiBaseIconButton {}

    //-------------------------------------------------------------------------
    // 旧キャラ選択
    //-------------------------------------------------------------------------
    public class clQGuiCharaIconButton : LandeLor.clQGuiButton
    {
		private clQGuiCharacter	m_character;
		private AssetBundleRequest	m_req;
		public	clQGuiCharacter	Icon{ get { return m_character; } }

		/// <summary>
		/// Wraps the icon passed in, or a new one when none is given. Unlike clQGuiBaseIconButton,
		/// the child is added in the constructor rather than in Awake.
		/// </summary>
		public clQGuiCharaIconButton( clQGuiCharacter Icon = null, LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT ) : base(layer)
		{
			m_character = Icon;
			if( m_character == null )
			{
				m_character = new clQGuiCharacter();
			}
			AddChild( "sozai", m_character );
		}

        protected override void Awake()
        {
			clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

			info.bundle		= "Layout_party2";
			info.layout		= "party2_sw_btn_kyo_sozai_anim_layout";
			info.anim_list.Add( "party2_sw_btn_kyo_sozai_anim_anim" );
			info.pack_list.Add( "party_pack" );

			base.bundle_file_info_list.Add( info );
			{
				clQGuiBase.AssetBundleFileInfo info2 = new  clQGuiBase.AssetBundleFileInfo();

				info2.bundle		= "Layout_common";
				info2.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info2 );
			}
		}

		public override void	Delete()
		{
			if( m_inhibite_delete )	return;

            base.Delete();
		}

		public void	SetTexture( int id )
		{
			// The same reduction as in clQGuiBaseIconButton: 21005 becomes 1005.
			id %= 10000;
			m_character.SetCharacter( id );
		}

		public void SetFavorite(bool favorite)
		{
			m_character.SetDispFavorite(favorite);
		}

		public void SetCheckBox(bool check)
		{
			m_character.SetDispCheckbox(check);
		}
		public bool GetCheckState()
		{
			// Reads the checkbox state back from the icon, so it reflects the last SetCheckBox
			// call on either class that wraps it.
			return m_character.GetDispCheckbox();
		}

		public void SetRarity(int rarity)
		{
			m_character.SetCharaRarity(rarity);
			m_character.SetRarity(rarity);
		}

		public void SetLv(int lv)
		{
			m_character.SetLv(lv);
		}

		public void SetHp(int hp)
		{
			m_character.SetHp(hp);
		}

		public void SetAtk(int atk)
		{
			m_character.SetAtk(atk);
		}

		public void SetCost(int cost)
		{
			m_character.SetCost(cost);
		}
		public void HideParamIcon()
		{
			m_character.HideRarity();
			m_character.HideStatus();
		}

		public void SetType(Game.BelratorGlobal.emElement type)
		{
			m_character.SetCharaElement(type);
		}

		public void HideIconData()
		{
			m_character.HideIconData();
		}
		public ImageView GetIconClone()
		{
			return m_character.GetIconClone();
		}
		public void	SetDropButton()
		{
			m_character.SetDropButton();
		}

		/// <summary>
		/// The button counts as waiting for as long as its icon's IsNone is true.
		/// </summary>
		public override bool	IsWaiting(){ return m_character.IsNone(); }

		#region アビリティ合成の為のパネル状態設定

		// 選択可能か
		public void	SetSelectable( bool is_selectable )
		{
			m_character.SetSelectable( is_selectable );
		}

		// コストオーバーしているか
		public void	SetCostOver( bool isOver )
		{
			m_character.SetCostOver( isOver );
		}

		// 消えかけパネルか
		public void	SetGrayOut( bool isOut )
		{
			m_character.SetGrayOut( isOut );
		}

		// アビリティ使用中か
		public void	SetAbilityUse( bool isUse )
		{
			m_character.SetAbilityUse( isUse );
		}

		// パーティ編成中か
		public void	SetInParty( bool isParty ){ m_character.SetInParty( isParty ); }
		#endregion
	}    // public class clQGuiCharaIconButton : LandeLor.clQGuiButton {}

    //-------------------------------------------------------------------------
    // クランク選択
    //-------------------------------------------------------------------------
    public class clQGuiCharaStatPanel : LandeLor.clQGuiButton
    {

		private clQGuiCharacter	m_Icon;
		public clQGuiCharacter	Icon{ get { return m_Icon; } }

		/// <summary>
		/// Same construction as clQGuiCharaIconButton, but the icon is attached under the child
		/// name "status".
		/// </summary>
		public clQGuiCharaStatPanel( clQGuiCharacter Icon = null, LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT ) : base(layer)
		{
			m_Icon = Icon;
			if( m_Icon == null )
			{
				m_Icon = new clQGuiCharacter();
			}
			AddChild( "status", m_Icon );
		}

        protected override void Awake()
        {
			clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

			info.bundle		= "Layout_party2";
			info.layout		= "party2_sw_btn_kyo_status_anim_layout";
			info.anim_list.Add( "party2_sw_btn_kyo_status_anim_anim" );
			info.pack_list.Add( "party_pack" );

			base.bundle_file_info_list.Add( info );
			{
				clQGuiBase.AssetBundleFileInfo info2 = new  clQGuiBase.AssetBundleFileInfo();

				info2.bundle		= "Layout_common";
				info2.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info2 );
			}
		}

		public void SetLv(int lv)
		{
			m_Icon.SetLv(lv);
		}

		public void SetHp(int hp)
		{
			m_Icon.SetHp(hp);
		}

		public void SetAtk(int atk)
		{
			m_Icon.SetAtk(atk);
		}

		public void SetCost(int cost)
		{
			m_Icon.SetCost(cost);
		}

		public void SetRarity(int rarity)
		{
			m_Icon.SetRarity(rarity);
		}

		public void SetFavorite(bool favorite)
		{
			m_Icon.SetDispFavorite(favorite);
		}

		public void SetType( Game.BelratorGlobal.emElement type)
		{
		}

		public void SetCheckBox(bool check)
		{
			m_Icon.SetDispCheckbox(check);
		}
		public bool GetCheckBox()
		{
			return m_Icon.GetDispCheckbox();
		}

		/// <summary>
		/// Unlike the icon buttons, the id is passed on without the modulo 10000 reduction.
		/// </summary>
		public void	SetTexture( int id )
		{
			m_Icon.SetCharacter( id );
		}

		#region アビリティ合成の為のパネル状態設定

		// 選択可能か
		public void	SetSelectable( bool is_selectable )
		{
			m_Icon.SetSelectable( is_selectable );
		}

		// コストオーバーしているか
		public void	SetCostOver( bool isOver )
		{
			m_Icon.SetCostOver( isOver );
		}

		// アビリティ使用中か
		public void	SetAbilityUse( bool isUse )
		{
			m_Icon.SetAbilityUse( isUse );
		}

		// パーティ編成中か
		public void	SetInParty( bool inParty ){ m_Icon.SetInParty( inParty ); }

		/// <summary>
		/// Puts the flags back to selectable, not over cost, no ability in use, not in the party
		/// and unchecked, but only when the icon has been initialized. The panel is turned off in
		/// either case.
		/// </summary>
		public void	ReleasePanel()
		{
			if( m_Icon.IsInitialize == true )
			{
				SetSelectable( true );
				SetCostOver( false );
				SetAbilityUse( false );
				SetInParty( false );
				SetCheckBox( false );
			}

			Off();
		}

		// パネルのリセット
		public void	ClearDispData()
		{
			m_Icon.ClearDispStyle();
		}
		#endregion
	}    // public class clQGuiCharaStatPanel : LandeLor.clQGuiButton {}

    //-------------------------------------------------------------------------
    // 素材アイテム選択
    //-------------------------------------------------------------------------
    public class clQGuiItemIconButton : clQGuiButton
    {
		private clQGuiItem	m_Icon;

		public clQGuiItemIconButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

		protected override void	Awake()
		{
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_party2";
				info.layout		= "party2_sw_btn_kyo_item_anim_layout";
				info.anim_list.Add( "party2_sw_btn_kyo_item_anim_anim" );
				info.pack_list.Add( "party_pack" );

				base.bundle_file_info_list.Add( info );
			}
			{
				clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

				info.bundle		= "Layout_common";
				info.pack_list.Add( "common_00_pack" );

				base.bundle_file_info_list.Add( info );
			}

			// アイコン読み込む
			m_Icon			= new clQGuiItem();
			AddChild( "item", m_Icon );
		}

		public void	SetTextue( TexUVList list, TexUVData data )
		{
			m_Icon.SetItemTexture( list, data );
		}

		public void	SetNum( int now, int necessary )
		{
			// The icon is given -1 as its own count, and the two numbers are shown in this
			// button's text view instead.
			m_Icon.SetItemNum( -1 );

            string baseText = MessageManager.Instance.GetMessage("T_Party", "party_org_evo_num");
            // The T_Party message party_org_evo_num is filled with now and then necessary through
            // TextReplace.Num, for example 2 and 5.
            SetText("sw_kyo_item_kyo_itemnum", TextReplace.Instance.Num( baseText, new int[]{ now, necessary }) );
		}
		public void	SetGrayOut( bool isGrayOut )
		{
			m_Icon.SetGrayOut( isGrayOut );
		}
	}

}	//	namespace LandeLor
