/*
 * Displays one forum post inside a row panel with two buttons, and reports presses on those
 * buttons to an InputDelegate. ForumUserData carries a post into ChangeParam, which the seven
 * subclasses override to fill their own layout's name, body, time and "new" marker. The base class
 * loads the shared pack, creates both buttons and runs a phase machine in DoUpdate: ANIM_IN until
 * the intro animation stops, ON_00 while it waits for a release, then ANIM_TOUCH until the pressed
 * button settles. Each press produces OffEdgeFunc on release and AnimeEndFunc afterwards, both
 * with PanelID and the button index.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// One forum post as handed to ChangeParam(ForumUserData), which copies the fields unchanged
	/// into the virtual overload. Every shown subclass passes _date to
	/// GetDayTimeStringFromUNIXTime, so it holds a UNIX time value.
	/// </summary>
	public class ForumUserData
	{
		public string _name;
		public long	 _date;
		public string _text;
		public bool _new;

		public ForumUserData(string name , long ymdhm , string usertxt , bool isNew)
		{
			this._name = name;
			this._date = ymdhm;
			this._text = usertxt;
			this._new = isNew;
		}
	};

	public class clQGuiForumPanel : clQGuiBase
	{
		/// <summary>
		/// Passed as the first argument of every OffEdgeFunc and AnimeEndFunc call, so a delegate
		/// can tell which panel sent the event.
		/// </summary>
		public int PanelID { get; set; }
		public int UserID { get; set; }

		protected clQGuiFriendPanelButton m_button;
		protected clQGuiFriendPanelButton_c m_button_c;

		/// <summary>
		/// Records which of the two buttons started the current ANIM_TOUCH phase; it is set in
		/// ON_00 and compared by reference in ANIM_TOUCH.
		/// </summary>
		protected clQGuiButton m_TouchButton;

		/// <summary>
		/// Optional; while it is null, presses still change phase and play the sound, but nothing
		/// is notified.
		/// </summary>
		private InputDelegate m_delegate;

		public clQGuiForumPanel() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

		/// <summary>
		/// Adds only a pack entry with no layout, and each subclass adds its own layout entry after
		/// calling this. The buttons are created here but not attached, so subclasses must run
		/// base.Awake before their AddChild calls or they would attach null.
		/// </summary>
		protected override void Awake()
		{
			// Base
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_user_fri";
				fi.pack_list.Add("user_fri_pack");
				bundle_file_info_list.Add(fi);
			}

			m_button = new clQGuiFriendPanelButton();
			m_button_c = new clQGuiFriendPanelButton_c();
		}

		/// <summary>
		/// Gives the second button its default text image, which ChangeButtonC can replace later.
		/// </summary>
		protected override void Initialize()
		{
			// Default
			m_button_c.ChangeTextImage("uf_btn_c00_5");
		}

		protected override void DoUpdate()
		{
			// クリック処理.
			LanbeTix.TouchInfo touch_info = LanbeTix.InputManager.Instance.GetTouchInfo( 0 );

			switch (m_phase)
			{
				// Touch stays off until the intro animation ends; then input is enabled and
				// presses are watched.
				case emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						EnableTouchCheck(true, true);

						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ON_00:
					// m_button is checked first, so if both buttons release in the same frame only
					// m_button is handled, as index 0; m_button_c reports index 1. Touch is
					// disabled until the pressed button's own animation finishes.
					if (m_button.GetOffEdge())
					{
						m_TouchButton = m_button;

						EnableTouchCheck(false, true);

						m_phase = emPhase.ANIM_TOUCH;

						if (m_TouchButton != null)
						{
							LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
						}

						if (m_delegate != null)
						{
							m_delegate.OffEdgeFunc(PanelID, 0);
						}
					}
					else if (m_button_c.GetOffEdge())
					{
						m_TouchButton = m_button_c;

						EnableTouchCheck(false, true);

						m_phase = emPhase.ANIM_TOUCH;

						if (m_TouchButton != null)
						{
							LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
						}

						if (m_delegate != null)
						{
							m_delegate.OffEdgeFunc(PanelID, 1);
						}
					}
					break;

				case emPhase.ANIM_TOUCH:
					{
						// Waits for the pressed button to return to its waiting state, then
						// re-enables touch, returns to ON_00 and reports the end of the animation
						// with the same index that the release used.
						if (m_TouchButton.IsWaiting())
						{
							if (m_TouchButton == m_button)
							{
								EnableTouchCheck(true, true);

								m_phase = emPhase.ON_00;

								if (m_delegate != null)
								{
									m_delegate.AnimeEndFunc(PanelID, 0);
								}
							}
							else if (m_TouchButton == m_button_c)
							{
								EnableTouchCheck(true, true);

								m_phase = emPhase.ON_00;

								if (m_delegate != null)
								{
									m_delegate.AnimeEndFunc(PanelID, 1);
								}
							}
						}
					}

					break;
			}
		}

		// 表示する内容のパラメータ変更
		public virtual void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
		}

		/// <summary>
		/// Unpacks the record into the virtual overload; on the base class that overload does
		/// nothing, so only subclasses show anything.
		/// </summary>
		public void ChangeParam( ForumUserData data )
		{
			this.ChangeParam( data._name , data._date , data._text , data._new );
		}

		public void ChangeButton(string text)
		{
			m_button.ChangeText(text);
		}

		public void ChangeButtonC(string key)
		{
			m_button_c.ChangeTextImage(key);
		}

		public void NoUseDeleteButton()
		{
			m_button.NoUseButton();
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			m_delegate = clDelegate;
		}

		/// <summary>
		/// Measures wrapping by writing the text into the "usertex" view and reading its line
		/// count, so the view keeps the new text afterwards. Returns 1 when the lookup finds no
		/// TextView, including when it finds nothing at all.
		/// </summary>
		public int GetTextLineNume(string text)
		{
			ViewBase view = layout.Root.FindViewById("usertex");
			if (view is TextView)
			{
				TextView tv = (TextView)view;
				tv.Text = text;
				return tv.GetTextLineNum();
			}
			return 1;
		}
	};

	/// <summary>
	/// Each concrete panel adds one layout on top of the base pack and attaches both buttons under
	/// the "btn" and "btn_c" ids, which that layout must provide. The variants differ only in
	/// layout file and view ids.
	/// </summary>
	public class clQGuiForumPanel_00_l : clQGuiForumPanel
	{
		public clQGuiForumPanel_00_l()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_00_l_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		/// <summary>
		/// Fills the name, body and formatted time, then shows the "new" marker only when isNew is
		/// true; a later call with false hides it again.
		/// </summary>
		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_00_lv_name", name, true, false);
			SetText("sw_base_00_l_usertex", usertxt, true, false);
			SetText("sw_base_00_l_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// The _r variants write the name into "swtex_name_01_lv_name" and the _l variants into
	/// "swtex_name_00_lv_name"; everything else follows the _00_l pattern.
	/// </summary>
	public class clQGuiForumPanel_00_r : clQGuiForumPanel
	{
		public clQGuiForumPanel_00_r()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_00_r_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_01_lv_name", name, true, false);
			SetText("sw_base_00_r_usertex", usertxt, true, false);
			SetText("sw_base_00_r_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// Same structure as the 00 pair, with the 01 layout and its text ids.
	/// </summary>
	public class clQGuiForumPanel_01_l : clQGuiForumPanel
	{
		public clQGuiForumPanel_01_l()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_01_l_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_00_lv_name", name, true, false);
			SetText("sw_base_01_l_usertex", usertxt, true, false);
			SetText("sw_base_01_l_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// Takes the 01 layout, with the name id shared by all _r panels.
	/// </summary>
	public class clQGuiForumPanel_01_r : clQGuiForumPanel
	{
		public clQGuiForumPanel_01_r()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_01_r_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_01_lv_name", name, true, false);
			SetText("sw_base_01_r_usertex", usertxt, true, false);
			SetText("sw_base_01_r_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// Uses the 02 layout; its text ids carry the sw_base_02_l prefix.
	/// </summary>
	public class clQGuiForumPanel_02_l : clQGuiForumPanel
	{
		public clQGuiForumPanel_02_l()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_02_l_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_00_lv_name", name, true, false);
			SetText("sw_base_02_l_usertex", usertxt, true, false);
			SetText("sw_base_02_l_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// Uses the 02 layout with the sw_base_02_r text ids.
	/// </summary>
	public class clQGuiForumPanel_02_r : clQGuiForumPanel
	{
		public clQGuiForumPanel_02_r()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_02_r_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_01_lv_name", name, true, false);
			SetText("sw_base_02_r_usertex", usertxt, true, false);
			SetText("sw_base_02_r_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	};

	/// <summary>
	/// Uses the 03 layout with the sw_base_03_l text ids and the _l name id.
	/// </summary>
	public class clQGuiForumPanel_03_l : clQGuiForumPanel
	{
		public clQGuiForumPanel_03_l()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo fi = new AssetBundleFileInfo();
			fi.bundle = "Layout_user_fri";
			fi.layout = "user_fri_sw_base_03_l_layout";
			bundle_file_info_list.Add(fi);

			this.AddChild("btn", m_button);
			this.AddChild("btn_c", m_button_c);
		}

		/// <summary>
		/// A null or non-image result from the "new" lookup leaves the marker untouched.
		/// </summary>
		public override void ChangeParam(string name, long ymdhm, string usertxt, bool isNew)
		{
			SetText("swtex_name_00_lv_name", name, true, false);
			SetText("sw_base_03_l_usertex", usertxt, true, false);
			SetText("sw_base_03_l_ymdhm", LanbeTix.Utility.GetDayTimeStringFromUNIXTime(ymdhm), true, false);

			ViewBase view = layout.Root.FindViewById("new");
			if (view is ImageView)
			{
				ImageView iv = (ImageView)view;
				iv.IsRender = isNew;
			}
		}
	}
}
