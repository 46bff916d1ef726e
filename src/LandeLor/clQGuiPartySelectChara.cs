/*
 * Shows one party member slot: an element circle, a tag and a standing character image, with a
 * loading indicator while the image is not ready. SetCharacter fills the slot from the monster
 * table. When the stand icon texture list is not available yet, the monster id is kept in
 * m_CharaTexWait, and DoUpdate retries every frame until the list appears, then swaps the loading
 * indicator for the image. Clear and SetCharacter(-1) return the slot to its empty look.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	class clQGuiPartySelectChara : clQGuiBase
	{
		/// <summary>
		/// -1 marks no pending texture load. It is also passed to the tag, where any value other
		/// than 0 or 1 hides it.
		/// </summary>
		private const int CHARATEXWAIT_NOACTION = -1;
		private const int CHARAVIEW_NUM = 4;

		private clQGuiCharacterLoading m_Loading;
		private clQGuiPartySelectCharaTag m_Tag;
		private ImageView m_CharaView;
		private ImageView m_circle;
		private bool m_IsSetMonster;
		private int m_CharaTexWait = CHARATEXWAIT_NOACTION;

		public bool m_enable = true;

		public clQGuiPartySelectChara() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_swtex_sel_p_ch_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
			
			AssetBundleFileInfo Other = new AssetBundleFileInfo();
			Other.bundle = "Layout_common";
			Other.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( Other );
			
			m_Tag = new clQGuiPartySelectCharaTag();
			AddChild( "tag", m_Tag );

			m_Loading = new clQGuiCharacterLoading();
			AddChild( "load", m_Loading );
		}
		
		protected override void Initialize()
		{
			// The view name ends in CHARAVIEW_NUM, so this finds "ch_tex_4".
			m_CharaView = (ImageView)layout.FindViewById( "ch_tex_" + CHARAVIEW_NUM );
			m_circle = (ImageView)layout.FindViewById( "circle" );
			m_Loading.SetEnable( false );
			m_Tag.SetTag( CHARATEXWAIT_NOACTION );
			m_CharaView.enabled = false;
			SetCircle( 0 );
		}
		
		protected override void DoUpdate(){
			base.DoUpdate();
			UpdateCharaTexSet();
		}
		
		/// <summary>
		/// A slot with m_enable false stays hidden when its page opens.
		/// </summary>
		public override void In()
		{
			if( m_enable ){
				base.In();
			}
		}

		/// <summary>
		/// Values 1 to 4 pick their element circle, and 0 or any other value shows circle0. The
		/// texture is set only when both lookups succeed.
		/// </summary>
		public void SetCircle( int element ){
			TexUVList tex_uv_list = null;
			TexUVData tex_uv_data = null;
			switch(element)
			{
				case 1:	//	auto
					tex_uv_data = uvMan.GetTextureData("party_sel_circle1", out tex_uv_list);
					break;
				case 2:	//	aqua
					tex_uv_data = uvMan.GetTextureData("party_sel_circle2", out tex_uv_list);
					break;
				case 3:	//	flash
					tex_uv_data = uvMan.GetTextureData("party_sel_circle3", out tex_uv_list);
					break;
				case 4:	//	ash
					tex_uv_data = uvMan.GetTextureData("party_sel_circle4", out tex_uv_list);
					break;
				default:
					tex_uv_data = uvMan.GetTextureData("party_sel_circle0", out tex_uv_list);
					break;
			}
			if( tex_uv_list != null && tex_uv_data != null ){
				m_circle.SetTexture( tex_uv_list ,tex_uv_data );
			}
		}

		public void SetElement( int element ){
			// Only values 1 to 4 reach the enum overload.
			if( element <= 0 )
			{
				return;
			}
			if( element >= 5 )
			{
				return;
			}
			BelratorGlobal.emElement pe = (BelratorGlobal.emElement)(byte)(element);
			SetElement(pe);
		}
		
		public void SetElement( BelratorGlobal.emElement element ){
		}

		public void SetCharacter( int monster_id )
		{
			if( monster_id == -1 )
			{
				m_IsSetMonster = false;
				m_CharaTexWait = CHARATEXWAIT_NOACTION;
				SetDispLoading( false );
				SetCircle( 0 );	// 認識不可能な値を入れると 0番目が表示される
				
				m_CharaView.enabled = false;
			}else{
				m_IsSetMonster = true;
				ExcelDataStructure.stMonsterList m = BelratorGlobal.Instance.GetExcelMonsterData( monster_id );
				// A missing table entry returns before any view changes, with m_IsSetMonster
				// already true.
				if( m == null )
				{
					return;
				}
				SetElement( m.m_element_no );
				SetCircle( m.m_element_no );
				TexUVList uvlist = BelratorGlobal.Instance.GetIconTextureManager().GetStandIconTexList( monster_id );
				if( uvlist != null )
				{
					SetDispLoading( false );
					m_CharaTexWait = CHARATEXWAIT_NOACTION;
					{
						SetCharaTexture( 3, uvlist, uvlist.GetUVData( "body_0001" ) );
					}
				}else{
					// Without the texture list, the id waits in m_CharaTexWait for
					// UpdateCharaTexSet to retry.
					SetDispLoading( true );
					m_CharaTexWait = monster_id;
				}
			}
		}

		private void UpdateCharaTexSet(){
			if( m_CharaTexWait != CHARATEXWAIT_NOACTION )
			{
				TexUVList uvlist = BelratorGlobal.Instance.GetIconTextureManager().GetStandIconTexList( m_CharaTexWait );
				if( uvlist != null )
				{
					SetDispLoading( false );
					{
						SetCharaTexture( 3, uvlist, uvlist.GetUVData( "body_0001" ) );
					}
					// Cleared only after a successful set, so the retries stop once the image is
					// shown.
					m_CharaTexWait = CHARATEXWAIT_NOACTION;
				}
			}
		}

		public void SetCharaTexture( int size, TexUVList uvlist, TexUVData uvdata )
		{
			m_CharaView.enabled = true;
			m_CharaView.SetTexture( uvlist, uvdata );
		}

		public void SetTag( int type )
		{
			m_Tag.SetTag( type );
		}

		/// <summary>
		/// The character image and the loading indicator are shown alternately.
		/// </summary>
		public void SetDispLoading( bool is_disp )
		{
			m_CharaView.enabled = !is_disp;
			m_Loading.SetEnable( is_disp );
		}

		public void Clear()
		{
			m_Tag.SetTag( CHARATEXWAIT_NOACTION );
			m_IsSetMonster = false;
			m_CharaTexWait = CHARATEXWAIT_NOACTION;
			SetDispLoading( false );
			SetCircle( 0 );	// 認識不可能な値を入れると 0番目が表示される
			m_CharaView.enabled = false;
		}
	}
}
