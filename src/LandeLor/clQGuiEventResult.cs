/*
 * Shows the event result popup with a rank text, an announcement, a title and a downloaded banner
 * image. Two asset queues load in parallel: Awake asks m_common for the language-specific UV list
 * text, and SetBanner asks m_bundle for the banner texture. The banner can be drawn only once both
 * have arrived. If the texture arrives first, its callback holds the request until the UV callback
 * replays it. IsLoadedAssetBundle lets callers wait until both queues are idle.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventResult : clQGuiBase
	{
		clQGuiButton m_Button;
		TextView m_Rank;
		TextView m_Announce;
		ImageView m_Banner;

		/// <summary>
		/// Holds the UV list text from the common queue; it stays null until LoadedCommonUVData
		/// succeeds.
		/// </summary>
		private string m_uvData;
		/// <summary>
		/// Holds a banner request that arrived before m_uvData; it is cleared once replayed.
		/// </summary>
		private AssetBundleRequest m_pendingBannerRq;
		private RequestParam m_pendingBannerParam;

		AssetBundleRequests m_common = new AssetBundleRequests(150);
		AssetBundleRequests m_bundle = new AssetBundleRequests(150);

		/// <summary>
		/// Built from the downloaded banner texture, separate from the inherited uvMan that serves
		/// the layout's own packs.
		/// </summary>
		TexUVListManager m_UvMan = new TexUVListManager();

		public clQGuiEventResult() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{}

		protected override void Awake()
		{
			m_Button = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_root_evres_layout";
			info.anim_list.Add("event_root_evres_anim");
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			AssetBundleFileInfo buttonInfo = new AssetBundleFileInfo();
			buttonInfo.bundle = "Layout_event";
			buttonInfo.layout = "event_sw_ev_btn_bs_anim_layout";
			buttonInfo.anim_list.Add("event_sw_ev_btn_bs_anim_anim");
			buttonInfo.pack_list.Add("event_pack");
			m_Button.AddBundleFileInfo(buttonInfo);

			AddChild("btn_bs",m_Button);

			m_common.Request("dl_event_pack_uvlist_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>(LoadedCommonUVData, 0), true);
		}

		protected override void Initialize()
		{
			m_Rank = (TextView)layout.Root.FindViewById("txt_00_num");
			m_Announce = (TextView)layout.Root.FindViewById("annotxt");
			m_Banner = (ImageView)layout.Root.FindViewById("ev_banner");
		}

		public override void In()
		{
			LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_POPUP, false);
			base.In();
		}

		public void SetRankText(string text)
		{
			m_Rank.Text = text;
		}
		public void SetAnnounceText(string text)
		{
			m_Announce.Text = text;
		}
		public void SetBannerTexture(TexUVList list, TexUVData data)
		{
			m_Banner.SetTexture( list, data);
		}
		public void SetTitle(string text)
		{
			TextView view = (TextView)layout.Root.FindViewById("title_txt");
			view.Text = text;
		}
		public bool IsPushButton()
		{
			// The sound plays only when the button reports its off edge; the value is then read
			// again for the result.
			if(  m_Button.GetOffEdge())
			{
				LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
			}

			return m_Button.GetOffEdge();
		}

		public void SetBanner(int textureId)
		{
			string texture_name = getEventTextureName( textureId);
			Debug.Log("texture_name : " + texture_name);
			// For textureId 12 the bundle requested is "Dl_Tex_event_12_" plus the language
			// setting, then ".xab". The target view travels with the name in a RequestParam.
			m_bundle.Request(texture_name + ".xab", AssetBundleRequest.CreateCallBack<RequestParam>(LoadedBundleTexture, new RequestParam( texture_name, m_Banner)), true);
		}

		private string getEventTextureName(int textureId)
		{
			return "Dl_Tex_event_" + textureId.ToString() + "_" + Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage;
		}
		public bool IsLoadedAssetBundle()
		{
			return (!m_common.IsTrying()) && (!m_bundle.IsTrying());
		}

		private void LoadedBundleTexture(AssetBundleRequest rq, RequestParam param)
		{
			Debug.Log("callback LoadedBundleTexture");
			if(rq.HasError())
			{
				// On error it returns silently and the banner keeps whatever it already showed.
				return;
			}

			// Needs m_uvData from LoadedCommonUVData; if the banner bundle arrives first, it is
			// held until the UV list has been loaded.
			if (m_uvData == null)
			{
				m_pendingBannerRq = rq;
				m_pendingBannerParam = param;
				return;
			}
			// m_UvMan is rebuilt from the UV text and the bundle's first object, taken as a
			// Texture2D. The entry read below is fixed and does not depend on textureId.
			m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData), rq.Response.Objects[0] as Texture2D);

			// シートの取得
			TexUVList event_list = m_UvMan.GetTexUVList( "dl_event_pack");
			// 座標の取得
			TexUVData data = event_list.GetUVData( "event_l_1040001");

			param.image.SetTexture( event_list, data);
		}

		private void LoadedCommonUVData(AssetBundleRequest rq, int index)
		{
			Debug.Log("callback LoadedCommonUVData");
			if(rq.HasError())
			{
				// On error m_uvData stays null, so a held banner is never drawn.
				return;
			}
			m_uvData = rq.Response.Objects[0].ToString();
			if (m_pendingBannerRq != null)
			{
				AssetBundleRequest pending = m_pendingBannerRq;
				// Cleared before the replay so that a later call cannot replay the same request
				// again.
				m_pendingBannerRq = null;
				LoadedBundleTexture(pending, m_pendingBannerParam);
			}
		}

		/// <summary>
		/// Carries the target view and the texture name through the bundle callback.
		/// </summary>
		private class RequestParam
		{
			public string texname;
			public ImageView image;
			public RequestParam( string texname, ImageView image)
			{
				this.texname = texname;
				this.image = image;
			}
		}
	}
}
