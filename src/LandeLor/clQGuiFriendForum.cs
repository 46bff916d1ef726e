/*
 * Runs the forum screen: two list buttons, a "more" button, a send form, and a scroll view named
 * "userforum" into which callers add post panels. Awake queues the screen layout and the common
 * pack, creates the children and attaches them under their layout ids. While in ON_00, DoUpdate
 * forwards touch to the layout. On a button release it disables touch, plays the enter sound,
 * calls the matching delegate's OffEdgeFunc, and waits in ANIM_TOUCH for the button to settle
 * before calling AnimeEndFunc. List buttons report their index; the more button reports with no
 * arguments.
 */
using System;
using System.Collections.Generic;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiFriendForum : clQGuiBase
	{
		/// <summary>
		/// Holds the panels added through AddPanel, in scroll order; the RemovePanel overloads and
		/// ClearPanel keep it in step with the "userforum" scroll view.
		/// </summary>
		private List<clQGuiBase> m_PanelList;

		// 大きなリストボタン
		private List<clQGuiFriendListButton02> m_ButtonList;
		//「送信」フォーム
		private clQGuiSousinForm m_Sousin;
		//「もっと見る」ボタン
		private clQGuiForumMoreButton m_MoreButton;

		private InputDelegate m_ListDelegate;
		private InputDelegate m_MoreDelegate;
		private clQGuiButton m_TouchButton;

		public clQGuiFriendForum(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
			: base(layer)
		{

		}

		public int PanelNum
		{
			get { return m_PanelList.Count; }
		}

		protected override void Awake()
		{
			// Base
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_user_fri";
				fi.layout = "user_fri_root_userforum_layout";
				fi.pack_list.Add("user_fri_pack");
				bundle_file_info_list.Add(fi);
			}
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_common";
				fi.pack_list.Add("common_00_pack");
				bundle_file_info_list.Add(fi);
			}

			// リストボタン.
			m_ButtonList = new List<clQGuiFriendListButton02>();
			// Exactly two list buttons are created; In and SelectUseBtn address them as indices 0
			// and 1, and Awake attaches them as btn_e00 and btn_e01.
			for (int i = 0; i < 2; i++)
			{
				clQGuiFriendListButton02 button = new clQGuiFriendListButton02();
				m_ButtonList.Add(button);
			}

			// もっと見るボタン.
			m_MoreButton = new clQGuiForumMoreButton();

			m_Sousin = new clQGuiSousinForm();

			// ユーザーフォーラムパネル.
			m_PanelList = new List<clQGuiBase>();

			// Children are attached under their layout ids.
			AddChild("btn_e00", m_ButtonList[0]);
			AddChild("btn_e01", m_ButtonList[1]);
			AddChild("btn_more", m_MoreButton);
			AddChild("sousin", m_Sousin);
		}

		protected override void Initialize()
		{
			SetOutScreenUpdateById("mask1", true);
			SetOutScreenUpdateById("mask2", true);

			base.Initialize();
		}

		protected override void DoUpdate()
		{
			switch (m_phase)
			{
				case emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					{
						LanbeTix.TouchInfo touch_info = LanbeTix.InputManager.Instance.GetTouchInfo(0);

						// 通常時
						if (touch_info != null)
						{
							layout.Root.TouchUpdate(touch_info);
						}

						// Buttons are scanned in list order. When the delegate returns true, a
						// later released button overwrites m_TouchButton, so the last one found
						// drives ANIM_TOUCH.
						for (int i = 0; i < m_ButtonList.Count; i++)
						{
							if (m_ButtonList[i].GetOffEdge())
							{
								m_TouchButton = m_ButtonList[i];

								this.EnableTouchCheck(false, true);
								m_phase = emPhase.ANIM_TOUCH;

								if (m_TouchButton != null)
								{
									LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
								}
								if (m_ListDelegate != null)
								{
									// A false return leaves DoUpdate at once and skips the
									// more-button check for this frame; the phase is already
									// ANIM_TOUCH by then.
									if (!m_ListDelegate.OffEdgeFunc(i))
									{
										return;
									}
								}

							}
						}

						if (m_MoreButton.GetOffEdge())
						{
							m_TouchButton = m_MoreButton;

							this.EnableTouchCheck(false, true);
							m_phase = emPhase.ANIM_TOUCH;

							if (m_MoreButton != null)
							{
								LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
							}

							if (m_MoreDelegate != null)
							{
								// A false return only leaves the switch, which is where this case
								// ends anyway.
								if (!m_MoreDelegate.OffEdgeFunc())
								{
									break;
								}
							}
						}
					}

					break;
				case emPhase.ANIM_TOUCH:
					if (m_TouchButton.IsWaiting())
					{
						this.EnableTouchCheck(true, true);
						m_phase = emPhase.ON_00;

						if ( m_TouchButton == m_MoreButton )
						{
							if (m_MoreDelegate != null)
							{
								m_MoreDelegate.AnimeEndFunc();
							}
						}
						else
						{
							if (m_ListDelegate != null)
							{
								// The index is recovered by a reference search, giving 0 or 1 for
								// the list buttons.
								int index = m_ButtonList.FindIndex(obj => obj == m_TouchButton);

								m_ListDelegate.AnimeEndFunc(index);
							}
						}
					}

					break;
			}
		}

		protected override void DoOnGUI()
		{
			// The cast is unchecked, so "userforum" must exist and be a ScrollView.
			ScrollView scrollview = (ScrollView)layout.Root.FindViewById("userforum");
			scrollview.GUIDraw();
		}

		public override void In()
		{
			base.In();

			m_ButtonList[0].ChangeText("fri_btn_a4");
			m_ButtonList[1].ChangeText("fri_btn_a5");
		}

		public void AddPanel(clQGuiBase view)
		{
			AddInScrollViewY("userforum", view);
			m_PanelList.Add(view);
		}

		public void RemovePanel()
		{
			// Removes the most recently added panel; the list must not be empty.
			RemoveFromScrollView("userforum", m_PanelList[m_PanelList.Count - 1], true);
			m_PanelList.RemoveAt(m_PanelList.Count - 1);
		}

		public void RemovePanel(clQGuiBase view)
		{
			RemoveFromScrollView("userforum", view, true);
			m_PanelList.Remove(view);
		}

		public void RemovePanel(int index)
		{
			// Indices past the end are ignored; negative indices are not checked.
			if (index >= m_PanelList.Count)
			{
				return;
			}

			RemoveFromScrollView("userforum", m_PanelList[index], true);
			m_PanelList.RemoveAt(index);
		}

		public void ClearPanel()
		{
			foreach (var panel in m_PanelList)
			{
				RemoveFromScrollView("userforum", panel, true);
			}

			// The list is cleared after the loop because a List cannot be modified while foreach
			// walks it.
			m_PanelList.Clear();
		}

		//**
		//	@brief	送信内容を設定する
		//	@param	txt : 送信内容
		//*
		public void SetSendText(string txt)
		{
			m_Sousin.SetSendText(txt);
		}
		//**
		//	@brief	送信内容を取得する
		//*
		public string GetSendText()
		{
			return m_Sousin.GetSendText();
		}

		public void SetDelegate(
			InputDelegate ListDelegate
			, InputDelegate sendDelegate
			, InputDelegate moreDelegate
			, InputDelegate textDelegate
			)
		{
			// The send and text delegates go to the send form; only the list and more delegates
			// are held here.
			m_ListDelegate = ListDelegate;
			m_MoreDelegate = moreDelegate;

			m_Sousin.SetDelegate( sendDelegate , textDelegate );
		}

		public void EnableTouchBtn(bool flag)
		{
			// Toggles the list buttons, every panel and the send form; the more button is left as
			// it is.
			foreach (var button in m_ButtonList)
			{
				button.EnableTouchCheck(flag, true);
			}

			//panelリストの中身
			foreach (var panel in m_PanelList)
			{
				panel.EnableTouchCheck(flag, true);
			}
			//送信フォーム
			m_Sousin.EnableFormTouchCheck( flag );
		}

		public void SelectUseBtn(bool btn_left, bool btn_right)
		{
			// This only turns buttons off; passing true does not turn a button back on.
			if (btn_left == false)
			{
				m_ButtonList[0].Off();
			}

			if (btn_right == false)
			{
				m_ButtonList[1].Off();
			}
		}
	}
}
