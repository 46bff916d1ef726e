/*
 * Defines full-screen background widgets. One is a background that loads a common layout and swaps
 * a symbol texture on a child widget; the other is a brightness overlay loaded from resource
 * paths. The background's SetSymbol passes the symbol to the child, which maps it to a UV entry in
 * the shared texture pack.
 */
using System;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 全画面BG専用
	/// </summary>
	public class clQGuiBackGround : clQGuiBase
	{
		public clQGuiBackGround( LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT ) : base ( layer )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info	= new AssetBundleFileInfo();
			info.bundle					= "Layout_common_bg";
			info.layout					= "common_bg_root_bg00_layout";
			info.anim_list.Add( "common_bg_root_bg00_anim" );
			info.pack_list.Add( "common_bg_pack" );
			AddBundleFileInfo( info );

			// シンボルTEX
			m_tex	= new clQGuiBackGroundSwtex();
			// The child is registered under bg; SetSymbol on the parent goes through m_tex, so
			// Awake must run before it is called.
			AddChild( "bg", m_tex );

		}

		//--------------------------------------------------------------------
		public void		SetSymbol( enBGSymbol symbol )		{ m_tex.SetSymbol( symbol ); }

		private	clQGuiBackGroundSwtex	m_tex;
	}


	/// <summary>
	/// 入れ替えBGシンボルクラス
	/// </summary>
	class clQGuiBackGroundSwtex : clQGuiBase
	{
		public clQGuiBackGroundSwtex() : base ( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info	= new AssetBundleFileInfo();
			info.bundle					= "Layout_common_bg";
			info.layout					= "common_bg_swtex_bg00_layout";
			info.pack_list.Add( "common_bg_pack" );
			AddBundleFileInfo( info );

		}

		protected override void Initialize()
		{
			// Cached here so SetSymbol can change the mark image without searching the layout on
			// each call.
			m_BGSymbol	= (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_bg00_mark");

			// 背景は画面外でも揺れるので
			layout.Root.FindViewById("bg").IsOutScreenUpdate	= true;
		}

		
		public	void	SetSymbol( enBGSymbol symbol )
		{
			TexUVList uvList = uvMan.GetTexUVList("common_bg_pack");

			string uvName = String.Empty;
			// Each of the four listed symbols selects its own UV entry from common_bg_pack.
			switch(symbol)
			{
				case enBGSymbol.eSymbol_Party  : uvName = "com_bg_00_1"; break;
				case enBGSymbol.eSymbol_Summon : uvName = "com_bg_00_2"; break;
				case enBGSymbol.eSymbol_Shop   : uvName = "com_bg_00_3"; break;
				case enBGSymbol.eSymbol_MyMenu : uvName = "com_bg_00";   break;
			}
			m_BGSymbol.SetTexture( uvList, uvMan.GetUVData(uvName) );
		}

		//belows members
		private	LanbeTix.Gfx.ImageView	m_BGSymbol;
	}



	/// <summary>
	/// 明るさ調整のオーバーレイ
	/// </summary>
	public class clQGuiBackGroundOverlay : clQGuiBase
	{
		/// <summary>
		/// Defaults to popup layer 3 and names its layout, animation and texture by resource path
		/// rather than through bundle info.
		/// </summary>
		public clQGuiBackGroundOverlay(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)  : base( layer )
		{
			resLayoutName = "Layout/com/load/load_root_bg01_layout";
			resAnimNameList.Add( "Layout/com/load/load_root_bg01_anim" );
			resTextureNameList.Add( "Layout/com/load/load_pack" );
		}
		protected override void Initialize()
		{
			base.Initialize();
			// 黒で塗りつぶすだけなので
			SetOutScreenUpdate( true );
			SetIsOverSizeDraw( true ); 
		}

	}
}
