/*
 * Shows a popup list of quest buttons stacked vertically in the "questlist" scroll view, on the
 * POPUP3 layer unless another layer is passed. Once In has run, DoUpdate feeds touch to the
 * layout. A panel release disables touch, plays the enter sound and calls OffEdgeFunc with the
 * panel index. After the pressed panel's animation settles, touch comes back and AnimeEndFunc gets
 * the same index.
 */
namespace LandeLor
{
	public class clQGuiQuestList : clQGuiBase
	{
		public System.Collections.Generic.List<clQGuiQuestListButton> m_panels; 

		public clQGuiQuestList(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
			: base(layer)
		{

		}

		public int PanelNum
		{
			get { return m_panels.Count; }
		}

		protected override void Awake()
		{
			// Base
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_quest";
				fi.layout = "quest_root_questlist_layout";
				fi.pack_list.Add("quest_pack");
				AddBundleFileInfo(fi);
			}
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add("common_00_pack");
				AddBundleFileInfo(fi);
			}

			m_panels = new System.Collections.Generic.List<clQGuiQuestListButton>();
		}

		protected override void DoUpdate()
		{
			switch( m_phase )
			{
			case emPhase.ANIM_IN:
				if( this.layout.Root.CheckAnimation() == false )
				{
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				{
					LanbeTix.TouchInfo touch_info =LanbeTix.InputManager.Instance.GetTouchInfo( 0 );

					// 通常時
					if( touch_info != null )
					{
						layout.Root.TouchUpdate( touch_info );
					}

					// Reset on each ON_00 frame, so GetTouchButton reports a press from the
					// release until the first ON_00 frame after its animation ends, and -1
					// otherwise.
					m_TouchButtonNo = -1;

					for (int i = 0; i < m_panels.Count;i ++ )
					{
						if (m_panels[i].GetOffEdge())
						{
							m_TouchButton = m_panels[i];
							m_TouchButtonNo = i;

							this.EnableTouchCheck(false, true);

							LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);

							this.m_phase = emPhase.ANIM_TOUCH;

							if (m_delegate != null)
							{
								if (!m_delegate.OffEdgeFunc(i))
								{
									// This break leaves only the for loop, so a false return stops
									// the scan of later panels. On true the scan goes on, and a
									// later released panel replaces the recorded one.
									break;
								}
							}
						}
					}

				}

				break;

				case emPhase.ANIM_TOUCH:
				if (m_TouchButton.IsWaiting())
				{
					this.EnableTouchCheck(true, true);
					this.m_phase = emPhase.ON_00;

					if (m_delegate != null)
					{
						int index = m_panels.FindIndex(obj => obj == m_TouchButton);

						m_delegate.AnimeEndFunc(index);
					}
				}

				break;
			}
		}

		/// <summary>
		/// Does not call base.In. It shows the layout, enables touch, shows every panel and goes
		/// straight to ON_00, so no intro animation phase runs.
		/// </summary>
		public override void In()
		{
			this.layout.Root.enabled = true;

			this.LayoutDraw = true;

			EnableTouchCheck(true, true);

			foreach (var panel in m_panels)
			{
				panel.In();
			}

			m_TouchButtonNo = -1;

			m_TouchButton = null;

			LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_POPUP, false);

			m_phase = emPhase.ON_00;
		}	

		public void AddPanel(clQGuiQuestListButton view)
		{
			AddInScrollViewY("questlist", view);

			m_panels.Add(view);
		}

		public void RemovePanel()
		{
			if (m_panels.Count == 0)
			{
				return;
			}

			// Both index-based removals route through RemovePanel(view), which removes the panel
			// from the scroll view and the list together; negative indices are not checked.
			this.RemovePanel(m_panels[m_panels.Count - 1]);
		}

		public void RemovePanel(int index)
		{
			if (index >= m_panels.Count)
			{
				return;
			}

			this.RemovePanel(m_panels[index]);
		}

		public void RemovePanel(clQGuiQuestListButton view)
		{
			RemoveFromScrollView("questlist", view, true);
			m_panels.Remove(view);
		}

		public void ClearPanel()
		{
			foreach (var view in m_panels)
			{
				RemoveFromScrollView("questlist", view, true);
			}
			
			m_panels.Clear();
		}

		public int GetTouchButton()
		{
			return m_TouchButtonNo;
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

		public void SetScrollPos(int index)
		{
			if (index < 0 || index >= m_panels.Count)
			{
				return;
			}

			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("questlist");

			if (view != null)
			{
				LanbeTix.Gfx.ScrollView scroll = view as LanbeTix.Gfx.ScrollView;

				if (scroll != null)
				{
					// Sums the heights of all panels above index. For example, with heights 100
					// and 120, index 2 scrolls to 220; inertia is then stopped at that offset.
					float pos = 0.0f;

					for (int i = 0; i < index; i++)
					{
						pos += m_panels[i].GetHeight();
					}

					scroll.ScrollPosY = pos;
					scroll.StopInertia();
				}
			}
		}

		private InputDelegate	m_delegate;

		private clQGuiQuestListButton m_TouchButton;
		/// <summary>
		/// -1 means that no panel is pressed.
		/// </summary>
		private int m_TouchButtonNo = -1;
	};
}
