/*
 * A toggle button for the sort popup with two resting states: ON_00 (off, "lo_" loop) and ON_01
 * (on, "lo_01" loop). A release in either state starts Go toward the other state, and ANIM_GO
 * settles into that state when the animation ends. Set and UnSet animate toward a state, while
 * ForceSet and ForceUnSet jump straight to it. IsTouch tracks the on state for the owner.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor {
	/* ソートボタン */
	public class clQGuiSortButton : clQGuiButton {
		/* コンストラクタ */
		public clQGuiSortButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		public bool IsTouch {
			set;
			get;
		}

		public bool IsInMaskView {
			set;
			get;
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo
			flInfo = new clQGuiBase.AssetBundleFileInfo();
			flInfo.bundle = "Layout_pop_w";
			flInfo.layout = "pop_w_sw_sort_txt_anim_layout";
			flInfo.anim_list.Add( "pop_w_sw_sort_txt_anim_anim" );
			flInfo.pack_list.Add( "pop_w_pack" );
			this.bundle_file_info_list.Add( flInfo );
		}

		protected override void DoUpdate()
		{
			TouchInfo touchInfo = InputManager.Instance.GetTouchInfo( 0 );
			this.UpdateTouchStat();
			AbsoluteLayout viewHitCheck =this.layout.Root.FindViewById( "hit_check" ) as AbsoluteLayout; 
			// IsInMaskView is refreshed every frame before the early return. While the button is
			// scrolled outside the mask, its phase does not advance.
			this.IsInMaskView = viewHitCheck.CheckInMaskView();

			if ( !this.IsInMaskView ) return;

			switch( m_phase ) {
				case emPhase.ANIM_IN:
					if ( this.layout.Root.CheckAnimation() == false ) {
						this.layout.Root.StartAllAnimLoop( "lo_" );
						this.EnableTouchCheck( true );
						this.m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					if ( this.GetOffEdge() ) {
						this.Go( 0x1 );
						this.IsTouch = true;
					}
					break;
				case emPhase.ON_01:
					if ( this.GetOffEdge() ) {
						this.Go( 0x0 );
						this.IsTouch = false;
					}
					break;
				case emPhase.ANIM_GO:
					if ( this.layout.Root.CheckAnimation() == false ) {
						if ( this.m_go_target == 0 ){
							this.layout.Root.StartAllAnimLoop( "lo_" );
						}
						else {
							// Target 0 loops "lo_", and any other target gets a two-digit suffix,
							// so target 1 gives "lo_01".
							this.layout.Root.StartAllAnimLoop( "lo_" + this.m_go_target.ToString( "D02" ) );
						}

						// Relies on ON_01 directly following ON_00 in emPhase. Target 1 gives
						// ON_00 + 1 = ON_01, and target 0 gives ON_00.
						this.m_phase = (emPhase)((int)emPhase.ON_00 + this.m_go_target * 0x01);
					}
					break;
				case emPhase.ANIM_EN:
					if ( this.layout.Root.CheckAnimation() == false ) {
						this.EnableTouchCheck( false );
						this.Off();
					}
					break;
			}
		}

		public void ForceSet()
		{
			this.m_phase = emPhase.ON_01;
			this.layout.Root.StartAllAnimLoop( "lo_01" );
			this.IsTouch = true;
		}

		public void ForceUnSet()
		{
			this.m_phase = emPhase.ON_00;
			this.layout.Root.StartAllAnimLoop( "lo_" );
			this.IsTouch = false;
		}

		public void Set()
		{
			// If IsTouch is already true, the button jumps to ON_01 without replaying the
			// animation. Otherwise it animates from ON_00.
			if ( this.IsTouch ) {
				ForceSet();
			} else {
				this.m_phase = emPhase.ON_00;
				this.Go( 0x1 );
				this.IsTouch = true;
			}
		}

		public void UnSet()
		{
			if ( !this.IsTouch ) {
				this.ForceUnSet();
			} else {
				this.m_phase = emPhase.ON_01;
				this.Go( 0x0 );
				this.IsTouch = false;
			}
		}

		public void ChangeText( string text )
		{
			this.SetText( "sw_sort_txt_sort_txt", text, true, false );
		}
        
		/// <summary>
		/// Only the two resting states count, so a button in the middle of any animation reports
		/// that it is not waiting.
		/// </summary>
		public override bool IsWaiting()
		{
			return ( this.m_phase == emPhase.ON_00 || this.m_phase == emPhase.ON_01 );
		}
	}
}
