/*
 * Scroll view that hosts map screens. It loads the touch layout, passes the first touch to that
 * layout on each frame after its entry animation ends, and adds, removes or positions maps inside
 * the view named map_mask_view.
 */
using LanbeTix;

namespace LandeLor
{
	/// <summary>
	/// マップを載せるスクロールビュー
	/// </summary>
	public class clQGuiMapScroller : clQGuiBase
	{
		public clQGuiMapScroller()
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

				info.layout = "map_sw_view_touch_layout";
				info.pack_list.Add("map_com_pack");

				AddBundleFileInfo(info);
			}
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
					{
						// Only touch 0 is forwarded; a null result means no touch on this frame,
						// and the layout is not updated.
						TouchInfo info = LanbeTix.InputManager.Instance.GetTouchInfo(0);
						if (info != null)
						{
							layout.Root.TouchUpdate(info);
						}
					}
					break;
			}
		}

		public void AddScrollObject(clQGuiMapBase map)
		{
			string viewName = "map_mask_view";
			// If the view is missing or is not a ScrollView, the inertia stop is skipped but the
			// map is still added.
			var scroll_view = layout.Root.FindViewById(viewName) as LanbeTix.Gfx.ScrollView;
			if (scroll_view is LanbeTix.Gfx.ScrollView)
			{
				// Any inertial scrolling is stopped before the contents change.
				scroll_view.StopInertia();
			}
			AddInScrollViewY(viewName, map);
		}

		public void RemoveScrollObject(clQGuiMapBase map)
		{
			string viewName = "map_mask_view";
			var scroll_view = layout.Root.FindViewById(viewName) as LanbeTix.Gfx.ScrollView;
			if (scroll_view is LanbeTix.Gfx.ScrollView)
			{
				scroll_view.StopInertia();
			}
			RemoveFromScrollView(viewName, map, false);
		}

		public void SetScrollPos(float x, float y)
		{
			string viewName = "map_mask_view";
			// Does nothing when map_mask_view is missing or is not a ScrollView.
			var scroll_view = layout.Root.FindViewById(viewName) as LanbeTix.Gfx.ScrollView;
			if (scroll_view is LanbeTix.Gfx.ScrollView)
			{
				scroll_view.ScrollPosX = x;
				scroll_view.ScrollPosY = y;
			}
		}
	}
}
