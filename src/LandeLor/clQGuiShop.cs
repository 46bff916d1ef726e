/*
 * Shop screen with three purchase buttons named "base_00" to "base_02", driven by a phase switch
 * in DoUpdate. After the entry animation ends, it waits in ON_00 for a button's off edge. It then
 * disables touch, plays the enter sound, passes the index to the delegate's OffEdgeFunc and moves
 * to ANIM_TOUCH. Once the pressed button is waiting again, touch is re-enabled, AnimeEndFunc gets
 * that button's index and the phase returns to ON_00. The delegate may be null, in which case no
 * callbacks are made.
 */
using System;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiShop : clQGuiBase
	{
		/// <summary>
		/// ボタン数.
		/// </summary>
		private const int BUTTON_NUM = 3;

		private InputDelegate m_delegate;
		private clQGuiButton m_PushButton;

		private System.Collections.Generic.List< clQGuiShopButton > m_buttons;

		public class SHOP_ICON_ID
		{
			public int ICON_GEM;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiShop"/> class.
		/// </summary>
		public clQGuiShop() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake(){
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_shop";
			fileInfo.layout = "shop_root_sh00_layout";
			fileInfo.pack_list.Add( "shop_pack" );
			bundle_file_info_list.Add( fileInfo );
			
			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			m_buttons = new System.Collections.Generic.List< clQGuiShopButton >();
			for(int i = 0; i < BUTTON_NUM; i++){
				var btn = new clQGuiShopButton();
				m_buttons.Add( btn );
				AddChild("base_0" + i, btn);
			}
		}


		protected override void DoUpdate ()
		{
			switch ( m_phase )
			{
				case emPhase.ANIM_IN:
					// Stays in ANIM_IN until the root layout's animations have stopped.
					if ( !layout.Root.CheckAnimation() )
					{
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					for( int i = 0; i < m_buttons.Count; ++i )
					{
						if ( m_buttons[i].GetOffEdge() )
						{
							//ボタンが選択された
							EnableTouchCheck( false, true );
							m_phase = emPhase.ANIM_TOUCH;
							m_PushButton = m_buttons[i];
			
							GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
							if ( m_delegate != null )
							{
								// A true result stops the scan of the remaining buttons; false
								// lets later buttons be checked in the same pass.
								if ( m_delegate.OffEdgeFunc( i ) )
								{
									break;
								}
							}
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					if( m_PushButton.IsWaiting() )
					{
						EnableTouchCheck( true, true );
						m_phase = emPhase.ON_00;
						if ( m_delegate != null )
						{
							// Compares by reference to recover the pressed button's list index for
							// the callback.
							int index = m_buttons.FindIndex( obj => ( object )obj == ( object )m_PushButton );
							m_delegate.AnimeEndFunc( index );
						}
						m_PushButton = null;
					}
					break;
			}
		}

		public void SetButtonPalam( int index, bool isSale, int textId, int texId, int iconId )
		{
			if( index >= m_buttons.Count )
			{
				return;
			}
			// Only one background name exists, so a texId of 0 is the only value that changes the
			// background; larger ids return after sale, text and icon are set.
			string[] texName = { "sh_base_00" };
			m_buttons[index].SetSale( isSale );
			m_buttons[index].SetTextTexture( textId );
			m_buttons[index].SetIconTexture( iconId );

			if( texId >= texName.Length )
			{
				return;
			}
			m_buttons[index].SetTexture( uvMan.GetTexUVList( "shop_pack" ), uvMan.GetUVData( texName[texId] ) );
		}

		public void SetDelegate( InputDelegate clDelegate )
		{
			m_delegate = clDelegate;
		}
	}
}
