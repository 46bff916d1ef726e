using System.Collections.Generic;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	/// <summary>
	/// The My Menu hub: a grid of BUTTON_NUM buttons (views "btn_00" ..) in the user_fri layouts.
	/// A press tells the delegate OffEdgeFunc(index) at once and AnimeEndFunc(index) once the
	/// button's animation has ended; touches stay off in between.
	/// </summary>
	public class clQGuiMyMenu : clQGuiBase
	{
		public const int BUTTON_NUM = 10;

		private List<clQGuiFriendMenuButton> m_Button;

		private InputDelegate m_ButtonDelegate;

		private clQGuiFriendMenuButton m_TouchButton;

		public clQGuiMyMenu() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_user_fri";
			item.layout = "user_fri_root_mymenu_layout";
			item.pack_list.Add("user_fri_pack");
			this.bundle_file_info_list.Add(item);
			this.m_Button = new List<clQGuiFriendMenuButton>();
			for (int i = 0; i < BUTTON_NUM; i++)
			{
				this.m_Button.Add(new clQGuiFriendMenuButton());
				base.AddChild("btn_" + i.ToString("D2"), this.m_Button[i]);
			}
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
					for (int i = 0; i < this.m_Button.Count; i++)
					{
						if (this.m_Button[i].GetOffEdge())
						{
							// One press at a time: touches stay off until the button has settled.
							this.EnableTouchCheck(false, true);
							this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
							this.m_TouchButton = this.m_Button[i];
							GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
							if (this.m_ButtonDelegate != null)
							{
								this.m_ButtonDelegate.OffEdgeFunc(new object[] { i });
							}
							break;
						}
					}
					break;
				case clQGuiBase.emPhase.ANIM_TOUCH:
					if (!this.m_TouchButton.IsWaiting())
					{
						return;
					}
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					int touchIndex = this.m_Button.IndexOf(this.m_TouchButton);
					this.m_TouchButton = null;
					if (this.m_ButtonDelegate != null)
					{
						this.m_ButtonDelegate.AnimeEndFunc(new object[] { touchIndex });
					}
					break;
				default:
					// Out (ANIM_EN) ends in Off as in the base, so a later In can show the menu again.
					base.DoUpdate();
					break;
			}
		}

		public void SetDelegate(InputDelegate callback)
		{
			this.m_ButtonDelegate = callback;
		}
	}
}
