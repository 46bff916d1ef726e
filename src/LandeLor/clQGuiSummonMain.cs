/*
 * Drives the summon main screen: a button list whose releases go to an InputDelegate, plus a
 * clQGuiSummonBanner it creates in Awake and forwards banner loading calls to. DoUpdate waits for
 * the intro animation, then in ON_00 takes the first released button, disables touch and calls
 * OffEdgeFunc with its index. In ANIM_TOUCH it waits for that button to finish, then calls
 * AnimeEndFunc with the index again. The number, texture and button hooks are empty virtual
 * methods here.
 */
using System.Collections.Generic;

namespace LandeLor
{
	public class clQGuiSummonMain : clQGuiBase
	{
		/// <summary>
		/// Nothing in this class adds to it; Buttons returns this same list, not a copy, so changes
		/// through it affect DoUpdate.
		/// </summary>
		protected List<clQGuiButton> m_Buttons = new List<clQGuiButton>();

		private InputDelegate m_delegate;

		private AssetBundleRequests common = new AssetBundleRequests(150);

		private AssetBundleRequests bundle = new AssetBundleRequests(150);

		/// <summary>
		/// The button whose release started ANIM_TOUCH. ANIM_TOUCH polls it and looks up its index
		/// again.
		/// </summary>
		private clQGuiButton m_TouchButton;

		private LanbeTix.Gfx.TexUVListManager m_UvMan = new LanbeTix.Gfx.TexUVListManager();

		/// <summary>
		/// Created in Awake. LoadCommonUvList, CommonLoadedEnd, TextureLoadedEnd and SetBunner all
		/// forward to it, so they need Awake to have run first.
		/// </summary>
		protected clQGuiSummonBanner m_bunner;

		private string m_uvData;

		private string BundleIdentifier;

		public List<clQGuiButton> Buttons
		{
			get
			{
				return this.m_Buttons;
			}
		}

		public clQGuiSummonMain() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.pack_list.Add("summon_02_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
			this.m_bunner = new clQGuiSummonBanner();
		}

		protected override void DoUpdate()
		{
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
				// The first released button switches to ANIM_TOUCH and calls the delegate with its
				// index; later buttons are not checked in the same frame.
				for (int i = 0; i < this.m_Buttons.Count; i++)
				{
					if (this.m_Buttons[i].GetOffEdge())
					{
						this.EnableTouchCheck(false, true);
						this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
						this.m_TouchButton = this.m_Buttons[i];
						if (this.m_delegate != null)
						{
							this.m_delegate.OffEdgeFunc(new object[]
							{
								i
							});
						}
						break;
					}
				}
				break;
			case clQGuiBase.emPhase.ANIM_TOUCH:
				if (this.m_TouchButton.IsWaiting())
				{
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					// FindIndex recovers m_TouchButton's position, the same index OffEdgeFunc got
					// as long as the list is unchanged. It is -1 if the button was removed.
					int num = this.m_Buttons.FindIndex((clQGuiButton obj) => obj == this.m_TouchButton);
					if (this.m_delegate != null)
					{
						this.m_delegate.AnimeEndFunc(new object[]
						{
							num
						});
					}
				}
				break;
			}
		}

		public void LoadCommonUvList(int type)
		{
			this.m_bunner.LoadCommonUvList(type);
		}

		/// <summary>
		/// Returns the banner's result, so true means the uv list is no longer loading.
		/// </summary>
		public bool CommonLoadedEnd()
		{
			return this.m_bunner.CommonLoadedEnd();
		}

		public bool TextureLoadedEnd()
		{
			return this.m_bunner.TextureLoadedEnd();
		}

		public void SetBunner(int textureId)
		{
			this.m_bunner.SetBunner(textureId);
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			this.m_delegate = clDelegate;
		}

		public void Initialize()
		{
		}

		public void SetComment(string comment)
		{
			this.SetText("sw_setumei_2_txt_01", comment, true, false);
		}

		/// <summary>
		/// HideTextures, SetNumber, AddButton and SetPossessionNum do nothing in this class unless
		/// overridden.
		/// </summary>
		protected virtual void HideTextures()
		{
		}

		protected virtual void SetNumber(int num, int num_sub)
		{
		}

		public virtual void AddButton(int pos, clQGuiButton button)
		{
		}

		public virtual void SetPossessionNum(int type, int num, int num_sub)
		{
		}
	}
}
