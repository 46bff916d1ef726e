/*
 * Fills and drives a summoned character's detail popup, on the POPUP4 layer by default. Awake
 * registers the summon and common layout packs, adds three skill buttons as children "skill_1" to
 * "skill_3" and a skip button as "skip". The Set methods write labels through SetText and draw
 * numbers as per-digit images from summon_03_pack, lowest digit first, into fixed slot views.
 * DoUpdate waits for the intro. When the skip button is released it disables touch and calls the
 * delegate's OffEdgeFunc. Once that button is waiting again, it re-enables touch and calls
 * AnimeEndFunc. DetailShow toggles the whole popup except the skip layout.
 */
using System;
using System.Collections.Generic;

namespace LandeLor
{
	public class clQGuiSummonDetail : clQGuiBase
	{
		/// <summary>
		/// Highest rarity SetRarityIcon accepts, and the number of icon views "root_sum_en2_rare1"
		/// to "root_sum_en2_rare9" it walks.
		/// </summary>
		private const int RARITY_MAX = 9;

		/// <summary>
		/// Filled in Awake in index order 0 to 2. Initialize and SetSkillData index it directly, so
		/// an index outside 0 to 2 throws.
		/// </summary>
		private List<clQGuiCharaSkillButton> m_Button;

		private clQGuiSkipButton m_skip;

		private InputDelegate m_delegate;

		public clQGuiSummonDetail(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4) : base(layer)
		{
			
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_root_sum_en2_layout";
			assetBundleFileInfo.pack_list.Add("summon_03_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
			this.m_Button = new List<clQGuiCharaSkillButton>();
			for (int i = 0; i < 3; i++)
			{
				// Each button is loaded and added as a child before it goes into m_Button, so list
				// index i matches child "skill_" + (i + 1).
				clQGuiCharaSkillButton skillButton = new clQGuiCharaSkillButton(0, LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT);
				skillButton.SetButtonType();
				skillButton.Load();
				this.AddChild("skill_" + (i + 1).ToString(), skillButton);
				this.m_Button.Add(skillButton);
			}
			this.m_skip = new clQGuiSkipButton();
			this.AddChild("skip", this.m_skip);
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
				if (this.m_skip.GetOnEdge())
				{
					UnityEngine.Debug.Log("test");
				}
				// Releasing skip turns touch off until its animation is over. The delegate gets an
				// empty argument array, unlike clQGuiSummonMain, which passes the button index.
				if (this.m_skip.GetOffEdge())
				{
					this.EnableTouchCheck(false, true);
					this.m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
					if (this.m_delegate != null)
					{
						this.m_delegate.OffEdgeFunc(new object[0]);
					}
				}
				break;
			case clQGuiBase.emPhase.ANIM_TOUCH:
				// IsWaiting on the skip button marks the end of its touch animation; only then
				// does touch come back and AnimeEndFunc run.
				if (this.m_skip.IsWaiting())
				{
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					if (this.m_delegate != null)
					{
						this.m_delegate.AnimeEndFunc(new object[0]);
					}
				}
				break;
			}
		}

		public void Initialize()
		{
			LanbeTix.MessageManager instance = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance;
			this.SetText("root_det_hp_num_txt", instance.GetMessage("T_Party", "party_edit_hp"), true, false);
			this.SetText("root_det_attack_num_txt", instance.GetMessage("T_Party", "party_edit_atk"), true, false);
			// Kinds 0, 1 and 2 line up with the quick magic, charge magic and ability cases of
			// SetSkillData.
			this.m_Button[0].SetSkillKind(0);
			this.m_Button[1].SetSkillKind(1);
			this.m_Button[2].SetSkillKind(2);
			this.m_Button[0].SetShowDetailButton(false);
			this.m_Button[1].SetShowDetailButton(false);
			this.m_Button[2].SetShowDetailButton(false);
			LanbeTix.Gfx.ImageView imageView = this.layout.Root.FindViewById("name_base") as LanbeTix.Gfx.ImageView;
			imageView.IsOutScreenUpdate = true;
		}

		public void SetName(string name)
		{
			this.SetText("root_sum_en2_name_txt", name, true, false);
		}

		public void SetSpecies(int id)
		{
			string label = "race_" + id.ToString("D4");
			this.SetText("root_sum_en2_species_txt", LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Race_name", label), true, false);
		}

		public void SetCost(int num)
		{
			string[] array = new string[]
			{
				"num_a_000001",
				"num_a_000010",
				"num_a_000100",
				"num_a_001000",
				"num_a_010000",
				"num_a_100000"
			};
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root.FindViewByExId("root_sum_en2_cost_num");
			// The digit count comes from the decimal text, so 0 counts as one digit and shows a
			// single 0.
			int length = num.ToString().Length;
			// All six slots are hidden first, so a shorter value leaves no digits behind from a
			// longer previous one.
			for (int i = 0; i < array.Length; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[i]);
				imageView.Show = false;
			}
			// Slots fill from the ones place upward. 352 puts 2 in "num_a_000001", 5 in
			// "num_a_000010" and 3 in "num_a_000100", each with key "summon_num_a_0" + digit. Only
			// the lowest six digits can show.
			for (int j = 0; j < length; j++)
			{
				if (j >= array.Length)
				{
					break;
				}
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[j]);
				imageView.Show = true;
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_a_0" + num % 10));
				num /= 10;
			}
		}

		public void SetLevel(int num)
		{
			string[] array = new string[]
			{
				"num_1",
				"num_01",
				"num_10",
				"num_001",
				"num_010",
				"num_100"
			};
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root.FindViewByExId("root_sum_en2_lv_num");
			int length = num.ToString().Length;
			for (int i = 0; i < array.Length; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[i]);
				imageView.Show = false;
			}
			// Level uses a separate slot group for each digit count: "num_1" for one digit,
			// "num_01" and "num_10" for two, and "num_001", "num_010" and "num_100" for three or
			// more.
			if (length == 1)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[0]);
				imageView.Show = true;
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_c_0" + num));
			}
			else if (length == 2)
			{
				// 45 puts 5 in "num_01" and 4 in "num_10", using the "summon_num_c_0" digit keys.
				for (int j = 1; j < 3; j++)
				{
					LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[j]);
					imageView.Show = true;
					imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_c_0" + num % 10));
					num /= 10;
				}
			}
			else
			{
				// Three or more digits fill only three slots, so 1234 puts 4, 3 and 2 into
				// "num_001", "num_010" and "num_100" and shows 234.
				for (int k = 3; k < 6; k++)
				{
					LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[k]);
					imageView.Show = true;
					imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_c_0" + num % 10));
					num /= 10;
				}
			}
		}

		public void SetMaxLevel(int num)
		{
			string[] array = new string[]
			{
				"num_b_001",
				"num_b_010",
				"num_b_100"
			};
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root.FindViewByExId("root_sum_en2_max_num");
			int length = num.ToString().Length;
			for (int i = 0; i < array.Length; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[i]);
				imageView.Show = false;
			}
			// Max level has three slots and uses the "summon_num_b_0" digit keys, so only the
			// lowest three digits show.
			for (int j = 0; j < length; j++)
			{
				if (j >= array.Length)
				{
					break;
				}
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[j]);
				imageView.Show = true;
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_b_0" + num % 10));
				num /= 10;
			}
		}

		/// <summary>
		/// Same digit layout and "summon_num_a_0" keys as SetCost, drawn into the HP container.
		/// </summary>
		public void SetHpNum(int num)
		{
			string[] array = new string[]
			{
				"num_a_000001",
				"num_a_000010",
				"num_a_000100",
				"num_a_001000",
				"num_a_010000",
				"num_a_100000"
			};
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root.FindViewByExId("root_sum_en2_hp_num");
			int length = num.ToString().Length;
			for (int i = 0; i < array.Length; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[i]);
				imageView.Show = false;
			}
			for (int j = 0; j < length; j++)
			{
				if (j >= array.Length)
				{
					break;
				}
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[j]);
				imageView.Show = true;
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_a_0" + num % 10));
				num /= 10;
			}
		}

		/// <summary>
		/// Same digit layout and "summon_num_a_0" keys as SetCost, drawn into the attack container.
		/// </summary>
		public void SetAtkNum(int num)
		{
			string[] array = new string[]
			{
				"num_a_000001",
				"num_a_000010",
				"num_a_000100",
				"num_a_001000",
				"num_a_010000",
				"num_a_100000"
			};
			LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root.FindViewByExId("root_sum_en2_atk_num");
			int length = num.ToString().Length;
			for (int i = 0; i < array.Length; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[i]);
				imageView.Show = false;
			}
			for (int j = 0; j < length; j++)
			{
				if (j >= array.Length)
				{
					break;
				}
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)absoluteLayout.FindViewById(array[j]);
				imageView.Show = true;
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_num_a_0" + num % 10));
				num /= 10;
			}
		}

		public void SetType(LandeLor.Game.BelratorGlobal.emElement type)
		{
			// The element's integer value picks the icon: 3 gives "common_icon_type_l_03" from
			// common_00_pack.
			int num = (int)type;
			LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("root_sum_en2_type");
			imageView.SetTexture(this.uvMan.GetTexUVList("common_00_pack"), this.uvMan.GetUVData("common_icon_type_l_" + num.ToString("D02")));
		}

		public void SetRarityIcon(int rarity, int monster_id)
		{
			// Past this bound check, the number of icons shown comes from the monster's rarity
			// maximum, not from rarity.
			if (rarity > RARITY_MAX)
			{
				return;
			}
			int monsterRarityMax = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetMonsterRarityMax(monster_id);
			// Every icon gets the "summon_rare_00" image. With a maximum of 5, rare1 to rare5 are
			// shown and rare6 to rare9 hidden.
			for (int i = 1; i <= RARITY_MAX; i++)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("root_sum_en2_rare" + i.ToString());
				imageView.SetTexture(this.uvMan.GetTexUVList("summon_03_pack"), this.uvMan.GetUVData("summon_rare_00"));
				if (i > monsterRarityMax)
				{
					imageView.Show = false;
				}
				else
				{
					imageView.Show = true;
				}
			}
		}

		public void SetSkillData(int index, int id)
		{
			// A negative id hides the button with Off instead of filling it.
			if (id < 0)
			{
				this.m_Button[index].Off();
			}
			else
			{
				this.m_Button[index].In();
				string bank;
				string labelPrefix;
				string skillText;
				// Index picks the text bank, label prefix and comment builder. Index 1 with id 42
				// reads label "cm_id_42" from "Cm_name" plus the charge magic comment. Any index
				// other than 0 or 1 is treated as an ability.
				switch (index)
				{
				case 0:
					bank = "Qm_name";
					labelPrefix = "qm_id_";
					skillText = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateQuickMagicComment(id);
					break;
				case 1:
					bank = "Cm_name";
					labelPrefix = "cm_id_";
					skillText = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateChargeMagicComment(id);
					break;
				default:
					bank = "Ab_name";
					labelPrefix = "ab_id_";
					skillText = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CreateAbilityComment(id);
					break;
				}
				this.m_Button[index].SetSkillName(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage(bank, labelPrefix + id.ToString()));
				this.m_Button[index].SetSkillText(skillText);
			}
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			this.m_delegate = clDelegate;
		}

		public bool IsSkipTouch()
		{
			// Reads touch 0 directly through TouchUpdate, independent of the skip button's edge
			// state that DoUpdate uses.
			LanbeTix.TouchInfo touchInfo = LanbeTix.InputManager.Instance.GetTouchInfo(0);
			if (touchInfo != null)
			{
				string text = this.layout.TouchUpdate(touchInfo);
				return text.Equals("skip");
			}
			return false;
		}

		public void DetailShow(bool show)
		{
			// Only direct children of the root are visited. Images and texts toggle Show, while
			// layouts toggle enabled.
			for (int i = 0; i < this.layout.Root.viewCount; i++)
			{
				if (this.layout.Root[i] is LanbeTix.Gfx.ImageView)
				{
					LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)this.layout.Root[i];
					imageView.Show = show;
				}
				else if (this.layout.Root[i] is LanbeTix.Gfx.TextView)
				{
					LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)this.layout.Root[i];
					textView.Show = show;
				}
				else if (this.layout.Root[i] is LanbeTix.Gfx.AbsoluteLayout)
				{
					LanbeTix.Gfx.AbsoluteLayout absoluteLayout = (LanbeTix.Gfx.AbsoluteLayout)this.layout.Root[i];
					// The "skip" layout stays enabled, so the skip button remains usable while the
					// details are hidden.
					if (!absoluteLayout.ID.Equals("skip"))
					{
						absoluteLayout.enabled = show;
					}
				}
			}
			// Skill buttons are separate children, so they are shown with In or hidden with Off
			// here.
			for (int j = 0; j < this.m_Button.Count; j++)
			{
				if (show)
				{
					this.m_Button[j].In();
				}
				else
				{
					this.m_Button[j].Off();
				}
			}
		}
	}
}
