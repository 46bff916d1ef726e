/*
 * Runs the event ranking popup. It holds daily and all-time toggle tabs, the rank buttons m_Top,
 * m_MyRank and m_BorderRank, add and subtract buttons, previous and next page buttons, a page
 * label and a nested clQGuiEventRankPop that owns the row list. Awake creates each child and gives
 * it bundle info before AddChild attaches it under a name such as "btn_d_0". Initialize then sets
 * each button's label and finds the page label. The class does not react to input itself: a caller
 * polls the IsPush methods, which forward GetOffEdge from the matching button, and sends state
 * back through the Set methods.
 */
using System.Collections.Generic;

using LandeLor.Game.Common;


namespace LandeLor
{
		public class clQGuiEventRank : clQGuiBase
		{
				/// <summary>
				/// Owns the ranking list. Info and List expose it so that callers can fill rows
				/// directly.
				/// </summary>
				private clQGuiEventRankPop m_Info;

				private clQGuiEventPartsToggleButtonLeftLarge m_DailyRank;
				private clQGuiEventPartsToggleButtonRightLarge m_AllTimeRank;

				private clQGuiEventRankButtonD m_Top;
				private clQGuiEventRankButtonD m_MyRank;
				private clQGuiEventRankButtonD m_BorderRank;

				private clQGuiEventRankButtonE m_AddRank;
				private clQGuiEventRankButtonE m_SubRank;

				private clQGuiButton m_NextPage;
				private clQGuiButton m_PrevPage;
				
				private LanbeTix.Gfx.TextView m_NowPage;
				
//========================
				public clQGuiEventRank()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
				{
				}
	
				public clQGuiEventRankPop Info
				{
					get {
						return m_Info;
					}
				}

				/// <summary>
				/// Reaches through to the popup's list, which stays null until the popup's own
				/// Awake has run.
				/// </summary>
				public clQGuiEventRankPopList List
				{
					get {
						return m_Info.List;
					}
				}

				protected override void Awake()
				{
						m_DailyRank     = new clQGuiEventPartsToggleButtonLeftLarge();
						m_AllTimeRank = new clQGuiEventPartsToggleButtonRightLarge();

						m_Top               = new clQGuiEventRankButtonD();
						m_MyRank        = new clQGuiEventRankButtonD();
						m_BorderRank = new clQGuiEventRankButtonD();

						m_SubRank = new clQGuiEventRankButtonE();
						m_AddRank = new clQGuiEventRankButtonE();

						// The page buttons are plain clQGuiButton instances on the default layer.
						// Their look comes from the f-button layout attached below.
						m_PrevPage = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
						m_NextPage = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );

						// ポップアップすげ替え
						m_Info = new clQGuiEventRankPop();
						
						AddChild("evrank", m_Info);
						
						// このレイアウトに必要なもろもろ
						{
								// The root entry carries an animation list as well as the layout
								// and pack.
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_root_evrank_layout";
								info.anim_list.Add("event_root_evrank_anim");
								info.pack_list.Add("event_pack");
								AddBundleFileInfo(info);
						}

						{
								// m_Top, m_MyRank and m_BorderRank share one layout and one
								// animation, so only SetTextType in Initialize tells them apart.
								// The same holds for the two e buttons and the two f buttons
								// below.
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_ev_btn_d_anim_layout";
								info.anim_list.Add("event_sw_ev_btn_d_anim_anim");
								info.pack_list.Add("event_pack");
								m_Top.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_ev_btn_d_anim_layout";
								info.anim_list.Add("event_sw_ev_btn_d_anim_anim");
								info.pack_list.Add("event_pack");
								m_MyRank.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_ev_btn_d_anim_layout";
								info.anim_list.Add("event_sw_ev_btn_d_anim_anim");
								info.pack_list.Add("event_pack");
								m_BorderRank.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_ev_btn_e_anim_layout";
								info.anim_list.Add("event_sw_ev_btn_e_anim_anim");
								info.pack_list.Add("event_pack");
								m_AddRank.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_ev_btn_e_anim_layout";
								info.anim_list.Add("event_sw_ev_btn_e_anim_anim");
								info.pack_list.Add("event_pack");
								m_SubRank.AddBundleFileInfo(info);
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info2 = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info2.bundle = "Layout_event";
								info2.layout = "event_sw_ev_btn_f_anim_layout";
								info2.anim_list.Add("event_sw_ev_btn_f_anim_anim");
								info2.pack_list.Add("event_pack");
								m_PrevPage.AddBundleFileInfo( info2 );
						}
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info2 = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info2.bundle = "Layout_event";
								info2.layout = "event_sw_ev_btn_f_anim_layout";
								info2.anim_list.Add("event_sw_ev_btn_f_anim_anim");
								info2.pack_list.Add("event_pack");
								m_NextPage.AddBundleFileInfo( info2 );
						}
						AddChild("btn_c_0", m_DailyRank);
						AddChild("btn_c_1", m_AllTimeRank);
						AddChild("btn_d_0", m_Top);
						AddChild("btn_d_1", m_MyRank);
						AddChild("btn_d_2", m_BorderRank);
						// m_AddRank is attached at "btn_e_1" even though it is created after
						// m_SubRank. Initialize gives it label key "evran_btn_e_0".
						AddChild("btn_e_1", m_AddRank);
						AddChild("btn_e_0", m_SubRank);
						AddChild("btn_f_0", m_PrevPage);
						AddChild("btn_f_1", m_NextPage);
				}
				
				/// <summary>
				/// Each number selects a label. For the d and e buttons the mapping is in their
				/// SetTextType below; the toggle classes interpret their own values.
				/// </summary>
				protected override void Initialize()
				{
						// ボタンのテキストを入れる
						m_DailyRank.SetTextType(4);
						m_AllTimeRank.SetTextType(3);
						m_Top.SetTextType(1);
						m_MyRank.SetTextType(0);
						m_BorderRank.SetTextType(2);
						m_AddRank.SetTextType(0);
						m_SubRank.SetTextType(1);
						// Found by extended id rather than plain id. m_NowPage stays null until
						// this line runs, so SetPageText needs Initialize first.
						m_NowPage = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_num_txt_num_txt");
						
				}
	
				public void OutList()
				{
						m_Info.Out();
				}
				public void InList()
				{
						m_Info.In();
				}

				public void SetPageText(string text)
				{
					 m_NowPage.Text = text;
				}
				
				// ランキングタイプ
				public bool IsPushDailyRank()
				{
						// Each IsPush method only forwards the child's GetOffEdge, so the caller
						// must poll it.
						return m_DailyRank.GetOffEdge();
				}
				
				public void SetActiveDaily(bool is_active)
				{
						m_DailyRank.SetActive(is_active);
				}
				public void SetToggleDaily(bool is_selected)
				{
						// The toggle takes an int state: true maps to 1 and false to 0.
						m_DailyRank.SetToggleState(is_selected ? 1 : 0);
				}

				public bool IsPushAllTimeRank()
				{
						return m_AllTimeRank.GetOffEdge();
				}
				
				public void SetActiveAllTime(bool is_active)
				{
						m_AllTimeRank.SetActive(is_active);
				}
				public void SetToggleAllTime(bool is_selected)
				{
						m_AllTimeRank.SetToggleState(is_selected ? 1 : 0);
				}

				// 基準順位のランキング
				public bool IsPushTopRank()
				{
						return m_Top.GetOffEdge();
				}
				public bool IsPushMyRank()
				{
						return m_MyRank.GetOffEdge();
				}
				public bool IsPushBorderRank()
				{
						return m_BorderRank.GetOffEdge();
				}

				// 足し算
				public bool IsPushAddRank()
				{
						return m_AddRank.GetOffEdge();
				}
				// 引き算
				public bool IsPushSubRank()
				{
						return m_SubRank.GetOffEdge();
				}


				// ページ移動
				public bool IsPushPrevPage()
				{
						return m_PrevPage.GetOffEdge();
				}

				public bool IsPushNextPage()
				{
						return m_NextPage.GetOffEdge();
				}
		}

		/// <summary>
		/// Rank button whose label is either an image, "btntxt", or a text view, "d_txt".
		/// SetTextType turns on one of the two.
		/// </summary>
		class clQGuiEventRankButtonD : clQGuiButton
		{
				public clQGuiEventRankButtonD()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				public void SetTextType(int type)
				{
						// Types 0 and 1 show the image with sprite "ev_btn_dtxt_00" or
						// "ev_btn_dtxt_01". Type 2 shows the text view filled from key
						// "evran_btn_d_0". Any other type leaves both views as they were. The
						// views are looked up on each call, so the layout must already be loaded.
						switch(type)
						{
						case 0:
								layout.Root.FindViewById("btntxt").enabled = true;
								layout.Root.FindViewById("d_txt").enabled = false;
								ChengeTexture("btntxt", "event_pack", "ev_btn_dtxt_00");
								break;
						case 1:
								layout.Root.FindViewById("btntxt").enabled = true;
								layout.Root.FindViewById("d_txt").enabled = false;
								ChengeTexture("btntxt", "event_pack", "ev_btn_dtxt_01");
								break;
						case 2:
								layout.Root.FindViewById("btntxt").enabled = false;
								layout.Root.FindViewById("d_txt").enabled = true;
								SetText("sw_ev_btn_d_d_txt", "UI_event", "evran_btn_d_0", true);
								break;
						}
				}
		}
    
		/// <summary>
		/// Button with a single text label. Types 0 and 1 pick key "evran_btn_e_0" or
		/// "evran_btn_e_1", and other values change nothing.
		/// </summary>
		class clQGuiEventRankButtonE : clQGuiButton
		{
				public clQGuiEventRankButtonE()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				public void SetTextType(int type)
				{
						switch(type)
						{
						case 0:
								SetText("sw_ev_btn_e_e_txt", "UI_event", "evran_btn_e_0", true);
								break;
						case 1:
								SetText("sw_ev_btn_e_e_txt", "UI_event", "evran_btn_e_1", true);
								break;
						}
				}
		}
}
