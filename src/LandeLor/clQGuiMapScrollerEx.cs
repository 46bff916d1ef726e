/*
 * Scroll view that hosts map screens from the Layout_map_mov bundle. It loads the touch layout,
 * forwards the first touch to that layout on each frame once the entry animation has ended, and
 * adds, removes or positions maps inside the view named map_mask_view.
 */
using LanbeTix;

namespace LandeLor
{
	/// <summary>
	/// マップを載せるスクロールビュー
	/// </summary>
	public class clQGuiMapScrollerEx : clQGuiBase
	{
		public clQGuiMapScrollerEx()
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

				info.layout = "map_mov_sw_view_touch_layout";

				AddBundleFileInfo(info);
			}
		}

		protected override void Initialize()
		{
			// Turns on off-screen updating and oversize drawing for this scroller once its layout
			// is initialized.
			SetOutScreenUpdate(true);
			SetIsOverSizeDraw(true);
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
						// Only touch 0 is forwarded; when it is null, there is no touch on this
						// frame and the layout is left alone.
						TouchInfo info = LanbeTix.InputManager.Instance.GetTouchInfo(0);
						if (info != null)
						{
							layout.Root.TouchUpdate(info);
						}
					}
					break;
			}
		}

		public void AddScrollObject(clQGuiMapBaseEx map)
		{
			string viewName = "map_mask_view";
			// A missing or non-ScrollView result skips only the inertia stop; the map is added
			// either way.
			var scroll_view = layout.Root.FindViewById(viewName) as LanbeTix.Gfx.ScrollView;
			if (scroll_view is LanbeTix.Gfx.ScrollView)
			{
				// Stops any inertial scrolling before the contents change.
				scroll_view.StopInertia();
			}
			AddInScrollViewY(viewName, map);
		}

		public void RemoveScrollObject(clQGuiMapBaseEx map)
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
