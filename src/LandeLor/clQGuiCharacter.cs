/*
 * A character icon button: it adds monster textures that may arrive late, numeric status digits,
 * display-style flags and a long-tap counter to the base button. View fields are looked up in
 * Initialize, so methods touching them rely on it having run, which IsInitialize reports.
 * SetCharacter shows a loading layout when the icon texture is not ready and leaves the monster id
 * in m_CharaTexWait; DoUpdate polls that id every update until the texture appears. Style setters
 * play an animation at once and also record a flag, and ChangeDispStyle replays all flags whenever
 * IsChangeDispStyle is set, such as after In, Out or Off.
 */
using System.Collections.Generic;
using UnityEngine;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiCharacter : clQGuiButton
	{
		/// <summary>
		/// Number of consecutive eHold updates after which IsLongTap reports true.
		/// </summary>
		private const int HOLDCOUNT_BORDER = 30;
		/// <summary>
		/// Marks that no icon texture is awaited; any other value is the monster id still loading.
		/// </summary>
		private const int CHARATEXWAIT_NOACTION = -1;
		private clQGuiLockTexture m_lockTexture;
		private clQGuiLockLv m_lockLv;
		private LanbeTix.Gfx.AbsoluteLayout m_LoadLayout ;
		private LanbeTix.Gfx.AbsoluteLayout m_HitCheck;
		private LanbeTix.Gfx.ImageView m_Favorite;
		private LanbeTix.Gfx.ImageView m_chara;
		private LanbeTix.Gfx.ImageView m_rarity;
		private int m_HoldCount = 0;
		private int m_CharaTexWait = CHARATEXWAIT_NOACTION;
		private bool m_IsSetMonster = false;
		private bool m_IsEnable = true;
		private bool mUnSelectable;
		private bool mCostOver;
		private bool mAbilityUse;
		private bool mLocked;
		private bool mGrayOut;
		private bool mInParty;
		private bool mCheckBox;
		/// <summary>
		/// Set when the recorded style flags need replaying; consumed by DoUpdate in ANIM_IN and
		/// ON_00.
		/// </summary>
		private bool IsChangeDispStyle = false;
		private bool mInitialize=false;
		public bool IsInitialize {
			get {
				return mInitialize;
			}
		}

		public Rect GetRect(){
			return layout.Root.GUIRect;
		}


		public bool IsLoading{ get; set;}

		public clQGuiCharacter() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		public override void Out()
		{
			//アニメーションを止めます.
			layout.Root.StopAllAnim();
			//背景色の更新が必要.
			IsChangeDispStyle = true;
			// Stops every animation before the base out, and requests a style replay that runs
			// once the icon is back in ANIM_IN or ON_00.
			base.Out();
		}

		public override void In()
		{
			base.In();
			//背景色の更新が必要.
			IsChangeDispStyle = true;
		}

		public override void Off()
		{
			base.Off();
			//背景色の更新が必要.
			IsChangeDispStyle = true;
		}

		/// <summary>
		/// Registers three asset bundle infos, the first of which names the layout and animation,
		/// and adds the lock overlay and lock-level display as children named lock and lock_lv.
		/// </summary>
		protected override void Awake()
		{
			// Layout_common_ch_item
			// common_ch_item_sw_ch_layout
			AssetBundleFileInfo abi = new AssetBundleFileInfo();
			abi.bundle = "Layout_common_ch_item";
			abi.layout = "common_ch_item_sw_ch_layout";
			abi.anim_list.Add( "common_ch_item_sw_ch_anim" );
			abi.pack_list.Add( "common_ch_item_pack" );
			AddBundleFileInfo( abi );

			AssetBundleFileInfo abi_c = new AssetBundleFileInfo();
			abi_c.bundle = "Layout_common";
			abi_c.pack_list.Add("common_00_pack");
			AddBundleFileInfo(abi_c);

			AssetBundleFileInfo abi_p = new AssetBundleFileInfo();
			abi_p.bundle = "Layout_party2";
			abi_p.pack_list.Add("party_pack");
			AddBundleFileInfo(abi_p);

			m_lockTexture = new clQGuiLockTexture(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1);
			m_lockLv = new clQGuiLockLv();
			this.AddChild("lock", m_lockTexture);
			this.AddChild("lock_lv", m_lockLv);
		}

		protected override void Initialize()
		{
			//当たり判定用.
			m_Favorite = layout.Root.FindViewById("favorite") as LanbeTix.Gfx.ImageView;
			//ロード中かどうかの判定を行うレイアウト.
			m_LoadLayout = layout.Root.FindViewById("load") as LanbeTix.Gfx.AbsoluteLayout;
			//キャラのイメージ.
			m_chara = layout.Root.FindViewByExId("ch_ch") as LanbeTix.Gfx.ImageView;
			//レア度のイメージ.
			m_rarity = layout.Root.FindViewById("rare") as LanbeTix.Gfx.ImageView;
			//当たり判定用.
			m_HitCheck = layout.Root.FindViewById("hit_check") as LanbeTix.Gfx.AbsoluteLayout;
			//レアリティの描画層を上記に.
			m_Favorite.DrawGroup = 1;
			m_rarity.DrawGroup = 1;
			mInitialize = true;
		}

		//上書きをします.
		public override void Delete()
		{
			// Normal path: remove the game object, delete each child, and if this object is not
			// itself a child, clear the layout and unregister from the GUI manager.
			if (m_inhibite_delete == false)
			{
				layout.RemoveGameObject();

				for (int i = 0; i < child_list.Count; ++i)
				{
					child_list[i].Delete();
				}

				if (beChild == false)
				{
					layout.Clear();
					LandeLor.Game.GameManager.Instance.QguiManager.Remove(this);
				}
			}
			else
			{
				//非表示にして、再利用できるようにするヨ
				m_HitCheck.CurrentMtx = new Matrix23(0.0f);
			}
		}

		/// <summary>
		/// 被れ表示用設定
		/// </summary>
		public void UnuseLock(bool isenable = false)
		{
			// Toggles the lock overlay both as a drawn child and in the child list, so BeginChilds
			// can drop it and EnableChild can bring it back together with the lock-level overlay.
			m_lockTexture.nouse = !isenable;
			//表示しないかどうかを切り替えます.
			m_lockTexture.SetEnable(isenable);

			if (isenable)
			{
				AddChild("lock", m_lockTexture);
			}
			else
			{
				RemoveChild("lock", m_lockTexture);
			}
		}

		/// <summary>
		/// 開放レベル表示用設定
		/// </summary>
		public void UnuseLockLv(bool isenable)
		{
			m_lockLv.nouse = !isenable;
			//表示しないかどうかを切り替えます.
			m_lockLv.SetEnable(isenable);

			if (isenable)
			{
				AddChild("lock_lv", m_lockLv);
			}
			else
			{
				RemoveChild("lock_lv", m_lockLv);
			}
		}

		/// <summary>
		/// 子クラス表示非表示
		/// </summary>
		public void EnableChild(bool enable)
		{
			UnuseLock(enable);
			UnuseLockLv(enable);
		}

		/// <summary>
		/// 全部の子クラスの解放
		/// </summary>
		public void BeginChilds()
		{
			// Drops both overlay children and clears every style flag except the checkbox,
			// requesting a replay.
			UnuseLock(false);
			UnuseLockLv(false);
			ClearDispStyle();
		}

		/// <summary>
		/// キャラクターIDからキャラを表示します.
		/// </summary>
		/// <param name="monster_id"></param>
		public void SetCharacter(int monster_id)
		{
			m_IsSetMonster = true;
			// m_IsSetMonster is set even when the lookup fails and the method returns early,
			// leaving the icon as it was.
			var data = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(monster_id);
			if (data == null)
			{
				//モンスターがnullだったら、アイコンも作れないから止めます.
				return;
			}
			// Element and frame are set from the monster data before the texture, so they apply
			// even while the texture is still loading.
			SetCharaElement((int)data.m_element_no);
			SetCharaRarity(data.m_rarity);

			var list = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(monster_id);
			var data_tex = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(monster_id);
			// With a null list the loading layout is shown instead and the id is kept, so
			// UpdateCharaTexSet retries every update.
			if (list != null)
			{
				SetDispLoading(false); ;
				m_chara.SetTexture(list, data_tex);
				m_CharaTexWait = CHARATEXWAIT_NOACTION;
			}
			else
			{
				SetDispLoading(true);
				m_CharaTexWait = monster_id;
			}
		}

		/// <summary>
		/// Retries the waiting id each update; once a list comes back it swaps the loading layout
		/// for the character and stops waiting.
		/// </summary>
		private void UpdateCharaTexSet()
		{
			if (m_CharaTexWait != CHARATEXWAIT_NOACTION)
			{
				var list = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(m_CharaTexWait);
				var data_tex = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(m_CharaTexWait);
				if (list != null)
				{
					SetDispLoading(false);
					m_chara.SetTexture(list, data_tex);
					m_CharaTexWait = CHARATEXWAIT_NOACTION;
				}
			}
		}

		/// <summary>
		/// レア度を消します.
		/// </summary>
		public void HideRarity()
		{
			m_rarity.Show = false;
		}

		/// <summary>
		/// ステータスを消します.
		/// </summary>
		public void HideStatus()
		{
			string[] layoutNames =
			{
				"st_num00001",
				"st_num00010",
				"st_num00100",
				"st_num01000",
				"st_num10000",
			};
			// Hides each digit slot and the label; SetHp and the other status setters call this
			// before filling their own slots.
			for(int i=0;i<layoutNames.Length;i++)
			{
				LanbeTix.Gfx.ImageView num = (LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=false;
			}
			LanbeTix.Gfx.ImageView num_text=(LanbeTix.Gfx.ImageView)layout.Root.FindViewById("st_txt");
			num_text.Show=false;
		}

		/// <summary>
		/// ステータスにHpを表示します.
		/// </summary>
		/// <param name="hp">Hp.</param>
		public void SetHp(int hp)
		{
			string[] layoutNames =
			{
				"st_num00001",
				"st_num00010",
				"st_num00100",
				"st_num01000",
				"st_num10000",
			};
			HideRarity();
			HideStatus();
			// Digit count of the value; with five slots the value must have at most five digits,
			// otherwise the start index goes negative and the array access throws.
			int keta=hp.ToString().Length;
			for(int i=0;i<layoutNames.Length;i++)
			{
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=false;
			}
			// Fills from slot 5-keta upward with the lowest digit first: hp 123 puts 3 in
			// st_num00100, 2 in st_num01000 and 1 in st_num10000, leaving the first two slots
			// hidden.
			for(int i=layoutNames.Length-keta;i<layoutNames.Length;i++)
			{
				int one=hp%10;
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=true;
				// Each digit picks the status number image whose name ends in that digit.
				num.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"), uvMan.GetUVData("com_ch_item_status_num"+one));
				hp/=10;
			}
			LanbeTix.Gfx.ImageView num_text=(LanbeTix.Gfx.ImageView)layout.Root.FindViewById("st_txt");
			num_text.Show=true;
			num_text.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"),uvMan.GetUVData("com_ch_item_status_txt2"));
		}

		/// <summary>
		/// ステータスに攻撃力を表示します.
		/// </summary>
		/// <param name="atk">Atk.</param>
		public void SetAtk(int atk)
		{
			string[] layoutNames =
			{
				"st_num00001",
				"st_num00010",
				"st_num00100",
				"st_num01000",
				"st_num10000",
			};
			HideRarity();
			HideStatus();
			// Same digit layout as SetHp; only the label image differs.
			int keta=atk.ToString().Length;
			for(int i=0;i<layoutNames.Length;i++)
			{
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=false;
			}
			for(int i=layoutNames.Length-keta;i<layoutNames.Length;i++)
			{
				int one=atk%10;
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=true;
				num.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"), uvMan.GetUVData("com_ch_item_status_num"+one));
				atk/=10;
			}
			LanbeTix.Gfx.ImageView num_text=(LanbeTix.Gfx.ImageView)layout.Root.FindViewById("st_txt");
			num_text.Show=true;
			num_text.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"),uvMan.GetUVData("com_ch_item_status_txt3"));
		}


		/// <summary>
		/// ステータスにlvを表示します.
		/// </summary>
		/// <param name="lv">Lv.</param>
		public void SetLv(int lv)
		{
			// Only two slots here, so levels of three or more digits make the start index
			// negative; lv 7 fills only st_num01000.
			string[] layoutNames =
			{
				"st_num00100",
				"st_num01000",
			};
			HideRarity();
			HideStatus();
			int keta=lv.ToString().Length;
			for(int i=0;i<layoutNames.Length;i++)
			{
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=false;
			}
			for(int i=layoutNames.Length-keta;i<layoutNames.Length;i++)
			{
				int one=lv%10;
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=true;
				num.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"), uvMan.GetUVData("com_ch_item_status_num"+one));
				lv/=10;
			}
			LanbeTix.Gfx.ImageView num_text=(LanbeTix.Gfx.ImageView)layout.Root.FindViewById("st_txt");
			num_text.Show=true;
			num_text.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"),uvMan.GetUVData("com_ch_item_status_txt1"));
		}


		/// <summary>
		/// ステータスにコストを表示します.
		/// </summary>
		/// <param name="cost">Cost.</param>
		public void SetCost(int cost)
		{
			string[] layoutNames =
			{
				"st_num00001",
				"st_num00010",
				"st_num00100",
				"st_num01000",
				"st_num10000",
			};
			HideRarity();
			HideStatus();
			// Same digit layout as SetHp, with the cost label.
			int keta=cost.ToString().Length;
			for(int i=0;i<layoutNames.Length;i++)
			{
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=false;
			}
			for(int i=layoutNames.Length-keta;i<layoutNames.Length;i++)
			{
				int one=cost%10;
				LanbeTix.Gfx.ImageView num =(LanbeTix.Gfx.ImageView)layout.Root.FindViewById(layoutNames[i]);
				num.Show=true;
				num.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"), uvMan.GetUVData("com_ch_item_status_num"+one));
				cost/=10;
			}
			LanbeTix.Gfx.ImageView num_text=(LanbeTix.Gfx.ImageView)layout.Root.FindViewById("st_txt");
			num_text.Show=true;
			num_text.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"),uvMan.GetUVData("com_ch_item_status_txt4"));
		}


		/// <summary>
		/// レア度を表示します.
		/// </summary>
		/// <param name="rarity">Rarity.</param>
		public void SetRarity(int rarity)
		{
			HideRarity();
			HideStatus();
			// The rarity value picks the image whose name ends in that number.
			m_rarity.SetTexture(uvMan.GetTexUVList("common_ch_item_pack"), uvMan.GetUVData("party_edit_ch_rare_"+rarity));
			m_rarity.Show=true;
		}

		/// <summary>
		/// チェックボックスを表示するかどうか.
		/// </summary>
		public void SetDispCheckbox(bool is_disp)
		{
			if (is_disp == true)
			{
				// Showing the checkbox also requests a style replay so it comes back after later
				// restyling; hiding does not.
				layout.Root.StartAllAnimGoStop("lo_06");
				mCheckBox = true;
				IsChangeDispStyle = true;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				mCheckBox = false;
			}
		}

		public bool GetDispCheckbox()
		{
			return mCheckBox;
		}

		/// <summary>
		/// お気に入りフラグを表示するかどうか.
		/// </summary>
		public void SetDispFavorite(bool is_disp)
		{
			m_Favorite.Show = is_disp;
		}

		/// <summary>
		/// 選択可能にする
		/// </summary>
		public void SetSelectable(bool is_selectable)
		{
			if (is_selectable == true)
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				mUnSelectable = false;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// unselectable.
				// Becoming unselectable switches the lock overlay to its unable image and records
				// the flag for replay.
				m_lockTexture.UnableSet();
				mUnSelectable = true;
				IsChangeDispStyle = true;
			}
		}

		/// <summary>
		/// パーティーに入っているかどうか.
		/// </summary>
		public void SetInParty(bool is_inparty)
		{
			if (is_inparty == true)
			{
				// The in-party animation only plays while the icon is on; the flag is recorded
				// either way so ChangeDispStyle can play it later.
				if (this.IsOn())
				{
					layout.Root.StartAllAnimGoStop("lo_04");
				}
				mInParty = true;
				IsChangeDispStyle = true;
			}
			else
			{
				if (this.IsOn())
				{
					layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				}
				mInParty = false;
			}
		}

		/// <summary>
		/// コストオーバーかどうか.
		/// </summary>
		public void SetCostOver(bool is_costover)
		{
			if (is_costover == false)	// NG.
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				mCostOver = false;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// unselectable.
				m_lockTexture.CostOver();
				mCostOver = true;
				// Cost-over, ability-use, locked and grayed-out states each clear mInParty, so a
				// replay never loops lo_04 over them.
				mInParty = false;
				IsChangeDispStyle = true;
			}
		}

		/// <summary>
		/// 能力使用かどうか.
		/// </summary>
		public void SetAbilityUse(bool is_use)
		{
			if (is_use == false)	// NG.
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				mAbilityUse = false;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// unselectable.
				m_lockTexture.AbilitySet();
				mAbilityUse = true;
				mInParty = false;
				IsChangeDispStyle = true;
			}
		}

		/// <summary>
		/// ロックされているかどうか.
		/// ※引数にnullを入れなければ、LVが表示されます.
		///
		///
		/// 呼び出していない時は、文字は消去されます.
		/// </summary>
		public void SetLocked(bool is_lock, string lock_lv)
		{
			if (is_lock == true)
			{
				layout.Root.StartAllAnimGoStop("lo_02");	// locked.
				// A locked icon also passes the level text to the lock-level child; unlocking
				// hides that child's display.
				m_lockLv.SetOpenLevelText(lock_lv);
				mLocked = true;
				mInParty = false;
				IsChangeDispStyle = true;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				m_lockLv.SetDisp(false);
				mLocked = false;
			}
		}

		/// <summary>
		/// フィルターするかどうか.
		/// </summary>
		public void SetGrayOut(bool is_out)
		{
			if ( is_out == true)
			{
				layout.Root.StartAllAnimGoStop("lo_05");
				mGrayOut = true;
				mInParty = false;
				IsChangeDispStyle = true;
			}
			else
			{
				layout.Root.StartAllAnimGoStop("lo_");	// nouse.
				mGrayOut = false;
			}
		}

		/// <summary>
		/// ドロップのボタンの時.
		/// </summary>
		public void SetDropButton()
		{
			m_chara.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_ch_list_drop"));
			m_chara.Show=true;
		}

		[System.ObsoleteAttribute("use method SetGrayOut", true)]
		public void SetAlive(bool is_alive)
		{
			//使うな.
		}

		/// <summary>
		/// Unlike the base button, never reports animating, whatever the phase.
		/// </summary>
		public override bool IsAnim()
		{
			return false;
		}

		protected override void DoUpdate()
		{
			// Order matters: the touch state is read first, the phase step uses it, then the hold
			// counter and texture poll run on the same state.
			UpdateTouchStat();

			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						EnableTouchCheck(true, true);
						if (IsChangeDispStyle == true)
						{
							ChangeDispStyle();
							IsChangeDispStyle = false;
						}
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					// Pending style changes are applied while idle, so setters called in any phase
					// take effect once the icon reaches ON_00.
					if (IsChangeDispStyle == true)
					{
						ChangeDispStyle();
						IsChangeDispStyle = false;
					}

					if (GetOnEdge())
					{
						Go(1);
					}
					break;
				case emPhase.ON_01:
					// Unlike the base button, losing the touch altogether also counts as a
					// completed press here, so Go(2) is chosen both on release and when the state
					// is eNone.
					if (IsNone() || GetOffEdge() )
					{
						Go(2);
					}
					if (IsRelease())
					{
						m_phase = emPhase.ON_03;
					}

					break;
				case emPhase.ON_02:
					// After the press completes, styles are replayed unconditionally.
					ChangeDispStyle();
					m_phase = emPhase.ON_00;
					break;
				case emPhase.ON_03:
					if (IsHold())
					{
						m_phase = emPhase.ON_01;
					}
					if (IsNone())
					{
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ANIM_GO:
					if (layout.Root.CheckAnimation() == false)
					{
						// Cast through int because the phase and the target are added as numbers.
						m_phase = (emPhase)((int)emPhase.ON_TAP + m_go_target);
					}
					break;
				case emPhase.ANIM_EN:
					if (layout.Root.CheckAnimation() == false)
					{
						EnableTouchCheck(false, true);
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
			//ここでタップ判定を調整させます.
			UpdateTouchButton();
			UpdateCharaTexSet();
		}


		/// <summary>
		/// 背景色の更新
		/// </summary>
		private void ChangeDispStyle()
		{
			// Resets to the lo_ loop, then applies the flags in a fixed order; with mLocked and
			// mGrayOut both set, lo_02 is started and then lo_05.
			layout.Root.StartAllAnimLoop("lo_");
			if (mUnSelectable == true)
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// unselectable.
			}

			if (mCostOver == true)
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// costover.
			}

			if (mAbilityUse == true)
			{
				layout.Root.StartAllAnimGoStop("lo_01");	// abilityuse.
			}

			if (mLocked == true)
			{
				layout.Root.StartAllAnimGoStop("lo_02");	// locked.
			}

			if (mGrayOut == true)
			{
				layout.Root.StartAllAnimGoStop("lo_05");	// grayout.
			}

			if (mInParty == true)
			{
				layout.Root.StartAllAnimLoop("lo_04");	// inparty.
			}

			if (mCheckBox == true)
			{
				layout.Root.StartAllAnimGoStop("lo_06");
			}
		}

		/// <summary>
		/// 背景色初期化
		/// </summary>
		public void ClearDispStyle()
		{
			// mCheckBox is not cleared here; only SetDispCheckbox changes it.
			mUnSelectable = false;
			mCostOver = false;
			mAbilityUse = false;
			mLocked = false;
			mGrayOut = false;
			mInParty = false;
			IsChangeDispStyle = true;
		}

		public void SetDispLoading(bool is_disp)
		{
			// The character image and the loading layout are shown alternately.
			m_chara.Show = !is_disp;	//キャラを非表示.
			m_LoadLayout.enabled = is_disp;	//ロード中レイアウトを表示.
		}

		public void SetEnable( bool is_disp )
		{
			layout.Root.enabled = is_disp;
			m_chara.Show = is_disp;
			m_LoadLayout.enabled = is_disp;
			m_IsEnable = is_disp;
			// Hides the whole icon and its loading layout and marks it unused; SetCharaEnable
			// changes only the character image.
			nouse = !is_disp;
		}

		public void SetCharaEnable(bool is_disp)
		{
			m_chara.Show = is_disp;
			m_IsEnable = is_disp;
		}

		public void NoUseLoading()
		{
		}

		protected void UpdateTouchButton()
		{
			// Counts consecutive updates in eHold; any other state resets it, and since
			// UpdateTouchStat resets the state each update, one non-held update restarts the
			// count.
			if (m_stat == BUTTON_STAT.eHold)
			{
				m_HoldCount++;
			}
			else
			{
				m_HoldCount = 0;
			}
		}

		public bool IsPress()
		{
			// A press is the release edge, not the touch-down.
			return GetOffEdge();
		}

		public bool IsLongTap()
		{
			// True from the 30th consecutive held update on, since the counter is then no longer
			// below HOLDCOUNT_BORDER.
			return IsHold() && (!(m_HoldCount < HOLDCOUNT_BORDER));
		}

		/// <summary>
		/// [クライアント用]モンスターの画像を探して設定する
		/// </summary>
		public void SetCharaTexture(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
		{
			m_chara.SetTexture(list, data);
			// Unlike SetCharacter, this does not clear m_CharaTexWait, so a pending id can still
			// replace this texture later.
			m_LoadLayout.enabled = false;	//ロード中レイアウトを非表示.
		}

		/// <summary>
		/// 属性のテクスチャを変更させます.
		/// </summary>
		public void SetCharaElement(BelratorGlobal.emElement element)
		{
		}

		/// <summary>
		/// 属性のテクスチャを変更させます.
		/// 引数はelementIDになります.
		/// 
		/// 1:IMG_MONSTER_ELEMENT_UNKNOWN
	    /// 2:IMG_MONSTER_ELEMENT_FIRE
	    /// 3:IMG_MONSTER_ELEMENT_WATER
	    /// 4:IMG_MONSTER_ELEMENT_WOOD
	    /// 5:IMG_MONSTER_ELEMENT_LIGHT
	    /// 6:IMG_MONSTER_ELEMENT_DARK
	    /// 7:IMG_MONSTER_ELEMENT_HEAL
	 	/// </summary>
		public void SetCharaElement(int element)
		{
			//消極的な変更はなしで・・・
			if (element <= 0 || element >= 5)
			{
				return;
			}
			// Only elements 1 to 4 get past the check above; they are cast through byte to the
			// enum.
			BelratorGlobal.emElement set_element = (BelratorGlobal.emElement)(byte)element;
			this.SetCharaElement(set_element);
		}

		/// <summary>
		/// レアリティからフレームのタイプに変える
		/// :普通は問題無し.
		/// :覚醒してたら違う.
		/// :ID1600.
		/// </summary>
		public void SetCharaRarity(int rarity)
		{
			// Rarity is turned into a frame type by the global helper before being passed on.
			int type = BelratorGlobal.Instance.Rarity2FrameType(rarity);
			this.SetCharaFrame(type);
		}

		/// <summary>
		/// キャラのフレームを変更する.
		/// </summary>
		public void SetCharaFrame(int type)
		{
		}

		public void SetShowIcon(bool isShow)
		{
			m_chara.Show=isShow;
		}

		public void HideIconData()
		{
			//キャラの非表示.
			m_chara.Show = false;
			//アイコンのお気に入り表示を切る.
			m_Favorite.Show = false;
			//ロード中レイアウトを非表示.
			m_LoadLayout.enabled = false;
			HideRarity();
			HideStatus();
		}

		/// <summary>
		/// Iconのクローンを作り、テクスチャを設定したViewBaseを返す
		/// </summary>
		public LanbeTix.Gfx.ImageView GetIconClone()
		{
			LanbeTix.Gfx.ImageView icon = new LanbeTix.Gfx.ImageView ();
			this.m_chara.CopyTo (icon);
			return icon;
		}

		/// <summary>
		/// Iconに攻撃アニメを再生させる
		/// </summary>
		public void PlayAttack()
		{
		}

		/// <summary>
		/// Iconに登場アニメを再生させる
		/// </summary>
		public void PlayAppear()
		{
		}
	}
}
