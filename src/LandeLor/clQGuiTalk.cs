/*
 * Talk window made of three children: the belt, the text box and the skip button, each mounted at
 * a named node of the talk root layout. Callers set the name and body text, the alignment and the
 * background through thin forwarding methods, then poll Next and Skip. Next reports the text box's
 * off edge and Skip reports the skip button's. DoUpdate moves from the entrance animation to a
 * looping idle state. On exit it waits for the root and all three children to finish animating
 * before switching off.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 会話テキストのUIです．
	/// </summary>
	public class clQGuiTalk : clQGuiBase
	{
		//#########################################################
		//非公開メンバ変数
		//#########################################################
		/// <summary>小窓です</summary>
		clQGuiTalkBelt m_belt;

		/// <summary>会話テキストです</summary>
		clQGuiTalkText m_text;

		/// <summary>スキップボタンです</summary>
		clQGuiTalkSkipButton m_button;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="layer">表示レイヤー</param>
		public clQGuiTalk(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP5) :
		base(layer)
		{
		}

		/// <summary>
		/// この関数はオブジェクトのインスタンスが初期化されるり，起動時に呼ばれます
		/// </summary>
		protected override void Awake()
		{
			// layoutファイルの読込
			AssetBundleFileInfo gui_common = new AssetBundleFileInfo();
			// Two bundle entries are added: the shared common pack and the talk root layout with
			// its own pack.
			gui_common.bundle = "Layout_common";
			gui_common.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add(gui_common);

			AssetBundleFileInfo gui_talk = new AssetBundleFileInfo();
			gui_talk.bundle = "Layout_talk";
			gui_talk.layout = "talk_root_talk_layout";
			gui_talk.pack_list.Add("talk_pack");
			bundle_file_info_list.Add(gui_talk);

			// Each child is mounted at a node of the talk root layout; DoUpdate and the forwarding
			// methods use these fields without null checks, so Awake must run before them.
			m_belt = new clQGuiTalkBelt();
			AddChild("sw_obi_anim", m_belt);
			m_text = new clQGuiTalkText();
			AddChild("base", m_text);
			m_button = new clQGuiTalkSkipButton();
			AddChild("skip", m_button);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeChild()
		{
			// Base initialization runs first; then the nine placement markers pos1 to pos9 are
			// kept from rendering. A missing id, or a view that is not an ImageView, makes the
			// as-cast null and the assignment throws.
			base.InitializeChild();

			(layout.Root.FindViewById("pos1") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos2") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos3") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos4") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos5") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos6") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos7") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos8") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos9") as ImageView).IsRender = false;
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public override void Out()
		{
			// Calls made during the exit animation or while already off return early, so base.Out
			// is reached only from the other phases.
			if(m_phase == emPhase.ANIM_EN)
				return;
			if(m_phase == emPhase.OFF_00)
				return;
			base.Out();
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストを空に
		/// </summary>
		public void Reset()
		{
			m_text.Reset();
		}

		//#########################################################
		//オーバーライド メンバ関数
		//#########################################################

		protected override void DoUpdate()
		{
			// フェーズによって処理を切り替えます。
			switch(m_phase) {
			// 演出中
			case emPhase.ANIM_IN:
				// 演出終了
				if(!layout.Root.CheckAnimation()) {
					// 演出終了後に実行される演出
					layout.Root.StartAllAnimLoop("lo_");

					// After the entrance animation finishes, the idle loop lo_ starts and the
					// window becomes operable; ON_00 itself does nothing here.
					m_phase = emPhase.ON_00;
				}
				break;

			// 操作可能状態
			case emPhase.ON_00:
				break;
			// 終了演出
			case emPhase.ANIM_EN:
			{
				// Uses &= rather than short-circuit logic, so all four animation checks run every
				// frame; Off is called only once the root and every child report no animation.
				var is_finish = true;
				is_finish &= !layout.Root.CheckAnimation();
				is_finish &= !m_belt.IsAnim();
				is_finish &= !m_button.IsAnim();
				is_finish &= !m_text.IsAnim();
				if(is_finish) {
					Off();
				}
				break;
			}
			// 待機
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}

		//----------------------------------------------------------
		/// <summary>
		/// 名前テキストを設定します
		/// </summary>
		public void SetNameText(string bank, string label)
		{
			m_text.SetNameText(bank, label);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 名前テキストを設定します
		/// </summary>
		public void SetNameText(string text)
		{
			m_text.SetNameText(text);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 言葉テキストを設定します
		/// </summary>
		public void SetBaseText(string bank, string label)
		{
			m_text.SetBaseText(bank, label);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 言葉テキストを設定します
		/// </summary>
		public void SetBaseText(string text)
		{
			m_text.SetBaseText(text);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 言葉テキストの文字寄せを変更します．
		/// </summary>
		/// <param name="align">文字寄せ 0:左寄せ 1:右寄せ 2:中央寄せ</param>
		public void SetBaseTextAlign(int align)
		{
			// Only 0, 1 and 2 have an effect; the text box ignores other values.
			m_text.SetBaseTextAlign(align);
		}

		//----------------------------------------------------------
		/// <summary>
		/// 背景テクスチャを設定します
		/// </summary>
		public void SetBaseTexture(TexUVList uvlist,TexUVData uvdata)
		{
			m_text.SetBaseTexture(uvlist,uvdata);
		}

		//----------------------------------------------------------
		/// <summary>
		/// スキップ
		/// </summary>
		public bool Skip()
		{
			// True on the frame the skip button reports its off edge.
			return m_button.GetOffEdge();
		}

		//----------------------------------------------------------
		/// <summary>
		/// 進む
		/// </summary>
		public bool Next()
		{
			// The text box is itself a button; this reports its off edge, which the caller reads
			// as a request to advance.
			return m_text.GetOffEdge();
		}

		//----------------------------------------------------------
		/// <summary>
		/// 名前を表示するか
		/// </summary>
		/// <param name="is_enable"></param>
		public void SetNameTextEnable(bool is_enable)
		{
			m_text.SetNameTextEnable(is_enable);
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストがアニメしているか
		/// </summary>
		public bool IsTextAnim()
		{
			return this.m_text.IsTextAnim();
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストの演出をスキップ
		/// </summary>
		internal void SkipText()
		{
			// Finishes the text reveal on all six text views of the text box at once.
			this.m_text.SkipText();
		}
	}
}
