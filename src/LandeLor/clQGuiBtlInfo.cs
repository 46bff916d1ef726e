/*
 * Builds the in-battle info panel, a parent layout with a retire button, a round counter and a
 * final-round label attached as children. DoUpdate moves the shared m_phase forward each frame: it
 * starts the looping "lo_" animations once the entry animation ends, and while in ON_00 it samples
 * the button into m_bRetire for IsRetire. Callers choose which round child is visible with
 * SetRoundType and pass the infinity mode and round numbers to the round child. The round child
 * caches its nodes in Initialize and swaps digit textures from the region-specific battle pack.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQGuiBtlInfo : clQGuiBase
	{
		private clQGuiBtlRetBtn m_button;
		private clQGuiBtlInfoRound m_round;
		private clQGuiBtlInfoFinalRound m_round_final;
		/// <summary>
		/// This holds the last value read from the retire button's off edge during ON_00 and is
		/// overwritten on every such update, so a true value lasts only as long as GetOffEdge keeps
		/// returning true.
		/// </summary>
		private bool m_bRetire;

	
		public clQGuiBtlInfo()
			: base(PostRenderManager.emGuiLayer.DEFAULT) {
		}


		protected override void Awake()
		{
			// バトルボタン
			m_button = new clQGuiBtlRetBtn();	
			// イベント系
			m_round = new clQGuiBtlInfoRound();
			m_round_final = new clQGuiBtlInfoFinalRound();

			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_info_layout";
			info.anim_list.Add("battle_sw_info_anim");
			info.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);

			// 共通
			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			// This second bundle entry carries only the common texture pack and has no layout of
			// its own.
			common.pack_list.Add("common_00_pack");
			AddBundleFileInfo(common);

			m_bRetire = false;

			// チャイルド
			AddChild("retire_btn", m_button);
			AddChild("bat_num1", m_round);
			AddChild("bat_num2", m_round_final);

		}

		protected override void Initialize()
		{

		}



		protected override void DoUpdate()
		{


			switch (m_phase) {
				case emPhase.ANIM_IN:
					// CheckAnimation returning false means the in animations have finished, so the
					// panel switches to its loops and starts taking button input.
					if (!layout.Root.CheckAnimation())
					{
						layout.Root.StartAllAnimLoop("lo_");
						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ON_00:
					{
						// The button is polled only in ON_00, and in every other phase m_bRetire
						// keeps its previous value.
						m_bRetire = m_button.GetOffEdge();
					}
					break;

				// This phase waits for the running animation and then returns to ON_00 without
				// restarting the loops.
				case emPhase.ANIM_01:
					if (!layout.Root.CheckAnimation())
					{
						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ANIM_EN:
					if (!layout.Root.CheckAnimation())
					{
						// Once the exit animation has finished, the panel turns itself off.
						Off();
					}
					break;

				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		public override void In()
		{
			if (m_phase != emPhase.OFF_00)	return;

			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop("in_");
			// Only the retire button is started here; the round children are brought in separately
			// through SetRoundType.
			m_button.In();
			LayoutDraw = true;

			m_phase = emPhase.ANIM_IN;
		}


		//リタイアの有効/無効
		public bool IsRetire()
		{
			return m_bRetire;
		}



		public void SetText(string resName, string text)
		{
			ViewBase target = layout.Root.FindViewById(resName); // 目標ノード
			// A node that is missing or is not a TextView is skipped without error.
			if (target is TextView)
			{
				TextView root = (TextView)target; // 表示用ノード
				root.Text = text;
			}
		}



		public void SetTypeNavi(bool enable)
		{
			ViewBase view_node = layout.Root.FindViewByExId("type_navi_type");
			if (view_node != null)
			{
				view_node.enabled = enable;
			}
		}

		// ラウンドテキストタイプ設定
		public void SetRoundType(int type)
		{
			switch (type)
			{
				// Types 0 and 1 both use the normal round child, which picks a label texture per
				// type, and type 2 swaps in the final-round child; any other value leaves both
				// children as they are.
				case 0:
				case 1:		// ラウンド
					m_round_final.Out();
					m_round.In();
					m_round.SetType(type);
					break;

				case 2:		// ファイナルラウンド
					m_round_final.In();
					m_round.Out();
					break;

				default:
					break;
			}
		}

		public void SetInfinityMode(bool is_inf)
		{
			m_round.SetInfinityMode(is_inf);
		}

		// ラウンド番号
		public void SetRoundNum(int now, int max)
		{
			// Only the normal round child shows numbers, so the final-round child is not updated
			// here.
			m_round.SetNum(now, max);
		}

		// リタイアボタン表示設定
		public void SetDispRetBtn(bool is_disp)
		{
			m_button.SetDisp(is_disp);
		}

	}



	// ----------------------------------------------------------------
	// ラウンドQGUI クラス
	// ----------------------------------------------------------------
	internal class clQGuiBtlInfoRound : clQGuiBase
	{
		private bool m_is_infinity;
		private ImageView	m_string;
		private ImageView	m_num_max;
		private NumView		m_num_now;
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlInfoRound() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_swtex_info_bat_num1_layout";
			info.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
		}

		/// <summary>
		/// シーケンス初期化処理
		/// </summary>
		protected override void Initialize()
		{
			// The nodes are cached here, so SetType and SetNum must not run before Initialize has.
			m_string = ((ImageView)layout.Root.FindViewById("battle0"));
			m_num_max = ((ImageView)layout.Root.FindViewById("num_01"));

			// 無限ラウンド
			ImageView node1 = (ImageView)layout.FindViewById("num_inf");
			ImageView node2 = (ImageView)layout.FindViewById("num_01");
			node1.Show = m_is_infinity;
			node2.Show = !m_is_infinity;
		}

		public void SetInfinityMode(bool is_inf)
		{
			m_is_infinity = is_inf;
			// Before the layout is ready only the flag is stored, and Initialize reads it when it
			// runs.
			if (IsReady())
			{
				// 無限ラウンド
				ImageView node1 = (ImageView)layout.FindViewById("num_inf");
				ImageView node2 = (ImageView)layout.FindViewById("num_01");
				node1.Show = m_is_infinity;
				node2.Show = !m_is_infinity;
			}
		}

		public void SetType(int type)
		{
			TexUVList texlist = uvMan.GetTexUVList(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			switch (type)
			{
				case 0:	// ラウンド1
					m_string.SetTexture(texlist, uvMan.GetUVData("battle_ep_num_txt1"));
					break;

				case 1:	// ラウンド2
					m_string.SetTexture(texlist, uvMan.GetUVData("battle_ep_num_txt2"));
					break;

				default:
					// Types other than 0 and 1 leave the label texture unchanged.
					break;
			}
		}
		public void SetNum(int now, int max)
		{
			TexUVList texlist = uvMan.GetTexUVList(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			// 無限ラウンド
			if (!m_is_infinity)
			{
				// These texture names are not padded, so max = 3 selects "battle_ep_num_3"; in
				// infinity mode the hidden max node is not updated.
				m_num_max.SetTexture(texlist, uvMan.GetUVData("battle_ep_num_" + max.ToString()));
			}
			
			ImageView node1 = (ImageView)layout.Root.FindViewById("num_00");
			ImageView node2 = (ImageView)layout.Root.FindViewById("num_10");
			ImageView node3 = (ImageView)layout.Root.FindViewById("num_000");
			ImageView node4 = (ImageView)layout.Root.FindViewById("num_010");
			ImageView node5 = (ImageView)layout.Root.FindViewById("num_100");

			// now = 12 gives one = 2 and ten = 1, so num_00 gets "battle_ep_num_2" and num_10 gets
			// "battle_ep_num_1"; now = 123 uses the three-digit nodes with 3, 2 and 1.
			int one		= now%10;
			int ten		= now/10%10;
			int hund	= now/100%10;

			string num_str = "battle_ep_num_";

			// Below 100 the two-digit nodes show, with the tens node hidden under 10, and from 100
			// up the three-digit nodes replace them.
			if (now < 100)
			{
				node1.SetTexture(texlist, uvMan.GetUVData( num_str + one.ToString()));
				node2.SetTexture(texlist, uvMan.GetUVData( num_str + ten.ToString()));
				node1.Show = true;
				node2.Show = now >= 10;
				node3.Show = false;
				node4.Show = false;
				node5.Show = false;
			}
			else
			{
				node1.Show = false;
				node2.Show = false;
				node3.SetTexture(texlist, uvMan.GetUVData(num_str + one.ToString()));
				node4.SetTexture(texlist, uvMan.GetUVData(num_str + ten.ToString()));
				node5.SetTexture(texlist, uvMan.GetUVData(num_str + hund.ToString()));
				node3.Show = true;
				node4.Show = true;
				node5.Show = true;
			}
		}


	}




	// ----------------------------------------------------------------
	// ラウンドQGUI クラス
	// ----------------------------------------------------------------
	internal class clQGuiBtlInfoFinalRound : clQGuiBase
	{
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlInfoFinalRound() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_info_bat_num2_layout";
			info.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
		}

	}



	// ----------------------------------------------------------------
	// ボタンクラス
	// ----------------------------------------------------------------
	public class clQGuiBtlRetBtn : clQGuiButton
	{
		public clQGuiBtlRetBtn() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		protected override void Awake()
		{
			// アセットバンドル設定
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_retire_btn_layout";
			info.anim_list.Add("battle_sw_retire_btn_anim");
			info.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);

			// Presses on this retire button play the enter sound.
			ButtonSE = BUTTON_SE.eEnter;		//ボタン音を使用する
		}

		protected override void InitializeChild()
		{
			// 自分(ボタン)の初期設定
			base.InitializeChild();
		}


		// リタイアボタン表示設定
		public void SetDisp(bool is_disp)
		{
			// The button is shown or hidden through all of its animations, not by enabling its
			// root.
			layout.Root.SetShowAllAnimation(is_disp);
		}

	}









}
