/*
 * Builds a character detail popup and runs its buttons. Awake registers two asset bundles, then
 * creates the favorite, forum, status and back buttons and five skill panels, and attaches each to
 * a layout id. DoUpdate is a phase loop. Once the intro animation ends, touch is enabled. In
 * ON_00, a released button disables touch, is recorded in m_TouchButton and has its delegate's
 * OffEdgeFunc fired. In ANIM_TOUCH, once that button is waiting again, touch is restored and the
 * matching AnimeEndFunc fires. The public setters fill in text, per-digit number images, rarity
 * stars and skill panels, and they need Awake to have built the children first.
 */
namespace LandeLor
{
	/// <summary>
	/// キャラ表示
	/// </summary>
	public class clQGuiCharaDetail : clQGuiBase
	{
		//表示レアリティ最大値
		private const int RARITY_MAX = 9;

		/// <summary>
		/// Status button, reported to m_delegate with the StatusButton index.
		/// </summary>
		private clQGuiDetailButton m_Status;			//ステータスボタン

		/// <summary>
		/// These three indices are passed to m_delegate's OffEdgeFunc and AnimeEndFunc so the
		/// receiver can tell the buttons apart. Skill panels report through m_skillDelegate with
		/// their own list index, so the overlapping values 0 to 2 do not clash.
		/// </summary>
		private const int FavoriteButton = 0;
		private const int ForumButton = 1;
		private const int StatusButton = 2;

		private clQGuiFavoriteButton m_Favorite;		//お気に入りボタン
		private clQGuiCharaForumButton m_Forum;			//クエストウィンドウボタン

		/// <summary>
		/// Number of skill panels built in Awake. Initialize and SetShowAbilityPanel index the list
		/// up to 4, so this must stay at least 5.
		/// </summary>
		private const int PANEL_NUM = 5;
		private System.Collections.Generic.List<clQGuiCharaSkillButton> m_Button;

		private clQGuiBackButton m_back;				//キャプションに戻るボタン
		/// <summary>
		/// Receives the favorite, forum and status button events. It is null until SetDelegate
		/// runs, and every call through it is skipped while it is null.
		/// </summary>
		private InputDelegate m_delegate;			//ボタンデリゲート
		/// <summary>
		/// Receives the back button events, with no index argument.
		/// </summary>
		private InputDelegate m_captionDelegate;	//キャプションデリゲート
		/// <summary>
		/// Receives skill panel events, with the panel's index in m_Button as the argument.
		/// </summary>
		private InputDelegate m_skillDelegate;	//スキルデリゲート

		/// <summary>
		/// The button released most recently. ANIM_TOUCH compares it by reference to decide which
		/// AnimeEndFunc fires.
		/// </summary>
		private clQGuiButton m_TouchButton;		//タッチボタン

		/// <summary>
		/// Layer defaults to POPUP4 unless the caller passes another.
		/// </summary>
		public clQGuiCharaDetail(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4)
			: base(layer)
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo data;

			// The first bundle entry supplies the detail layout and the chara_det_pack textures
			// used by the number, rarity and skill setters. The second supplies only
			// common_00_pack, which SetType draws from.
			data = new AssetBundleFileInfo();
			data.bundle = "Layout_chara_det";
			data.layout = "chara_det_root_det_layout";
			data.pack_list.Add("chara_det_pack");
			this.bundle_file_info_list.Add(data);

			data = new AssetBundleFileInfo();
			data.bundle = "Layout_common";
			data.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(data);

			m_Favorite = new clQGuiFavoriteButton();
			m_Forum = new clQGuiCharaForumButton();
			m_Status = new clQGuiDetailButton();

			m_Button = new System.Collections.Generic.List<clQGuiCharaSkillButton>();
			m_back = new clQGuiBackButton();

			// Panels 0 to 2 use the default constructor and panels 3 and 4 pass 1. List index i is
			// attached as "skill_" + (i + 1), so skill_1 is index 0, and that list index is what
			// the skill delegate receives.
			for (int i = 0; i < PANEL_NUM; i++)
			{
				clQGuiCharaSkillButton button;
				if (i < 3) {
						button =  new clQGuiCharaSkillButton();
				}
				else {
					button = new clQGuiCharaSkillButton(1);
				}
				button.SetButtonType();
				button.Load();
				AddChild("skill_" + (i + 1), button);
				m_Button.Add(button);
			}

			// Child ids must match the view names in the layout for the buttons to bind.
			this.AddChild("btn_favorite", m_Favorite);
			this.AddChild("btn_forum", m_Forum);
			this.AddChild("back", m_back);
			this.AddChild("btn_det", m_Status);
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					// Input stays disabled until the root layout's intro animation has finished.
					if (this.layout.Root.CheckAnimation() == false)
					{
						this.EnableTouchCheck(true);
						m_phase = emPhase.ON_00;
					}
					break;

				case emPhase.ON_00:
					// The button checks are not exclusive. If several fire in one frame, each
					// calls its OffEdgeFunc, but m_TouchButton keeps only the last one, so only
					// that button gets an AnimeEndFunc.
					if (m_Favorite.GetOffEdge())
					{
						// Touch stays off until the pressed button's animation returns to waiting
						// in ANIM_TOUCH.
						this.EnableTouchCheck(false);
						m_phase = emPhase.ANIM_TOUCH;
						m_TouchButton = m_Favorite;

						if (m_delegate != null)
						{
							m_delegate.OffEdgeFunc(FavoriteButton);
						}
					}

					if (m_Forum.GetOffEdge())
					{
						EnableTouchCheck(false);
						m_phase = emPhase.ANIM_TOUCH;
						m_TouchButton = m_Forum;

						if (m_delegate != null) {
							m_delegate.OffEdgeFunc(ForumButton);
						}
					}

					if (m_Status.GetOffEdge())
					{
						this.EnableTouchCheck(false);
						m_phase = emPhase.ANIM_TOUCH;
						m_TouchButton = m_Status;

						if (m_delegate != null)
						{
							m_delegate.OffEdgeFunc(StatusButton);
						}
					}
					for (int i = 0; i < m_Button.Count; i++)
					{
						if (m_Button[i].GetOffEdge())
						{
							this.EnableTouchCheck(false);
							m_phase = emPhase.ANIM_TOUCH;
							m_TouchButton = m_Button[i];

							if (m_skillDelegate != null)
							{
								// The panel's list index is passed on, for example 3 for skill_4.
								m_skillDelegate.OffEdgeFunc(i);
							}
						}
					}

					if (m_back.GetOffEdge())
					{
						this.EnableTouchCheck(false);
						m_phase = emPhase.ANIM_TOUCH;
						m_TouchButton = m_back;
						// The back button goes to the caption delegate with no index.
						if (m_captionDelegate != null)
						{
							m_captionDelegate.OffEdgeFunc();
						}
					}
					break;

				//ボタンアニメーション終了
				case emPhase.ANIM_TOUCH:
					// Touch and phase are restored before the callback runs, so a callback that
					// disables touch or changes the phase is not overwritten afterwards.
					if (m_TouchButton.IsWaiting())
					{
						this.EnableTouchCheck(true);
						m_phase = emPhase.ON_00;
						if(m_TouchButton == m_Favorite)
						{
							if (m_delegate != null)
							{
								m_delegate.AnimeEndFunc(FavoriteButton);
							}
						}
						else if (m_TouchButton == m_Forum) {
							if (m_delegate != null) {
								m_delegate.AnimeEndFunc(ForumButton);
							}
						}
						else if (m_TouchButton == m_back)
						{
							if (m_captionDelegate != null)
							{
								m_captionDelegate.AnimeEndFunc();
							}
						}
						else if (m_TouchButton == m_Status)
						{
							if (m_delegate != null)
							{
								m_delegate.AnimeEndFunc(StatusButton);
							}
						}
						else
						{
							// Any button not matched above is looked up in the skill list by
							// reference. FindIndex gives -1 when nothing matches, and then no
							// callback fires.
							int index = m_Button.FindIndex(delegate(clQGuiCharaSkillButton obj)
							{
								return m_TouchButton == obj;
							});
							if (index >= 0)
							{
								if (m_skillDelegate != null)
								{
									m_skillDelegate.AnimeEndFunc(index);
								}
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Needs Awake to have filled m_Button, because it indexes panels 0 to 4 directly.
			LanbeTix.MessageManager message_manager = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance;

			SetText("root_det_hp_num_txt", message_manager.GetMessage("T_Party", "party_edit_hp"), true, false);
			SetText("root_det_attack_num_txt", message_manager.GetMessage("T_Party", "party_edit_atk"), true, false);

			// Panel 0 is quick magic, panel 1 burst magic and panels 2 to 4 ability.
			m_Button[0].SetSkillKind((int)clQGuiCharaSkillButton.emSkillType.QuickMagic);
			m_Button[1].SetSkillKind((int)clQGuiCharaSkillButton.emSkillType.BurstMagic);
			m_Button[2].SetSkillKind((int)clQGuiCharaSkillButton.emSkillType.Ability);
			m_Button[3].SetSkillKind((int)clQGuiCharaSkillButton.emSkillType.Ability);
			m_Button[4].SetSkillKind((int)clQGuiCharaSkillButton.emSkillType.Ability);
			m_Favorite.Initialize();

			layout.Root.FindViewById("name_base").IsOutScreenUpdate = true;
		}

		/// <summary>
		/// 名前を設定
		/// </summary>
		/// <param name="name"></param>
		public void SetName(string name)
		{
			SetText("root_det_name_txt", name, true, false);
		}

		/// <summary>
		/// 種族を設定
		/// </summary>
		/// <param name="id"></param>
		public void SetSpecies(int id)
		{
			LanbeTix.MessageManager message_manager = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance;
			// "D4" zero-pads the id to four digits, so id 7 looks up "race_0007" in the Race_name
			// table.
			string name = "race_" + id.ToString("D4");
			SetText("root_det_species_txt", message_manager.GetMessage("Race_name", name), true, false);
		}

		/// <summary>
		/// Cost値を設定
		/// </summary>
		/// <param name="num"></param>
		public void SetCost(int num)
		{
			// Digit images run from the ones place upward. For num 352, the digit count is 3: slot
			// 0 gets 2, slot 1 gets 5 and slot 2 gets 3, each from "ch_det_num_a_0" plus the
			// digit, and the other slots stay hidden.
			string [] imageIDNameList = new string[] { "num_a_000001", "num_a_000010", "num_a_000100", "num_a_001000", "num_a_010000", "num_a_100000" };
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_cost_num");
			LanbeTix.Gfx.ImageView imageView;
			
			// The digit count comes from the decimal string length.
			int digit = num.ToString().Length;
			
			//桁数分以外表示しない
			for (int i = 0; i < imageIDNameList.Length; i++) {
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = false;
			}
			
			for (int i = 0; i < digit; i++) {
				// Values longer than six digits show only their lowest six digits.
				if (i >= imageIDNameList.Length) {
					break;
				}
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = true;
				imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_a_0" + (num % 10)));
				// Each pass drops the digit just drawn, so num % 10 on the next pass is the next
				// higher digit.
				num /= 10;
			}
		}
		
		/// <summary>
		/// Level値を設定
		/// </summary>
		/// <param name="num"></param>
		public void SetLevel(int num)
		{
			// Each digit count has its own image set. One digit uses num_1, two digits use num_01
			// and num_10, and three or more use num_001, num_010 and num_100. Textures come from
			// the "ch_det_num_c_0" series.
			string [] imageIDNameList = new string[] { "num_1", "num_01", "num_10", "num_001", "num_010", "num_100" };
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_lv_num");
			LanbeTix.Gfx.ImageView imageView;
			
			int digit = num.ToString().Length;
			
			//桁数分以外表示しない
			for (int i = 0; i < imageIDNameList.Length; i++) {
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = false;
			}

			if(digit == 1)
			{
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList[0]);
				imageView.Show = true;
				// With one digit, num itself is the digit, so no modulo is needed.
				imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_c_0" + (num)));
			}
			else if(digit == 2)
			{
				// For 47, slot 1 (num_01) gets 7 and slot 2 (num_10) gets 4.
				for (int i = 1; i < 3; i++) {
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList[i]);
					imageView.Show = true;
					imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_c_0" + (num % 10)));
					num /= 10;
				}
			}
			else
			{
				// Three or more digits always fill exactly three slots, ones first, so 1234 is
				// shown as 234.
				for (int i = 3; i < 6; i++) {
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList[i]);
					imageView.Show = true;
					imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_c_0" + (num % 10)));
					num /= 10;
				}
			}
		}
		
		/// <summary>
		/// LevelMax値を設定
		/// </summary>
		/// <param name="num"></param>
		public void SetMaxLevel(int num)
		{
			// Up to three digits from the "ch_det_num_b_0" textures. Longer values show their
			// lowest three.
			string [] imageIDNameList = new string[] { "num_b_001", "num_b_010", "num_b_100" };
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_max_num");
			LanbeTix.Gfx.ImageView imageView;
			
			int digit = num.ToString().Length;
			
			//桁数分以外表示しない
			for (int i = 0; i < imageIDNameList.Length; i++) {
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = false;
			}
			
			for (int i = 0; i < digit; i++) {
				if (i >= imageIDNameList.Length) {
					break;
				}
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = true;
				imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_b_0" + (num % 10)));
				num /= 10;
			}
		}
		
		/// <summary>
		/// Hp値を設定
		/// </summary>
		/// <param name="num"></param>
		public void SetHpNum(int num)
		{
			// Same ones-first, six-slot scheme as SetCost, under the HP number layout.
			string [] imageIDNameList = new string[] { "num_a_000001", "num_a_000010", "num_a_000100", "num_a_001000", "num_a_010000", "num_a_100000" };
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_hp_num");
			LanbeTix.Gfx.ImageView imageView;
			
			int digit = num.ToString().Length;
			
			//桁数分以外表示しない
			for (int i = 0; i < imageIDNameList.Length; i++) {
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = false;
			}
			
			for (int i = 0; i < digit; i++) {
				if (i >= imageIDNameList.Length) {
					break;
				}
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = true;
				imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_a_0" + (num % 10)));
				num /= 10;
			}
		}
		
		/// <summary>
		/// Atk値を設定
		/// </summary>
		/// <param name="num"></param>
		public void SetAtkNum(int num)
		{
			// Same scheme as SetHpNum, under the attack number layout.
			string [] imageIDNameList = new string[] { "num_a_000001", "num_a_000010", "num_a_000100", "num_a_001000", "num_a_010000", "num_a_100000" };
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_atk_num");
			LanbeTix.Gfx.ImageView imageView;
			
			int digit = num.ToString().Length;
			
			//桁数分以外表示しない
			for (int i = 0; i < imageIDNameList.Length; i++) {
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = false;
			}
			
			for (int i = 0; i < digit; i++) {
				if (i >= imageIDNameList.Length) {
					break;
				}
				imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
				imageView.Show = true;
				imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_a_0" + (num % 10)));
				num /= 10;
			}
		}

		/// <summary>
		/// 覚醒値を設定
		/// </summary>
		/// <param name="now"></param>
		/// <param name="max"></param>
		public void SetAbilityCost(int now, int max)
		{
			// Both halves reuse the same image ids, but each looks them up under its own parent
			// layout: now on the left and max on the right.
			string [] imageIDNameList = new string[] { "num_a_000001", "num_a_000010", "num_a_000100", "num_a_001000", "num_a_010000", "num_a_100000" };
			
			//現在の表示
			{
				LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_pluscost_l_num");
				LanbeTix.Gfx.ImageView imageView;
				
				// Each half counts its own digits and clears its own six slots before drawing.
				int digit = now.ToString().Length;
				
				//桁数分以外表示しない
				for (int i = 0; i < imageIDNameList.Length; i++) {
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
					imageView.Show = false;
				}
				
				for (int i = 0; i < digit; i++) {
					if (i >= imageIDNameList.Length) {
						break;
					}
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
					imageView.Show = true;
					imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_a_0" + (now % 10)));
					now /= 10;
				}
			}
			//最大値表示
			{
				LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)layout.Root.FindViewByExId("root_det_pluscost_r_num");
				LanbeTix.Gfx.ImageView imageView;
				
				int digit = max.ToString().Length;
				
				//桁数分以外表示しない
				for (int i = 0; i < imageIDNameList.Length; i++) {
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
					imageView.Show = false;
				}
				
				for (int i = 0; i < digit; i++) {
					if (i >= imageIDNameList.Length) {
						break;
					}
					imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(imageIDNameList [i]);
					imageView.Show = true;
					imageView.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_num_a_0" + (max % 10)));
					max /= 10;
				}
			}
		}
		
		/// <summary>
		/// 属性タイプを設定
		/// </summary>
		/// <param name="type"></param>
		public void SetType(LandeLor.Game.BelratorGlobal.emElement type)
		{
			// The enum value becomes the icon number. "D02" pads it to two digits, so element 3
			// selects "common_icon_type_l_03" from common_00_pack.
			byte index = (byte)type;

			LanbeTix.Gfx.ImageView imageElement = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("root_det_type");
			string id = "common_icon_type_l_" + index.ToString("D02");
			imageElement.SetTexture(uvMan.GetTexUVList("common_00_pack"), uvMan.GetUVData(id));
		}
		
		/// <summary>
		/// 秘伝書Caption添付
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="m_id">M identifier.</param>
		public void SetAbilityMonster(int index, int m_id) {
			// A negative id hides the panel and returns before any monster data is read.
			if (m_id < 0) {
				m_Button[index].SetPanelShow(false);
				return;
			}
			m_Button[index].SetAbilityChara(m_id);

			ExcelDataStructure.stMonsterList list = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetExcelMonsterData(m_id);

			// Name and description both come from the monster's slot1 ability id, shown on the
			// panel at the given index.
			m_Button[index].SetSkillName(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Ab_name", "ab_id_" + list.m_slot1_ability_id));
			m_Button[index].SetSkillText(LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateAbilityComment((int)list.m_slot1_ability_id));
		}

		public void CannotSetAbility(int index) {
			// The same message is used for both the skill name and the skill text.
			m_Button[index].SetSkillName(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_ability_base"));
			m_Button[index].SetSkillText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("T_Party", "party_org_cmn_ability_base"));
		}

		/// <summary>
		/// パネル非表示化
		/// </summary>
		/// <param name="index">index.</param>
		public void SetHidePanel(int index, bool hide) {
			// Forwards to the panel, with no check on the index range.
			m_Button [index].SetHidePanel (hide);
		}

		/// <summary>
		/// ロック表示レベル指定
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="lv">Lv.</param>
		public void SetSkillLockLevel(int index, int lv) {
			m_Button[index].SetLockLevel(lv);
		}

		/// <summary>
		/// 選択可能状態設定
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="isSelectable">If set to <c>true</c> is selectable.</param>
		public void SetSkillSelectable(int index, bool isSelectable) {
			m_Button[index].SetSelectable(isSelectable);
		}

		/// <summary>
		/// Sets the skill data.
		/// </summary>
		/// <param name="index">index.</param>
		/// <param name="id">Identifier.</param>
		public void SetSkillData(int index, int id) {
			// A negative id turns the panel off and skips the lookup. Otherwise the panel is
			// brought in before its text is filled.
			if (id < 0) {
				m_Button[index].Off();
				return;
			}
			else {//IDデータあり
				m_Button[index].In();
				string [] data = new string[3];
				// The message table depends on panel position: index 0 uses quick magic, index 1
				// charge magic, and every other index ability. The name key is the prefix plus the
				// id, for example "qm_id_" + 12.
				switch (index) {
				case 0:
					data[0] = "Qm_name";
					data[1] = "qm_id_";
					data[2] = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateQuickMagicComment(id);
					break;
					
				case 1:
					data[0] = "Cm_name";
					data[1] = "cm_id_";
					data[2] = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateChargeMagicComment(id);
					break;
					
				default:
					data[0] = "Ab_name";
					data[1] = "ab_id_";
					data[2] = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateAbilityComment(id);
					break;
				}
				
				m_Button[index].SetSkillName(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage(data[0], data[1] + id));
				m_Button[index].SetSkillText(data[2] );
			}
		}

		public void SetShowAbilityPanel(bool isShow) {
			// Only panels 3 and 4 are affected, the two built with the argument 1 in Awake.
			m_Button[3].SetPanelShow(isShow);
			m_Button[4].SetPanelShow(isShow);
		}

		/// <summary>
		/// レアリティを設定
		/// </summary>
		/// <param name="rarity"></param>
		/// <param name="monster_id"></param>
		public void SetRarityIcon(int rarity, int monster_id)
		{
			// A rarity above 9 is ignored and leaves the stars unchanged.
			if(rarity > RARITY_MAX)
			{
				return;
			}

			//各レアリティの図表示最大値を限界突破に合わせて非表示にする
			int maxRarity = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetMonsterRarityMax(monster_id);
			// Every star gets the empty texture; stars above the monster's rarity ceiling are hidden
			// and the others are shown.
			for(int i = 1; i <= RARITY_MAX; i ++)
			{
				LanbeTix.Gfx.ImageView ImageView_rarity = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("root_det_rare" + i.ToString());
				ImageView_rarity.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_rare_00"));
				if(i > maxRarity)
				{
					ImageView_rarity.Show = false;
					continue;
				}
				ImageView_rarity.Show = true;
			}
			
			// Stars 1 through rarity get the same filled texture; stars above it keep the empty one.
			for(int i = 1; i <= rarity; i ++)
			{
				LanbeTix.Gfx.ImageView ImageView_rarity = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("root_det_rare" + i.ToString());

				ImageView_rarity.SetTexture(uvMan.GetTexUVList("chara_det_pack"), uvMan.GetUVData("ch_det_rare_01"));
			}
		}

		/// <summary>
		/// お気に入りをセットする
		/// </summary>
		/// <param name="favorite"></param>
		public void SetFavorite(bool favorite) {
			//お気に入りボタンの状態設定
			if (favorite) {
				// The button's on or off look mirrors the favorite flag.
				m_Favorite.SetOnButton();
			} else {
				m_Favorite.SetOffButton();
			}
		}

		//お気に入り非表示にする
		public void HideFavoriteButton()
		{
			// Off hides the favorite button. It is still polled in DoUpdate.
			m_Favorite.Off();
		}

		/// <summary>
		/// デリゲートをセットする
		/// </summary>
		/// <param name="clDelegate"></param>
		/// <param name="backButton"></param>
		/// <param name="skillDelegate"></param>
		public void SetDelegate(InputDelegate clDelegate, InputDelegate backButton, InputDelegate skillDelegate) {
			// Any of the three may be null, and the events for that group are then dropped.
			// Replacing a delegate takes effect on the next DoUpdate.
			m_delegate = clDelegate;
			m_captionDelegate = backButton;
			m_skillDelegate = skillDelegate;
		}

		public void SetShowAbilityDetail(int index, bool show) {
			// Forwards the detail button visibility to the panel at the given index.
			m_Button [index].SetShowDetailButton (show);
		}
	}
}
