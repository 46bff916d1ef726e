/*
 * Popup body with two buttons and a message text, used as the child of the two-button window.
 * DoUpdate turns on touch and moves from ANIM_IN straight to ON_00. In ON_00 it maps the left
 * button to 1, the right button to 0 and no press to -1 on each frame, and on OFF_00 it hides the
 * root. GetTouchButton plays a cancel or enter sound to match the stored value.
 */
namespace LandeLor
{
	using UnityEngine;
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopType02 : clQGuiBase
	{
		public clQGuiInAppPopType02(int type = 0) : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_poptype_02_layout";
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_btn_l = new clQGuiInAppPopBtnLeft();
			this.m_btn_r = new clQGuiInAppPopBtnRight();
			this.AddChild("btn_01", this.m_btn_r);
			this.AddChild("btn_00", this.m_btn_l);
		}

		public void ChangeBtnPtn(int p)
		{
			// Only p == 1 picks the alternate right label; 0 or any other value sets
			// pop_btn_btxt_r_00.
			if (p == 1)
			{
				this.m_btn_r.ChangeImageText("pop2_btn_btxt_r_01");
			}
			else
			{
				this.m_btn_r.ChangeImageText("pop_btn_btxt_r_00");
			}
		}

		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				this.EnableTouchCheck(true, true);
				this.m_phase = clQGuiBase.emPhase.ON_00;
				this.m_touchButton = -1;
				break;
			case clQGuiBase.emPhase.ON_00:
				// The left button is tested first, so if both report an edge in the same frame the
				// result is 1.
				if (this.m_btn_l.GetOffEdge())
				{
					this.m_touchButton = 1;
				}
				else if (this.m_btn_r.GetOffEdge())
				{
					this.m_touchButton = 0;
				}
				else
				{
					this.m_touchButton = -1;
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
				this.m_touchButton = -1;
				this.layout.Root.enabled = false;
				break;
			}
		}

		public void SetText(string bank, string key)
		{
			// Falls back to the InApp bank when the given bank has no entry for key, and logs an
			// error if neither bank has it.
			string text = Singleton<MessageManager>.Instance.GetMessage(bank, key);
			if (text == null)
			{
				text = Singleton<MessageManager>.Instance.GetMessage("InApp", key);
			}
			if (text != null)
			{
				this.SetText("sw_poptype_02_poptxt_00", text, true, false);
			}
			else
			{
				Debug.LogError("No Message Text !  [bank]:" + bank + "  [label]:" + key);
			}
		}

		public void SetText(string txt)
		{
			this.SetText("sw_poptype_02_poptxt_00", txt, true, false);
		}

		public void ChangeImgageText(string leftKey, string rightKey)
		{
			this.m_btn_l.ChangeImageText(leftKey);
			this.m_btn_r.ChangeImageText(rightKey);
		}

		public int GetTouchButton()
		{
			int touchButton = this.m_touchButton;
			// The sound plays on each call that sees 0 or 1, and -1 plays nothing.
			if (touchButton != 0)
			{
				if (touchButton == 1)
				{
					GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_CANCEL, false);
				}
			}
			else
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}
			return this.m_touchButton;
		}

		public void ClearTouchButton()
		{
			this.m_touchButton = -1;
		}

		private clQGuiInAppPopBtnLeft m_btn_l;

		private clQGuiInAppPopBtnRight m_btn_r;

		private int btn_ptn;

		private int m_touchButton = -1;
	}
}
