/*
 * Holds a vertically scrolling area of sort buttons inside the pop window layout. Awake registers
 * the sort layout plus the common pack, and callers add or remove clQGuiSortButton items in the
 * "sort_area" scroll view. Initialize is called once the layout exists.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	/* ボタン配置エリア */
	public class clQGuiButtonArea : clQGuiBase {
		/* コンストラクタ */
		public clQGuiButtonArea() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_sort_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );
			
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_common";
			flInfo.pack_list.Add( "common_00_pack" );
			this.bundle_file_info_list.Add( flInfo );
		}
		
		/*
		 * リストモジュール
		 */
		public void AddSortButton( clQGuiSortButton button )
		{
			this.AddInScrollViewY( "sort_area", button );
		}

		public void RemoveSortButton( clQGuiSortButton button )
		{
			this.RemoveFromScrollView( "sort_area", button, false );
		}

		/// <summary>
		/// Needs the layout to be loaded. If "sort_area" is missing or is not a ScrollView, the
		/// cast yields null and the next line throws.
		/// </summary>
		public void Initialize()
		{
			ScrollView area = this.layout.Root.FindViewById( "sort_area" ) as ScrollView; 
			area.AlwaysUpdate = true;
		}
	}
}
