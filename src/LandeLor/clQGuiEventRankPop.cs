/*
 * Wraps the event ranking list in an animated popup and manages the list's rows.
 * clQGuiEventRankPop only loads its animated layout and creates the list under "rankbase". The
 * list runs a phase machine in DoUpdate. After the in-animation it enables touch and loops the
 * "lo_" animations; while on, it feeds touch 0 to its layout; after the "en_" animation started by
 * Out, it switches off. Rows are kept both in m_List and in the "listspace" scroll view, and the
 * add, remove and clear methods update both. Scroll positions convert between pixels and row
 * indices using the first row's height.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
		public class clQGuiEventRankPop : clQGuiBase
		{
				private clQGuiEventRankPopList m_List;
				
				public clQGuiEventRankPop()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				//------------------------------------

				public clQGuiEventRankPopList List
				{
						get{ return m_List; }
				}
				
				protected override void Awake()
				{
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_evrank_anim_layout";
								info.anim_list.Add("event_sw_evrank_anim_anim");
								info.pack_list.Add("event_pack");
								AddBundleFileInfo(info);
						}

						// m_List is created here, so List returns null before Awake.
						m_List = new clQGuiEventRankPopList();
						
						AddChild("rankbase", m_List);
				}

		}
		
		
		public class clQGuiEventRankPopList : clQGuiBase
		{
				private LanbeTix.Gfx.TextView m_Announce;
				private LanbeTix.Gfx.ScrollText m_scroll_text;
				
				private System.Collections.Generic.List<clQGuiEventRankListItem> m_List;
				
				private LanbeTix.Gfx.ScrollView m_scrollView = null;
				
				public clQGuiEventRankPopList()
				: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
				{
				}

				protected override void Awake()
				{
						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_event";
								info.layout = "event_sw_evrank_layout";
								info.pack_list.Add("event_pack");
								AddBundleFileInfo(info);
						}

						{
								LandeLor.clQGuiBase.AssetBundleFileInfo info = new LandeLor.clQGuiBase.AssetBundleFileInfo();
								info.bundle = "Layout_common";
								info.pack_list.Add("common_00_pack");
								AddBundleFileInfo(info);
						}
						m_List = new System.Collections.Generic.List<clQGuiEventRankListItem>();
						
				}
				
				protected override void DoUpdate()
				{
						switch(m_phase)
						{
						case emPhase.ANIM_IN:
								// Waits until CheckAnimation returns false before allowing touch
								// and starting the looped "lo_" animations.
								if (!layout.Root.CheckAnimation())
								{
										EnableTouchCheck(true, true);
										layout.Root.StartAllAnimLoop("lo_");
										m_phase = emPhase.ON_00;
								}
								break;

						case emPhase.ON_00:
								{
									// Only touch index 0 is read. When there is no touch, the
									// layout gets no update this frame.
									LanbeTix.TouchInfo info = LanbeTix.InputManager.Instance.GetTouchInfo(0);
									if (info != null)
									{
											layout.Root.TouchUpdate(info);
									}
								}
								break;

						case emPhase.ANIM_EN:
								if (!layout.Root.CheckAnimation())
								{
										Off();
								}
								break;
						}
				}

				public override void Out()
				{
						// Animations are stopped before the IsOff check, so calling Out on a list
						// that is already off still stops them. Otherwise the "en_" animations
						// play once, and DoUpdate calls Off when they end.
						layout.Root.StopAllAnim();
						if (IsOff())
						{
								return;
						}
						layout.Root.StartAllAnimGoStop("en_");
						m_phase = emPhase.ANIM_EN;
				}

				protected override void Initialize()
				{
					m_Announce = (LanbeTix.Gfx.TextView)layout.Root.FindViewById("ev_announce");
					
					// m_scroll_text stays null if "titletxt" is not a ScrollText.
					ViewBase comp = layout.Root.FindViewById("titletxt");
					if (comp is LanbeTix.Gfx.ScrollText)
					{
							m_scroll_text = (LanbeTix.Gfx.ScrollText)comp;
					}
				}
				
				//----------------------------------------------------------------

				public LanbeTix.Gfx.ScrollView GetScrollView()
				{
						// The view is cached once found. If "listspace" is not a ScrollView, null
						// is returned and the lookup repeats on the next call.
						if (m_scrollView == null)
						{
								ViewBase comp = layout.Root.FindViewById("listspace");
								if (comp is LanbeTix.Gfx.ScrollView)
								{
										m_scrollView = (LanbeTix.Gfx.ScrollView)comp;
								}
						}
						return m_scrollView;
				}

				public void SetScrollPos(float itemIndex)
				{
						// Accepts fractional indices from 0 up to, but not including, the row
						// count. An empty list rejects every index, which also keeps m_List[0]
						// below valid. With rows 80 high, index 2.5 sets ScrollPosY to 200.
						if (itemIndex < 0.0f || itemIndex >= (float)m_List.Count)
						{
								return;
						}

						LanbeTix.Gfx.ScrollView sv = GetScrollView();
						if (sv != null)
						{
								float h = m_List[0].GetHeight();
								sv.ScrollPosY = h * itemIndex;
						}
				}
				
				public float GetScrollPos()
				{
						LanbeTix.Gfx.ScrollView sv = GetScrollView();
						if (sv != null && m_List.Count > 0)
						{
								float pixel = sv.ScrollPosY;
								float h = m_List[0].GetHeight();
								// This is the inverse of SetScrollPos: 200 pixels over rows 80
								// high gives 2.5. A zero height or an empty list gives 0.
								return (h > 0.0f) ? (pixel / h) : 0.0f;
						}
						return 0.0f;
				}
				
				public void AddRankingObject(clQGuiEventRankListItem item)
				{
						m_List.Add(item);
						AddInScrollViewY("listspace", item);
				}

				public clQGuiEventRankListItem GetRankingObject(int index)
				{
					if(index < 0 || index >= m_List.Count)
					{
						return null;
					}
					return m_List[index];
				}
				
				public void RemoveRankingObject(clQGuiEventRankListItem item)
				{
						// List.Remove ignores an item that is not in the list, but the scroll view
						// removal is still attempted.
						m_List.Remove(item);
						RemoveFromScrollView("listspace", item, true);
				}

				public void RemoveRankingObject(int index)
				{
						if (index < 0 || index >= m_List.Count)
						{
								return;
						}
						clQGuiEventRankListItem item = m_List[index];
						RemoveRankingObject(item);
				}
				
				public void ClearRankingObject()
				{
						// Rows are removed from the scroll view inside the loop and the list is
						// cleared only afterwards, because changing a List<T> during foreach
						// throws.
						foreach (clQGuiEventRankListItem it in m_List)
						{
								RemoveFromScrollView("listspace", it, true);
						}
						m_List.Clear();
				}

				public void SetAnnounceText(string text)
				{
						m_Announce.Text = text;
				}
				public void SetAnnounceDisp(bool is_disp)
				{
						m_Announce.Show = is_disp;
				}
		}
} 
