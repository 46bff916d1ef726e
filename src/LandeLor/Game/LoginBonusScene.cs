/*
 * Runs the daily login bonus screen as a state machine that DoUpdate advances once per frame.
 * DoAwake loads the bonus panel and takes exclusive touch priority, then LoginBonusUpdate waits
 * for IsReady, fills up to seven day panels from the global daily bonus list, animates the newly
 * granted bonus, and after a tap shows a popup naming today's and the next bonus. A second popup
 * reports the accumulated login count when that list has entries. Leave clears both global lists,
 * returns touch priority and pops the scene.
 */
namespace LandeLor.Game
{
	public class LoginBonusScene : LocalSceneBase
	{
		private clQGuiBackGroundOverlay	m_qgui_overlay;
		private clQGuiLoginBonus m_qgui_login_bonus;
		private clQGuiPopWin01 m_gui_pop1;

		public int LOCAL {get; set;}

		public LoginBonusScene(LocalSceneList parent) : base(parent)
		{

		}

		/// <summary>
		/// Entry of the global daily bonus list; in state 1 the entry with get_state 2 becomes
		/// today's bonus and the one with get_state 3 becomes the next day's.
		/// </summary>
		public class LoginBonusInfo
{
			public int item_type;
			public int item_id;
			public int item_num;
			public int	get_state;	// 1:受取済み  2:受取可能フラグ１ 3:受取可能フラグ２		
		}

		private LoginBonusInfo m_today_bonus;
		private LoginBonusInfo m_tommorow_bonus;

		/// <summary>
		/// Step of LoginBonusUpdate, reset to 0 by DoUpdate on wake: 0 is setup, 1 and 2 the
		/// reveal, 3, 5 and 6 the bonus popup, 7 and 8 the accumulated popup, and 10 closing.
		/// </summary>
		private int ThisState;

		public override void DoAwake()
		{
			Fps = 300;
			m_qgui_overlay = LanbeTix.Singleton<BelratorGlobal>.Instance.Overlay;
			
			// ポップアップ
			m_gui_pop1 = LanbeTix.Singleton<BelratorGlobal>.Instance.PopWin1;
			
			// ログインボーナス
			m_qgui_login_bonus = new clQGuiLoginBonus(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
			m_qgui_login_bonus.Load();

			// Leave pops this priority again, so the push and the pop stay paired.
			GameManager.Instance.QguiManager.PushTouchPriority(m_qgui_login_bonus.Layer,clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
			GameManager.Instance.LoadingInfo = true;
		}

		//	準備完了
		public override bool IsReady()
		{
			// Polled every frame from state 0; the touch, loading and frame-rate changes below
			// happen only when the base scene and the panel have both loaded.
			if(false==base.IsReady()){
				return false;	// まだ準備が整っていない
			}
			if (false == m_qgui_login_bonus.IsReady())
			{
				return false;	
			}
			// ボタンのタッチを許可
			SetPermitBtnTouch(true);

			GameManager.Instance.LoadingInfo = false;

			Fps = DefaultFps;
			return (true);	
		}

		public override void DoUpdate()
		{
			switch(SceneState){
				case LocalSceneBase.STATE.eState_Awake:
					DoAwake();
					SceneState = LocalSceneBase.STATE.eState_Update;
					ThisState = 0;
					break;	
		
				case LocalSceneBase.STATE.eState_Update:
					LoginBonusUpdate();
					break;
			}
		}

		public void LoginBonusUpdate()
		{
			switch (ThisState)
			{
				case 0:
					if (IsReady() == true)
					{
						m_qgui_overlay.In();

						if (LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist.Count != 0)	// あれば表示
{
							// The panel shows a one-based lap, so m_laps 0 displays lap 1.
							m_qgui_login_bonus.SetLap(LanbeTix.Singleton<BelratorGlobal>.Instance.m_laps + 1);

							int count = LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist.Count;
							// Only the first seven entries fit the panel.
							if (count > 7) count = 7;

							for (int i = 0; i < count; i++)
							{
								LoginBonusInfo data = LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist[i];
								// Type 0 has no item: get_state 0 shows a question mark and any
								// other state a check mark. Types 1 to 3 show the item, and other
								// types leave the panel unchanged.
								switch (data.item_type)
								{
									case 0:
										if (0 == data.get_state)
										{
											m_qgui_login_bonus.Panel[i].SetQuestion();
										}
										else
										{
											m_qgui_login_bonus.Panel[i].SetCheck();
										}
										break;

									case 1:
										m_qgui_login_bonus.Panel[i].SetItemById(data.item_type, data.item_id, data.item_num);
										break;

									case 2:
									case 3:
										m_qgui_login_bonus.Panel[i].SetItemById(data.item_type, data.item_id, data.item_num);
										break;
								}

								// get_state 1 is drawn as already received, without the get
								// animation given to state 2 in the next step.
								if (1 == data.get_state)
								{
									m_qgui_login_bonus.Panel[i].SetDispGet(true);
								}
							}
							m_qgui_login_bonus.In();
							ThisState = 1;
						}
						else
						{
							ThisState = 7;
						}
					}
					break;
		
				case 1:
					// Runs once the intro animation ends; if several entries share state 2 or 3,
					// the last one is kept.
					if (false == m_qgui_login_bonus.IsAnim())
					{
						int count = LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist.Count;
						if (count > 7) count = 7;
	
						for (int i = 0; i < count; i++)
						{
							LoginBonusInfo data = LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist[i];
							if (2 == data.get_state)
							{
								m_qgui_login_bonus.Panel[i].PlayGet();
								m_qgui_login_bonus.Panel[i].SetDispGetAnim(true);
								m_today_bonus = data;
							}
							if (3 == data.get_state)
							{
								m_tommorow_bonus = data;
							}
						}

						ThisState = 2;
					}
					break;
		
				case 2:
					if (true == m_qgui_login_bonus.GetTouch())
					{
						m_qgui_login_bonus.Out();			// 消す
						ThisState = 3;
					}
					break;

				case 3:
					if (false == m_qgui_login_bonus.IsAnim())
					{
						// ポップアップを出す
						string str;

						// Index 6 is the seventh day, so the message names the next lap (m_laps +
						// 2, e.g. 2 when m_laps is 0) instead of tomorrow's bonus. Otherwise,
						// index 2 reports day 3 with today's count and day 4 with tomorrow's
						// count.
						if (LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonusIndex == 6)
						{
							str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Title", "LOGIN_BONUS_0002");
							str = TextReplace3Nums(str, LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonusIndex + 1, m_today_bonus.item_num, LanbeTix.Singleton<BelratorGlobal>.Instance.m_laps + 2);

							string item_str;
							// Type 1 takes its name from the monster table's message id; other
							// types use an Item_name key such as item_2_5 for type 2, id 5.
							if (m_today_bonus.item_type == 1)
							{
								ExcelDataStructure.stMonsterList mdata = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_today_bonus.item_id);
								string msg_id = GetStringFromBytes(mdata.m_name_msg_id);
								item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Monster_name", msg_id);
							}
							else
							{
								item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_" + m_today_bonus.item_type.ToString() + "_" + m_today_bonus.item_id.ToString());
							}

							str = LanbeTix.Singleton<TextReplace>.Instance.Str(str, item_str);
						}
						else
						{
							str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Title", "LOGIN_BONUS_0000");
							str = TextReplace4Nums(str, LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonusIndex + 1, m_today_bonus.item_num, LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonusIndex + 2, m_tommorow_bonus.item_num);

							string today_item_str;
							if (m_today_bonus.item_type == 1)
							{
								ExcelDataStructure.stMonsterList mdata = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_today_bonus.item_id);
								string msg_id = GetStringFromBytes(mdata.m_name_msg_id);
								today_item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Monster_name", msg_id);
							}
							else
							{
								today_item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_" + m_today_bonus.item_type.ToString() + "_" + m_today_bonus.item_id.ToString());
							}

							string tmr_item_str;
							if (m_tommorow_bonus.item_type == 1)
							{
								ExcelDataStructure.stMonsterList mdata = LanbeTix.Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(m_tommorow_bonus.item_id);
								string msg_id = GetStringFromBytes(mdata.m_name_msg_id);
								tmr_item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Monster_name", msg_id);
							}
							else
							{
								tmr_item_str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Item_name", "item_" + m_tommorow_bonus.item_type.ToString() + "_" + m_tommorow_bonus.item_id.ToString());
							}

							str = TextReplace2String(str, today_item_str, tmr_item_str);
						}

						m_gui_pop1.SetText(str);
						m_gui_pop1.In();
						ThisState = 5;
					}
					break;

				case 5:
					// -1 means no popup button is pressed yet; state 6 then waits for the out
					// animation.
					if (m_gui_pop1.GetTouchButton() != -1)
					{
						m_gui_pop1.Out();			// 消す
						ThisState = 6;
					}
					break;

				case 6:
					if (false == m_gui_pop1.IsAnim())
					{
						ThisState = 7;
					}
					break;
				
				case 7:
					// With no accumulated bonus, the overlay fades out and state 10 closes the
					// scene.
					if (LanbeTix.Singleton<BelratorGlobal>.Instance.m_accumLoginBonuslist.Count != 0)	// あれば表示
{
						string str = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage("Title", "LOGIN_BONUS_0001");
						str = TextReplaceNum(str, LanbeTix.Singleton<BelratorGlobal>.Instance.m_AccumulationLoginTimes);

						m_gui_pop1.SetText(str);
						m_gui_pop1.In();
						ThisState = 8;
					}
					else
					{
						m_qgui_overlay.Out();
						ThisState = 10;
					}
					break;
				
				case 8:
					if (m_gui_pop1.GetTouchButton() != -1)
					{
						m_gui_pop1.Out();			// 消す
						m_qgui_overlay.Out();
						ThisState = 10;
					}
					break;

				case 10:
					// Leave waits for both fade-outs so neither is cut off.
					if ((false == m_qgui_overlay.IsAnim()) && (false == m_gui_pop1.IsAnim()))
					{
						Leave();
					}

					break;
			}
		}

		public override void Sleep()
		{
			// Sleep hides the panel and Resume shows it again.
			m_qgui_login_bonus.Off();
		}

		public override void Resume()
		{
			m_qgui_login_bonus.In();
		}
	
		public override void Release()
		{
			if(m_qgui_login_bonus!=null){
				m_qgui_login_bonus.Off();
			}
		}

		public override void Leave()
		{
			// Both global lists are cleared on exit so a later visit does not show this visit's
			// data.
			LanbeTix.Singleton<BelratorGlobal>.Instance.m_dailyLoginBonuslist.Clear();			//念のためクリア
			LanbeTix.Singleton<BelratorGlobal>.Instance.m_accumLoginBonuslist.Clear();			//念のためクリア
			GameManager.Instance.QguiManager.PopTouchPriority();

			Release();
			Parent.PopScene();
		}

		public void SetData()
		{

		}

	}

}	// namespace LandeLor.Game
