/*
 * Shows the event ranking result popup from the result bundle. It holds a nested
 * clQGuiEventRankResultPop for the rank, clear count, announcement and button, plus three
 * indicators for rank up, down and keep. Most methods forward straight to the nested popup. In
 * acts only once this screen is in phase ON_00, and PlayRankInfo plays a single indicator once.
 */
using LandeLor.Game.Common;

namespace LandeLor
{
		public class clQGuiEventRankResult : clQGuiBase
		{
				private clQGuiEventRankResultPop m_info;
				
				private clQGuiEventRankResultRankUp m_RankUp;
				private clQGuiEventRankResultRankDown m_RankDown;
				private clQGuiEventRankResultRankKeep m_RankKeep;

				private LanbeTix.Gfx.TextView m_Title;
//========================
				public clQGuiEventRankResult()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
				{
				}
	
				protected override void Awake()
				{
					{
						LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
						info.bundle = "Layout_result";
						info.layout = "result_root_toubatu_ev_layout";
						info.anim_list.Add("result_root_toubatu_ev_anim");
						info.pack_list.Add("result_pack");
						AddBundleFileInfo(info);
					}

					m_info = new clQGuiEventRankResultPop();

					m_RankUp = new clQGuiEventRankResultRankUp();
					m_RankDown = new clQGuiEventRankResultRankDown();
					m_RankKeep = new clQGuiEventRankResultRankKeep();
					
					AddChild("rankup", m_RankUp);
					AddChild("rankdown", m_RankDown);
					AddChild("rankkeep", m_RankKeep);
					
					AddChild("tour_pop", m_info);
				}
				protected override void Initialize()
				{
						m_Title = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_areaname_areaname");
				}

				//------------------------------------
				public void SetTitle(string text)
				{
						m_Title.Text = text;
				}
				

				public void In(int no)
				{
						// Does nothing unless this screen is already fully on. A no of 2 also
						// plays the root "in_2" animation, and every accepted call passes no on to
						// the popup.
						if(m_phase != emPhase.ON_00)
						{
								return;
						}
						
						if(no == 2)
						{
								layout.Root.StartAllAnimGoStop("in_2");
						}

						m_info.In(no);
				}

				public void PlayRankInfo(int type)
				{
					// 0 plays the up indicator, 1 the down indicator and 2 the keep indicator,
					// with nouse cleared first. Any other value plays nothing.
					switch(type)
					{
					case 0:
						m_RankUp.nouse = false;
						m_RankUp.OneShot();
						break;
					case 1:
						m_RankDown.nouse = false;
						m_RankDown.OneShot();
						break;
					case 2:
						m_RankKeep.nouse = false;
						m_RankKeep.OneShot();
						break;
					}
				}
				

				public void SetRankNum(int rank)
				{
					m_info.SetRankNum(rank);
				}

				public void SetAnnounceText(string text)
				{
					m_info.SetAnnounceText(text);
				}

				public void SetClearNum(string text)
				{
					m_info.SetClearNum(text);
				}
				
				public bool IsPushButton()
				{
					return m_info.IsPushButton();
				}

		/// <summary>
		/// The number always goes to the down indicator, whichever indicator PlayRankInfo later
		/// plays.
		/// </summary>
		public void SetMovedRankNum(int num)
		{
			m_RankDown.SetRankNum(num);
		}

		}
		
		public class clQGuiEventRankResultRankUp : clQGuiBase
		{
				public clQGuiEventRankResultRankUp()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}
				protected override void Awake()
				{
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_result";
								info.layout = "result_sw_touev_rankup_layout";
								info.anim_list.Add("result_sw_touev_rankup_anim");
								info.pack_list.Add("result_pack");
								AddBundleFileInfo(info);
						}
						// The indicator starts with nouse set, and PlayRankInfo clears it before
						// OneShot.
						nouse = true;
				}

				/// <summary>
				/// Overridden with an empty body, so calling In shows nothing. This indicator
				/// appears through OneShot instead.
				/// </summary>
				public override void In()
				{
				}
		}
		
}
