/*
 * Wraps clQGuiPopTypeContinue in a root layout with an animated child. Awake builds the chain root
 * → m_respop at "pop" → m_popup at "respop_pos". Every public method forwards to m_popup, so none
 * of them may be called before Awake has run.
 */
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	public class clQGuiPopWinContinue : clQGuiBase {
		clQGuiPopTypeContinue	m_popup = null;
		clQGuiBase				m_respop = null;
		int						m_touchButton; 

		public  clQGuiPopWinContinue( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 ) : base( layer )
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo flInfo;
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_root_respop_layout";
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );

			this.m_respop = new clQGuiBase();
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_respop_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_respop_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.m_respop.AddBundleFileInfo( flInfo );
			this.AddChild( "pop", this.m_respop );


			// The inner popup keeps its default POPUP1 layer, whatever layer was passed to this
			// window.
			this.m_popup = new clQGuiPopTypeContinue();
			this.m_respop.AddChild( "respop_pos", this.m_popup );
		}

		/*
		 * Title
		 */
		public void SetText( string bank, string label )
		{
			this.m_popup.SetText( bank, label );
		}
		/*
		 * Status
		 */
		public void SetText( string txt )
		{
			this.m_popup.SetText( txt );
		}
		/*
		 * ボタンチェック
		 */
		public int GetTouchButton()
		{
			// Forwards to the inner popup, which also plays the enter or cancel sound when the
			// value is 0 or 1.
			return this.m_popup.GetTouchButton();
		}
		/*
		 * ボタンチェッククリア
		 */
		public void ClearTouchButton()
		{
			this.m_popup.ClearTouchButton();
		}
	}
}
