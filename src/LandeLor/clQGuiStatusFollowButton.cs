/*
 * Drives a follow-style status button with the same lit-toggle phase machine, bound to the "fl"
 * layout ids. Each DoUpdate refreshes the touch state first. ON_00 then reacts to a press by
 * calling Go(1) when unlit or moving to ON_02 when lit. The paired phases ON_01/ON_04 and
 * ON_03/ON_05 follow hold, release and cancel until the button returns to ON_00. ChangeBtnImage
 * keeps the visible image set in step with IsLight, and IsWaiting tells the owner when the button
 * is idle.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiStatusFollowButton : clQGuiButton
	{
		/// <summary>
		/// Chooses the loop started after the intro and after a release, and sends a press from
		/// ON_00 either to Go(1) or to ON_02.
		/// </summary>
		private bool isLight;
		/// <summary>
		/// Marks a lit press that ended in ON_03, so ON_00 can clear the light once the animation
		/// has stopped.
		/// </summary>
		private bool isBtnEnd = false;
		private bool isEnableDelegate = true;

		public clQGuiStatusFollowButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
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
			aBundleFI.layout = "status_sw_btn_fl_anim_layout";
			aBundleFI.anim_list.Add("status_sw_btn_fl_anim_anim");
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

				// A button whose IsLight was set before the intro ends starts on the "lo_02" loop;
				// otherwise it starts on "lo_".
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
				// A cancel calls Go(2); a release in the same frame still assigns ON_04 after that
				// call.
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
				// An unlit button reaching ON_02 is lit here: "lo_02" starts, the images switch
				// and the phase returns to ON_00.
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
				// Go(0) ends a lit press, and isBtnEnd defers turning off the light until ON_00
				// sees no running animation.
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
				// After a lit release, holding again returns to ON_03, while letting go entirely
				// restarts "lo_02" and returns to ON_00.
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
					// For example, m_go_target 1 starts "lo_01" and sets the phase to ON_00 plus
					// 1, which relies on the ON_ values being consecutive.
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
				this.layout.Root.enabled = false;
				break;
			}
		}

		/// <summary>
		/// All eight lookups are used without null checks. flag true shows the images in the on and
		/// off groups and hides those in btn_off and btn_off_light; false reverses this.
		/// </summary>
		public void ChangeBtnImage(bool flag)
		{
			AbsoluteLayout on = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_fl_anim_on");
			AbsoluteLayout off = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_fl_anim_off");
			AbsoluteLayout off_btn = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_fl_anim_btn_off");
			AbsoluteLayout off_fl = (AbsoluteLayout)this.layout.Root.FindViewByExId("sw_btn_fl_anim_btn_off_light");

			ImageView oni=(ImageView)on.FindViewByExId("sw_btn_fl_on_btn");
			ImageView ont=(ImageView)on.FindViewByExId("sw_btn_fl_on_txt");
			ImageView offi=(ImageView)off.FindViewByExId("sw_btn_fl_on_btn");
			ImageView offt = (ImageView)off.FindViewByExId("sw_btn_fl_on_txt");

			ImageView offbi=(ImageView)off_btn.FindViewByExId("sw_btn_fl_off_btn");
			ImageView offbt=(ImageView)off_btn.FindViewByExId("sw_btn_fl_off_txt");
				
			ImageView offli=(ImageView)off_fl.FindViewByExId("sw_btn_fl_off_btn");
			ImageView offlt=(ImageView)off_fl.FindViewByExId("sw_btn_fl_off_txt");
			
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
			// Lit (ON_02) and unlit (ON_00) both count as waiting for the owner.
			return this.m_phase == emPhase.ON_00 || this.m_phase == emPhase.ON_02;
		}

		public void ChangeTexture(string on_bank, string on_key, string of_bank, string of_key)
		{
			// The lookups use the fl ids of the on and off button images.
			ViewBase on_btn = this.layout.Root.FindViewByExId("sw_btn_fl_on_btn");
			ViewBase of_btn = this.layout.Root.FindViewByExId("sw_btn_fl_off_btn");

			// Each image is retextured only if the lookup returns an ImageView; otherwise it stays
			// as it was.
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
