/*
 * Animated popup window on the POPUP1 layer by default, hosting the two-button body at pop_pos. In
 * claims exclusive touch for its layer and plays the popup sound. Out restores normal touch and
 * runs the en_ exit animation, after which DoUpdate turns the window off. In ON_00 it copies the
 * body's result on each frame: 1 for the left button, 0 for the right and -1 for none.
 */
namespace LandeLor
{
	using System.Runtime.InteropServices;
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopWin02 : clQGuiBase
	{
		public clQGuiInAppPopWin02([Optional, DefaultParameterValue(PostRenderManager.emGuiLayer.POPUP1)] PostRenderManager.emGuiLayer layer) : base(layer)
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_pop_anim_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_sw_pop_anim_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_type_02 = new clQGuiInAppPopType02(0);
			this.m_type_02.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_poptype_02_layout";
			this.m_type_02.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.AddChild("pop_pos", this.m_type_02);
		}

		protected override void Awake()
		{
		}

		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		public override void In()
		{
			GameManager.Instance.QguiManager.SetTouchPriority(this.m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
			GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_POPUP, false);
			base.In();
		}

		public override void Out()
		{
			// The reset comes before the IsOff early return, so touch priority is released even
			// when the window is already off.
			GameManager.Instance.QguiManager.SetTouchPriority(this.m_layer, clQGuiManager.emGuiTouchPriority.NORMAL);
			if (this.IsOff())
			{
				return;
			}
			this.layout.Root.StartAllAnimGoStop("en_");
			this.m_phase = clQGuiBase.emPhase.ANIM_EN;
		}

		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.layout.Root.StartAllAnimLoop("lo_");
					this.m_phase = clQGuiBase.emPhase.ON_00;
				}
				this.m_touchButton = -1;
				break;
			case clQGuiBase.emPhase.ON_00:
				// Reading the body's result here is what plays its enter or cancel sound, so the
				// sounds come from this update and not from this class's GetTouchButton.
				this.m_touchButton = this.m_type_02.GetTouchButton();
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.Off();
				}
				this.m_touchButton = -1;
				break;
			}
		}

		public void SetText(string bank, string label)
		{
			this.m_type_02.SetText(bank, label);
		}

		public void SetText(string txt)
		{
			this.m_type_02.SetText(txt);
		}

		public int GetTouchButton()
		{
			// A plain read with no sound, unlike the one-button window.
			return this.m_touchButton;
		}

		public void ClearTouchButton()
		{
			this.m_touchButton = -1;
			this.m_type_02.ClearTouchButton();
		}

		public void ChangeImageText(string leftKey, string rightKey)
		{
			this.m_type_02.ChangeImgageText(leftKey, rightKey);
		}

		private clQGuiInAppPopType02 m_type_02;

		private int m_touchButton = -1;
	}
}
