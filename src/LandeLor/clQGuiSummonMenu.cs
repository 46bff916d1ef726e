/*
 * Runs a scrolling list of summon menu buttons and reports touches to an InputDelegate. Each frame
 * DoUpdate feeds touch 0 to the layout and steps a phase machine. The machine waits for the intro
 * animation, then accepts touches; on a release it blocks further touches until the touched button
 * finishes animating. Callbacks carry the button's list index, which is its position in AddList
 * call order.
 */
using UnityEngine;
using System.Collections.Generic;

using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonMenu : clQGuiBase
	{
		private List<clQGuiSummonMenuButton> m_Buttons = new List<clQGuiSummonMenuButton>();
		private clQGuiButton m_TouchButton;

		InputDelegate m_delegate;

		private List<clQGuiSummonMenuButton> Buttons { get { return m_Buttons; } }

		public clQGuiSummonMenu() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// Queues two bundles: the summon list layout with its texture pack, and a common pack with
		/// no layout set.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info;
			info = new AssetBundleFileInfo();
			info.bundle = "Layout_summon";
			info.layout = "summon_root_summonlist_layout";
			info.pack_list.Add("summon_01_pack");

			bundle_file_info_list.Add(info);

			info = new AssetBundleFileInfo();
			info.bundle = "Layout_common";
			info.pack_list.Add("common_00_pack");

			bundle_file_info_list.Add(info);

		}

		public void Initialize()
		{
			ImageView mask;
			mask = layout.Root.FindViewById("mask1") as ImageView;
			mask.IsOutScreenUpdate = true;
			mask = layout.Root.FindViewById("mask2") as ImageView;
			mask.IsOutScreenUpdate = true;
		}

		protected override void DoUpdate()
		{
			TouchInfo touch_info = InputManager.Instance.GetTouchInfo(0);

			if (touch_info != null)
			{
				layout.Root.TouchUpdate(touch_info);
			}

			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					// Once no intro animation is still running, the loops prefixed "lo_" start and
					// touches are enabled.
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						EnableTouchCheck(true, true);
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					for (int i = 0; i < m_Buttons.Count; ++i)
					{
						// The loop stops at the first hit; later entries are not checked in the
						// same frame.
						if (m_Buttons[i].GetOffEdge() == true)
						{
							// Touches stay disabled until the touched button's animation ends, so
							// only one press is handled at a time.
							EnableTouchCheck(false, true);
							m_phase = emPhase.ANIM_TOUCH;
							m_TouchButton = m_Buttons[i];

							// A null delegate just skips the callback.
							if (m_delegate != null)
								m_delegate.OffEdgeFunc(new System.Object[] { i });
							break;
						}
					}
					break;
				case emPhase.ANIM_TOUCH:
					if (m_TouchButton.IsWaiting() == true)
					{
						EnableTouchCheck(true, true);
						m_phase = emPhase.ON_00;
						// The index is searched again rather than stored. If the button left the
						// list in the meantime, FindIndex returns -1 and the delegate receives
						// that value.
						int listid = m_Buttons.FindIndex(obj => obj == m_TouchButton);
						if (m_delegate != null)
							m_delegate.AnimeEndFunc(new System.Object[] {listid});
					}
					break;
				default:
					break;
			}
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

		public void AddList(clQGuiSummonMenuButton button)
		{
			m_Buttons.Add(button);
			AddInScrollViewY("listspace", button);
		}
		public void ClearList()
		{
			foreach (clQGuiSummonMenuButton button in m_Buttons)
			{
				// Each button leaves the scroll view before the list is emptied, so indices start
				// again at 0 for the next AddList.
				RemoveFromScrollView("listspace",button,true);
			}
			m_Buttons.Clear();
		}

		public clQGuiSummonMenuButton GetButton(int index)
		{
			// Any out-of-range index, including the -1 that FindIndex can produce, returns null.
			if (index < 0 || index >= m_Buttons.Count)
				return null;

			return m_Buttons[index];
		}
	}
}
