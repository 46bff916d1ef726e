/*
 * Gem shop button variant using the animated "btn_01" layout, with setters for the sale badge,
 * item name, price and background image. The "btn_01" group is cached by whichever setter runs
 * first. Name and price are written through SetText by view id.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiShopButtonGem : clQGuiButton
	{
		private AbsoluteLayout m_button;
		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiShopButtonGem"/> class.
		/// </summary>
		public clQGuiShopButtonGem() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_shop";
			fileInfo.layout = "shop_sw_btn_01_anim_layout";
			fileInfo.anim_list.Add("shop_sw_btn_01_anim_anim");
			fileInfo.pack_list.Add( "shop_pack" );
			bundle_file_info_list.Add( fileInfo );
			
			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );
		}

		/// <summary>
		/// Initializes the child.
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}
		
		public void SetSale(bool isSale)
		{
			if( m_button == null ){
				// Cached here and reused by the other setters.
				m_button = (AbsoluteLayout)layout.FindViewById("btn_01");
			}

			var sale_base = (AbsoluteLayout)m_button.FindViewById("sale");
			var sale_img = (ImageView)sale_base.FindViewByExId( "sale_sale" );
			sale_img.IsRender = isSale;
		}
		public void SetNameText(string text)
		{
			if( m_button == null ){
				m_button = (AbsoluteLayout)layout.FindViewById("btn_01");
			}

			// Text is set by id on this button's layout rather than through the cached group.
			SetText( "sw_btn_01_itmname", text );
		}
		public void SetPriceText(string text)
		{
			if( m_button == null ){
				m_button = (AbsoluteLayout)layout.FindViewById("btn_01");
			}
			SetText( "sw_btn_01_price", text );
		}
		public void SetTexture(TexUVList tex, TexUVData uvdata)
		{
			if( m_button == null ){
				m_button = (AbsoluteLayout)layout.FindViewById("btn_01");
			}


			// The background image sits inside the cached group.
			var img = (ImageView)m_button.FindViewByExId("sw_btn_01_btn");
			img.SetTexture( tex, uvdata );
		}
	}
}
