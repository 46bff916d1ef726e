/*
 * Popup with two buttons whose labels are set from texture keys in Initialize. On each frame
 * DoUpdate first feeds the first touch to the layout root and then runs the phases. After the
 * entry animation it starts the lo_ loop and turns on touch, after the exit animation it turns
 * off, and while off it hides the root. Callers poll the two buttons through IsPushNewGame and
 * IsPushTakeOver.
 */
namespace LandeLor
{
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	internal class clQGuiInAppTakeoverPop : clQGuiBase
	{
		public clQGuiInAppTakeoverPop() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_sw_tit_typ2_hikitugi_layout";
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_NewGame = new clQGuiInAppTakeoverBtn();
			this.m_TakeOver = new clQGuiInAppTakeoverBtn();
			this.AddChild("btn_d_00", this.m_NewGame);
			this.AddChild("btn_d_01", this.m_TakeOver);
		}

		protected override void Initialize()
		{
			this.m_NewGame.ChangeImageText("tit_btn_d_txt1");
			this.m_TakeOver.ChangeImageText("tit_btn_d_txt2");
		}

		public void ChangeTextFor103()
		{
			// Replaces only the first button's label; the second keeps the key set in Initialize.
			this.m_NewGame.ChangeImageText("tit_btn_d_txt3");
		}

		protected override void DoUpdate()
		{
			TouchInfo touchInfo = InputManager.Instance.GetTouchInfo(0);
			// Touch is forwarded whatever the phase, and skipped when there is no touch at index
			// 0.
			if (touchInfo != null)
			{
				this.layout.Root.TouchUpdate(touchInfo);
			}
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.layout.Root.StartAllAnimLoop("lo_");
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				break;
			case clQGuiBase.emPhase.ANIM_EN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.Off();
				}
				break;
			case clQGuiBase.emPhase.OFF_00:
				this.layout.Root.enabled = false;
				break;
			default:
				return;
			}
		}

		public bool IsPushNewGame()
		{
			return this.m_NewGame.GetOffEdge();
		}

		public bool IsPushTakeOver()
		{
			return this.m_TakeOver.GetOffEdge();
		}

		public void SetText(string bank, string key)
		{
			// Passes bank and key to the base text setter for this layout's text element.
			this.SetText("sw_tit_typ2_hikitugi_txt_00", bank, key, true);
		}

		private clQGuiInAppTakeoverBtn m_NewGame;

		private clQGuiInAppTakeoverBtn m_TakeOver;
	}
}
