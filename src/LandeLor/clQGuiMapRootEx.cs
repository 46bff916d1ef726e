/*
 * Builds a map screen with a banner area, plus gift, info, event and tournament buttons and two
 * arrows, around the map_mask_touch scroll view. Button polling in DoUpdate works as in
 * clQGuiMapRoot, except that the info button is added last to the list and an enter sound plays on
 * each release. The setters pass counts, marks and nouse flags to single buttons. The banner
 * methods sort the banner data, hand it to the clQGuiMapEventInfoBase child, and ask that child
 * whether it is ready to pop. The arrow class here also disables its layout root while it is off.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Net;
using LandeLor.Game.Menu.TitleRoom;

namespace LandeLor
{
	public class clQGuiMapArrowEx : clQGuiButton
	{
		public clQGuiMapArrowEx() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		protected override void Awake()
		{
			AssetBundleFileInfo f1 = new AssetBundleFileInfo();
			f1.bundle = "Layout_map";
			f1.pack_list.Add("map_com_pack");
			AddBundleFileInfo(f1);
		}

		protected override void DoUpdate()
		{

			UpdateTouchStat();
			
			// Follows the same phase flow as clQGuiMapArrow except in OFF_00, which disables the
			// layout root on every update spent in that phase.
			switch(m_phase) {
			case emPhase.ANIM_IN:
				if(layout.Root.CheckAnimation() == false) {
					layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				if(GetOnEdge() == true) Go(1);
				break;
			case emPhase.ON_01:
				if(IsNone() || GetOffEdge() == true) Go(0);
				if(IsRelease() == true) m_phase = emPhase.ON_03;
				break;
			case emPhase.ON_02:
				layout.Root.StartAllAnimLoop("lo_");
				m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_03:
				if(IsHold() == true) m_phase = emPhase.ON_01;
				if(IsNone() == true) {
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ANIM_GO:
				if(layout.Root.CheckAnimation() == false) {
					layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
					// For example, m_go_target 0 plays lo_00 and lands on ON_04 itself.
					m_phase = (emPhase.ON_04 + m_go_target);
				}
				break;
			case emPhase.ANIM_EN:
				if(layout.Root.CheckAnimation() == false) {
					EnableTouchCheck(false, true);
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}
	}

	public class clQGuiMapRootEx : clQGuiBase
	{
		public clQGuiMapRootEx(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT) : base(layer)
		{		}

		protected override void Awake()
		{
			m_event_info_base = new clQGuiMapEventInfoBase();
			m_gift_box_btn = new clQGuiMapGiftBoxBtn(clQGuiMapGiftBoxBtn.BTN_TYPE.GIFT);
			m_info_box_btn = new clQGuiMapGiftBoxBtn(clQGuiMapGiftBoxBtn.BTN_TYPE.INFO);
			m_event_btn = new clQGuiMapEventBtn();
			m_tournament_btn = new clQGuiMapTournamentBtn();
			m_arrow_upper_btn = new clQGuiMapArrowEx();
			m_arrow_lower_btn = new clQGuiMapArrowEx();

			AssetBundleFileInfo f1 = new AssetBundleFileInfo();
			f1.bundle = "Layout_map";
			f1.layout = "map_root_map_layout";
			f1.pack_list.Add("map_com_pack");
			AddBundleFileInfo(f1);

			AssetBundleFileInfo f2 = new AssetBundleFileInfo();
			f2.bundle = "Layout_map";
			f2.layout = "map_yaji_00_layout";
			f2.anim_list.Add("map_yaji_00_anim");
			f2.pack_list.Add("map_com_pack");
			m_arrow_upper_btn.AddBundleFileInfo(f2);

			AssetBundleFileInfo f3 = new AssetBundleFileInfo();
			f3.bundle = "Layout_map";
			f3.layout = "map_yaji_01_layout";
			f3.anim_list.Add("map_yaji_01_anim");
			f3.pack_list.Add("map_com_pack");
			m_arrow_lower_btn.AddBundleFileInfo(f3);

			// The banner area is the first child. The info button is the third child but comes
			// last in m_btn_list.
			AddChild("kokuti", m_event_info_base);
			AddChild("gift", m_gift_box_btn);
			AddChild("info", m_info_box_btn);
			AddChild("event", m_event_btn);
			AddChild("tnm", m_tournament_btn);
			AddChild("yaji_00", m_arrow_upper_btn);
			AddChild("yaji_01", m_arrow_lower_btn);

			m_push_btn_no = -1;
			m_trig_btn_no = -1;
			// Reported numbers follow this order: gift 0, event 1, tournament 2, upper arrow 3,
			// lower arrow 4 and info 5.
			m_btn_list = new List<clQGuiButton>(5);
			m_btn_list.Add(m_gift_box_btn);
			m_btn_list.Add(m_event_btn);
			m_btn_list.Add(m_tournament_btn);
			m_btn_list.Add(m_arrow_upper_btn);
			m_btn_list.Add(m_arrow_lower_btn);
			m_btn_list.Add(m_info_box_btn);
		}

		protected override void DoUpdate()
		{
			// Cleared at the start of each update, so the trigger number lasts for one update.
			m_trig_btn_no = -1;
			switch(m_phase) {
			case emPhase.ANIM_IN:
				if(layout.Root.CheckAnimation() == false) {
					layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				{
					int release_no = -1;
					for(int i = 0; i < m_btn_list.Count; i++) {
						if(m_btn_list[i].GetOffEdge() == true) {
							release_no = i;
							EnableTouchCheck(false, true);
							// Plays once, on the update that finds the release, because touch then
							// stays off until ANIM_TOUCH ends.
							GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
							m_phase = emPhase.ANIM_TOUCH;
							break;
						}
					}
					
					// Example: the info button releases after an ON_00 update with no release, so
					// trigger and push both become 5. If m_push_btn_no still holds an index from
					// before ANIM_TOUCH, the release is recorded but not reported as a trigger.
					if(release_no >= 0 && m_push_btn_no < 0)
					{
						m_trig_btn_no = release_no;
					}
					
					m_push_btn_no = release_no;
				}
				break;
			case emPhase.ANIM_TOUCH:
				// m_push_btn_no is a valid index here, because ON_00 enters ANIM_TOUCH only after
				// a release.
				if(m_btn_list[m_push_btn_no].IsWaiting()) {
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ANIM_EN:
				if(layout.Root.CheckAnimation() == false) {
					Off();
				}
				break;
			case emPhase.OFF_00:
				break;
			}
		}

		protected override void Initialize()
		{
		}

		public int GetPushingButtonNo()
		{
			return m_push_btn_no;
		}

		public int GetTriggerButtonNo()
		{
			return m_trig_btn_no;
		}

		public override void Out()
		{
			// When already off there is nothing to animate out, and the phase stays as it is.
			if(IsOff()) return;
			layout.Root.StopAllAnim();
			for(int i = 0; i < child_list.Count; i++) {
				child_list[i].Out();
			}
			m_phase = emPhase.ANIM_EN;
		}

		protected override void DoOnGUI()
		{
			
		}

		public void SetMap(clQGuiMapBase map)
		{
			const string scroll_view_name = "map_mask_touch";
			if(m_map != null)
			{
				// Takes the previous map out of the scroll view first, so the view holds only the
				// new one.
				RemoveFromScrollView(scroll_view_name, m_map, true);
			}
			
			ViewBase vb = layout.Root.FindViewById(scroll_view_name);
			if(vb is ScrollView)
			{
				ScrollView sv = (ScrollView)vb;
				sv.StopInertia();	// スクロール をしていると新しいのを挿入しても変になるため。
			}
			
			AddInScrollViewY(scroll_view_name, map);
			m_map = map;
		}

		/// 外部の入力制御用
		public void SetMapInput(bool enable)
		{
			EnableTouchCheck(enable,true);
		}
		public ViewBase FindMapNode(string exid)
		{
			// Needs SetMap to have run first, because m_map starts out null.
			return m_map.FindViewByExId(exid);
		}
		/**
		 * @brief スクロール位置を強制的に変更する。アンカーの適用した値が返る
		 */
		public void SetScrollPos(float x, float y)
		{
			// Leaves the scroll position alone when map_mask_touch is missing or is not a
			// ScrollView.
			ViewBase vb = layout.Root.FindViewById("map_mask_touch");
			if(vb is ScrollView)
			{
				ScrollView sv = (ScrollView)vb;
				sv.ScrollPosX = x;
				sv.ScrollPosY = y;
			}
		}

		public void SetGiftNum(int num)
		{
			m_gift_box_btn.SetNumber(num);
		}

		public void SetInfoNum(int num)
		{
			m_info_box_btn.SetNumber(num);
		}

		public void SetNoUseEventBtn(bool flag)
		{
			m_event_btn.nouse = flag;
		}

		public void SetEventBtnExMark(bool flag)
		{
			m_event_btn.SetExMark(flag);
		}

		public void SetNoUseTourBtn(int b)
		{
			// Any nonzero value counts as true, so 2 marks the tournament button as unused.
			SetNoUseTourBtn((0 != b) ? true : false);
		}

		public void SetNoUseTourBtn(bool flag)
		{
			m_tournament_btn.nouse = flag;
		}

		public void SetTourBtnExMark(bool flag)
		{
			m_tournament_btn.SetExMark(flag);
		}

		public void SetNoUseUpperBtn(bool flag)
		{
			m_arrow_upper_btn.nouse = flag;
		}

		public void SetNoUseLowerBtn(bool flag)
		{
			m_arrow_lower_btn.nouse = flag;
		}

		public void BunnerInitialize(List<LandeLor.Net.QuestMap.Response.BannerInfo> list)
		{
			// Sorts the caller's own list in place, ascending by DispOrder (3, 1, 2 becomes 1, 2,
			// 3), before the banner child receives it.
			list.Sort((x, y) => (int)(x.DispOrder - y.DispOrder));

			m_event_info_base.SetBunnerListInfo(list);
		}

		public bool IsReadyBunner()
		{
			// No banners counts as ready, so callers do not wait on an empty list.
			if(m_event_info_base.GetBunnerListInfoCnt() == 0) return true;

			return m_event_info_base.IsReadyBunner();
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			m_event_info_base.SetDelegate(clDelegate);
		}

		public void BunnerPop()
		{
			// Pops only when the child reports ready. Unlike IsReadyBunner, there is no shortcut
			// for an empty banner list.
			if(m_event_info_base.IsReadyBunner()) 
			{
				m_event_info_base.Pop(true);
			}
		}

		public int GetEventBaseState()
		{
			return m_event_info_base.State;
		}

		public void PushGiftBtn()
		{
			// Turns off scene-wide button touch, then triggers the gift button as if it had been
			// pressed. Nothing here turns touch back on.
			LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CurrentScene.permitBtnTouch = false;
			m_gift_box_btn.Trigger();
		}

		clQGuiMapEventInfoBase m_event_info_base;
		clQGuiMapGiftBoxBtn m_gift_box_btn;
		clQGuiMapGiftBoxBtn m_info_box_btn;
		clQGuiMapEventBtn m_event_btn;
		clQGuiMapTournamentBtn m_tournament_btn;
		clQGuiMapArrowEx m_arrow_upper_btn;
		clQGuiMapArrowEx m_arrow_lower_btn;
		clQGuiMapBase m_map = null;				// 利用マップ
		int m_push_btn_no;
		int m_trig_btn_no;
		List<clQGuiButton> m_btn_list;
	}
}
