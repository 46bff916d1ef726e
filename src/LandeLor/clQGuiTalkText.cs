/*
 * Body text box of the talk window, a button whose touch drives the next arrow. Awake registers
 * the base layout, builds a plain clQGuiBase name plate with two bundle entries, and attaches it
 * and a clQGuiTalkNext child. InitializeChild caches six TextViews: left, right and centre body
 * texts and their shadows. DoUpdate runs a phase machine in which the entrance ends in ON_00 with
 * touch enabled, presses start arrow go animations through goNext, and ANIM_GO settles into ON_00
 * plus the target. The body text is written to all three alignment views, and SetBaseTextAlign
 * picks the one shown.
 */
using LanbeTix;
using LanbeTix.Gfx;


namespace LandeLor
{
	/// <summary>
	/// 会話テキストのUIです。
	/// </summary>
	public class clQGuiTalkText : clQGuiButton
	{
		//#########################################################
		//非公開メンバ変数
		//#########################################################
		/// <summary>名前</summary>
		clQGuiBase m_Name;

		/// <summary>次へ</summary>
		clQGuiTalkNext m_Next;

		/// <summary>テキスト表示</summary>
		TextView m_view_l;

		/// <summary>テキスト表示</summary>
		TextView m_view_r;

		/// <summary>テキスト表示</summary>
		TextView m_view_c;

		/// <summary>影テキスト表示</summary>
		TextView m_view_ls;

		/// <summary>影テキスト表示</summary>
		TextView m_view_rs;

		/// <summary>影テキスト表示</summary>
		TextView m_view_cs;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiTalkText() :
		base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		/// <summary>
		/// この関数はオブジェクトのインスタンスが初期化されるり，起動時に呼ばれます
		/// </summary>
		protected override void Awake()
		{
			// layoutファイルの読込
			AssetBundleFileInfo gui_common = new AssetBundleFileInfo();
			gui_common.bundle = "Layout_common";
			gui_common.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add(gui_common);

			AssetBundleFileInfo gui_talk = new AssetBundleFileInfo();
			gui_talk.bundle = "Layout_talk";
			gui_talk.layout = "talk_sw_base_anim_layout";
			gui_talk.anim_list.Add("talk_sw_base_anim_anim");
			gui_talk.pack_list.Add("talk_pack");
			bundle_file_info_list.Add(gui_talk);

			// The name plate has no class of its own; its bundle entries are added directly to the
			// instance before it is mounted at name_base.
			m_Name = new clQGuiBase(PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo gui_common_ex = new AssetBundleFileInfo();
			gui_common_ex.bundle = "Layout_common";
			gui_common_ex.pack_list.Add("common_00_pack");
			m_Name.AddBundleFileInfo(gui_common_ex);
			AssetBundleFileInfo gui_talk_ex = new AssetBundleFileInfo();
			gui_talk_ex.bundle = "Layout_talk";
			gui_talk_ex.layout = "talk_sw_name_base_layout";
			gui_talk_ex.pack_list.Add("talk_pack");
			m_Name.AddBundleFileInfo(gui_talk_ex);
			AddChild("name_base", m_Name);
			m_Next = new clQGuiTalkNext();
			AddChild("btn", m_Next);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
			// Both the root and its base view are flagged to keep updating while off screen.
			layout.Root.IsOutScreenUpdate = true;
			layout.Root.FindViewById("base").IsOutScreenUpdate = true;

			// Views are found by external id; any that is missing or is not a TextView stays null,
			// which IsTextAnim and SkipText check for.
			m_view_l = layout.FindViewByExId("sw_base_msg_txt") as TextView;
			m_view_r = layout.FindViewByExId("sw_base_msg_r_txt") as TextView;
			m_view_c = layout.FindViewByExId("sw_base_msg_c_txt") as TextView;
			m_view_ls = layout.FindViewByExId("sw_base_msg_txt_shadow") as TextView;
			m_view_rs = layout.FindViewByExId("sw_base_msg_r_txt_shadow") as TextView;
			m_view_cs = layout.FindViewByExId("sw_base_msg_c_txt_shadow") as TextView;
		}

		/// <summary>
		/// 演出開始
		/// </summary>
		public override void In()
		{
			base.In();
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public override void Out()
		{
			base.Off();
		}

		/// <summary>
		/// 名前テキストを設定します
		/// </summary>
		public void SetNameText(string bank, string label)
		{
			m_Name.SetText("sw_name_base_name_txt",bank,label);
		}

		/// <summary>
		/// 名前テキストを設定します
		/// </summary>
		public void SetNameText(string text)
		{
			m_Name.SetText("sw_name_base_name_txt",text);
		}

		/// <summary>
		/// 言葉テキストを設定します
		/// </summary>
		public void SetBaseText(string bank, string label)
		{
			// Looks up the message by bank and label, then goes through the plain-text overload so
			// all three views receive it.
			string text = MessageManager.Instance.GetMessage(bank, label);
			SetBaseText(text);
		}

		/// <summary>
		/// 言葉テキストを設定します
		/// </summary>
		public void SetBaseText(string text)
		{
			// The same text goes into the left, right and centre views; only one of them is shown,
			// chosen by SetBaseTextAlign.
			SetText("sw_base_msg_txt", text);
			SetText("sw_base_msg_r_txt", text);
			SetText("sw_base_msg_c_txt", text);
		}

		/// <summary>
		/// 言葉テキストの文字寄せを変更します．
		/// </summary>
		/// <param name="align">文字寄せ 0:左寄せ 1:右寄せ 2:中央寄せ</param>
		public void SetBaseTextAlign(int align)
		{
			// Out-of-range values return without changing visibility, so the last valid alignment
			// stays; for example, 1 shows only the right-aligned view and hides the other two.
			if(align < 0 || align >= 3)
				return;
			layout.FindViewByExId("sw_base_msg_txt").Show = (align == 0);
			layout.FindViewByExId("sw_base_msg_r_txt").Show = (align == 1);
			layout.FindViewByExId("sw_base_msg_c_txt").Show = (align == 2);
		}

		/// <summary>
		/// 背景テクスチャを設定します
		/// </summary>
		public void SetBaseTexture(TexUVList uvlist,TexUVData uvdata)
		{
			ImageView view = ((layout.FindViewById("sw_base")as AbsoluteLayout).FindViewById("base")as ImageView);
			TexUVList uv = (uvMan.GetTexUVList("talk_pack"));
			view.SetTexture(uv,uvMan.GetUVData("talk_base"));
		}

		//##################################
		// ローカル関数
		//##################################
		//----------------------------------------------------------
		/// <summary>
		/// 次へ
		/// </summary>
		void goNext(int target)
		{
			// Acts only while IsOn reports an operable phase; otherwise the press is ignored.
			if(!IsOn()) {
				return;
			}
			m_go_target = target;
			layout.Root.enabled = true;

			// The label is built from the current phase's offset from ON_00 and the target, each
			// padded to two digits; from ON_00 with target 1 this gives go_00_01.
			int id = m_phase - emPhase.ON_00;
			string label = "go_"+id.ToString("D02")+"_"+m_go_target.ToString("D02");

			m_Next.StartAllAnimGoStop(label);
			// The root is re-enabled and LayoutDraw set before the phase switches to ANIM_GO,
			// where DoUpdate waits for the arrow animation to end.
			LayoutDraw = true;

			m_phase = emPhase.ANIM_GO;
		}

		//#########################################################
		//オーバーライド メンバ関数
		//#########################################################

		protected override void DoUpdate()
		{
			// タッチ情報を取得します
			TouchInfo touch = InputManager.Instance.GetTouchInfo(0);
			// Touch state is updated before the switch, ahead of the edge, hold and release
			// queries below.
			UpdateTouchStat();

			// フェーズによって処理を切り替えます。
			switch(m_phase) {
			// 演出中
			case emPhase.ANIM_IN:
				// 演出終了
				if(!layout.Root.CheckAnimation()) {
					// 演出終了後に実行される演出
					m_Next.StartAllAnimLoop("lo_");

					// タッチ可能状態にします．
					EnableTouchCheck(true, true);

					m_phase = emPhase.ON_00;
				}
				break;

			// 操作可能状態
			case emPhase.ON_00:
				// ボタン押下チェック
				if(GetOnEdge()) {// タッチされた
					// A new press starts the go animation toward target 1; when it ends, ANIM_GO
					// moves the phase to ON_00 plus 1.
					goNext(1);
				}
				break;

			// 押されてる演出
			case emPhase.ON_01:
				// 押下取り消しチェック
				if(IsNone() || GetOffEdge()) {// タッチされなかった
					// Losing the touch or lifting the finger starts the go animation toward target
					// 2.
					goNext(2);
				}

				// A release hands over to ON_03, which decides between returning to the pressed
				// phase and resetting.
				if(IsRelease()) {
					m_phase = emPhase.ON_03;
				}
				break;

			// ボタンオフ演出（タッチ範囲外へ）
			case emPhase.ON_02:
				// Restarts the base loop on the arrow and returns to the idle phase within a
				// single frame.
				m_Next.StartAllAnimLoop("lo_");
				m_phase = emPhase.ON_00;
				break;

			// ボタンオン演出（タッチ範囲内へ）
			case emPhase.ON_03:
				// If the finger is still held, the phase goes back to the pressed phase; if there
				// is no touch at all, the base loop restarts and the phase returns to ON_00.
				if(IsHold()) {
					m_phase = emPhase.ON_01;
				}// 押している場合は押されてる演出へ戻す
				if(IsNone()) {// 押していない場合は始めのフェーズへ
					m_Next.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;

			case emPhase.ANIM_GO:
				if(!m_Next.CheckAnimation()) {
					// The loop label is padded to two digits, so target 2 plays lo_02.
					m_Next.StartAllAnimLoop("lo_"+m_go_target.ToString("D02"));
					m_phase = (emPhase.ON_00+m_go_target);
				}
				break;

			// 終了演出
			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation()) {
					// Touch checking, which was enabled when the entrance finished, is turned off
					// here before Off.
					EnableTouchCheck(false, true);
					Off();
				}
				break;

			// 待機
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}

		public void SetNameTextEnable(bool is_enable)
		{
			// Shows the name plate through its In animation or removes it through Out.
			if(is_enable) {
				m_Name.In();
			} else {
				m_Name.Out();
			}
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストがアニメしているか
		/// </summary>
		public bool IsTextAnim()
		{
			var ret = false;
			// ORs all six cached views, so a reveal running on any of them, including the hidden
			// alignments and the shadows, counts; before InitializeChild every field is null and
			// the result is false.
			if(m_view_l != null) ret |= m_view_l.IsAnimTextAnim();
			if(m_view_r != null) ret |= m_view_r.IsAnimTextAnim();
			if(m_view_c != null) ret |= m_view_c.IsAnimTextAnim();
			if(m_view_ls != null) ret |= m_view_ls.IsAnimTextAnim();
			if(m_view_rs != null) ret |= m_view_rs.IsAnimTextAnim();
			if(m_view_cs != null) ret |= m_view_cs.IsAnimTextAnim();
			return ret;
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストの演出をスキップ
		/// </summary>
		public void SkipText()
		{
			// Null views are skipped, so this does nothing before InitializeChild.
			if(m_view_l != null) m_view_l.SkipAnim();
			if(m_view_r != null) m_view_r.SkipAnim();
			if(m_view_c != null) m_view_c.SkipAnim();
			if(m_view_ls != null) m_view_ls.SkipAnim();
			if(m_view_rs != null) m_view_rs.SkipAnim();
			if(m_view_cs != null) m_view_cs.SkipAnim();
		}

		//----------------------------------------------------------
		/// <summary>
		/// テキストを空に
		/// </summary>
		public void Reset()
		{
			// Clears both the body and the name through the same paths the setters use.
			SetBaseText(string.Empty);
			SetNameText(string.Empty);
		}
	}
}
