/*
 * Badge number for menu buttons, drawn from digit images in the main pack. Initialize hides all
 * six digit views. SetNumber clamps the value to 0–100 and picks which views show: none for 0, one
 * for 1–9, two for 10–99 and a fixed three-view form for 100.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// メインメニューのボタンに表記される数字
	/// </summary>
	public class clQGuiMenuNumber : clQGuiBase
	{
		public clQGuiMenuNumber() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		//	初期化.
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_main";
			info.layout="main_sw_num_layout";
			info.pack_list.Add("main_pack");
			AddBundleFileInfo( info );
		}

		protected override void Initialize()
		{
			layout.Root.FindViewByExId( "sw_num_num_1" ).enabled = false;
			layout.Root.FindViewByExId( "sw_num_num_01" ).enabled = false;
			layout.Root.FindViewByExId( "sw_num_num_10" ).enabled = false;
			layout.Root.FindViewByExId( "sw_num_num_100" ).enabled = false;
			layout.Root.FindViewByExId( "sw_num_num_010" ).enabled = false;
			layout.Root.FindViewByExId( "sw_num_num_001" ).enabled = false;
		}

		//	数字を表示する.
		public void SetNumber( int num )
		{
			int disp_num = num;

			// A negative value shows nothing, and anything over 100 shows as 100.
			if( disp_num < 0 ) disp_num = 0;
			if( disp_num > 100 ) disp_num = 100;

			ImageView view_1 = (ImageView)layout.Root.FindViewByExId( "sw_num_num_1" );
			ImageView view_01 = (ImageView)layout.Root.FindViewByExId( "sw_num_num_01" );
			ImageView view_10 = (ImageView)layout.Root.FindViewByExId( "sw_num_num_10" );
			ImageView view_100 = (ImageView)layout.Root.FindViewByExId( "sw_num_num_100" );
			// The variable names differ from the ids: view_099 is "sw_num_num_010" and view_099_
			// is "sw_num_num_001".
			ImageView view_099 = (ImageView)layout.Root.FindViewByExId( "sw_num_num_010" );
			ImageView view_099_ = (ImageView)layout.Root.FindViewByExId( "sw_num_num_001" );

			if( disp_num == 0 )
			{
				view_1.enabled = false;
				view_01.enabled = false;
				view_10.enabled = false;
				view_100.enabled = false;
				view_099.enabled = false;
				view_099_.enabled = false;
			}
			else if( disp_num < 10 )
			{
				view_1.enabled = true;
				view_01.enabled = false;
				view_10.enabled = false;
				view_100.enabled = false;
				view_099.enabled = false;
				view_099_.enabled = false;
				// Single digits use the lone view, so 5 selects "main_num_05".
				int ones = ( disp_num ) % 10;
				view_1.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( "main_num_" + ones.ToString("D02") ) );
			}
			else if( disp_num < 100 )
			{
				view_1.enabled = false;
				view_01.enabled = true;
				view_10.enabled = true;
				view_100.enabled = false;
				view_099.enabled = false;
				view_099_.enabled = false;
				// 47 splits into tens 4 and ones 7, giving "main_num_04" and "main_num_07".
				int tens = ( disp_num ) / 10;
				int ones = ( disp_num ) % 10;
				view_10.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( "main_num_" + tens.ToString("D02") ) );
				view_01.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( "main_num_" + ones.ToString("D02") ) );
			}
			else
			{
				// 100 or more shows view_100 and puts the "main_num_09" texture on both other
				// views, whatever the exact value.
				view_1.enabled = false;
				view_01.enabled = false;
				view_10.enabled = false;
				view_100.enabled = true;
				view_099.enabled = true;
				view_099_.enabled = true;
				view_099.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( "main_num_" + "09" ) );
				view_099_.SetTexture( uvMan.GetTexUVList("main_pack"), uvMan.GetUVData( "main_num_" + "09" ) );
			}
		}
	}
}
