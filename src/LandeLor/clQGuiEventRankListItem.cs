/*
 * Defines a row of the event ranking list and the medal overlay that rows use. A row loads its own
 * layout, three medal overlays and a character portrait. In Initialize it caches its text views,
 * hides the portrait's checkbox, favorite, status and rarity, and clears HasData. Callers fill the
 * row through the Set methods: text goes straight into views, the rank is drawn from digit
 * sprites, and portrait data goes to clQGuiCharacter. GetHeight exposes the layout height, which
 * the list uses to turn scroll pixels into row indices.
 */
namespace LandeLor
{
		public class clQGuiEventRankListItem : clQGuiBase
		{
				/// <summary>
				/// Number of background frames. SetBaseType accepts only 0 and 1.
				/// </summary>
				private const int BGTYPE_NUM = 2;

				private clQGuiRankDecoration m_RankGold;
				private clQGuiRankDecoration m_RankSilver;
				private clQGuiRankDecoration m_RankBronze;
				private clQGuiCharacter m_Chara;
				private LanbeTix.Gfx.TextView m_Name;
				private LanbeTix.Gfx.TextView m_Level;
				private LanbeTix.Gfx.TextView m_ClearNum;

				private LanbeTix.Gfx.ImageView m_BackGroundView;

				//============================================
				public clQGuiEventRankListItem()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				protected override void Awake()
				{
						m_RankGold = new clQGuiRankDecoration();
						m_RankSilver = new clQGuiRankDecoration();
						m_RankBronze = new clQGuiRankDecoration();
						m_Chara = new clQGuiCharacter();

						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_rank_pl_layout";
								info.pack_list.Add("event_pack");
								AddBundleFileInfo(info);
						}

						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_common";
								info.pack_list.Add("common_00_pack");
								AddBundleFileInfo(info);
						}

						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_rankdeco_1_layout";
								info.pack_list.Add("event_pack");
								m_RankGold.AddBundleFileInfo(info);
						}

						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_rankdeco_2_layout";
								info.pack_list.Add("event_pack");
								m_RankSilver.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_rankdeco_3_layout";
								info.pack_list.Add("event_pack");
								m_RankBronze.AddBundleFileInfo(info);
						}

						// The overlays are attached bronze first and gold last, all under
						// "rankdeco". SetRankDecoration decides which one is on.
						AddChild("rankdeco", m_RankBronze);
						AddChild("rankdeco", m_RankSilver);
						AddChild("rankdeco", m_RankGold);
						AddChild("ch", m_Chara);
				}

				protected override void Initialize()
				{
						SetText("sw_rank_pl_clear", "UI_event", "ev_ran_clear", true);
						
						m_Name = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("name");
						m_Level = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("lv");
						m_ClearNum = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("clear_num");
						m_Chara.SetDispCheckbox(false);
						m_Chara.SetDispFavorite(false);
						m_Chara.HideStatus();
						m_Chara.HideRarity();
						m_BackGroundView = (LanbeTix.Gfx.ImageView)layout.Root.FindViewById("base");
						// Each initialization starts the row without data. HasData is only a flag
						// that callers set and read.
						m_bHasData = false;
				}

				//------------------------------------

				public float GetHeight()
				{
						// clQGuiEventRankPopList uses this as the uniform row height for its
						// scroll math.
						return layout.Root.Height;
				}

				public void SetPlayerName(string name)
				{
						m_Name.Text = name;
				}
				
				public void SetPlayerLevel(string level)
				{
						m_Level.Text = level;
				}

				public void SetClearNum(string num)
				{
						m_ClearNum.Text = num;
				}
				
				/// <summary>
				/// Uses the same digit layout as the past-rank item: nine views hold the number
				/// ones digit first, and num_03 and num_07 act as separators shown for four or more
				/// and seven or more digits. For example, 52034 fills digits 4,3,0,2,5 and shows
				/// num_03 but not num_07. A negative rank shows three "ev_ranknum_11" sprites
				/// instead of digits.
				/// </summary>
				public void SetRank(int ranknum)
				{
						LanbeTix.Gfx.TexUVList uvl = uvMan.GetTexUVList("event_pack");
						string uvd = "ev_ranknum_0";
						string uvd_ue = "ev_ranknum_10";
						string uvd_buttom = "ev_ranknum_11";
						LanbeTix.Gfx.ImageView[] rankarray = new LanbeTix.Gfx.ImageView[9];
						rankarray[0] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_00");
						rankarray[1] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_01");
						rankarray[2] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_02");
						rankarray[3] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_04");
						rankarray[4] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_05");
						rankarray[5] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_06");
						rankarray[6] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_08");
						rankarray[7] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_09");
						rankarray[8] = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_10");
						LanbeTix.Gfx.ImageView rankarray_3 = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_03");
						LanbeTix.Gfx.ImageView rankarray_7 = (LanbeTix.Gfx.ImageView)layout.FindViewById("num_07");

						// Only ranks of 1,000,000,000 and above are clamped, to 999,999,999.
						double getMaxNum = System.Math.Pow(10, 9);
						if (getMaxNum <= ranknum)
						{
								if (ranknum < 0)
								{
										ranknum = 0;
								}
								else
								{
										ranknum = (int)(getMaxNum - 1);
								}
						}

						for (int i = 0; i < 9; ++i)
						{
								if (rankarray[i] != null)
								{
										rankarray[i].IsRender = false;
								}

						}

						if (ranknum < 0)
						{
								rankarray_3.IsRender = false;
								rankarray_7.IsRender = false;
								for (int i = 0; i < 9; ++i)
								{
										rankarray[i].IsRender = i < 3;
										rankarray[i].SetTexture(uvl, uvMan.GetUVData(uvd_buttom));
								}
								return;
						}

						int[] rankcount = new int[9];
						int digit = 1;
						for (int i = 0; i < 9; ++i)
						{
								int place = (int)System.Math.Pow(10, i);
								// suuji is digit i. digit tracks the highest nonzero position, so
								// leading zeros are not drawn but inner zeros are.
								int suuji = (ranknum / place) % 10;
								if (suuji != 0)
								{
										digit = i + 1;
								}
								rankcount[i] = suuji;
						}

						int start = 0;
						rankarray_3.IsRender = digit >= 4;
						rankarray_3.SetTexture(uvl, uvMan.GetUVData(uvd_ue));
						rankarray_7.IsRender = digit >= 7;
						rankarray_7.SetTexture(uvl, uvMan.GetUVData(uvd_ue));

						for (int i = 0; i < digit; ++i)
						{
								rankarray[i + start].IsRender = true;
								rankarray[i + start].SetTexture(uvl, uvMan.GetUVData(uvd + rankcount[i].ToString()));
						}
				}

				/// <summary>
				/// Values other than 1, 2 and 3 turn every overlay off.
				/// </summary>
				public void SetRankDecoration(int type)
				{
						m_RankGold.SetEnable(type == 1);
						m_RankSilver.SetEnable(type == 2);
						m_RankBronze.SetEnable(type == 3);
				}

				//キャラ属性
				public void SetCharaElement(LandeLor.Game.BelratorGlobal.emElement element)
				{
						m_Chara.SetCharaElement(element);
				}
				
				public void SetCharaElementByNum(int element)
				{
						// Only 1 to 4 are accepted; 0, negatives and 5 or more leave the portrait
						// unchanged. The value is narrowed to byte before the enum cast.
						if (element <= 0 || element >= 5)
						{
								return;
						}
						LandeLor.Game.BelratorGlobal.emElement ele = (LandeLor.Game.BelratorGlobal.emElement)((byte)element);
						m_Chara.SetCharaElement(ele);
				}

				//キャラ直テクスチャ
				public void SetCharaTexture(LanbeTix.Gfx.TexUVList uvlist, LanbeTix.Gfx.TexUVData uvdata)
				{
						m_Chara.SetCharaTexture(uvlist, uvdata);
				}

				//キャラ直テクスチャ、ただし、IDから
				public void SetCharaTextureById(int charaId)
				{
						// The remainder folds 9999 to 0, leaves ids below 9999 unchanged and turns
						// 10005 into 6. SetCharaById below passes the id without this step.
						int charaTexId = charaId % 9999;//vcは9998,ダークストーカーは9999だがどっちが使われるかわからないのでここ
						// テクスチャ情報
						m_Chara.SetCharacter(charaTexId);
				}

				//キャラフレーム
				public void SetCharaFrameType(int type)
				{
						m_Chara.SetCharaFrame(type);
				}
				
				//キャラそのもの
				public void SetCharaById(int charaId)
				{
						m_Chara.SetCharacter(charaId);
				}

				//背景枠
				public void SetBaseType(int type)
				{
						if (type < 0 || type >= BGTYPE_NUM)
						{
								return;
						}
						
						// The sprite name is built by appending the type, so type 1 loads
						// "tour_rank_base01".
						m_BackGroundView.SetTexture(uvMan.GetTexUVList("event_pack"), uvMan.GetUVData("tour_rank_base0" + type.ToString()));
				}
				
				public bool HasData
				{
						set{ m_bHasData = value; }
						get{ return m_bHasData; }
				}
				

				public void SetVisible(bool visible)
				{
						// Turns the whole row layout on or off. The row stays in the list either
						// way.
						layout.Root.enabled = visible;
				}

				//============================================

				private bool m_bHasData = false;
		}
		

		/// <summary>
		/// Medal overlay. In starts its in-phase only from fully off, and SetEnable toggles the
		/// layout root.
		/// </summary>
		class clQGuiRankDecoration : clQGuiBase
		{
				public clQGuiRankDecoration()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				public override void In()
				{
						// Ignored unless the overlay is fully off, so repeated In calls do
						// nothing. Otherwise the game object is activated and drawing is enabled
						// before the phase moves to ANIM_IN.
						if(m_phase != emPhase.OFF_00)
						{
								return;
						}
						
						layout.Root.SetActiveGameObject(true);
						LayoutDraw = true;

						m_phase = emPhase.ANIM_IN;
				}

				public void SetEnable(bool is_enable)
				{
						layout.Root.enabled = is_enable;
				}
		}

}
