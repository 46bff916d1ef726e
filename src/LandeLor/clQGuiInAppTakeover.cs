/*
 * Window that wraps a two-button popup at the typ_2 anchor, with its resources and that child
 * created in Awake. Its button queries pass through to the popup and add the enter sound when a
 * press is reported. Out restores normal touch priority and starts the en_ exit animation unless
 * the window is already off.
 */
namespace LandeLor
{
	using LandeLor.Game;
	using LanbeTix;
	using LanbeTix.Gfx;

	internal class clQGuiInAppTakeover : clQGuiBase
	{
		public clQGuiInAppTakeover() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			this.resLayoutName = "Layout/com/pop_w2/pop_w2_root_tit_typ2_layout";
			this.resAnimNameList.Add("Layout/com/pop_w2/pop_w2_root_tit_typ2_anim");
			this.resTextureNameList.Add("Layout/com/pop_w2/pop_w2_pack_" + Singleton<BelratorGlobal>.Instance.SettingLanguage);
			this.m_pop = new clQGuiInAppTakeoverPop();
			this.AddChild("typ_2", this.m_pop);
		}

		public override void Out()
		{
			// Runs before the IsOff check, so the layer goes back to NORMAL either way.
			GameManager.Instance.QguiManager.SetTouchPriority(this.m_layer, clQGuiManager.emGuiTouchPriority.NORMAL);
			if (this.IsOff())
			{
				return;
			}
			this.layout.Root.StartAllAnimGoStop("en_");
			this.m_phase = clQGuiBase.emPhase.ANIM_EN;
		}

		public bool IsPushNewGame()
		{
			// The enter sound plays only when a press is seen, and false returns without sound.
			bool flag = this.m_pop.IsPushNewGame();
			if (flag)
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}
			return flag;
		}

		public bool IsPushTakeOver()
		{
			bool flag = this.m_pop.IsPushTakeOver();
			if (flag)
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
			}
			return flag;
		}

		public void SetText(string bank, string key)
		{
			this.m_pop.SetText(bank, key);
		}

		public void ChangeTextFor103()
		{
			this.m_pop.ChangeTextFor103();
		}

		private clQGuiInAppTakeoverPop m_pop;
	}
}
