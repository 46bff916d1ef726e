/*
 * Fills the event top info popup with a time limit, score, level badge, title, difficulty icons, a
 * rule button, a decide button showing magic power, and a downloaded banner. Awake runs the
 * overridable doAwake first, then requests the language-specific UV list and adds the difficulty
 * rows and decide button. Initialize runs doInitialize before finding the views. The banner needs
 * both the UV text and the texture bundle from SetBunner, and IsLoadedAssetBundle reports when
 * both queues are idle. The level sprites come from the inherited uvMan, while the banner uses
 * m_UvMan, which is built from the download.
 */
using UnityEngine;
using LanbeTix.Gfx;
using LanbeTix;

namespace LandeLor
{
	public class clQGuiEventTopPopup : clQGuiBase
	{
		private string m_uvData;

		clQGuiButton m_Decide;
		clQGuiEventTopDifficult5 m_Diff5;
		clQGuiEventTopDifficult7 m_Diff7;

		/// <summary>
		/// Protected so that a subclass's doAwake can create it; any override of doAwake must set
		/// it, because IsPushRule reads it.
		/// </summary>
		protected clQGuiButton m_Rule;

		TextView m_Limit;
		TextView m_Score;

		ImageView m_Bunner;
		ImageView m_Level;

		ScrollView m_Title;

		AssetBundleRequests m_common = new AssetBundleRequests(150);
		AssetBundleRequests m_bundle = new AssetBundleRequests(150);

		TexUVListManager m_UvMan = new TexUVListManager();
		public clQGuiEventTopPopup() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// Setup that subclasses can replace; it creates m_Rule. Awake asks for the UV list after it.
		/// </summary>
		protected virtual void doAwake()
		{
			m_Rule = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);

			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_sw_evtop_00_layout";
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);


			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			AddBundleFileInfo(common);

			AssetBundleFileInfo ruleInfo = new AssetBundleFileInfo();
			ruleInfo.bundle = "Layout_event";
			ruleInfo.layout = "event_sw_ev_btn_a_anim_layout";
			ruleInfo.anim_list.Add("event_sw_ev_btn_a_anim_anim");
			ruleInfo.pack_list.Add("event_pack");
			m_Rule.AddBundleFileInfo(ruleInfo);

			AddChild("btn_bs", m_Rule);
		}
		protected override void Awake()
		{
			doAwake();
			// The banner's uv list is asked for here, so the ranking popup (own doAwake) gets it too.
			m_common.Request("dl_event_pack_uvlist_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>(LoadedCommonUVData, 0), true);

			m_Diff5 = new clQGuiEventTopDifficult5();
			// Both difficulty rows share the "ene_st" child key.
			AddChild("ene_st", m_Diff5)                                                                 ;
			m_Diff7 = new clQGuiEventTopDifficult7();
			AddChild("ene_st", m_Diff7)                                                                 ;

			m_Decide = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo decideCommon = new AssetBundleFileInfo();
			decideCommon.bundle = "Layout_common";
			decideCommon.pack_list.Add("common_00_pack");
			m_Decide.AddBundleFileInfo(decideCommon);

			AssetBundleFileInfo decideInfo = new AssetBundleFileInfo();
			decideInfo.bundle = "Layout_event";
			decideInfo.layout = "event_sw_ev_btn_bl_anim_layout";
			decideInfo.anim_list.Add("event_sw_ev_btn_bl_anim_anim");
			decideInfo.pack_list.Add("event_pack");
			m_Decide.AddBundleFileInfo(decideInfo);

			AddChild("btn_bl", m_Decide);
		}
		protected virtual void doInitialize()
		{}
		protected override void Initialize()
		{
			doInitialize();

			m_Limit = (TextView)layout.Root.FindViewById("txt_02");
			m_Score = (TextView)layout.Root.FindViewById("txt_01_num");

			m_Level = (ImageView)layout.Root.FindViewById("clatxt");

			m_Title = (ScrollView)layout.Root.FindViewById("titletxt");
			m_Bunner = (ImageView)layout.Root.FindViewById( "ev_banner");
		}
		protected override void DoUpdate()
		{
			base.DoUpdate();
		}

		public bool IsPushRule()
		{
			return m_Rule.GetOffEdge();
		}
		public bool IsPushDecide()
		{
			return m_Decide.GetOffEdge();
		}
		public void SetDifficult( int difficult)
		{
			m_Diff5.SetDifficult(difficult);
			// Each row checks its own range, so at most one row stays visible for any value.
			m_Diff7.SetDifficult(difficult);
		}
		public void SetScore(string text)
		{
			m_Score.Text = text;
		}
		public void SetTimeLimit(string limit)
		{
			m_Limit.Text = limit;
		}
		public void SetMagicPower(string text)
		{
			m_Decide.SetText("sw_mp_mp_num", text, true, false);
		}
		public void SetLevelFromQuestID(int questID)
		{
			// Only the last two decimal digits count: quest 2107 gives level 7 and the sprite
			// "ev_clatxt_07".
			int level = questID % 100;
			SetLevel( level);
		}
		public void SetLevel(int level)
		{
			TexUVList listc = uvMan.GetTexUVList("event_pack");
			TexUVData data = uvMan.GetUVData( "ev_clatxt_" + level.ToString("D2"));
			m_Level.SetTexture( listc, data);
		}
		public void SetTitle(string text)
		{
			((TextView)layout.Root.FindViewById("title_txt")).Text = text;

		}
		public void SetBunner(int textureId)
		{
			string texture_name = getEventTextureName( textureId);
			Debug.Log("texture_name : " + texture_name);
			// The bundle name is "Dl_Tex_event_", the id, an underscore and the language setting,
			// with ".xab" appended.
			m_bundle.Request(texture_name + ".xab", AssetBundleRequest.CreateCallBack<RequestParam>(LoadedBundleTexture, new RequestParam( texture_name, m_Bunner)), true);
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
				return;
			}

			// Expects LoadedCommonUVData to have set m_uvData before this runs; nothing here waits
			// for it.
			m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData), rq.Response.Objects[0] as Texture2D);

			// シートの取得
			TexUVList event_list = m_UvMan.GetTexUVList( "dl_event_pack");
			// 座標の取得
			TexUVData data = event_list.GetUVData( "event_l_1040001");

			// The sprite drawn is the fixed entry looked up above, whatever textureId SetBunner
			// received.
			param.image.SetTexture( event_list, data);
		}

		private void LoadedCommonUVData(AssetBundleRequest rq, int index)
		{
			Debug.Log("callback LoadedCommonUVData");
			if(rq.HasError())
			{
				// On error m_uvData stays null.
				return;
			}
			m_uvData = rq.Response.Objects[0].ToString();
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
