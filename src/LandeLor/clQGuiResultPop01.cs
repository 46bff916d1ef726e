/*
 * Result popup that loads the result root layout and the shared common pack. It hosts a reward
 * panel as child "respop_01" and a button as child "btn". Most setters forward an index and a
 * value to the panel. The quest title is the one thing it writes to its own layout, in the text
 * view "sw_areaname_areaname". Awake must run before any setter, because the panel field is only
 * assigned there. Unlike clQGuiResultPop02, it does not change touch priority when shown.
 */
using System;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiResultPop01 : clQGuiBase
	{
		/// <summary>
		/// Created in Awake on the DEFAULT layer with its own result and common bundle entries,
		/// kept apart from this popup's bundle list.
		/// </summary>
		private clQGuiButton m_button;
		private clQGuiResultResPop00 m_respop;

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiResultPop01"/> class.
		/// </summary>
		public clQGuiResultPop01( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 ) : base( layer )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake(){
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_root_res01_pos_layout";
			fileInfo.pack_list.Add( "result_pack" );
			bundle_file_info_list.Add( fileInfo );
			
			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			// The panel loads its own layout, so only the child name is given here; every
			// forwarding setter below depends on this field being set.
			m_respop = new clQGuiResultResPop00();
			AddChild("respop_01", m_respop);

			m_button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_btn_anim_layout";
			fileInfo.anim_list.Add("result_sw_btn_anim_anim");
			fileInfo.pack_list.Add( "result_pack" );
			m_button.AddBundleFileInfo( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			m_button.AddBundleFileInfo( fileInfo );

			AddChild("btn", m_button);
		}

		/// <summary>
		/// Initializes the child.
		/// </summary>
		protected override void InitializeChild(){
			base.InitializeChild();
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialize(){
			base.Initialize();
		}


		/// <summary>
		/// In this instance.
		/// </summary>
		public override void In()
		{
			base.In();
		}

		public void SetQuestText( string bank, string label )
		{
			// Resolves the message from the bank and label first, then hands the finished string
			// to the one-argument overload.
			this.SetQuestText( MessageManager.Instance.GetMessage( bank, label ) );
		}

		public void SetQuestText( string text )
		{
			this.SetText( "sw_areaname_areaname", text );
		}

		public void SetItemTextureById( int index, int itemType, int itemId )
		{
			m_respop.SetItemTextureById( index, itemType, itemId );
		}

		/// <summary>
		/// Marked obsolete as an error, so any call to it fails to compile; the body does nothing.
		/// </summary>
		[Obsolete("Use SetItemTextureById", true)]
		public void SetItemTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
		}

		public void SetItemNum(int index, int num )
		{
			m_respop.SetItemNum( index, num );
		}

		public void SetCharaElement( int index, BelratorGlobal.emElement element )
		{
			m_respop.SetCharaElement( index, element );
		}

		public void SetCharaTextureById( int index, int monsterId )
		{
			m_respop.SetCharaTextureById( index, monsterId );
		}

		public void SetCharaTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
			m_respop.SetCharaTexture( index, uvlist, uvdata );
		}

		public void SetCharaFrameType( int index, int type )
		{
			m_respop.SetCharaFrameType( index, type );
		}

		public void SetItemEnable( int index, bool is_enable )
		{
			m_respop.SetItemEnable( index, is_enable );
		}

		public void SetCharaEnable( int index, bool is_enable )
		{
			m_respop.SetCharaEnable( index, is_enable );
		}

		/// <summary>
		/// Merges reward slots that share an item, so call it after all item ids and counts have
		/// been set through the setters above.
		/// </summary>
		public void CalcCollapse()
		{
			m_respop.CalcCollapse();
		}
	}
}
