/*
 * Builds an option row with a left and a right arrow button, loaded from the option layout bundle,
 * and turns a release on either arrow into a sound and calls on that arrow's delegate. DoUpdate
 * runs a small phase machine. ANIM_IN waits for the intro animation to stop. ON_00 feeds touch 0
 * to the layout and polls both arrows for a release edge. ANIM_TOUCH waits for the pressed arrow
 * to settle, then re-enables touch. SetDelegate supplies the callbacks, and ChangeTitle and
 * ChagneRegistValue fill the title and value text from MessageManager.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiOptionListYaji : clQGuiBase
	{
		/// <summary>
		/// The left arrow calls OffEdgeFunc on release and AnimeEndFunc once its press settles;
		/// either delegate may be null, and the arrow still plays its sound and animates.
		/// </summary>
		private InputDelegate m_downDelegate;

		private InputDelegate m_upDelegate;

		/// <summary>
		/// Holds the arrow that was released, so ANIM_TOUCH knows which button to wait on and which
		/// delegate's AnimeEndFunc to call.
		/// </summary>
		private clQGuiButton m_Input;

		private clQGuiOptionYajiButton_L m_DownBtn;

		private clQGuiOptionYajiButton_R m_UpBtn;

		public clQGuiOptionListYaji() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_option";
			aBundleFI.layout = "option_sw_list1_layout";
			aBundleFI.pack_list.Add("option_pack");
			this.bundle_file_info_list.Add(aBundleFI);
			this.m_DownBtn = new clQGuiOptionYajiButton_L();
			this.m_UpBtn = new clQGuiOptionYajiButton_R();

			if (this.m_DownBtn != null)
			{
				AddChild("yaji_l", this.m_DownBtn);
			}
			if (this.m_UpBtn != null) {
				AddChild("yaji_r", this.m_UpBtn);
			}
		}

		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (this.layout.Root.CheckAnimation() == false)
				{
					this.m_phase = clQGuiBase.emPhase.ON_00;
				}
				break;
			case clQGuiBase.emPhase.ON_00: {
				TouchInfo ti = InputManager.Instance.GetTouchInfo(0);

				if (ti != null) {
					this.layout.Root.TouchUpdate(ti);
				}
				// A left release disables touch and moves to ANIM_TOUCH before the delegate runs;
				// if OffEdgeFunc returns false, the method returns at once and the right arrow is
				// not checked this frame.
				if (this.m_DownBtn.GetOffEdge()) {
					this.m_Input = this.m_DownBtn;
					this.EnableTouchCheck(false);
					this.m_phase = emPhase.ANIM_TOUCH;
					if (this.m_DownBtn != null) {
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
					}
					if (this.m_downDelegate != null && 
						this.m_downDelegate.OffEdgeFunc() == false) {
						return;
					}
				}
				// This runs when the left arrow was not released, or its delegate was null or
				// returned true; a right release here replaces m_Input with the right arrow.
				if (this.m_UpBtn.GetOffEdge()) {
					this.m_Input = this.m_UpBtn;
					this.EnableTouchCheck(false);
					this.m_phase = emPhase.ANIM_TOUCH;
					if (this.m_UpBtn != null) {
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
					}
					if (this.m_upDelegate != null &&
						this.m_upDelegate.OffEdgeFunc() == false) {
						return;
					}
				}
				break;
			}
			case clQGuiBase.emPhase.ANIM_TOUCH:

				// IsWaiting on the pressed arrow marks the end of its press animation, so touch is
				// re-enabled and the matching AnimeEndFunc runs, chosen by reference comparison.
				if (this.m_Input.IsWaiting() == true)
				{
					this.EnableTouchCheck(true);
					this.m_phase = clQGuiBase.emPhase.ON_00;

					if((object)this.m_Input == (object)this.m_DownBtn) {
						if(this.m_downDelegate != null) {
							this.m_downDelegate.AnimeEndFunc();
						}
					}
					else if((object)this.m_Input == (object)this.m_UpBtn) {
						if(this.m_upDelegate != null) {
							this.m_upDelegate.AnimeEndFunc();
						}

					}
				}
				break;
			}
		}
		public void SetDelegate(InputDelegate down, InputDelegate up)
		{
			this.m_downDelegate = down;
			this.m_upDelegate = up;
		}
		public void ChangeTitle(string bank, string key)
		{
			string str = LanbeTix.Singleton<MessageManager>.Instance.GetMessage(bank, key);
			base.SetText("sw_list_base_txt_title", str);
		}

		public void ChagneRegistValue(string bank, string key) {
			// The cast comes before the check, so the is test passes only for a non-null TextView;
			// otherwise the value text is left as it was.
			TextView txt = (TextView)this.layout.Root.FindViewByExId("sw_list1_txt_num");
			if(txt is TextView) {
				string msg = LanbeTix.Singleton<MessageManager>.Instance.GetMessage(bank, key);
				txt.Text = msg ;
			}
		}

		/// <summary>
		/// Writes the given text straight into the value field, with no MessageManager lookup.
		/// </summary>
		public void DebugChangeRegistValue(string text) {
			TextView txt = (TextView)this.layout.Root.FindViewByExId("sw_list1_txt_num");
			if(txt is TextView) {
				txt.Text = text ;
			}
		}


	}

	public class clQGuiOptionYajiButton_L : clQGuiButton
	{
		public clQGuiOptionYajiButton_L() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_option";
			aBundleFI.layout = "option_sw_btn_yaji_l_layout";
			aBundleFI.anim_list.Add("option_sw_btn_yaji_l_anim");
			aBundleFI.pack_list.Add("option_pack");
			this.bundle_file_info_list.Add(aBundleFI);
		}

	}

	public class clQGuiOptionYajiButton_R : clQGuiButton
	{
		public clQGuiOptionYajiButton_R() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_option";
			aBundleFI.layout = "option_sw_btn_yaji_r_layout";
			aBundleFI.anim_list.Add("option_sw_btn_yaji_r_anim");
			aBundleFI.pack_list.Add("option_pack");
			this.bundle_file_info_list.Add(aBundleFI);
		}
		
	}

}
