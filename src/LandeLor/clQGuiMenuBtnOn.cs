/*
 * Pressed-state view of a menu button. It loads the main bundle's pressed layout with a number
 * child and hides the info mark at Initialize, and clQGuiMenuButton then switches its texture,
 * number and mark.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// メインメニューでボタンが押された物
	/// </summary>
	public class clQGuiMenuBtnOn : clQGuiBase
	{
		private clQGuiMenuNumber			m_num;
		
		//	ボタン画像切り替え用.
		private ImageView					m_btn_img;
		private ImageView					m_info_img;
		
		public clQGuiMenuBtnOn() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		//	初期化.
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_menu_btn_on_layout";
			info.pack_list.Add("main_pack");
			AddBundleFileInfo( info );
			
			m_num = new clQGuiMenuNumber();
			AddChild( "num", m_num );
		}
		
		protected override void Initialize()
		{
			m_btn_img = (ImageView)layout.Root.FindViewByExId( "menu_btn_on_btn" );
			m_info_img = (ImageView)layout.Root.FindViewByExId( "menu_btn_on_info" );
			// The info mark stays hidden until SetExMark enables it.
			m_info_img.enabled = false;
		}

		public void SetExMark( bool flag )
		{
			m_info_img.enabled = flag;
		}

		public void SetNumber( int num )
		{
			m_num.SetNumber( num );
		}

		public void ChangeTexture( string key )
		{
			// "main_icon_02" becomes "main_icon_02_on", looked up in the main pack.
			string texture = key + "_on";
			m_btn_img.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( texture ) );
		}
		
	}
}
