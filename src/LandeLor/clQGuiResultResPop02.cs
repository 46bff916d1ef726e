/*
 * Three-slot reward panel for the second result popup, together with the panel class each slot
 * uses. The outer class creates panels named "kakutoku_01" to "kakutoku_03" and hides them all in
 * Initialize. Any setter that writes to a slot shows it, so only slots that received data become
 * visible. Each panel holds one character icon and one item icon and shows only the one used by
 * the last icon setter. The panel's label text is set separately and does not change which icon
 * shows.
 */
using LandeLor.Game;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiResultResPop02 : clQGuiBase
	{
		/// <summary>
		/// Fixes the slot count; the range-checked setters ignore any index outside 0 to 2.
		/// </summary>
		private const int REWARD_NUM = 3;
		private clQGuiResultResPop02Panel[] m_Panel;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiResultResPop02"/> class.
		/// </summary>
		public clQGuiResultResPop02( ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_respop_02_layout";
			fileInfo.pack_list.Add( "result_pack" );
			bundle_file_info_list.Add( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			m_Panel = new clQGuiResultResPop02Panel[ REWARD_NUM ];
			for ( int i = 0; i < REWARD_NUM; i++ )
			{
				m_Panel[i] = new clQGuiResultResPop02Panel();
				// Names start at 01, so slot index 0 maps to child "kakutoku_01".
				AddChild( "kakutoku_0"+(i+1), m_Panel[i] );
			}
		}


		/// <summary>
		/// Initializes the child.
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			for ( int i = 0; i < REWARD_NUM; i++ )
			{
				// Every slot starts hidden, so a slot shows only after a setter has written to it.
				m_Panel[i].SetEnable( false );
			}
			
		}

		public void SetRewardText( int index, string text )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			m_Panel[index].SetText( text );

			// Writing text alone reveals the slot, even when no icon has been set for it.
			this.SetRewardEnable( index, true );
		}

		public void SetItemById( int index, int type, int id )
		{
			// Shows the item icon and hides the character icon in this slot, then makes the slot
			// visible.
			m_Panel[index].SetItem( type, id );
			this.SetRewardEnable( index, true );
		}

		public void SetCharaById( int index, int monster_id )
		{
			m_Panel[index].SetChara( monster_id );
			this.SetRewardEnable( index, true );
		}

		public void SetItemTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			m_Panel[index].SetItemTexture( uvlist, uvdata );
			this.SetRewardEnable( index, true );
		}

		public void SetCharaElement( int index, BelratorGlobal.emElement element )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			m_Panel[index].SetCharaElement( element );
			this.SetRewardEnable( index, true );
		}

		public void SetCharaTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			m_Panel[index].SetCharaTexture( uvlist, uvdata );
			this.SetRewardEnable( index, true );
		}

		public void SetCharaFrameType( int index, int type  )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			m_Panel[index].SetCharaFrame( type );
			this.SetRewardEnable( index, true );
		}

		
		public void SetRewardEnable( int index, bool is_enable )
		{
			if ( index < 0 || index >= REWARD_NUM )
			{
				return ;
			}
			// Every setter above ends by calling this with true, so hiding a slot happens only
			// through a direct call here or through Initialize.
			m_Panel[index].SetEnable( is_enable );
		}
	}

	//==================================================================
	// クエスト報酬パネル.
	//==================================================================
	internal class clQGuiResultResPop02Panel : clQGuiBase
	{
		/// <summary>
		/// These two icons share one slot; each setter below enables one and disables the other.
		/// </summary>
		private clQGuiCharacter m_Chara;
		private clQGuiItem m_Item;

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiResultResPop02Panel"/> class.
		/// </summary>
		public clQGuiResultResPop02Panel( ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_kakutoku_layout";
			fileInfo.pack_list.Add( "result_pack" );
			bundle_file_info_list.Add( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			m_Chara = new clQGuiCharacter();
			AddChild( "ch", m_Chara );
			m_Item = new clQGuiItem();
			AddChild( "item", m_Item );
		}

		protected override void Initialize()
		{
			// Sets the character icon up for display before any setter runs: NoUseLoading is
			// called, and favorite, checkbox, status and rarity are hidden.
			m_Chara.NoUseLoading();
			m_Chara.SetDispFavorite( false );
			m_Chara.SetDispCheckbox( false );
			m_Chara.HideStatus();
			m_Chara.HideRarity();
			m_Item.SetItemNum( -1 );

			// The label and its shadow copy both get best fit, so the pair is treated alike
			// whatever length SetText writes.
			var text01 = (TextView)layout.Root.FindViewByExId( "sw_kakutoku_kakutokunum" );
			var text02 = (TextView)layout.Root.FindViewByExId( "sw_kakutoku_kakutokunum_shadow" );
			text01.IsUseBestFit = true;
			text02.IsUseBestFit = true;

		}

		public void SetItem( int item_type, int item_id )
		{
			m_Item.SetItemById( item_type, item_id );
			m_Item.SetEnable( true );
			m_Chara.SetEnable( false );
			// Only the item paths clear the character's icon data; the character paths leave the
			// item's data in place.
			m_Chara.HideIconData();
		}

		public void SetChara( int monster_id )
		{
			m_Chara.SetCharacter( monster_id );
			m_Item.SetEnable( false );
			m_Chara.SetEnable( true );
		}

		public void SetText( string text )
		{
			// Calls the inherited two-argument SetText with the label id; the one-argument
			// overload here only wraps it.
			SetText( "sw_kakutoku_kakutokunum", text );
		}

		public void SetItemTexture( TexUVList uvlist, TexUVData uvdata)
		{
			m_Item.SetItemTexture( uvlist, uvdata );
			m_Item.SetEnable( true );
			m_Chara.SetEnable( false );
			m_Chara.HideIconData();
		}
		
		public void SetCharaElement( BelratorGlobal.emElement element )
		{
			m_Chara.SetCharaElement( element );
			m_Item.SetEnable( false );
			m_Chara.SetEnable( true );
		}
		
		public void SetCharaTexture( TexUVList uvlist, TexUVData uvdata)
		{
			m_Chara.SetCharaTexture( uvlist, uvdata );
			m_Item.SetEnable( false );
			m_Chara.SetEnable( true );
		}
		
		public void SetCharaFrame( int type )
		{
			m_Chara.SetCharaFrame( type );
			m_Item.SetEnable( false );
			m_Chara.SetEnable( true );
		}
		
		public void SetEnable( bool is_enable )
		{
			// nouse is set to the opposite of the flag, so it changes together with the layout's
			// visibility.
			layout.Root.enabled = is_enable;
			nouse = !is_enable;
		}
	}
}
