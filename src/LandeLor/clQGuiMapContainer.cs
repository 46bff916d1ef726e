/*
 * Shows the current map in an upper scroll view and animates a switch to another map through a
 * second, lower scroll view. SetNowMap must be called first to place the starting map in the upper
 * scroller. MovementMapUpper or MovementMapLower then loads the next map, starts a transition
 * animation and sets a phase, and DoUpdate finishes the swap once that animation stops. After each
 * swap, the current map sits in the upper scroller, the lower scroller is empty, and m_next_map is
 * null.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiMapContainer : clQGuiBase
	{
		public clQGuiMapContainer(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT)
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{

		}

		/// <summary>
		/// 起動時処理
		/// </summary>
		protected override void Awake()
		{
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";

				info.layout = "map_sw_view_anim_layout";
				info.anim_list.Add("map_sw_view_anim_anim");

				info.pack_list.Add("map_com_pack");

				AddBundleFileInfo(info);
			}

			m_upper_scroller = new clQGuiMapScroller();
			m_lower_scroller = new clQGuiMapScroller();

			m_upper_scroller.SetOutScreenUpdate("sw_view_touch_map_mask_view", true);
			m_lower_scroller.SetOutScreenUpdate("sw_view_touch_map_mask_view", true);

			// view_touch1 holds the current map; view_touch2 is the staging slot used only during
			// transitions.
			AddChild("view_touch1", m_upper_scroller);
			AddChild("view_touch2", m_lower_scroller);
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch (m_phase)
			{
				case clQGuiBase.emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						EnableTouchCheck(true, true);
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ON_00:
					break;
				case clQGuiBase.emPhase.ANIM_01:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						// Runs only after go_00_01 has finished, so the next map stays in the
						// lower scroller for the whole animation.
						ExchangeMapUpperToLower();
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ANIM_02:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						// Runs after go_01_00 finishes, when the old map in the lower scroller is
						// no longer needed.
						ExchangeMapLowerToUpper();
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ANIM_GO:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
			}
		}

		/// <summary>
		/// 最初にセットされる地図をセットする。基本的に１回だけ呼ばれる。
		/// </summary>
		public void SetNowMap(clQGuiMapBase map)
		{
			m_upper_scroller.AddScrollObject(map);
			m_now_map = map;
			m_now_map.In();
		}

		/// <summary>
		/// 現在の地図を表している上のスクロールビューに次の地図を載せる。
		/// アニメーション再生。
		/// </summary>
		public void MovementMapUpper(clQGuiMapBase next)
		{
			// The next map goes into the lower scroller; the current map stays in the upper one
			// until ExchangeMapUpperToLower runs at the end of ANIM_01.
			m_lower_scroller.AddScrollObject(next);
			m_next_map = next;
			m_next_map.In();
			layout.Root.StartAllAnimGoStop("go_00_01");
			m_phase = clQGuiBase.emPhase.ANIM_01;
		}

		/// <summary>
		/// 上スクロールビューの地図を外し、下スクロールビューのを上に移動させる。
		/// </summary>
		private void ExchangeMapUpperToLower()
		{
			// Both maps leave their scrollers before the new current map is added back to the
			// upper one, which leaves the lower scroller empty.
			m_upper_scroller.RemoveScrollObject(m_now_map);
			m_lower_scroller.RemoveScrollObject(m_next_map);
			m_now_map = m_next_map;
			m_upper_scroller.AddScrollObject(m_now_map);
			m_next_map = null;
		}

		/// <summary>
		/// 現在の地図を表している下のスクロールビューに次の地図を載せる。
		/// アニメーション再生。
		/// </summary>
		public void MovementMapLower(clQGuiMapBase next)
		{
			// The current map moves down and the next map takes its place in the upper scroller
			// before go_01_00 plays, so only the old map is left to remove afterwards.
			m_upper_scroller.RemoveScrollObject(m_now_map);
			m_lower_scroller.AddScrollObject(m_now_map);
			m_next_map = next;
			m_upper_scroller.AddScrollObject(m_next_map);
			m_next_map.In();
			layout.Root.StartAllAnimGoStop("go_01_00");
			m_phase = clQGuiBase.emPhase.ANIM_02;
		}

		/// <summary>
		/// 下スクロールビューの地図を外し、上スクロールビューのを上に移動させる。
		/// </summary>
		private void ExchangeMapLowerToUpper()
		{
			m_lower_scroller.RemoveScrollObject(m_now_map);
			m_now_map = m_next_map;
			m_next_map = null;
		}

		public void SetScrollPos(float x, float y)
		{
			// Only the upper scroller is moved, because it holds the current map.
			m_upper_scroller.SetScrollPos(x, y);
		}

		public ViewBase FindMapNode(string exid)
		{
			// Requires SetNowMap to have set m_now_map first.
			return m_now_map.FindViewByExId(exid);
		}

		public void SetContainerInput(bool enable)
		{
			EnableTouchCheck(enable, true);
		}

		clQGuiMapBase m_now_map;
		clQGuiMapBase m_next_map;
		clQGuiMapScroller m_upper_scroller;
		clQGuiMapScroller m_lower_scroller;
	}
}
