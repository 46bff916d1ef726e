/*
 * Builds the party edit status panel: a character icon, a book button, a leader badge and two
 * alternative detail views. View A shows stats and view B shows description text. SetDispType
 * switches views by bringing one in and turning the other off, and In always starts on view A. The
 * panel reports a change request when the icon is pressed or the book button reports an off edge.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor {
	public class clQGuiPartyEditStatus : clQGuiBase
	{
		clQGuiPartyEditStatusTypeA m_Status;
		clQGuiPartyEditStatusTypeB m_Ability;
		
		clQGuiCharacter		m_Character;
		clQGuiPartyEditBookButton m_BookButton;

		ImageView m_Leader;
	
		public clQGuiPartyEditStatus() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			{
				var fi = new clQGuiBase.AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_edit_1_layout";
				fi.pack_list.Add( "party_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			{
				var fi = new clQGuiBase.AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.bundle_file_info_list.Add( fi );
			}
			
			m_Status = new clQGuiPartyEditStatusTypeA();
			AddChild( "sw_edit_type_a", m_Status );
			m_Ability = new clQGuiPartyEditStatusTypeB();
			AddChild( "sw_edit_type_a", m_Ability );
			m_Character = new clQGuiCharacter();
			AddChild( "ch", m_Character );

			m_BookButton = new clQGuiPartyEditBookButton();
			AddChild( "base", m_BookButton );
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();
			m_Leader = (ImageView)layout.Root.FindViewById( "leader_base" );
			// The icon starts in the loading state as soon as the layout is ready. It stays that
			// way until SetLoading(false) is called.
			SetLoading( true );
		}

		/// <summary>
		/// Clears icon data and shows the book button only when enable is false, so the button
		/// follows the inverse of the flag.
		/// </summary>
		public void SetEnableChara( bool enable )
		{
			m_Character.HideIconData();
			m_BookButton.SetEnable( !enable );
		}

		public void HideParamIcon()
		{
			m_Character.HideRarity();
			m_Character.HideStatus();
		}

		public void SetRarity(int rarity)
		{
			m_Character.SetRarity(rarity);
		}

		public override void In()
		{
			base.In();
			SetDispType( enPartyEditDispType.eDispType_A );
		}

		public override void Out()
		{
			base.Out();
		}

		protected override void DoUpdate()
		{
			base.DoUpdate();
		}

		public void SetLoading( bool is_loading )
		{
			m_Character.SetDispLoading( is_loading );
		}

		public void SetLeader( bool is_leader )
		{
			m_Leader.IsRender = is_leader;
		}

		public bool IsPushCharaChange()
		{
			// Both inputs are read into locals before combining, so short-circuiting never skips
			// the book button query.
			bool push = m_Character.IsPress();
			bool book = m_BookButton.GetOffEdge();

			return push || book;
		}

		public bool IsPushCharaInfo()
		{
			return m_Character.IsLongTap();
		}

		public clQGuiPartyEditStatusTypeA Status {
			get {
				return m_Status;
			}
		}

		public clQGuiPartyEditStatusTypeB Ability {
			get {
				return m_Ability;
			}
		}

		/// <summary>
		/// Types other than A and B leave both views as they are.
		/// </summary>
		public void SetDispType ( enPartyEditDispType type )
		{
			switch ( type )
			{
				case enPartyEditDispType.eDispType_A:
					m_Status.In();
					m_Ability.Off();
				break;
				case enPartyEditDispType.eDispType_B:
					m_Ability.In();
					m_Status.Off();
				break;
			}
		}

		public void SetCharaTexture( int monster_id )
		{
			// Only the last four decimal digits are kept, e.g. 20101 becomes 101.
			monster_id %= 10000;
			m_Character.SetCharacter( monster_id );
		}

		public void SetCharacter( int monster_id )
		{
			// キャラクターをセットする
			m_Character.SetCharacter( monster_id );
		}
	}

	/// <summary>
	/// Book button of the panel. Unlike the slot button, SetEnable here toggles the enabled flag of
	/// the whole layout root.
	/// </summary>
	class clQGuiPartyEditBookButton : clQGuiButton
	{
		public clQGuiPartyEditBookButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			{
				var fi = new clQGuiBase.AssetBundleFileInfo();
				fi.bundle = "Layout_party2";
				fi.layout = "party2_sw_btn_set_anim_layout";
				fi.anim_list.Add( "party2_sw_btn_set_anim_anim" );
				fi.pack_list.Add( "party_pack" );
				this.AddBundleFileInfo( fi );
			}
			
			{
				var fi = new clQGuiBase.AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add( "common_00_pack" );
				this.AddBundleFileInfo( fi );
			}
			
		}

		public void SetEnable( bool is_enable )
		{
			this.layout.Root.enabled = is_enable;
		}
	}
}
