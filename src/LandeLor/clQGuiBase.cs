/*
 * Loads and runs one layout-based UI screen together with the child screens nested in it. Load
 * queues the layout XML, texture packs with UV lists and animation files from app resources and
 * from language-suffixed asset bundles. Update then runs WaitLoadEnd each frame until children,
 * resources and bundles are done, builds the layout, attaches children to their views and switches
 * to DoUpdate. In, OneShot, Go, Out and Off start named animation sets and set m_phase, and
 * DoUpdate advances m_phase once those animations finish. Layout XML bytes are shared between
 * instances through the static layoutXmlCache.
 */
namespace LandeLor {
	public class clQGuiBase
	{
		/// <summary>
		/// LoadFromResources requests each name here, and LoadedLayoutAnim appends each result to
		/// mDataAnimList in the order results arrive.
		/// </summary>
		public System.Collections.Generic.List<string> resAnimNameList = new System.Collections.Generic.List<string>(); // Animファイルのリスト. 外部から指定

		/// <summary>
		/// For each name, the texture and name + "_uvlist" are both requested with index i, so the
		/// texture and UV list at the same index belong together.
		/// </summary>
		public System.Collections.Generic.List<string> resTextureNameList = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Key into layoutXmlCache for the layout to build. It is set from resLayoutName, and a
		/// bundle entry with a layout name overwrites it.
		/// </summary>
		private string xmlname; // デバイスリソースに存在するファイル名

		public string resLayoutName; // xmlファイル
		protected LanbeTix.Gfx.Layout layout = new LanbeTix.Gfx.Layout();

		protected LanbeTix.Gfx.TexUVListManager uvMan = new LanbeTix.Gfx.TexUVListManager(); // listファイルの管理者

		protected System.Collections.Generic.List<byte[]> mDataAnimList = new System.Collections.Generic.List<byte[]>(); // アニメデータ
		/// <summary>
		/// Created only when resTextureNameList is not empty. Entries are inserted at the request
		/// index, so each one lines up with mDataTextureList and resTextureNameList.
		/// </summary>
		protected System.Collections.Generic.List<byte[]> mDataUvFileList; // tpファイルに付けられたuvファイル
		protected System.Collections.Generic.List<UnityEngine.Texture2D> mDataTextureList; // ファイルから読み込んだテクスチャ。このテクスチャが uvMan で指定されたエリアごとに切り分けられる

		/// <summary>
		/// Per-phase step run by Update: WaitLoadEnd during LOAD, WaitCacheXmlEnd during CACHE,
		/// DoUpdate after loading, and null before Load and after caching ends.
		/// </summary>
		private System.Action dUpdateSub = null;

		/// <summary>
		/// Null until WaitLoadEnd finishes, then set to DoOnGUI.
		/// </summary>
		private System.Action dOnGUISub = null;

		/// <summary>
		/// Kept index-aligned with connect_list. InitializeChild pairs child_list[i] with
		/// connect_list[i].
		/// </summary>
		protected System.Collections.Generic.List<clQGuiBase> child_list = new System.Collections.Generic.List<clQGuiBase>();

		protected System.Collections.Generic.List<string> connect_list = new System.Collections.Generic.List<string>(); // このqGUIの子が親のどこに連結していいるか. view_id。この順番と child_list の順番は対応してる

		protected bool m_inhibite_delete; // 消去禁止フラグ. Delete() を禁止します

		private bool m_manager_can_destroy;

		private bool m_use_in_app_resource; // アプリ内に組み込まれたリソースを使う

		/// <summary>
		/// When true, Update stops after the phase step and skips later child updates and layout
		/// work, and In and OneShot do nothing.
		/// </summary>
		public bool nouse;

		/// <summary>
		/// Range checks in IsReady, IsOn, IsOff and IsAnim depend on the numeric order of emPhase.
		/// </summary>
		protected emPhase m_phase = emPhase.INIT;

		protected bool m_layout_update = true; // true なら、レイアウトの各Updateメソッドを呼び出す。

		/// <summary>
		/// The layout is drawn in Update only while this is true.
		/// </summary>
		private bool m_layout_draw; // 描画する

		protected LanbeTix.Gfx.PostRenderManager.emGuiLayer m_layer;

		protected bool m_use_parent_layer; // お父さんのレイヤーをつかうか

		/// <summary>
		/// Index chosen by Go; when the ANIM_GO animations end, m_phase becomes ON_00 + this value
		/// and the matching "lo_NN" loop starts.
		/// </summary>
		protected int m_go_target;

		/// <summary>
		/// Set when the bundle requests report an error. m_phase stays LOAD or CACHE, so IsReady
		/// stays false and the check runs again every frame.
		/// </summary>
		protected bool m_asset_data_error;

		/// <summary>
		/// Created by LoadAssetBundleData and set to null by SetAssetBundleData and Delete.
		/// HasErrorAssetBundleData treats null as an error.
		/// </summary>
		private AssetBundleRequests reqs;

		/// <summary>
		/// One response per entry of bundle_file_info_list, read by matching index.
		/// </summary>
		private System.Collections.Generic.List<AssetBundleRequest> bundle_list;

		protected System.Collections.Generic.List<AssetBundleFileInfo> bundle_file_info_list = new System.Collections.Generic.List<AssetBundleFileInfo>();

		/// <summary>
		/// Static, so every instance shares it. The first bytes stored for a name are kept, and
		/// later loads of the same name skip storing.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, byte[]> layoutXmlCache = new System.Collections.Generic.Dictionary<string, byte[]>();

		/// <summary>
		/// Set by AddChild. A child is not registered with QguiManager, does not start its own game
		/// object, and its Delete leaves its layout and manager entry alone.
		/// </summary>
		protected bool beChild
		{
			get;
			set;
		}

		/// <summary>
		/// 削除禁止フラグ
		/// </summary>
		/// <value>
		/// set bool : 禁止にするか
		/// </value>
		public bool InhibiteDelete
		{
			// Also forwards the flag to the layout root. While it is true, Delete returns at once
			// and does not reach the children.
			set
			{
				this.m_inhibite_delete = value;
				this.layout.Root.InhibiteDelete = value;
			}
		}

		public bool ManagerCanDestroy
		{
			get
			{
				return this.m_manager_can_destroy;
			}
			set
			{
				this.m_manager_can_destroy = value;
			}
		}

		public bool UseInAppResource
		{
			get
			{
				return this.m_use_in_app_resource;
			}
			set
			{
				this.m_use_in_app_resource = value;
			}
		}

		public bool LayoutUpdate
		{
			get
			{
				return this.m_layout_update;
			}
			set
			{
				this.m_layout_update = value;
			}
		}

		protected bool LayoutDraw
		{
			get
			{
				return this.m_layout_draw;
			}
			set
			{
				this.m_layout_draw = value;
				// Also switches the root game object on or off, so hiding here deactivates the
				// whole view tree.
				this.layout.Root.SetActiveGameObject(this.m_layout_draw);
			}
		}

		public LanbeTix.Gfx.PostRenderManager.emGuiLayer Layer
		{
			get
			{
				return this.m_layer;
			}
			set
			{
				// Pushes the layer down to every child recursively, whatever each child's
				// UseParentLayer says.
				this.m_layer = value;
				this.layout.SetDrawLayer((int)this.m_layer);
				for (int i = 0; i < this.child_list.Count; i++)
				{
					this.child_list[i].Layer = value;
				}
			}
		}

		public bool UseParentLayer
		{
			get
			{
				return this.m_use_parent_layer;
			}
			set
			{
				this.m_use_parent_layer = value;
				this.layout.SetUseParentDrawLayer(value);
			}
		}

		/// <summary>
		/// Describes one asset bundle: its base name (LoadAssetBundleData adds the language
		/// suffix), an optional layout asset name, animation asset names and texture pack names.
		/// </summary>
		public class AssetBundleFileInfo
		{
			public string bundle;
			public string layout;
			public System.Collections.Generic.List<string> anim_list;
			public System.Collections.Generic.List<string> pack_list;
			public AssetBundleFileInfo()
			{
				this.anim_list = new System.Collections.Generic.List<string>();
				this.pack_list = new System.Collections.Generic.List<string>();
			}
		}

		/// <summary>
		/// Each group runs from a _TOP member to an _END member, and the range checks exclude both
		/// of these. For example INIT_TOP=0 and INIT_END=4, so only INIT, LOAD and CACHE count as
		/// not ready. ON_TAP, ANIM_GO_00 and OFF_01 share the value of ON_00, which also puts
		/// OFF_01 outside the OFF range.
		/// </summary>
		public enum emPhase
		{
			INIT_TOP,
			INIT,
			LOAD,
			CACHE,
			INIT_END,
			OFF_TOP,
			OFF_00,
			OFF_END,
			ON_TOP,
			ON_00,
			ON_01,
			ON_02,
			ON_03,
			ON_04,
			ON_05,
			ON_06,
			ON_07,
			ON_08,
			ON_09,
			ON_10,
			ON_11,
			ON_12,
			ON_13,
			ON_14,
			ON_15,
			ON_16,
			ON_17,
			ON_18,
			ON_19,
			ON_END,
			ANIM_TOP,
			ANIM_ST,
			ANIM_IN,
			ANIM_EN,
			ANIM_TOUCH,
			ANIM_PUSH,
			ANIM_GO,
			ANIM_01,
			ANIM_02,
			ANIM_03,
			ANIM_04,
			ANIM_05,
			ANIM_06,
			ANIM_07,
			ANIM_08,
			ANIM_09,
			ANIM_10,
			ANIM_11,
			ANIM_12,
			ANIM_13,
			ANIM_14,
			ANIM_15,
			ANIM_16,
			ANIM_17,
			ANIM_18,
			ANIM_19,
			ANIM_END,
			TERMINAL,
			// Other names of ON_00, the base that a go target is added to.
			ON_TAP = ON_00,
			ANIM_GO_00 = ON_00,
			OFF_01 = ON_00
		}

		// 引数の layer で PostRenderManager.emGuiLayer のどの描画タイミングを使うかが決まる
		public clQGuiBase(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
			// The Layer setter already calls into layout here, which works because field
			// initializers have created layout and child_list before the constructor body runs.
			this.Layer = layer;
			this.UseParentLayer = true;
			this.beChild = false;

			this.m_manager_can_destroy = true;
			m_use_in_app_resource = false;

			// Awake is virtual and runs from the base constructor, before any derived constructor
			// body, so overrides can see derived fields only as their initializers left them.
			this.Awake();
		}

		protected virtual void Awake()
		{
		}

		protected virtual void InitializeChild()
		{
			// Runs at the end of WaitLoadEnd, after every child has passed IsReady, so each
			// child's layout root exists before it is attached.
			for (int i = 0; i < this.child_list.Count; i++)
			{
				this.ConnectView(this.connect_list[i], this.child_list[i]);
			}
		}

		protected virtual void Initialize()
		{
		}

		protected virtual void DoUpdate()
		{
			// Runs once per frame after loading. When ANIM_ST or ANIM_EN animations finish, it
			// calls Off. When ANIM_IN finishes, it starts the "lo_" loops and idles in ON_00. When
			// ANIM_GO finishes, it loops "lo_NN" and enters ON_NN; a target of 2 gives "lo_02" and
			// ON_02. In OFF_00 it keeps the root disabled.
			switch (this.m_phase)
			{
			case emPhase.ANIM_ST:
				if (!this.layout.Root.CheckAnimation())
				{
					this.Off();
				}
				break;
			case emPhase.ANIM_IN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.layout.Root.StartAllAnimLoop("lo_");
					// animeLayout 再アニメ再生
					this.layout.Root.DoAnimeLayout(false);
					this.m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				break;
			case emPhase.ANIM_GO:
				if (!this.layout.Root.CheckAnimation())
				{
					this.layout.Root.StartAllAnimLoop("lo_" + this.m_go_target.ToString("D02"));
					this.m_phase = (emPhase.ON_00 + this.m_go_target);
				}
				break;
			case emPhase.ANIM_EN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.Off();
				}
				break;
			case emPhase.OFF_00:
				this.layout.Root.enabled = false;
				break;
			}
		}

		protected virtual void DoOnGUI()
		{
		}

		/// <summary>
		/// Order matters: pending bundle requests are cancelled before the game objects are
		/// removed, children are deleted recursively, and only a top-level screen clears its layout
		/// and leaves QguiManager.
		/// </summary>
		public virtual void Delete()
		{
			if (this.m_inhibite_delete)
			{
				return;
			}
			if (this.reqs != null)
			{
				this.reqs.TryCancel();
			}
			this.layout.RemoveGameObject();
			for (int i = 0; i < this.child_list.Count; i++)
			{
				this.child_list[i].Delete();
			}
			if (!this.beChild)
			{
				this.layout.Clear();
				LandeLor.Game.GameManager.Instance.QguiManager.Remove(this);
			}
			this.reqs = null;
		}

		//子を追加する
		public void AddChild(string view_id, LandeLor.clQGuiBase q_gui)
		{
			// Takes the child out of QguiManager, and beChild keeps the child's own Load from
			// adding it back. Clearing m_layout_update stops the child's Update from updating or
			// drawing its own layout. To be attached by InitializeChild, the child must be added
			// before this screen's Load.
			LandeLor.Game.GameManager.Instance.QguiManager.Remove(q_gui);
			child_list.Add(q_gui);
			q_gui.beChild = true;
			q_gui.m_layout_update = false;
			if (q_gui.UseParentLayer)
			{
				q_gui.Layer = m_layer;
			}
			connect_list.Add(view_id);
		}

		public void RemoveChild(string view_id, LandeLor.clQGuiBase q_gui)
		{
			// List.Remove drops the first matching child and the first matching view id, each on
			// its own.
			LandeLor.Game.GameManager.Instance.QguiManager.Remove(q_gui);
			child_list.Remove(q_gui);
			connect_list.Remove(view_id);
		}


		//見えているスクロールビューの上に子のくっつける
		public void AddInScrollViewX(string view_id, LandeLor.clQGuiBase q_gui)
		{
			// Unlike InitializeChild, this attaches the child to the scroll contents immediately
			// and passes the scroll view to button descendants. A missing view logs "not found"
			// and then also fails the ScrollView check.
			AddChild(view_id, q_gui);

			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewById(view_id);
			if(view_base == null)
			{
				LanbeTix.Log.Error(string.Format("not found [{0}]", view_id));
			}

			if(view_base is LanbeTix.Gfx.ScrollView)
			{
				LanbeTix.Gfx.ScrollView scview = (LanbeTix.Gfx.ScrollView)view_base;

				scview.AddViewInContentsX(q_gui.layout.Root);

				q_gui.SetParentScroller(scview);
			}
			else
			{
				LanbeTix.Log.Error(string.Format("[{0}] is not ScrollView !!", view_id));
			}
		}
		//見えているスクロールビューの上に子のくっつける
		public void AddInScrollViewY(string view_id, LandeLor.clQGuiBase q_gui)
		{
			AddChild(view_id, q_gui);

			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewById(view_id);
			if(view_base == null)
			{
				LanbeTix.Log.Error(string.Format("not found [{0}]", view_id));
			}

			if(view_base is LanbeTix.Gfx.ScrollView)
			{
				LanbeTix.Gfx.ScrollView scview = (LanbeTix.Gfx.ScrollView)view_base;

				scview.AddViewInContentsY(q_gui.layout.Root);

				q_gui.SetParentScroller(scview);
			}
			else
			{
				LanbeTix.Log.Error(string.Format("[{0}] is not ScrollView !!", view_id));
			}
		}
		
		//スクロールから切り離す
		public void RemoveFromScrollView(string view_id, LandeLor.clQGuiBase q_gui, bool isDelete = true)
		{
			// Detaches the child from the lists and from the scroll contents. With the default
			// isDelete it is then deleted, unless its InhibiteDelete is set.
			RemoveChild(view_id, q_gui);

			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewById(view_id);
			if(view_base == null)
			{
				LanbeTix.Log.Error(string.Format("not found [{0}]", view_id));
			}

			if(view_base is LanbeTix.Gfx.ScrollView)
			{
				LanbeTix.Gfx.ScrollView scview = (LanbeTix.Gfx.ScrollView)view_base;

				scview.RemoveViewFromContents(q_gui.layout.Root);

				if(isDelete)
				{
					q_gui.Delete();
				}
			}
			else
			{
				LanbeTix.Log.Error(string.Format("[{0}] is not ScrollView !!", view_id));
			}
		}

		public virtual void EnableTouchCheck(bool flag, bool child = true)
		{
			// The child flag is passed down unchanged, so true applies the setting to the whole
			// subtree.
			layout.Root.EnableTouchCheck(flag);

			if(child)
			{
				for (int i = 0 ; i < child_list.Count; i++)
				{
					child_list[i].EnableTouchCheck(flag, child);
				}
			}
		}
		public bool GetEnableTouchCheckState()
		{
			return layout.Root.IsTouchCheck;
		}

		public bool GetSettingEnableTouchCheck()
		{
			return layout.Root.GetSettingIsTouchCheck();
		}

		public void ChengeTexture(string view_id, string pack_name, string tex_name)
		{
			// The pack and the texture name are looked up separately in uvMan. Either one missing
			// logs an error and leaves the view unchanged.
			LanbeTix.Gfx.TexUVList uv_list = uvMan.GetTexUVList(pack_name);
			if(uv_list == null)
			{
				//パック名間違ってる
				LanbeTix.Log.Error(string.Format("[{0}] パック名ないよー。", pack_name));
				return;
			}

			LanbeTix.Gfx.TexUVData uv_data = uvMan.GetUVData(tex_name);
			if(uv_data == null)
			{
				//テクスチャ名間違ってる
				LanbeTix.Log.Error(string.Format("[{0}] テクスチャ名ないよー。", tex_name));
				return;
			}

			// Searched through layout.FindViewById rather than Root, and only an ImageView accepts
			// the texture.
			LanbeTix.Gfx.ViewBase view_base = layout.FindViewById(view_id);
			if(view_base is LanbeTix.Gfx.ImageView)
			{
				((LanbeTix.Gfx.ImageView)view_base).SetTexture(uv_list, uv_data);
			}
			else
			{
				//IDてきとー
				LanbeTix.Log.Error(string.Format("[{0}] not ImageView !!", view_id));
			}
		}

		public void SetText(string exid, string bank, string label, bool isPlayer = true)
		{
			//テキストを置き換える
			string flag_text = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage(bank, label);
			if(flag_text != null)
			{
				SetText(exid, flag_text, isPlayer);
			}
			else
			{
				UnityEngine.Debug.LogError("No Message Text !  [bank]:" + bank + "  [label]:" + label);
			}
		}
		/// <summary>
		/// With isPlayer the text goes through TextReplace.UserName, otherwise it is used as is; a
		/// null str becomes an empty string. A matching exid + "_shadow" TextView gets the same
		/// text with the listed color tags turned white. For example "&lt;color=red&gt;Hi" becomes
		/// "&lt;color=white&gt;Hi".
		/// </summary>
		public void SetText(string exid, string str, bool isPlayer = true, bool isNameBestFit = false)
		{
			string playerName = string.Empty;
			string[][] DEFAULT_REPLACE_COLOR_LIST = new string[][]
			{ 
				new string[]{ "<color=red>", "<color=white>" }, 
				new string[]{ "<color=#000000ff>", "<color=white>" } 
			};
			if (isPlayer)
			{
				if(str != null)
				{
					playerName = LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.UserName(str);
				}
			}
			else
			{
				if(str != null)
				{
					playerName = str;
				}
			}

			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewByExId(exid);
			if (view_base is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)view_base;
				textView.IsNameBestFit = isNameBestFit;
				textView.Text = playerName;
			}
			LanbeTix.Gfx.ViewBase view_base_shadow = layout.Root.FindViewByExId(exid + "_shadow");
			string shadowText = playerName;
			for (int i = 0; i < DEFAULT_REPLACE_COLOR_LIST.Length; i++)
			{
				shadowText = shadowText.Replace(DEFAULT_REPLACE_COLOR_LIST[i][0], DEFAULT_REPLACE_COLOR_LIST[i][1]);
			}
			if (view_base_shadow != null && view_base_shadow is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textViews = (LanbeTix.Gfx.TextView)view_base_shadow;
				textViews.IsNameBestFit = isNameBestFit;
				textViews.Text = shadowText;
			}
		}

		public void SetSwitchText(string exid, string tex_a, string tex_b, UnityEngine.Color color, float fadeTime = 0.5f)
		{
			// The view must be a TextView: another type throws at the cast, and a missing one
			// fails on the next line.
			LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId(exid);
			// Meant to be called repeatedly. With no fade started yet, it shows tex_a through
			// SetText (which applies the UserName replacement) and fades in. A finished fade-in
			// starts a fade-out. A finished fade-out sets the text directly: tex_a if it isn't
			// showing, otherwise tex_b. It then fades in again, so the two texts alternate.
			if (textView.NowFadeType == LanbeTix.Gfx.TextView.FadeType.None && textView.PrevFadeType == LanbeTix.Gfx.TextView.FadeType.None)
			{
				this.SetText(exid, tex_a);
				textView.FadeIn(fadeTime, color);
			}
			if (textView.NowFadeType == LanbeTix.Gfx.TextView.FadeType.None && textView.PrevFadeType == LanbeTix.Gfx.TextView.FadeType.fadeIn)
			{
				textView.FadeOut(fadeTime, color);
			}
			else
			{
				if (textView.IsFadeOutEnd && textView.PrevFadeType == LanbeTix.Gfx.TextView.FadeType.fadeOut)
				{
					if (textView.Text != tex_a)
					{
						textView.Text = tex_a;
					}
					else if (textView.Text != tex_b)
					{
						textView.Text = tex_b;
					}
					textView.FadeIn(fadeTime, color);
				}
			}
		}

		public string GetText(string exid)
		{
			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewByExId(exid);
			if (view_base is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)view_base;
				return textView.Text;
			}
			// An empty string is also returned when the view is missing.
			return string.Empty;
		}

		/// <summary>
		/// 画面から見えなくなったタイミングでの更新処理を行う、のon off
		/// </summary>
		public void SetOutScreenUpdate(string exid, bool flag)
		{
			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewByExId(exid);
			if (view_base != null)
			{
				view_base.IsOutScreenUpdate = flag;
			}
		}

		/// <summary>
		/// ViewIDで指定する
		/// </summary>
		public void SetOutScreenUpdateById(string id, bool flag)
		{
			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewById(id);
			if (view_base != null)
			{
				view_base.IsOutScreenUpdate = flag;
			}
		}


		/// <summary>
		/// Applies to the whole root, not one view.
		/// </summary>
		public void SetOutScreenUpdate(bool flag)
		{
			layout.Root.SetOutScreenUpdate(flag);
		}

		/// <summary>
		/// 初期の大きさの表示範囲内だったら表示を消す機能のON/OFF
		/// </summary>
		public void SetIsOverSizeDraw(bool flag)
		{
			layout.Root.SetIsOverSizeDraw(flag);
		}

		/// <summary>
		/// 初期の大きさの表示範囲内だったら表示を消す機能のON/OFF
		/// </summary>
		public void SetIsOverSizeDraw(string exid, bool flag)
		{
			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewByExId(exid);
			if (view_base != null)
			{
				view_base.IsOverSizeDraw = flag;
			}
		}

		//正常な状態か？
		public bool IsReady()
		{
			// False only during INIT, LOAD and CACHE. A new instance is not ready until loading
			// ends, and Update skips layout work until then.
			bool result = true;
			if (emPhase.INIT_TOP < this.m_phase && this.m_phase < emPhase.INIT_END)
			{
				result = false;
			}
			return result;
		}

		public virtual bool IsAnim()
		{
			// True if this screen or any descendant is in ANIM_ST through ANIM_19.
			if (emPhase.ANIM_TOP < this.m_phase && this.m_phase < emPhase.ANIM_END)
			{
				return true;
			}
			for (int i = 0; i < this.child_list.Count; i++)
			{
				if (this.child_list[i].IsAnim())
				{
					return true;
				}
			}
			return false;
		}

		public bool IsOn()
		{
			bool flag = true;
			// True only when this screen and every descendant are in ON_00 through ON_19. Go
			// depends on this.
			if (emPhase.ON_TOP < this.m_phase && this.m_phase < emPhase.ON_END)
			{
				flag = true;
			}
			else
			{
				flag = false;
			}
			for (int i = 0; i < this.child_list.Count; i++)
			{
				if (!this.child_list[i].IsOn())
				{
					flag = false;
				}
			}
			return flag;
		}

		public bool IsOff()
		{
			bool flag = true;
			// OFF_00 is the only value inside this range, so this screen and every descendant must
			// be in OFF_00.
			if (emPhase.OFF_TOP < this.m_phase && this.m_phase < emPhase.OFF_END)
			{
				flag = true;
			}
			else
			{
				flag = false;
			}
			for (int i = 0; i < this.child_list.Count; i++)
			{
				if (!this.child_list[i].IsOff())
				{
					flag = false;
				}
			}
			return flag;
		}

		public virtual bool IsTouch()
		{
			// The base class never sets ANIM_TOUCH itself, so this stays false unless a subclass
			// does.
			return m_phase == emPhase.ANIM_TOUCH;
		}

		/// <summary>
		/// Input queries with neutral defaults: only IsNone answers true until a subclass overrides
		/// them.
		/// </summary>
		public virtual bool GetOnEdge()
		{
			return false;
		}
		public virtual bool IsHold()
		{
			return false;
		}
		public virtual bool IsRelease()
		{
			return false;
		}
		public virtual bool GetOffEdge()
		{
			return false;
		}
		public virtual bool IsNone()
		{
			return true;
		}

		public void Load()
		{
			// Load runs only once, from INIT. The error names LOAD as "already set stage" and any
			// other phase, CACHE included, as "not set stage".
			if (m_phase != emPhase.INIT)
			{
				LanbeTix.Log.Error((!(this.m_phase == emPhase.LOAD)) ? "not set stage" : "already set stage");
				return;
			}
			this.LoadFromResources();
			this.LoadAssetBundleData();
			// Children are loaded after this screen's own requests, and WaitLoadEndChild later
			// waits for all of them.
			this.LoadChild();
			if (!beChild)
			{
				LandeLor.Game.GameManager.Instance.QguiManager.Add(this);
			}
			// From the next Update, WaitLoadEnd runs each frame until loading is done.
			this.dUpdateSub = new System.Action(this.WaitLoadEnd);
			this.dOnGUISub = null;
			this.m_phase = emPhase.LOAD;
		}

		//リソースから読み込み
		private void LoadFromResources()
		{
			// With no layout name, the texture and animation requests from resources are skipped
			// as well. A bundle layout name can still supply xmlname later.
			if (resLayoutName == null)
			{
				//引数不正
				LanbeTix.Log.Error("layout name is null");
				return;
			}
			if (resLayoutName != null)
			{
				LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.Request(resLayoutName, new LanbeTix.FileLoadedPostProcess(this.LoadedLayout));
				xmlname = resLayoutName;
			}

			if (resTextureNameList.Count > 0)
			{
				mDataTextureList = new System.Collections.Generic.List<UnityEngine.Texture2D>(resTextureNameList.Count);
				mDataUvFileList = new System.Collections.Generic.List<byte[]>(resTextureNameList.Count);
				for (int i = 0; i < resTextureNameList.Count; i++)
				{
					string name = resTextureNameList[i];
					// Index i goes out as argValue, and the callbacks use it as the insert
					// position. Insert needs every lower index to be filled first, otherwise it
					// throws.
					LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.Request(name, new LanbeTix.FileLoadedPostProcess(this.LoadedTexture), null, i);
					LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.Request(name + "_uvlist", new LanbeTix.FileLoadedPostProcess(this.LoadedUvList), null, i);
				}
			}
			// Cleared here so that a repeated load does not stack old animation data.
			mDataAnimList.Clear();
			resAnimNameList.ForEach(this.LoadAnim);
			// Called once, after every request in this method has been queued.
			LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.Load();
		}

		private void InitializeLayout()
		{
			// Every texture and its UV list must be in uvMan before SettingTexture maps the parsed
			// views onto them.
			for (int i = 0; i < resTextureNameList.Count; i++)
			{
				uvMan.Initialize(mDataUvFileList[i], mDataTextureList[i]);
			}
			// The layout is parsed from xmlname after its font info is set, and textures and
			// animations are applied after parsing.
			layout.fontInfo = LandeLor.Game.GameManager.Instance.font.GetFontInfo(2);
			layout.LoadFromXmlName(xmlname);
			layout.SettingTexture(uvMan);
			for (int i = 0; i < mDataAnimList.Count; i++)
			{
				SettingAnim(mDataAnimList[i]);
			}
			// Stays hidden until In or OneShot shows it.
			LayoutDraw = false;
		}

		private void WaitLoadEnd()
		{
			// The gates run in order: children ready, the shared ResourcesManager no longer
			// loading, bundle requests finished, then no bundle error. Any gate that fails returns
			// and is tried again next frame.
			if (this.WaitLoadEndChild())
			{
				return;
			}
			if (LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.isLoading)
			{
				return;
			}
			if (this.IsLoadingAssetBundleData())
			{
				return;
			}
			if (this.HasErrorAssetBundleData())
			{
				this.m_asset_data_error = true;
				return;
			}
			// Bundle data is applied before the layout is built, because it can replace xmlname
			// and add animations and texture packs.
			this.SetAssetBundleData();
			this.InitializeLayout();
			this.InitializeChild();
			// A child using the parent layer keeps the layer pushed down by its parent. Only a
			// top-level screen starts its game object.
			if (!this.beChild)
			{
				this.layout.SetDrawLayer((int)this.m_layer);
			}
			else if (!this.m_use_parent_layer)
			{
				this.layout.SetDrawLayer((int)this.m_layer);
			}
			if (!this.beChild)
			{
				this.layout.StartGameObject();
			}
			this.Initialize();
			// Switching both delegates ends the load wait; OFF_00 makes the screen ready but
			// leaves it hidden.
			this.dUpdateSub = new System.Action(this.DoUpdate);
			this.dOnGUISub = new System.Action(this.DoOnGUI);
			this.m_phase = emPhase.OFF_00;
		}

		private void ConnectView(string view_id, clQGuiBase q_gui)
		{

			LanbeTix.Gfx.ViewBase view_base = layout.Root.FindViewById(view_id);
			if(view_base == null)
			{
				LanbeTix.Log.Error(string.Format("not found [{0}]", view_id));
			}

			// A child is attached only to a ScrollView, MaskView or AbsoluteLayout. Any other view
			// type, or a view that was not found, leaves the child unattached.
			if(view_base is LanbeTix.Gfx.ScrollView)
			{
				LanbeTix.Gfx.ScrollView scview = (LanbeTix.Gfx.ScrollView)view_base;
				scview.AddView(q_gui.layout.Root);
			}
			else if(view_base is LanbeTix.Gfx.MaskView)
			{
				LanbeTix.Gfx.MaskView msk = view_base as LanbeTix.Gfx.MaskView;
				msk.AddView(q_gui.layout.Root);
			}
			else if(view_base is LanbeTix.Gfx.AbsoluteLayout)
			{
				LanbeTix.Gfx.AbsoluteLayout alay = (LanbeTix.Gfx.AbsoluteLayout)view_base;
				alay.AddView(q_gui.layout.Root);
			}
		}

		// UIアニメの読込み用
		private void LoadAnim(string name_)
		{
			// UIのアニメーションデータの拡張子はxml
			LanbeTix.SingletonMonoBehaviour<LanbeTix.ResourcesManager>.Instance.Request(name_, new LanbeTix.FileLoadedPostProcess(this.LoadedLayoutAnim));
		}

		private void SettingAnim(byte[] data_)
		{
			layout.SettingAnimation(data_);
		}

		private bool LoadedUvList(LanbeTix.FileResultObject fro)
		{
			// A Unity TextAsset supplies the bytes when one was loaded; otherwise the raw bytes
			// are used.
			if (null != fro.unityObject)
			{
				UnityEngine.TextAsset ta = fro.unityObject as UnityEngine.TextAsset;
				mDataUvFileList.Insert(fro.argValue, ta.bytes);
			}
			else
			{
				mDataUvFileList.Insert(fro.argValue, fro.bytes);
			}
			return true;
		}

		private bool LoadedTexture(LanbeTix.FileResultObject fro)
		{
			if (null != fro.unityObject)
			{
				mDataTextureList.Insert(fro.argValue, fro.unityObject as UnityEngine.Texture2D);
			}
			else
			{
				mDataTextureList.Insert(fro.argValue, fro.texture);
			}

			return true;
		}

		private bool LoadedLayout(LanbeTix.FileResultObject fro)
		{
			// Keeps the bytes already cached for this name and ignores the new result.
			if (layoutXmlCache.ContainsKey(xmlname))
			{
				return true;
			}

			if (null != fro.unityObject)
			{
				UnityEngine.TextAsset asset = fro.unityObject as UnityEngine.TextAsset;
				layoutXmlCache [xmlname] = asset.bytes;
			} 
			else
			{
				layoutXmlCache [xmlname] = fro.bytes;
			}
			return true;
		}

		private bool LoadedLayoutAnim(LanbeTix.FileResultObject fro)
		{
			if (null != fro.unityObject)
			{
				UnityEngine.TextAsset asset = fro.unityObject as UnityEngine.TextAsset;
				mDataAnimList.Add(asset.bytes);
			} 
			else
			{
				mDataAnimList.Add(fro.bytes);
			}
			return true;
		}

		public void AddBundleFileInfo(AssetBundleFileInfo info)
		{
			this.bundle_file_info_list.Add(info);
		}
		
		private void LoadAssetBundleData()
		{
			this.reqs = new AssetBundleRequests(150);
			string[] array = new string[this.bundle_file_info_list.Count];
			// For example, bundle "title" with the language setting "en" gives "title_en.xab".
			string suffix = "_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage + ".xab";
			for (int i = 0; i < this.bundle_file_info_list.Count; i++)
			{
				array[i] = this.bundle_file_info_list[i].bundle + suffix;
			}
			// Requests are sent even when the list is empty, so reqs is never null after this.
			this.bundle_list = this.reqs.Request(array, null, true);
			LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Add(this.bundle_list);
		}

		private bool IsLoadingAssetBundleData()
		{
			if (this.reqs == null)
			{
				return false;
			}
			return this.reqs.IsTrying();
		}

		private bool HasErrorAssetBundleData()
		{
			if (this.reqs == null)
			{
				return true;
			}
			bool result = false;
			DataError error = this.reqs.GetError();
			if (error != null)
			{
				result = true;
			}
			return result;
		}

		private void SetAssetBundleData()
		{
			for (int i = 0; i < this.bundle_file_info_list.Count; i++)
			{
				// Relies on response i belonging to bundle_file_info_list[i].
				AssetObjects objects = this.bundle_list[i].Response.Objects;
				AssetBundleFileInfo assetBundleFileInfo = this.bundle_file_info_list[i];
				// When several entries name a layout, the last one decides xmlname.
				if (assetBundleFileInfo.layout != null)
				{
					this.xmlname = assetBundleFileInfo.layout;
					if (!layoutXmlCache.ContainsKey(this.xmlname))
					{
						UnityEngine.TextAsset textAsset = objects[this.xmlname] as UnityEngine.TextAsset;
						layoutXmlCache[this.xmlname] = textAsset.bytes;
					}
				}
				for (int j = 0; j < assetBundleFileInfo.anim_list.Count; j++)
				{
					UnityEngine.TextAsset textAsset2 = objects[assetBundleFileInfo.anim_list[j]] as UnityEngine.TextAsset;
					// Appended after any animations from resources, so InitializeLayout applies
					// both.
					this.mDataAnimList.Add(textAsset2.bytes);
				}
				for (int k = 0; k < assetBundleFileInfo.pack_list.Count; k++)
				{
					this.SetAseetBundleTexture(objects, assetBundleFileInfo.pack_list[k]);
				}
			}
			// Dropping the requests here means later calls to HasErrorAssetBundleData report an
			// error because reqs is null.
			this.bundle_list = null;
			this.reqs = null;
		}

		private void SetAseetBundleTexture(AssetObjects objs, string packname)
		{
			string text = packname;
			UnityEngine.Texture2D texture2D = null;
			// Lookup failures are swallowed. The plain pack name is tried first and then packname
			// + "_" + language; if both fail, the error is logged. For example "btn" falls back to
			// "btn_en".
			try
			{
				texture2D = (objs[text] as UnityEngine.Texture2D);
			}
			catch
			{
			}
			if (texture2D == null)
			{
				text = text + "_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage;
				try
				{
					texture2D = (objs[text] as UnityEngine.Texture2D);
				}
				catch
				{
				}
				if (texture2D == null)
				{
					LanbeTix.Log.Error("LOAD TEXTURE FAILED. (packname=" + text + ")");
					return;
				}
			}
			UnityEngine.TextAsset textAsset = null;
			try
			{
				// The UV list name follows whichever texture name matched, for example
				// "btn_en_uvlist", and a failed lookup returns without registering the pack.
				textAsset = (objs[text + "_uvlist"] as UnityEngine.TextAsset);
			}
			catch
			{
				return;
			}
			// The pack is registered under the bundle name plus the plain pack name, even when the
			// suffixed texture was the one found.
			this.uvMan.InitializeWithPackName(objs.Name + packname, textAsset.bytes, texture2D);
		}

		public void CacheXml()
		{
			if (m_phase != emPhase.INIT)
			{
				LanbeTix.Log.Error((this.m_phase != emPhase.LOAD) ? "not set stage" : "already set stage");
				return;
			}
			// A bundle-only load: no resource requests, no textures, and m_layout_update is
			// cleared so Update never updates or draws this layout.
			this.m_layout_update = false;
			this.LoadAssetBundleData();
			this.CacheXmlChild();
			if (!beChild)
			{
				LandeLor.Game.GameManager.Instance.QguiManager.Add(this);
			}
			this.dUpdateSub = new System.Action(this.WaitCacheXmlEnd);
			this.dOnGUISub = null;
			this.m_phase = emPhase.CACHE;
		}

		private void CacheXmlChild()
		{
			for (int i = 0; i < this.child_list.Count; i++)
			{
				this.child_list[i].CacheXml();
			}
		}

		private void WaitCacheXmlEnd()
		{
			if (this.WaitLoadEndChild())
			{
				return;
			}
			if (this.IsLoadingAssetBundleData())
			{
				return;
			}
			if (this.HasErrorAssetBundleData())
			{
				this.m_asset_data_error = true;
				return;
			}
			// Parses each bundle layout and applies its animations directly, with no texture setup
			// and no child connection.
			this.layout.fontInfo = LandeLor.Game.GameManager.Instance.font.GetFontInfo(2);
			for (int i = 0; i < this.bundle_file_info_list.Count; i++)
			{
				AssetObjects objects = this.bundle_list[i].Response.Objects;
				AssetBundleFileInfo assetBundleFileInfo = this.bundle_file_info_list[i];
				if (assetBundleFileInfo.layout != null)
				{
					this.xmlname = assetBundleFileInfo.layout;
					if (!layoutXmlCache.ContainsKey(this.xmlname))
					{
						UnityEngine.TextAsset textAsset = objects[this.xmlname] as UnityEngine.TextAsset;
						layoutXmlCache[this.xmlname] = textAsset.bytes;
					}
					this.layout.LoadFromXmlName(this.xmlname);
				}
				for (int j = 0; j < assetBundleFileInfo.anim_list.Count; j++)
				{
					UnityEngine.TextAsset textAsset2 = objects[assetBundleFileInfo.anim_list[j]] as UnityEngine.TextAsset;
					this.SettingAnim(textAsset2.bytes);
				}
			}
			// A null phase step leaves Update with nothing to run each frame.
			this.dUpdateSub = null;
			this.dOnGUISub = null;
			this.m_phase = emPhase.OFF_00;
		}

		public void Update()
		{
			// Delegates compare by target and method, so this detects the load wait. Children are
			// updated before WaitLoadEnd so they can finish loading in the same frame; otherwise
			// they update after this screen's step.
			if (dUpdateSub == new System.Action(this.WaitLoadEnd))
			{
				for (int i = 0; i < child_list.Count; i++)
				{
					child_list[i].Update();
				}
			}
			if (dUpdateSub != null)
			{
				dUpdateSub();
			}
			if (nouse)
			{
				return;
			}
			if (dUpdateSub != new System.Action(this.WaitLoadEnd))
			{
				for (int i = 0; i < child_list.Count; i++)
				{
					child_list[i].Update();
				}
			}
			// Animations advance by frame time before views update, and drawing also needs
			// LayoutDraw.
			if (m_layout_update && IsReady())
			{
				layout.UpdateAllAnimation(UnityEngine.Time.deltaTime);
				layout.UpdateAll();
				if (this.m_layout_draw)
				{
					this.layout.Draw();
				}
			}
		}

		public void OnGUI()
		{
			if (dOnGUISub != null)
			{
				dOnGUISub();
			}

			// Text is drawn before the rest of the GUI, so GUI elements end up on top of the text.
			if (m_layout_update && IsReady())
			{
				layout.GUITextDraw();
			}

			if (m_layout_update && IsReady())
			{
				layout.GUIDraw();
			}
		}

		/// <summary> 現在のテキストにふぇーいん </summary>
		public void TextFadeIn(float t, UnityEngine.Color col)
		{
			layout.Root.TextFadeIn(t, col);
		}

		/// <summary> 現在のテキストにふぇーーーーーーいん </summary>
		public void TextFadeOut(float t, UnityEngine.Color col)
		{
			layout.Root.TextFadeOut(t, col);
		}

		/// <summary> レイアウト内のテキストのフェードを強制リセット </summary>
		/// <param name="col">テキストの色</param>
		public void TextFadeReset(UnityEngine.Color col)
		{
			layout.Root.TextFadeReset(col);
		}

		//対象のスクロールを登録
		public void SetParentScroller(LanbeTix.Gfx.ScrollView scroll)
		{
			// Only clQGuiButton instances store the scroll view; every other screen just passes it
			// down to its children.
			if (this is clQGuiButton)
			{
				clQGuiButton button = (clQGuiButton)this;
				button.SetParentScrollView(scroll);
			}

			for (int i = 0 ; i < child_list.Count; i++)
			{
				child_list[i].SetParentScroller(scroll);
			}
		}
		//レイアウトの数
		public int GetChildCount()
		{
			// Sums the root child counts of this layout and every descendant screen.
			int count = layout.Root.GetChildNum();

			for (int i = 0 ; i < child_list.Count; i++)
			{
				count += child_list[i].GetChildCount();
			}

			return count;
		}

		private void LoadChild()
		{
			for(int i =0; i < child_list.Count; i++)
			{
				child_list[i].Load();
			}
		}
		private bool WaitLoadEndChild()
		{
			// Checks every child, with no early exit; any child still in INIT, LOAD or CACHE keeps
			// this screen waiting.
			bool result = false;
			for (int i = 0; i < child_list.Count; i++)
			{
				if (!child_list[i].IsReady())
				{
					result = true;
				}
			}
			return result;
		}

		//1shotのxabファイルロード後に呼ばれます
		public virtual void OneShot()
		{
			// Plays the "st_" set once from OFF_00. DoUpdate calls Off when it ends, which brings
			// the screen back to OFF_00.
			if (m_phase != emPhase.OFF_00)
			{
				return;
			}
			if (nouse)
			{
				return;
			}
			this.layout.Root.enabled = true;
			this.layout.Root.StartAllAnimGoStop("st_");
			for (int i = 0; i < this.child_list.Count; i++)
			{
				child_list[i].OneShot();
			}
			LayoutDraw = true;
			this.m_phase = emPhase.ANIM_ST;
		}

		// In-Idle-Out-Off の In に遷移する
		public virtual void In()
		{
			// Accepted only from OFF_00. It applies the in-layout, plays "in_" on this screen and
			// its children, and DoUpdate then moves to the ON_00 loop.
			if (m_phase != emPhase.OFF_00)
			{
				return;
			}
			if (nouse)
			{
				return;
			}
			this.layout.Root.enabled = true;
			// inLayoutを反映
			this.layout.Root.DoInLayout(true);
			// animeLayout 初回アニメ再生
			this.layout.Root.DoAnimeLayout(true);
			this.layout.Root.StartAllAnimGoStop("in_");
			for (int i = 0; i < this.child_list.Count; i++)
			{
				child_list[i].In();
			}
			LayoutDraw = true;
			this.m_phase = emPhase.ANIM_IN;
		}

		// Idle の無限ループから targetでループに移行している
		public virtual bool Go(int target)
		{
			// Needs this screen and all descendants to be on, and returns false otherwise.
			// Children are not told about the change.
			if (!IsOn())
			{
				return false;
			}

			this.m_go_target = target;
			this.layout.Root.enabled = true;
			int idleIndex = (int)(this.m_phase - emPhase.ON_00);
			// For example, from ON_01 with target 3, this plays "go_01_03", then "lo_03", and
			// m_phase becomes ON_03.
			string state_name = "go_" + idleIndex.ToString("D02") + "_" + this.m_go_target.ToString("D02");
			this.layout.Root.StartAllAnimGoStop(state_name);

			LayoutDraw = true;
			this.m_phase = emPhase.ANIM_GO;
			return true;
		}

		// In-Idle-Out-Off の Idle から Out
		// Idle からであれば go で遷移してもここから Out に移って来る
		public virtual void Out()
		{
			// Skipped only when this screen and all descendants are already off. DoUpdate then
			// calls Off once the "en_" set ends.
			if (IsOff())
			{
				return;
			}
			this.layout.Root.StartAllAnimGoStop("en_");
			for (int i = 0; i < this.child_list.Count; i++)
			{
				child_list[i].Out();
			}
			this.m_phase = emPhase.ANIM_EN;
		}

		public virtual void Off()
		{
			// Resets the whole subtree at once: animations stop, drawing is hidden, the phase
			// returns to OFF_00, and the in-layout and anime-layout go back to their start state
			// for the next In.
			layout.Root.StopAllAnim();
			LayoutDraw = false;
			this.m_phase = emPhase.OFF_00;
			for (int i = 0; i < this.child_list.Count; i++)
			{
				child_list[i].Off();
			}
			this.layout.Root.enabled = false;
			// 小さく
			this.layout.Root.DoInLayout(false);
			// animeLayout 戻し
			this.layout.Root.DoAnimeLayout(true);
		}

		public void SetOffsetPos(float x, float y)
		{
			// The shared PostRenderManager offset is added to both coordinates.
			this.layout.Root.MoveX = x + LanbeTix.Gfx.PostRenderManager.offset.x;
			this.layout.Root.MoveY = y + LanbeTix.Gfx.PostRenderManager.offset.y;
		}
	}
}
