/*
 * Drives a status button that keeps a lit flag between presses and swaps between on and off image
 * sets to match it. Each DoUpdate refreshes the touch state and then steps a phase machine. ON_00
 * waits for a press and calls Go(1) when unlit or moves to ON_02 when lit. ON_01 with ON_04, and
 * ON_03 with ON_05, follow hold, release and cancel. When a lit press ends in ON_03, isBtnEnd
 * makes ON_00 clear the light once the animation stops. IsWaiting reports both ON_00 and ON_02 as
 * idle to the owner.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiStatusBlockButton : clQGuiButton
	{
		/// <summary>
		/// The lit flag picks the "lo_02" or "lo_" loop and decides which branch ON_00 and ON_02
		/// take.
		/// </summary>
		private bool isLight;
		/// <summary>
		/// Set when a lit press ends in ON_03; ON_00 then waits for all animation to stop before
		/// clearing IsLight and swapping the images.
		/// </summary>
		private bool isBtnEnd = false;
		private bool isEnableDelegate = true;

		public clQGuiStatusBlockButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		public bool IsEnableDelegate {
			get {
				return isEnableDelegate;
			}
			set {
				isEnableDelegate = value;
			}
		}

		public bool IsLight {
			get {
				return isLight;
			}
			set {
				isLight = value;
			}
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_status";
			aBundleFI.layout = "status_sw_btn_bl_anim_layout";
			aBundleFI.anim_list.Add("status_sw_btn_bl_anim_anim");
			aBundleFI.pack_list.Add("status_pack");
			this.bundle_file_info_list.Add(aBundleFI);
		}

		protected override void DoUpdate()
		{
			// UpdateTouchStat drives the edge and hold checks below.
			this.UpdateTouchStat();

			switch (this.m_phase)
			{
			case emPhase.ANIM_IN:

				// The intro ends on the lit loop "lo_02" or the plain "lo_" loop, so a button
				// whose IsLight was set before this point appears lit.
				if (this.layout.Root.CheckAnimation() == false) {
					if(IsLight == true)
					{
						this.layout.Root.StartAllAnimLoop("lo_02");
						this.m_phase = emPhase.ON_00;
					}
					else
					{
						this.layout.Root.StartAllAnimLoop("lo_");
						this.m_phase = emPhase.ON_00;
					}
				}
				break;

			case emPhase.ON_00:
				if (this.isBtnEnd == true && this.layout.Root.CheckAnimation() == false) {
					this.isBtnEnd = false;
					this.IsLight = false;
					ChangeBtnImage(this.IsLight);
				}
				if (this.GetOnEdge())
				{
					if(this.IsLight == true)
					{
						this.m_phase = emPhase.ON_02;
					}
					else
					{
						Go(1);
					}
				}
				break;

			case emPhase.ON_01:
				// Both checks run in the same frame: a cancel calls Go(2), and if IsRelease also
				// holds, ON_04 is assigned after Go(2) returns.
				if (this.IsNone() || this.GetOffEdge())
				{
					Go(2);
				}
				if (this.IsRelease())
				{
					this.m_phase = emPhase.ON_04;
				}
				break;

			case emPhase.ON_02:
				// IsLight true means the press came from a lit button, so Go(3) follows; false
				// lights the button here, starts "lo_02" and switches to the on images.
				if (this.IsLight == true)
				{
					Go(3);
				}
				else
				{
					this.layout.Root.StartAllAnimLoop("lo_02");
					this.IsLight = true;
					ChangeBtnImage(this.IsLight);
					this.m_phase = emPhase.ON_00;
				}
				break;

			case emPhase.ON_03:
				// Ending a lit press calls Go(0) and sets isBtnEnd, so the light is turned off in
				// ON_00 only after that animation finishes.
				if (this.IsNone() || this.GetOffEdge())
				{
					Go(0);
					isBtnEnd = true;
				}
				if (this.IsRelease())
				{
					this.m_phase = emPhase.ON_05;
				}
				break;

			case emPhase.ON_04:
				// After a release, holding again returns to ON_01, while no touch at all restarts
				// the plain loop and goes back to ON_00.
				if (this.IsHold())
				{
					this.m_phase = emPhase.ON_01;
				}
				if (this.IsNone())
				{
					this.layout.Root.StartAllAnimLoop("lo_");
					this.m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_05:
				if (this.IsHold())
				{
					this.m_phase = emPhase.ON_03;
				}
				if (this.IsNone())
				{
					this.layout.Root.StartAllAnimLoop("lo_02");
					this.m_phase = emPhase.ON_00;
				}
				break;

			case emPhase.ANIM_GO:
				if (this.layout.Root.CheckAnimation() == false)
				{
					// The loop name is built from the target as two digits, for example
					// m_go_target 3 gives "lo_03". The phase becomes ON_00 offset by that target,
					// so the ON_ values must stay consecutive.
					this.layout.Root.StartAllAnimLoop("lo_" + this.m_go_target.ToString("D02") + "");
					this.m_phase = (emPhase.ON_00 + this.m_go_target);
				}
				break;

			case emPhase.ANIM_EN:
				if (this.layout.Root.CheckAnimation() == false)
				{
					this.Off();
				}
				break;

			case emPhase.OFF_00:
				// While in OFF_00 the root layout is disabled again on every frame.
				this.layout.Root.enabled = false;
				break;
			}
		}

		/// <summary>
		/// Every lookup is cast and used without a null check, so all eight views must exist. flag
		/// true shows the on and off images and hides the btn_off and light variants; false
		/// reverses this.
		/// </summary>
		public void ChangeBtnImage(bool flag)
		{
			AbsoluteLayout on = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_bl_anim_on");
			AbsoluteLayout off = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_bl_anim_off");
			AbsoluteLayout off_btn = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_bl_anim_btn_off");
			AbsoluteLayout off_bl = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_bl_anim_btn_off_light");

			ImageView oni=(ImageView)on.FindViewByExId("sw_btn_bl_on_btn");
			ImageView ont=(ImageView)on.FindViewByExId("sw_btn_bl_on_txt");
			ImageView offi=(ImageView)off.FindViewByExId("sw_btn_bl_off_btn");
			ImageView offt = (ImageView)off.FindViewByExId("sw_btn_bl_off_txt");

			ImageView offbi=(ImageView)off_btn.FindViewByExId("sw_btn_bl_off_btn");
			ImageView offbt=(ImageView)off_btn.FindViewByExId("sw_btn_bl_off_txt");
				
			ImageView offli=(ImageView)off_bl.FindViewByExId("sw_btn_bl_off_btn");
			ImageView offlt=(ImageView)off_bl.FindViewByExId("sw_btn_bl_off_txt");
			
			if(flag) {
				offbi.Show = false;
				offbt.Show = false;
				offli.Show = false;
				offlt.Show = false;
				oni.Show = true;
				ont.Show = true;
				offi.Show = true;
				offt.Show = true;
			}
			else {
				offbi.Show = true;
				offbt.Show = true;
				offli.Show = true;
				offlt.Show = true;
				oni.Show = false;
				ont.Show = false;
				offi.Show = false;
				offt.Show = false;
			}
		}

		public override bool IsWaiting()
		{
			// ON_02 counts as idle along with ON_00, so an owner that polls IsWaiting sees a lit
			// button as ready.
			return this.m_phase == emPhase.ON_00 || this.m_phase == emPhase.ON_02;
		}

		public void ChangeTexture(string on_bank, string on_key, string of_bank, string of_key)
		{
			ViewBase on_btn = this.layout.Root.FindViewByExId("sw_btn_bl_on_btn");
			ViewBase of_btn = this.layout.Root.FindViewByExId("sw_btn_bl_off_btn");

			// A view that is missing or is not an ImageView is left untouched, so a wrong id fails
			// silently.
			if (on_btn is ImageView)
			{
				ImageView btn = (ImageView)on_btn;
				
				btn.SetTexture(this.uvMan.GetTexUVList(on_bank), this.uvMan.GetUVData(on_key));
			}

			if (of_btn is ImageView)
			{
				ImageView btn = (ImageView)of_btn;
				
				btn.SetTexture(this.uvMan.GetTexUVList(of_bank), this.uvMan.GetUVData(of_key));
			}

		}

	}



}
