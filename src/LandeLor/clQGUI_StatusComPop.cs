/*
 * Shows a comment editor as a popup: clQGuiStatusComPop loads a root layout, hosts a
 * clQGuiStatusComment child and forwards its delegate and text calls to that child. The child
 * loads the comment layout with an OK and a back button and runs a phase machine in DoUpdate.
 * After the intro animation it enables touch and starts the "lo_" loops. Each frame it then passes
 * touch 0 to the layout, reacts to a release inside the comment area, and handles OK or back
 * releases with a sound, OffEdgeFunc, and later AnimeEndFunc once the button settles.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiStatusComPop : clQGuiBase
	{
		private clQGuiStatusComment m_comView;

		public clQGuiStatusComPop(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP5) : base(layer)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_status";
			aBundleFI.layout = "status_root_sw_comment_layout";
			this.bundle_file_info_list.Add(aBundleFI);

			// The child is created on POPUP3, while the container defaults to POPUP5.
			this.m_comView = new clQGuiStatusComment(PostRenderManager.emGuiLayer.POPUP3);
			this.AddChild("comment", this.m_comView);
		}

		public void SetDelegate(InputDelegate okDelegate, InputDelegate backDelegate, InputDelegate textDelegate)
		{
			this.m_comView.SetDelegate(okDelegate, backDelegate, textDelegate);
		}

		public void SetInputText(string txt)
		{
			this.m_comView.SetInputText(txt);
		}

		public string GetInputText()
		{
			return this.m_comView.GetInputText();
		}

	}

	public class clQGuiStatusComment : clQGuiBase
	{
		private clQGuiStatusCommentBtn m_btn;
		private clQGuiBackButton m_backBtn;
		private InputDelegate m_backDelegate;
		private InputDelegate m_okDelegate;
		private InputDelegate m_textDelegate;

		private clQGuiButton m_pushBtn;

		private bool m_bForceEnabled;

		public clQGuiStatusComment(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP3) : base(layer)
		{
		}

		/// <summary>
		/// Setting the layer also pushes it to the root layout's draw layer, so the change shows on
		/// screen and is not only stored.
		/// </summary>
		public PostRenderManager.emGuiLayer ComLayer {
			get {
				return Layer;
			}
			set {
				Layer = value;
				this.layout.Root.SetDrawLayer((int)Layer);
			}
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo aBundleFI = new clQGuiBase.AssetBundleFileInfo();
			aBundleFI.bundle = "Layout_status";
			aBundleFI.layout = "status_sw_comment_layout";
			aBundleFI.pack_list.Add("status_pack");
			this.AddBundleFileInfo(aBundleFI);
			
			this.m_btn = new clQGuiStatusCommentBtn();
			this.m_backBtn = new clQGuiBackButton();
			
			this.AddChild("btn", this.m_btn);
			this.AddChild("back", this.m_backBtn);
		
		}
		
		protected override void DoUpdate()
		{
			switch (this.m_phase)
			{
			case emPhase.ANIM_IN:
				if (this.layout.Root.CheckAnimation() == false)
				{
					EnableTouchCheck(true);
					this.layout.Root.StartAllAnimLoop("lo_");
					this.m_phase = emPhase.ON_00;
				}
				break;
				
			case emPhase.ON_00:
				TouchInfo ti = InputManager.Instance.GetTouchInfo(0);
				if (ti != null) {
					this.layout.Root.TouchUpdate(ti);
					ViewBase view = this.layout.Root.FindViewByExId("sw_comment_comarea");
					this.layout.Root.TouchUpdate(ti);
					
					if(view != null) {
						// A touch that ends inside the comment area, with OffEdgeFunc returning
						// false, calls AnimeEndFunc at once and breaks, so no button is checked
						// that frame; m_textDelegate is used here without a null check, so
						// SetDelegate has to supply it before touches arrive.
						if(view.LayoutHitCheck(ti.renderPosition.x,ti.renderPosition.y) && 
						   ti.IsEnded && 
						   m_textDelegate.OffEdgeFunc() == false) {
							m_textDelegate.AnimeEndFunc();
							break;
						}
					}


				}

				
				// OK is checked before back, so only OK is handled if both report a release in the
				// same frame; OK plays SE_ENTER and back plays SE_CANCEL.
				if (this.m_btn.GetOffEdge())
				{
					this.m_pushBtn = this.m_btn;
					this.EnableTouchCheck(false);
					this.m_phase = emPhase.ANIM_TOUCH;
					if (this.m_pushBtn != null) {
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
					}
					if (m_okDelegate != null && m_okDelegate.OffEdgeFunc() == false)
					{
						return;
					}
				}
				else if (this.m_backBtn.GetOffEdge())
				{
					this.m_pushBtn = this.m_backBtn;
					this.EnableTouchCheck(false);
					this.m_phase = emPhase.ANIM_TOUCH;
					if (this.m_pushBtn != null) {
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_CANCEL, false);
					}
					if (m_backDelegate != null && m_backDelegate.OffEdgeFunc()== false)
					{
						return;
					}
				}
				break;
			case emPhase.ANIM_TOUCH:
				if (this.m_pushBtn.IsWaiting())
				{
					this.EnableTouchCheck(true);
					this.m_phase = emPhase.ON_00;
					// Once the pressed button is waiting again, touch is re-enabled and only the
					// delegate that matches m_pushBtn by reference gets AnimeEndFunc.
					if (this.m_okDelegate != null || this.m_backDelegate != null)
					{
						if ((object)this.m_pushBtn == (object)this.m_btn)
						{
							if (this.m_okDelegate != null) m_okDelegate.AnimeEndFunc();
						}
						else if ((object)this.m_pushBtn == (object)this.m_backBtn)
						{
							if (this.m_backDelegate != null) m_backDelegate.AnimeEndFunc();
						}
					}
				}
				break;
			default:
				break;
			}
		}

		public void SetDelegate(InputDelegate okDelegate, InputDelegate backDelegate, InputDelegate textDelegate)
		{
			this.m_okDelegate = okDelegate;
			this.m_backDelegate = backDelegate;
			this.m_textDelegate = textDelegate;
		}

		public void SetInputText(string txt)
		{
			TextView text = (TextView)this.layout.Root.FindViewByExId("sw_comment_comarea");

			if (text is TextView)
			{
				text.Text = txt;
			}
		}

		public string GetInputText()
		{
			// The same comment-area view serves as both the touch target and the text store.
			TextView text = (TextView)this.layout.Root.FindViewByExId("sw_comment_comarea");
			
			if (text is TextView)
			{
				return text.Text;
			}
			else
			{
				// Returns an empty string when the comment area is missing or is not a TextView.
				return string.Empty;
			}
		}
	}
}
