/*
 * Builds a map screen from a root layout holding the map_mask_touch scroll view, which hosts the
 * current map, plus gift, event, tournament and two arrow buttons as children. In ON_00,
 * clQGuiMapRoot.DoUpdate polls the buttons in list order. A release turns touch off, records the
 * button's index and waits in ANIM_TOUCH until that button reports waiting. Callers read
 * GetTriggerButtonNo during the same update to catch a single release, and GetPushingButtonNo for
 * the last index seen. The arrow buttons step through press-and-hold phases and play looping
 * animations named by prefix.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiMapArrow : clQGuiButton
	{
		public clQGuiMapArrow() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		protected override void Awake()
		{
			// Only the bundle and pack are set here. clQGuiMapRoot.Awake adds each arrow's own
			// layout and animation.
			AssetBundleFileInfo f1 = new AssetBundleFileInfo();
			f1.bundle = "Layout_map";
			f1.pack_list.Add("map_com_pack");
			AddBundleFileInfo(f1);
		}

		protected override void DoUpdate()
		{
			UpdateTouchStat();

			// ANIM_IN waits for the intro animation to finish, then loops the lo_ animations and
			// turns touch checking on.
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
				// IsRelease is checked after Go(0), so when it holds, m_phase ends this update as
				// ON_03.
				if(IsNone() || GetOffEdge() == true) Go(0);
				if(IsRelease() == true) m_phase = emPhase.ON_03;
				break;
			case emPhase.ON_02:
				layout.Root.StartAllAnimLoop("lo_");
				m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_03:
				if(IsHold() == true) m_phase = emPhase.ON_01;
				// IsNone is checked last, so it decides the phase when both checks hold.
				if(IsNone() == true) {
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ANIM_GO:
				if(layout.Root.CheckAnimation() == false) {
					// The loop name carries the target as two digits, so m_go_target 1 plays
					// lo_01. The next phase is ON_04 moved on by m_go_target, so it depends on the
					// enum order after ON_04.
					layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));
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
				break;
			}
		}
	}


	public class clQGuiMapRoot : clQGuiBase
	{
		public clQGuiMapRoot(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT) : base(layer)
		{		}

		protected override void Awake()
		{
			m_gift_box_btn = new clQGuiMapGiftBoxBtn(clQGuiMapGiftBoxBtn.BTN_TYPE.GIFT);
			m_event_btn = new clQGuiMapEventBtn();
			m_tournament_btn = new clQGuiMapTournamentBtn();
			m_arrow_upper_btn = new clQGuiMapArrow();
			m_arrow_lower_btn = new clQGuiMapArrow();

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

			AddChild("gift", m_gift_box_btn);
			AddChild("event", m_event_btn);
			AddChild("tnm", m_tournament_btn);
			AddChild("yaji_00", m_arrow_upper_btn);
			AddChild("yaji_01", m_arrow_lower_btn);

			m_push_btn_no = -1;
			m_trig_btn_no = -1;
			// Positions in this list are the numbers reported to callers: gift 0, event 1,
			// tournament 2, upper arrow 3 and lower arrow 4.
			m_btn_list = new List<clQGuiButton>(5);
			m_btn_list.Add(m_gift_box_btn);
			m_btn_list.Add(m_event_btn);
			m_btn_list.Add(m_tournament_btn);
			m_btn_list.Add(m_arrow_upper_btn);
			m_btn_list.Add(m_arrow_lower_btn);
		}

		protected override void DoUpdate()
		{
			// Reset at the start of every update, so a trigger number is visible only during the
			// update that set it.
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
						// The first button in list order with an off edge wins. Touch stays off
						// until that button reports waiting.
						if(m_btn_list[i].GetOffEdge() == true) {
							release_no = i;
							EnableTouchCheck(false, true);
							m_phase = emPhase.ANIM_TOUCH;
							break;
						}
					}
					
					// A trigger is reported only when m_push_btn_no, as left by the last update
					// that ran ON_00, is negative. Example: button 2 releases after an update with
					// no release, so trigger and push both become 2.
					if(release_no >= 0 && m_push_btn_no < 0)
					{
						m_trig_btn_no = release_no;
					}
					
					// With no release this stores -1. A release always moves on to ANIM_TOUCH, so
					// the index used there is valid.
					m_push_btn_no = release_no;
				}
				break;
			case emPhase.ANIM_TOUCH:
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
			// Stops the root's loops, sends Out to every child and enters ANIM_EN, where DoUpdate
			// calls Off once the animation check returns false.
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
			// The previous map leaves the scroll view before the new one is added, so the view
			// hosts one map at a time.
			if(m_map != null)
			{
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
			// DoUpdate also calls EnableTouchCheck when the intro ends and when a pressed button
			// settles, so a value set here can be overwritten at those points.
			EnableTouchCheck(enable,true);
		}
		public ViewBase FindMapNode(string exid)
		{
			// Needs SetMap to have run first, because m_map is null until then.
			return m_map.FindViewByExId(exid);
		}
		/**
		 * @brief スクロール位置を強制的に変更する。アンカーの適用した値が返る
		 */
		public void SetScrollPos(float x, float y)
		{
			// Does nothing when map_mask_touch is missing or is not a ScrollView.
			ViewBase vb = layout.Root.FindViewById("map_mask_touch");
			if(vb is ScrollView)
			{
				ScrollView sv = (ScrollView)vb;
				sv.ScrollPosX = x;
				sv.ScrollPosY = y;
			}
		}
		clQGuiMapGiftBoxBtn m_gift_box_btn;
		clQGuiMapEventBtn m_event_btn;
		clQGuiMapTournamentBtn m_tournament_btn;
		clQGuiMapArrow m_arrow_upper_btn;
		clQGuiMapArrow m_arrow_lower_btn;
		clQGuiMapBase m_map = null;				// 利用マップ
		int m_push_btn_no;
		int m_trig_btn_no;
		List<clQGuiButton> m_btn_list;
	}
}
