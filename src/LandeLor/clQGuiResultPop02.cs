/*
 * Result popup on the POPUP4 layer by default that owns a three-slot reward panel, exposed through
 * Respop, plus an OK button. While shown it holds exclusive touch priority. In pushes that
 * priority before the base In runs, and Off pops it after the base Off, so the two calls must stay
 * paired. Callers fill reward slots through the forwarding setters and check PushOkButton to learn
 * whether the button reported an off edge.
 */
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiResultPop02 : clQGuiBase
	{
		private clQGuiButton m_button;
		private clQGuiResultResPop02 m_respop;

		/// <summary>
		/// Gives callers direct access to the reward panel, including setters this class does not
		/// forward, such as SetCharaById.
		/// </summary>
		public clQGuiResultResPop02 Respop
		{
			get { return m_respop; }
		}

		public clQGuiResultPop02( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4 ) : base( layer )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo ;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_root_res02_layout";
			fileInfo.pack_list.Add("result_pack");
			this.bundle_file_info_list.Add(fileInfo);

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(fileInfo);

			m_respop = new clQGuiResultResPop02();
			AddChild("res_02", m_respop);

			this.m_button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_btn_anim_layout";
			fileInfo.anim_list.Add("result_sw_btn_anim_anim");
			fileInfo.pack_list.Add("result_pack");
			this.m_button.AddBundleFileInfo(fileInfo);

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add("common_00_pack");
			this.m_button.AddBundleFileInfo(fileInfo);

			AddChild("btn", this.m_button);
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		public override void In()
		{
			// Pushed before base.In so the exclusive priority is in place as the popup starts to
			// appear; Off pops exactly one entry to match this push.
			GameManager.Instance.QguiManager.PushTouchPriority( m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE );
			base.In ();
		}

		public override void Off()
		{
			base.Off ();
			GameManager.Instance.QguiManager.PopTouchPriority();
		}

		public void SetQuestText( string bank, string label )
		{
			this.SetQuestText (LanbeTix.MessageManager.Instance.GetMessage (bank, label));
		}

		public void SetQuestText( string text )
		{
			this.SetText ("sw_areaname_areaname", text);
		}

		public void SetRewardText( int index, string text )
		{
			m_respop.SetRewardText( index, text );
		}

		public void SetItemTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
			m_respop.SetItemTexture( index, uvlist, uvdata );
		}

		/// <summary>
		/// Unpacks the combined UV info into the separate list and data arguments the panel takes.
		/// </summary>
		public void SetItemTexture( int index, stTexUVInfo uvinfo )
		{
			m_respop.SetItemTexture( index, uvinfo.UVList, uvinfo.UVData );
		}

		public void SetItemById( int index, int type, int id )
		{
			m_respop.SetItemById( index, type, id );
		}

		public void SetCharaElement( int index, BelratorGlobal.emElement element )
		{
			m_respop.SetCharaElement( index, element );
		}

		public void SetCharaTexture( int index, TexUVList uvlist, TexUVData uvdata )
		{
			m_respop.SetCharaTexture( index, uvlist, uvdata );
		}

		public void SetRewardEnable( int index, bool is_enable )
		{
			m_respop.SetRewardEnable( index, is_enable );
		}

		/// <summary>
		/// Writes the same panel label as SetRewardText, so both names set the reward text and make
		/// that slot visible.
		/// </summary>
		public void SetRewardName( int index, string name )
		{
			m_respop.SetRewardText( index, name );
		}


		public void SetCharaFrameType( int index, int type )
		{
			m_respop.SetCharaFrameType( index, type );
		}

		/// <summary>
		/// True only when the button reports an off edge; the popup itself takes no action on the
		/// press.
		/// </summary>
		public bool PushOkButton()
		{
			return m_button.GetOffEdge();
		}

	}
}
