/*
 * Popup body with one button and a message text. DoUpdate runs a small phase machine. On ANIM_IN
 * it turns on touch and moves straight to ON_00. In ON_00 it stores 0 while the button reports its
 * off edge and -1 otherwise, and on OFF_00 it hides the root. The owning window reads the stored
 * value through GetTouchButton.
 */
namespace LandeLor
{
	using UnityEngine;
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	public class clQGuiInAppPopType01 : clQGuiBase
	{
		public clQGuiInAppPopType01() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_poptype_00_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_sw_pop_anim_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_btn_00 = new clQGuiInAppPopBtnC();
			this.AddChild("btn_00", this.m_btn_00);
		}

		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				this.layout.Root.EnableTouchCheck(true);
				this.m_phase = clQGuiBase.emPhase.ON_00;
				this.m_touchButton = -1;
				break;
			case clQGuiBase.emPhase.ON_00:
				if (this.m_btn_00.GetOffEdge())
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
			// Looks in the given bank first and then in the InApp bank with the same key. For
			// example, a key missing from bank Shop is tried as InApp/key. If both miss, an error
			// is logged and the text stays as it was.
			string text = Singleton<MessageManager>.Instance.GetMessage(bank, key);
			if (text == null)
			{
				text = Singleton<MessageManager>.Instance.GetMessage("InApp", key);
			}
			if (text != null)
			{
				this.SetText("sw_poptype_00_poptxt_00", text, true, false);
			}
			else
			{
				Debug.LogError("No Message Text !  [bank]:" + bank + "  [label]:" + key);
			}
		}

		public void SetText(string txt)
		{
			this.SetText("sw_poptype_00_poptxt_00", txt, true, false);
		}

		public int GetTouchButton()
		{
			return this.m_touchButton;
		}

		public void ClearTouchButton()
		{
			this.m_touchButton = -1;
		}

		private clQGuiInAppPopBtnC m_btn_00;

		private int m_touchButton = -1;
	}
}
