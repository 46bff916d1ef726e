/*
 * Shows the current map in an upper scroll view and animates a switch to another map through a
 * second, lower scroll view, using the Layout_map_mov bundle. SetNowMap places the starting map in
 * the upper scroller and must come first. MovementMapUpper or MovementMapLower loads the next map,
 * plays a transition animation and sets a phase, and DoUpdate completes the swap when that
 * animation stops. After each swap, the current map is in the upper scroller, the lower scroller
 * is empty, and m_next_map is null.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiMapContainerEx : clQGuiBase
	{
		public clQGuiMapContainerEx(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT)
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
				info.bundle = "Layout_map_mov";

				info.layout = "map_mov_sw_view_anim_layout";
				info.anim_list.Add("map_mov_sw_view_anim_anim");

				AddBundleFileInfo(info);
			}

			m_upper_scroller = new clQGuiMapScrollerEx();
			m_lower_scroller = new clQGuiMapScrollerEx();

			m_upper_scroller.SetOutScreenUpdate("sw_view_touch_map_mask_view", true);
			m_lower_scroller.SetOutScreenUpdate("sw_view_touch_map_mask_view", true);

			// view_touch1 holds the current map; view_touch2 is only a staging slot for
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
						// Waits until go_00_01 has finished, so the next map remains in the lower
						// scroller throughout the animation.
						ExchangeMapUpperToLower();
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ANIM_02:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						// Runs once go_01_00 ends, removing the old map that was parked in the
						// lower scroller.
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
		public void SetNowMap(clQGuiMapBaseEx map)
		{
			m_upper_scroller.AddScrollObject(map);
			m_now_map = map;
			m_now_map.In();
		}

		/// <summary>
		/// 現在の地図を表している上のスクロールビューに次の地図を載せる。
		/// アニメーション再生。
		/// </summary>
		public void MovementMapUpper(clQGuiMapBaseEx next)
		{
			// The next map is staged in the lower scroller while the current map remains in the
			// upper one until the swap at the end of ANIM_01.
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
			// Both maps are removed before the new current map is re-added to the upper scroller,
			// so the lower scroller ends up empty.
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
		public void MovementMapLower(clQGuiMapBaseEx next)
		{
			// The current map moves down and the next map takes its place in the upper scroller
			// before go_01_00, leaving only the old map to remove later.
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
			// Moves only the upper scroller, which holds the current map.
			m_upper_scroller.SetScrollPos(x, y);
		}

		public ViewBase FindMapNode(string exid)
		{
			// m_now_map must already be set by SetNowMap.
			return m_now_map.FindViewByExId(exid);
		}

		public void SetContainerInput(bool enable)
		{
			EnableTouchCheck(enable, true);
		}

		clQGuiMapBaseEx m_now_map;
		clQGuiMapBaseEx m_next_map;
		clQGuiMapScrollerEx m_upper_scroller;
		clQGuiMapScrollerEx m_lower_scroller;
	}
}
