/*
 * Base screen for summon results, holding character panels plus buttons added by subclasses.
 * DoUpdate runs a phase machine. ANIM_IN waits for the entry animations, ON_00 polls for a release
 * on any panel or button, and ANIM_TOUCH waits for that element's animation to settle. Each event
 * goes to the delegate as one index: panels use 0 to PANEL_NUM-1 and buttons use PANEL_NUM plus
 * their list position. Subclasses must call base.Awake before filling m_buttons.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	
	public class clQGuiSummonResult : clQGuiBase
	{
		public clQGuiSummonResult() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		
		protected override void Awake()
		{
			// Only the lists are created here. Subclasses add their buttons after calling this.
			this.m_buttons = new List<clQGuiButton>();
			this.m_panel = new List<clQGuiSummonResultPanel>();
		}
		
		
		protected override void DoUpdate()
		{
			// Only the first touch is read, and it is forwarded to the layout only when present.
			TouchInfo touchInfo = global::LanbeTix.InputManager.Instance.GetTouchInfo(0);
			if (touchInfo != null)
			{
				base.layout.Root.TouchUpdate(touchInfo);
			}
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (!base.layout.Root.CheckAnimation())
				{
					// Once the entry animations end, looping animations whose names start with
					// "lo_" begin and touch is enabled.
					base.layout.Root.StartAllAnimLoop("lo_");
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
			{
				// The loops do not break, so if several elements release in one frame, each is
				// reported and the last becomes m_TouchButton. Example: with 3 panels, button 1
				// reports index 4.
				for (int i = 0; i < this.m_buttons.Count; i++)
				{
					if (this.m_buttons[i].GetOffEdge())
					{
						this.EnableTouchCheck(false, true);
						this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
						this.m_TouchButton = this.m_buttons[i];
						if (this.m_delegate != null)
						{
							this.m_delegate.OffEdgeFunc(new object[]
							{
								this.PANEL_NUM + i
							});
						}
					}
				}
				// A panel release switches phase but leaves touch checking enabled, unlike a
				// button release.
				for (int i = 0; i < this.m_panel.Count; i++)
				{
					if (this.m_panel[i].GetOffEdge())
					{
						this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
						this.m_TouchButton = this.m_panel[i];
						if (this.m_delegate != null)
						{
							this.m_delegate.OffEdgeFunc(new object[]
							{
								i
							});
						}
					}
				}
				break;
			}
			case clQGuiBase.emPhase.ANIM_TOUCH:
				// Touch is re-enabled and the end event is sent only when the touched element
				// reports it is waiting again.
				if (this.m_TouchButton.IsWaiting())
				{
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					for (int i = 0; i < this.m_buttons.Count; i++)
					{
						if (this.m_TouchButton == this.m_buttons[i] && this.m_delegate != null)
						{
							this.m_delegate.AnimeEndFunc(new object[]
							{
								this.PANEL_NUM + i
							});
						}
					}
					// FindIndex returns -1 when the touched element is a button, so only panels
					// are reported here, by list position.
					int num = this.m_panel.FindIndex((clQGuiSummonResultPanel obj) => obj == this.m_TouchButton);
					if (num >= 0 && this.m_delegate != null)
					{
						this.m_delegate.AnimeEndFunc(new object[]
						{
							num
						});
					}
				}
				break;
			}
		}
		
		
		/// <summary>
		/// List order sets the panel's delegate index. The panel is placed in the "btnspace"
		/// vertical scroll area.
		/// </summary>
		public virtual void AddPanel(clQGuiSummonResultPanel panel)
		{
			this.m_panel.Add(panel);
			base.AddInScrollViewY("btnspace", panel);
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<clQGuiSummonResultPanel> GetPanels()
		{
			return this.m_panel;
		}

		
		public void SetDelegate(InputDelegate clDelegate)
		{
			this.m_delegate = clDelegate;
		}

		
		public void SetButtonText(int index, string text)
		{
			// An index past the end is ignored.
			if (index >= this.m_buttons.Count)
			{
				return;
			}
			this.m_buttons[index].SetText("sw_btn_a_btn_txt_a", text, true, false);
		}
		
	
		public void SetSetumei(string txt)
		{
			base.SetText("sw_setumei_txt_00", txt, true, false);
		}
		
		
		public void EnableSetumei(bool isEnable)
		{
			ImageView imageView = base.layout.Root.FindViewByExId("sw_setumei_txtbase") as ImageView;
			TextView textView = base.layout.Root.FindViewByExId("sw_setumei_txt_00") as TextView;
			imageView.Show = isEnable;
			textView.Show = isEnable;
		}
		
		
		public virtual void SetSetumei2(string txt)
		{
		}
		
		
		/// <summary>
		/// Does nothing here; subclasses override it for post-layout setup.
		/// </summary>
		public virtual void Initialize()
		{
		}

		public clQGuiButton GetButton(int index)
		{
			return this.m_buttons[index];
		}
		
		
		/// <summary>
		/// Panel count, also used as the offset that puts button indices after the panel indices.
		/// </summary>
		public int PANEL_NUM
		{
			get
			{
				return this.m_panel.Count;
			}
		}

				
		protected List<clQGuiButton> m_buttons;
		
		
		protected InputDelegate m_delegate;
		
		
		protected List<clQGuiSummonResultPanel> m_panel;
		
		
		/// <summary>
		/// Holds whichever button or panel was last released, until its animation settles.
		/// </summary>
		private clQGuiButton m_TouchButton;
	}
}
