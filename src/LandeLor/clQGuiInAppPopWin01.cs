/*
 * Animated popup window on the POPUP1 layer by default, hosting the one-button body at the pop_pos
 * anchor. In claims exclusive touch for its layer and plays the popup sound. Out returns the layer
 * to normal touch and starts the en_ exit animation. DoUpdate waits for the entry animation,
 * starts the lo_ loop, copies the body's button result on each frame, and turns the window off
 * once the exit animation ends.
 */
namespace LandeLor
{
	using System.Runtime.InteropServices;
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopWin01 : clQGuiBase
	{
		public clQGuiInAppPopWin01([Optional, DefaultParameterValue(PostRenderManager.emGuiLayer.POPUP1)] PostRenderManager.emGuiLayer layer) : base(layer)
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_pop_anim_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_sw_pop_anim_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_type_01 = new clQGuiInAppPopType01();
			this.AddChild("pop_pos", this.m_type_01);
			this.m_touchButton = -1;
		}

		protected override void Awake()
		{
		}

		public void SetText(string bank, string label)
		{
			this.m_type_01.SetText(bank, label);
		}

		public void SetText(string text)
		{
			this.m_type_01.SetText(text);
		}

		public override void In()
		{
			GameManager.Instance.QguiManager.SetTouchPriority(this.m_layer, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
			GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_POPUP, false);
			base.In();
		}

		public override void Out()
		{
			// Priority is reset before the IsOff check, so it goes back to NORMAL even when the
			// window is already off.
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
				// Cleared on every frame outside ON_00, so a stale press cannot show through
				// during animations.
				this.m_touchButton = -1;
				break;
			case clQGuiBase.emPhase.ON_00:
				this.m_touchButton = this.m_type_01.GetTouchButton();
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

		public int GetTouchButton()
		{
			// Any press plays the enter sound when read, and -1 returns without sound.
			if (this.m_touchButton != -1)
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}
			return this.m_touchButton;
		}

		public void ClearTouchButton()
		{
			this.m_touchButton = -1;
			// Also clears the body's stored value, because the window's value is copied from it on
			// each ON_00 update.
			this.m_type_01.ClearTouchButton();
		}

		private clQGuiInAppPopType01 m_type_01;

		private int m_touchButton = -1;
	}
}
