/*
 * Defines the battle screen GUI pieces, each of which registers one layout from an asset bundle in
 * Awake and then runs through the m_phase field it shares with clQGuiBase. The clear and victory
 * effects replace In with a guarded start that plays every "in_" animation and starts their
 * children. They also have debug paths that play one named view only. The two counters build
 * texture names from a number and swap digit textures taken from a UV pack. The question counter
 * is a parent that owns its digit layout as a child and caps the value before passing it down.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	// ----------------------------------------------------------------
	// 終了演出 クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnClear : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnClear() : base(PostRenderManager.emGuiLayer.DEFAULT) {}

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// アセットバンドル設定
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			// These names must match assets inside the Layout_battle_en bundle, and the pack name
			// is the one digit lookups in this file pass to uvMan.GetTexUVList.
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_clear_anim_layout";
			info.anim_list.Add("battle_en_sw_clear_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}


		/// <summary>
		/// IN
		/// </summary>
		public override void In()
		{
			// Only a GUI that is fully off can start, so a second In during ANIM_IN or any later
			// phase is ignored, and nouse turns the whole call into a no-op.
			if (m_phase != emPhase.OFF_00)	return;
			if (nouse)						return;

			layout.Root.enabled = true;
			SetOutScreenUpdate("sw_clear_anim_eff_00", true);
			layout.Root.StartAllAnimGoStop("in_");
			// The root animation call does not start the children, so each one gets its own In
			// here.
			for(int i = 0; i < child_list.Count; i++)
			{
				child_list[i].In();
			}
			layout.Root.SetActiveGameObject(true);


			LayoutDraw = true;
			
			// Setting ANIM_IN last means the guard above rejects any further In until the phase is
			// back at OFF_00.
			m_phase = emPhase.ANIM_IN;
		}



		/// <summary>
		/// This debug start plays "in_" on the single view sw_clear_anim_eff_01 instead of on all
		/// animations, and it ignores nouse and does not start the children.
		/// </summary>
		public void DebugIn()
		{
			if (m_phase != emPhase.OFF_00)	return;


			layout.Root.enabled = true;
			layout.Root.StartViewAnimGoStop("in_", "sw_clear_anim_eff_01");
			layout.Root.SetActiveGameObject(true);

			LayoutDraw = true;
			
			m_phase = emPhase.ANIM_IN;
		}

		/// <summary>
		/// This debug exit plays "en_" on the same single view and sets ANIM_EN, and a GUI that is
		/// already off is left alone.
		/// </summary>
		public void DebugOut()
		{
			if (IsOff()) return;

			layout.Root.StartViewAnimGoStop("en_", "sw_clear_anim_eff_01");

			m_phase = emPhase.ANIM_EN;

		}


	}



	// ----------------------------------------------------------------
	// ラウンドQGUI クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnFinalRound : clQGuiBase
	{
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnFinalRound() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// This class only registers its layout and adds no behaviour beyond clQGuiBase.
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_bt_rnd_f_anim_layout";
			info.anim_list.Add("battle_en_sw_bt_rnd_f_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}

	}

	// ----------------------------------------------------------------
	// ゲームオーバー退場 クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnGameOver : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnGameOver() : base(PostRenderManager.emGuiLayer.DEFAULT) {}

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// アセットバンドル設定
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_gameover_anim_layout";
			info.anim_list.Add("battle_en_sw_gameover_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}
	}

	// ----------------------------------------------------------------
	// バトル回数QGUI クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnNum : clQGuiBase
	{
		/// <summary>
		/// This field selects the infinity display, and it is kept so Initialize can apply a value
		/// that was set before the layout was ready.
		/// </summary>
		private bool m_is_infinity;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnNum() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_bt_num_anim_layout";
			info.anim_list.Add("battle_en_sw_bt_num_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}

		/// <summary>
		/// シーケンス初期化処理
		/// </summary>
		protected override void Initialize()
		{
			// 無限ラウンド
			ImageView node1 = (ImageView)layout.FindViewById("num_inf");
			// Exactly one of the two nodes is visible: num_inf in infinity mode, and num_01, the
			// maximum, otherwise.
			ImageView node2 = (ImageView)layout.FindViewById("num_01");
			node1.Show = m_is_infinity;
			node2.Show = !m_is_infinity;
		}


		/// <summary>
		/// 無限ラウンド設定
		/// </summary>
		public void SetInfinityMode(bool is_inf)
		{
			m_is_infinity = is_inf;
			// Before the layout is ready only the field is stored, and Initialize reads the same
			// field when it runs, so callers may set the mode before or after loading.
			if (IsReady())
			{
				// 無限ラウンド
				ImageView node1 = (ImageView)layout.FindViewById("num_inf");
				ImageView node2 = (ImageView)layout.FindViewById("num_01");
				node1.Show = m_is_infinity;
				node2.Show = !m_is_infinity;
			}
		}

		/// <summary>
		/// 分母テクスチャ変更
		/// </summary>
		public void ChangeMaxNumTexture(int no)
		{
			// 無限ラウンドは出さない
			if (m_is_infinity) return;

			// In infinity mode the method has already returned without touching num_01, which
			// stays hidden.
			ViewBase t_txtBase = layout.Root.FindViewById("num_01"); // "battle_num_01"表示用ノード

			// D2 pads the number to two digits, so no = 5 gives "bte_num_05" and no = 12 gives
			// "bte_num_12"; a missing node, or one that is not an ImageView, fails the is test and
			// is skipped.
			string num_str = string.Format("bte_num_{0:D2}", no);
			if (t_txtBase is ImageView)
			{
				ImageView t_txt = (ImageView)t_txtBase; // "battle_num_01"表示用ノード
				t_txt.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData(num_str));
			}
		}

		/// <summary>
		/// 分子テクスチャ変更
		/// </summary>
		public void ChangeNowNumTexture(int no)
		{
			ImageView	node1	= (ImageView)layout.Root.FindViewById("num_00");
			ImageView	node2	= (ImageView)layout.Root.FindViewById("num_10");
			ImageView	node3	= (ImageView)layout.Root.FindViewById("num_001");
			ImageView	node4	= (ImageView)layout.Root.FindViewById("num_010");
			ImageView	node5	= (ImageView)layout.Root.FindViewById("num_100");
			// The digits are split arithmetically, so no = 57 gives one = 7, ten = 5, hund = 0 and
			// no = 123 gives 3, 2, 1. Values of 1000 or more show only their last three digits
			// because hund is taken modulo 10.
			int			one		= no%10;
			int			ten		= no/10%10;
			int			hund	= no/100%10;

			string num_str = "bte_num_";

			// There are two node sets: num_00/num_10 for up to two digits and
			// num_001/num_010/num_100 for three. The unused set is always hidden, so the two sets
			// never show together.
			if (no < 100)
			{
				node1.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData( num_str + one.ToString("D2") ));
				node2.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData( num_str + ten.ToString("D2") ));
				node1.Show = true;
				// The tens node is hidden below 10, so no = 7 shows a lone "bte_num_07" with no
				// leading zero node.
				node2.Show = no >= 10;
				node3.Show = false;
				node4.Show = false;
				node5.Show = false;
			}
			else
			{
				node1.Show = false;
				node2.Show = false;
				node3.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData( num_str + one.ToString("D2") ));
				node4.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData( num_str + ten.ToString("D2") ));
				node5.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData( num_str + hund.ToString("D2") ));
				node3.Show = true;
				node4.Show = true;
				node5.Show = true;
			}

		}
	}

	// ----------------------------------------------------------------
	// ラウンドQGUI クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnRound : clQGuiBase
	{
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnRound() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_bt_rnd_num_anim_layout";
			info.anim_list.Add("battle_en_sw_bt_rnd_num_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}



		/// <summary>
		/// 分母テクスチャ変更
		/// </summary>
		public void ChangeMaxNumTexture(int no)
		{
			// Unlike clQGuiBattleEnNum there is no infinity check here, and the whole number goes
			// into one texture name, so no = 3 selects "bte_num_03".
			ViewBase t_txtBase = layout.Root.FindViewById("num_01"); // "battle_num_01"表示用ノード

			string num_str = string.Format("bte_num_{0:D2}", no);
			if (t_txtBase is ImageView)
			{
				ImageView t_txt = (ImageView)t_txtBase; // "battle_num_01"表示用ノード
				t_txt.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData(num_str));
			}
		}

		/// <summary>
		/// 分子テクスチャ変更
		/// </summary>
		public void ChangeNowNumTexture(int no)
		{
			// The current number is also a single texture and is not split into digits, so no = 12
			// selects "bte_num_12".
			ViewBase t_txtBase = layout.Root.FindViewById("num_00"); // "battle_num_00"表示用ノード

			string num_str = string.Format("bte_num_{0:D2}", no);
			if (t_txtBase is ImageView)
			{
				ImageView t_txt = (ImageView)t_txtBase; // "battle_num_00"表示用ノード
				t_txt.SetTexture(uvMan.GetTexUVList("battle_en_pack"), uvMan.GetUVData(num_str));
			}

		}
	}


	// ----------------------------------------------------------------
	// 開始演出 クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnStart : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnStart() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// アセットバンドル設定
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_que_start_anim_layout";
			info.anim_list.Add("battle_en_sw_que_start_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}

		/// <summary>
		/// 子QGUIの初期化
		/// </summary>
		protected override void InitializeChild()
		 {
			// 自分の初期設定
			base.InitializeChild();

			// The cast expects this ExId to be a TextView, and best fit is switched on before any
			// text is set so that long quest names fit.
			TextView text = (TextView)layout.Root.FindViewByExId("sw_que_start_que_txt");
			text.IsUseBestFit = true;	// 長文対応


			// Placeholder strings fill both labels until a caller sets the real names through the
			// setters below.
			SetQuestName("QuestName");
			SetAreaName("AreaName");
		}


		/// <summary>
		/// クエスト名
		/// </summary>
		public void SetQuestName(string txt)
		{
			SetText("sw_que_start_que_txt", txt, true, false);
		}

		/// <summary>
		/// エリア名
		/// </summary>
		public void SetAreaName(string txt)
		{
			SetText("sw_que_start_areaname", txt, true, false);
		}

	}

	// ----------------------------------------------------------------
	// 勝利演出 クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleEnVictory : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleEnVictory() : base(PostRenderManager.emGuiLayer.DEFAULT) {}

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// アセットバンドル設定
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_en";
			info.layout = "battle_en_sw_victory_anim_layout";
			info.anim_list.Add("battle_en_sw_victory_anim_anim");
			info.pack_list.Add("battle_en_pack");
			AddBundleFileInfo(info);
		}


		/// <summary>
		/// IN
		/// </summary>
		public override void In()
		{
			if (m_phase != emPhase.OFF_00)	return;
			if (nouse)						return;

			layout.Root.enabled = true;
			// This follows the same start sequence as clQGuiBattleEnClear.In, with the victory
			// view named here in place of the clear effect.
			SetOutScreenUpdate("sw_victory_anim_anim", true);
			layout.Root.StartAllAnimGoStop("in_");
			for(int i = 0; i < child_list.Count; i++)
			{
				child_list[i].In();
			}
			layout.Root.SetActiveGameObject(true);


			LayoutDraw = true;
			
			m_phase = emPhase.ANIM_IN;
		}



		/// <summary>
		/// This debug start is limited to sw_victory_anim_base and does not check nouse or start
		/// the child GUIs.
		/// </summary>
		public void DebugIn()
		{
			if (m_phase != emPhase.OFF_00)	return;


			layout.Root.enabled = true;
			layout.Root.StartViewAnimGoStop("in_", "sw_victory_anim_base");
			layout.Root.SetActiveGameObject(true);

			LayoutDraw = true;
			
			m_phase = emPhase.ANIM_IN;
		}

		public void DebugOut()
		{
			if (IsOff()) return;

			layout.Root.StartViewAnimGoStop("en_", "sw_victory_anim_base");

			m_phase = emPhase.ANIM_EN;

		}

	}










	// ----------------------------------------------------------------
	// バトル問題数QGUI ベースクラス
	// ----------------------------------------------------------------
	public class clQGuiBattleQuestionBase : clQGuiBase
	{
		/// <summary>
		/// This child draws the digits; it is created in Awake and registered under "mov", so it
		/// exists before In, Out or SetQuestionNum can run.
		/// </summary>
		public clQGuiBattleQuestionNum	m_tex;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleQuestionBase() : base(PostRenderManager.emGuiLayer.DEFAULT) {}

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			// 座標レイアウト
			AssetBundleFileInfo infoPos = new AssetBundleFileInfo();
			infoPos.bundle = "Layout_battle";
			infoPos.layout = "battle_sw_mov_count_pos_layout";
			// AddRegionName turns the base pack name into the region-specific one, and the same
			// conversion is repeated at every lookup of this pack so the names stay matched.
			infoPos.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(infoPos);
		
			// 数値
			m_tex = new clQGuiBattleQuestionNum();

			// 子QGUI登録
			AddChild("mov", m_tex);


		}

		/// <summary>
		/// 子QGUIの初期化
		/// </summary>
		protected override void InitializeChild() {
			// 自分の初期設定
			base.InitializeChild();
		}

		/// <summary>
		/// インターフェース  イン
		/// </summary>
		public override void In() {
			// シーケンスの開始
			layout.Root.enabled = true;
			// There is no phase guard and no in animation here: the child is started and the phase
			// jumps straight to ON_00.
			m_tex.In();
			LayoutDraw = true;
			m_phase = emPhase.ON_00;
			
		}

		public override void Out() {
			// The child is sent Out before the base Out runs for this GUI.
			m_tex.Out();
			base.Out();
		}

		/// <summary>
		/// 問題数表示
		/// </summary>
		public void SetQuestionNum(int num)
		{
			// Clamping at 99 keeps no / 10 a single digit in the child's tens lookup, so a value
			// of 150 is shown as 99.
			m_tex.SetNumTexture((num < 100) ? num : 99);
		}
	}

	// ----------------------------------------------------------------
	// バトル問題数QGUI クラス
	// ----------------------------------------------------------------
	public class clQGuiBattleQuestionNum : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBattleQuestionNum() : base(PostRenderManager.emGuiLayer.DEFAULT) {}

		/// <summary>
		/// アウェイク
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_swtex_mov_count_anim_layout";
			info.anim_list.Add("battle_swtex_mov_count_anim_anim");
			info.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
		}

		/// <summary>
		/// 数字のテクスチャを変更
		/// </summary>
		public void SetNumTexture(int no)
		{
			ViewBase t_txtBase1 = layout.Root.FindViewById("count_01");// "count_01表示用ノード
			ViewBase t_txtBase2 = layout.Root.FindViewById("count_00");// "count_00表示用ノード

			ViewBase t_txtBase3 = layout.Root.FindViewById("count_1");// "count_1表示用ノード

			// num_str holds the ones digit and num_str2 the tens digit, each padded to two
			// characters, so no = 42 gives "battle_mov_count_02" and "battle_mov_count_04" and no
			// = 7 gives "battle_mov_count_07".
			string num_str = string.Format("battle_mov_count_{0:D2}", no%10);
			string num_str2 = string.Format("battle_mov_count_{0:D2}", no / 10);
			bool Flag_num = (no < 10);

			if (t_txtBase1 is ImageView)
			{
				ImageView t_txt1 = (ImageView)t_txtBase1; // "count_01"表示用ノード
				t_txt1.SetTexture(uvMan.GetTexUVList(Singleton<TextReplace>.Instance.AddRegionName("battle_pack")), uvMan.GetUVData(num_str));

				// count_1 gets the same ones texture as count_01 because it is the single node
				// used for one-digit values.
				ImageView t_txt3 = (ImageView)t_txtBase3; // "count_1"表示用ノード
				t_txt3.SetTexture(uvMan.GetTexUVList(Singleton<TextReplace>.Instance.AddRegionName("battle_pack")), uvMan.GetUVData(num_str));
			}
			if (t_txtBase2 is ImageView)
			{
				ImageView t_txt2 = (ImageView)t_txtBase2; // "count_00"表示用ノード
				if (no >= 10)
				{
					t_txt2.SetTexture(uvMan.GetTexUVList(Singleton<TextReplace>.Instance.AddRegionName("battle_pack")), uvMan.GetUVData(num_str2));
					t_txt2.enabled = true;
				}
				else
				{
					t_txt2.enabled = false;
				}
			}
			// These switches settle visibility whatever the branches above set: below 10 only
			// count_1 shows, and otherwise count_01 and count_00 show while count_1 is hidden.
			t_txtBase1.enabled = !Flag_num;
			t_txtBase2.enabled = !Flag_num;
			t_txtBase3.enabled = Flag_num;




		}

	}


}
