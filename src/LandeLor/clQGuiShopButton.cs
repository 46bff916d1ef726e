/*
 * Shop purchase button built on the generic button, loading the animated "btn_00" shop layout. Its
 * setters change the sale badge, background, icon and label images inside that layout. Touch
 * starts the press animation. The "btn_00" group is looked up on first use and reused after that.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiShopButton : clQGuiButton
	{
		private AbsoluteLayout m_button;
		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiShopButton"/> class.
		/// </summary>
		public clQGuiShopButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake(){
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_shop";
			fileInfo.layout = "shop_sw_btn_00_anim_layout";
			fileInfo.anim_list.Add("shop_sw_btn_00_anim_anim");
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

		public override void In()
		{
			SetOutScreenUpdate( true );
			base.In ();
		}

		public void Touch()
		{
			// Plays the "push_" set and sets the phase to ANIM_TOUCH directly.
			layout.Root.StartAllAnimGoStop("push_");	// ←アニメーションファイル内のセットの名前を指定する
			m_phase = emPhase.ANIM_TOUCH;
		}
		
		public void SetSale(bool isSale)
		{
			// Lazily caches the "btn_00" group, which needs the layout to be loaded already;
			// SetTexture shares the same cache.
			if( m_button == null ){
				m_button = (AbsoluteLayout)layout.FindViewById("btn_00");
			}

			var sale_base = (AbsoluteLayout)m_button.FindViewById("sale");
			var sale_img = (ImageView)sale_base.FindViewByExId( "sale_sale" );
			// Only the sale image is toggled; the rest of the sale group is left as it is.
			sale_img.IsRender = isSale;
		}
		public void SetTexture(TexUVList tex, TexUVData uvdata)
		{
			if( m_button == null ){
				m_button = (AbsoluteLayout)layout.FindViewById("btn_00");
			}


			var img = (ImageView)m_button.FindViewByExId("sw_btn_00_btn");
			img.SetTexture( tex, uvdata );
		}
		public void SetIconTexture(int iconId)
		{
			// iconId indexes three names, so valid values are 0 to 2.
			string[] texName = { "sh_btnic_00", "sh_btnic_01", "sh_btnic_02" };

			var img = (ImageView)layout.Root.FindViewByExId("sw_btn_00_btnic");
			// The is test is false when the lookup returned null, so the texture update is skipped
			// in that case.
			if( img is ImageView )
			{
				TexUVList tex = uvMan.GetTexUVList("shop_pack");
				
				img.SetTexture( tex, uvMan.GetUVData( texName[iconId] ) );
			}
		}

		public void SetTextTexture(int textId)
		{
			// Same 0 to 2 range as the icon names.
			string[] texName = { "sh_btntxt_00", "sh_btntxt_01", "sh_btntxt_02" };

			var img = (ImageView)layout.Root.FindViewByExId("sw_btn_00_btntxt");
			if( img is ImageView )
			{
				TexUVList tex = uvMan.GetTexUVList("shop_pack");
				img.SetTexture( tex, uvMan.GetUVData( texName[textId] ) );
			}
		}
	}
}
