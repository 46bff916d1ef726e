/*
 * Builds an item list screen whose rows are clQGuiItemListPanel instances stacked in the vertical
 * scroll view "itemb". Each row shows an item icon, a name and a count. Both classes register
 * their asset bundles in Awake and look up their views in Initialize, so the panel setters work
 * only after Initialize has found the text views. The list keeps its own record of added rows so
 * ClearList can take each one back out of the scroll view before forgetting it.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Script;
using System.Collections.Generic;

namespace LandeLor
{
	class clQGuiItemList : clQGuiBase
	{
		/// <summary>
		/// Rows added through AddList, in insertion order, so ClearList removes exactly those views
		/// from "itemb".
		/// </summary>
		private List<clQGuiItemListPanel> m_List = new List<clQGuiItemListPanel>();
		private List<clQGuiItemListPanel> List { get { return m_List; } }

		public clQGuiItemList() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo fileInfo;

			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_item_book";
			fileInfo.layout = "item_book_root_item_layout";
			fileInfo.anim_list.Add( "item_book_yaji_00_anim" );
			fileInfo.anim_list.Add( "item_book_yaji_01_anim" );
			fileInfo.pack_list.Add( "item_book_pack" );
			this.bundle_file_info_list.Add( fileInfo );

			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			this.bundle_file_info_list.Add( fileInfo );
		}

		protected override void Initialize()
		{
			ViewBase v = layout.Root.FindViewById( "itemb" );
			// The scroll bar styling is applied only when "itemb" really is a ScrollView;
			// otherwise it is skipped without error.
			if( v is LanbeTix.Gfx.ScrollView ) {
				LanbeTix.Gfx.ScrollView scroll = (LanbeTix.Gfx.ScrollView)v;
				scroll.ScrollBarH.BarImageName = "scr_bar_elm_00";
				scroll.ScrollBarV.BarImageName = "scr_bar_elm_00";
				scroll.ScrollBarH.ImageName = "scr_bar_00";
				scroll.ScrollBarV.ImageName = "scr_bar_00";
				scroll.SettingTexture( uvMan );
			}
			// The as cast gives null if "mask1" or "mask2" is missing or is not an ImageView, and
			// the next line would then throw, so both views must exist in the layout.
			LanbeTix.Gfx.ImageView img = layout.Root.FindViewById("mask1") as LanbeTix.Gfx.ImageView;
			img.IsOutScreenUpdate = true;
			img = layout.Root.FindViewById("mask2") as LanbeTix.Gfx.ImageView;
			img.IsOutScreenUpdate = true;
		}
		//--------------------------------
		protected override void DoUpdate()
		{
			// Touch input reaches the layout every frame and in every phase, before the phase
			// logic runs.
			LanbeTix.TouchInfo ti = LanbeTix.InputManager.Instance.GetTouchInfo(0);
			if (ti != null) {
				layout.Root.TouchUpdate(ti);
			}

			switch (m_phase) {
				case emPhase.ANIM_IN:
					// Looping animations prefixed "lo_" and touch handling start only after the
					// intro animation has finished.
					if (!layout.Root.CheckAnimation()) {
						layout.Root.StartAllAnimLoop("lo_");
						EnableTouchCheck(true,true);
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					break;
			}
		}
		//--------------------------------
		public override void Out()
		{
			layout.Root.StopAllAnim();
			base.Out();
		}
		//--------------------------------
		public void AddList( clQGuiItemListPanel panel )
		{
			this.m_List.Add( panel );
			this.AddInScrollViewY( "itemb", panel );
		}
		//--------------------------------
		public void ClearList()
		{
			foreach( var list in this.m_List ) {
				// Each tracked row is first removed from the scroll view; clearing the list alone
				// would leave the views on screen.
				this.RemoveFromScrollView( "itemb", list, true );
			}
			this.m_List.Clear();
		}
	}
	//--------------------------------
	//--------------------------------
	class clQGuiItemListPanel : clQGuiBase
	{
		private clQGuiItem m_Item;
		private LanbeTix.Gfx.TextView m_ItemName;
		private LanbeTix.Gfx.TextView m_ItemNum;

		public clQGuiItemListPanel() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo fileInfo;

			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_item_book";
			fileInfo.layout = "item_book_sw_item_layout";
			fileInfo.pack_list.Add( "item_book_pack" );
			this.bundle_file_info_list.Add( fileInfo );

			fileInfo = new clQGuiBase.AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			this.bundle_file_info_list.Add( fileInfo );

			m_Item = new clQGuiItem();
			// The icon child sits under the "ic" view, and Initialize later sets its count to -1.
			AddChild( "ic", m_Item );
		}

		protected override void Initialize()
		{
			// These direct casts throw if either text view is missing or of another type, and the
			// setters below dereference these fields.
			m_ItemName = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("name_txt");
			m_ItemNum = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("num_txt");

			m_Item.SetItemNum( -1 );
		}

		public void SetItemName(string name)
		{
			m_ItemName.Text = name;
		}

		public void SetItemNum(string num)
		{
			m_ItemNum.Text = num;
		}

		public void SetItemTexture( LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
		{
			m_Item.SetItemTexture( list, data );
		}

		public void SetItemTexture(int type,int id)
		{
			m_Item.SetItemById( type, id );
		}
	}
}
