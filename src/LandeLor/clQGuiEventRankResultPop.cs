/*
 * Shows an event ranking result popup on the POPUP3 layer, with a button and a rank-number child
 * that has its own layout. Awake registers the layouts and children, and Initialize looks up the
 * text views once the layout exists. The setters fill those views after that. In(int) plays a
 * numbered animation and sets ANIM_01, and DoUpdate returns the phase to ON_00 when the clip ends.
 * A new In(int) is accepted only in ON_00, so it must wait for the previous clip.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRankResultPop : clQGuiBase
	{
		clQGuiButton m_Button;
		clQGuiEventRankResultRankNum m_ranknum;
		TextView m_ClearNum;
		TextView m_Announce;
		ImageView m_Banner;

		public clQGuiEventRankResultPop() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{}

		protected override void Awake()
		{
			m_Button = new clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_result";
			info.layout = "result_sw_toubatu_ev_anim_layout";
			info.anim_list.Add("result_sw_toubatu_ev_anim_anim");
			info.pack_list.Add("result_pack");
			AddBundleFileInfo(info);

			AssetBundleFileInfo buttonInfo = new AssetBundleFileInfo();
			buttonInfo.bundle = "Layout_event";
			buttonInfo.layout = "event_sw_ev_btn_bs_anim_layout";
			buttonInfo.anim_list.Add("event_sw_ev_btn_bs_anim_anim");
			buttonInfo.pack_list.Add("event_pack");
			m_Button.AddBundleFileInfo(buttonInfo);

			AddChild("btn",m_Button);

			m_ranknum = new clQGuiEventRankResultRankNum();
			AddChild( "rank_num", m_ranknum);
		}

		protected override void Initialize()
		{
			m_ClearNum = (TextView)layout.Root.FindViewByExId("sw_touev_clear_num_clear_num");
			m_Announce = (TextView)layout.Root.FindViewById("txt_00");
			m_Banner = (ImageView)layout.Root.FindViewById("ev_banner");

			// Left-aligned here, unlike the rank-down panel, which centres the same counter.
			m_ranknum.IsCentering = false;
		}

		protected override void DoUpdate()
		{
			base.DoUpdate();

			// Only the ANIM_01 phase started by In(int) is handled here; other phases are left to
			// base.DoUpdate.
			if( m_phase == emPhase.ANIM_01)
			{
				if( layout.Root.CheckAnimation() == false)
				{
					layout.Root.DoAnimeLayout( false);
					m_phase = emPhase.ON_00;
				}
			}
		}
		public void SetRankNum(int rank)
		{
			m_ranknum.SetNum( rank);
		}
		public void SetAnnounceText(string text)
		{
			m_Announce.Text = text;
		}
		public void SetClearNum(string text)
		{
			m_ClearNum.Text = text;
		}
		public bool IsPushButton()
		{
			return m_Button.GetOffEdge();
		}

		public void In(int no)
		{
			if (m_phase != emPhase.ON_00)
			{
				return;
			}

			// The clip name is "in_" plus the number padded to two digits, so In(3) starts
			// "in_03".
			layout.Root.StartAllAnimGoStop("in_" + no.ToString("D2"));
			m_phase = emPhase.ANIM_01;
		}

		public override void In()
		{
			base.In();

			layout.Root.StartAllAnimGoStop(1,1);
		}
	}
}
