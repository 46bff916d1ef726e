/*
 * A three-button menu that advances a phase machine once per DoUpdate. In ANIM_IN it waits for the
 * layout's entry animation, then enables touch and moves to ON_00. In ON_00 a button's off edge
 * disables touch, plays the enter sound, enters ANIM_TOUCH and passes the button index to the
 * delegate's OnEdgeFunc. In ANIM_TOUCH it waits until the touched button is waiting again, then
 * re-enables touch and reports the same index through AnimeEndFunc. SetButtonInfo sets each
 * button's label image and optional count text.
 */
using System.Collections.Generic;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendMenu : clQGuiBase
	{
		private List<clQGuiFriendMenuButton> m_Button;

		private InputDelegate m_ButtonDelegate;

		private clQGuiButton m_TouchButton;

		private int touch_button_index = -1;

		public int TouchIndex
		{
			get
			{
				return this.touch_button_index;
			}
		}

		public clQGuiFriendMenu() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_root_frimenu_layout";
			item.pack_list.Add("user_fri_pack");
			this.bundle_file_info_list.Add(item);
			this.m_Button = new List<clQGuiFriendMenuButton>();
			// The button count must match the three child slot names added below.
			int buttonCount = 3;
			for (int i = 0; i < buttonCount; i++)
			{
				this.m_Button.Add(new clQGuiFriendMenuButton());
			}
			base.AddChild("btn_00", this.m_Button[0]);
			base.AddChild("btn_01", this.m_Button[1]);
			base.AddChild("btn_02", this.m_Button[2]);
		}

		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
				case clQGuiBase.emPhase.ANIM_IN:
					if (this.layout.Root.CheckAnimation())
					{
						return;
					}
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					break;
				case clQGuiBase.emPhase.ON_00:
					// If OnEdgeFunc returns false, scanning stops. Otherwise later buttons with an
					// edge are still checked and can replace m_TouchButton, so the last one found
					// wins.
					for (int i = 0; i < this.m_Button.Count; i++)
					{
						if (this.m_Button[i].GetOffEdge())
						{
							this.EnableTouchCheck(false, true);
							this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
							this.m_TouchButton = this.m_Button[i];
							if (this.m_TouchButton != null)
							{
								LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
							}
							if (this.m_ButtonDelegate != null && !this.m_ButtonDelegate.OnEdgeFunc(new object[]
							{
								i
							}))
							{
								break;
							}
						}
					}
					break;
				case clQGuiBase.emPhase.ANIM_TOUCH:
					// The phase stays in ANIM_TOUCH, with touch disabled, until the touched button
					// reports it is waiting.
					if (!this.m_TouchButton.IsWaiting())
					{
						return;
					}
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					if (this.m_ButtonDelegate != null)
					{
						// The index is recovered by reference equality, so it matches the index
						// given to OnEdgeFunc.
						int touchIndex = this.m_Button.FindIndex((clQGuiFriendMenuButton obj) => obj == this.m_TouchButton);
						if (this.m_ButtonDelegate != null)
						{
							this.m_ButtonDelegate.AnimeEndFunc(new object[]
							{
								touchIndex
							});
						}
						// m_TouchButton is cleared only when a delegate is set.
						this.m_TouchButton = null;
					}
					break;
			}
		}

		public void SetButtonInfo(int index, string uvdata, int num = -1, int max = -1)
		{
			// An index at or past the button count is silently ignored.
			if (index >= this.m_Button.Count)
			{
				return;
			}
			// The count text is shown only when both num and max are supplied. For example, 3 and
			// 10 give "3/10", while a max of 0 gives an empty string.
			if (num != -1 && max != -1)
			{
				string text = string.Empty;
				if (max != 0)
				{
					text = string.Format(num + "/" + max, new object[0]);
				}
				this.m_Button[index].ChangePlnum(text);
			}
			else
			{
				this.m_Button[index].NoUsePlnum();
			}
			// The label image comes from "user_fri_pack" via the uvdata key.
			TexUVList texUVList = this.uvMan.GetTexUVList("user_fri_pack");
			this.m_Button[index].ChangeTextImage(texUVList, this.uvMan.GetUVData(uvdata));
		}

		public void SetDelegate(InputDelegate callback)
		{
			this.m_ButtonDelegate = callback;
		}
	}
}
