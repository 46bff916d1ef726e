/*
 * A support page with three menu buttons, a notice text and a mailer button, built on
 * clQGuiSupport but with its own child fields and delegates. Awake queues the support layout and
 * calls Loading, which creates the children and starts their loads. IsLoaded reports readiness,
 * and Setting labels the children and adds them to scrspace. DoUpdate sends menu releases to the
 * menu delegate by index and the mailer release to the mailer delegate, then calls AnimeEndFunc on
 * each once the button's animation ends.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiSupportFAQ_00 : clQGuiSupport
	{
		/// <summary>
		/// The base class's fields are private, so these are separate objects. IsLoaded, Loading
		/// and Setting here hide the base versions rather than override them, so a caller holding a
		/// clQGuiSupport reference gets the base methods.
		/// </summary>
		private clQGuiSupportText m_text;
		private clQGuiSupportButton00 m_btn;
		private List<clQGuiSupportButton01>  m_menuBtns;
		
		// 各パーツデリゲート
        private InputDelegate m_btnDelegate;
		private InputDelegate m_mailerDelegate;

		// メーラータイプ
		private int m_mailerType;

		// 退くボタンをタッチしている間だけ入る
		private clQGuiButton			 m_TouchButton;
		
		/// <summary>
		/// Stores the mailer type, which is used only as the argument to the mailer delegate's
		/// AnimeEndFunc.
		/// </summary>
		public clQGuiSupportFAQ_00(int mailerType)
		{
			// どっちのメーラーをとりにいくか
			// 0が不具合を、1がFAQ
			m_mailerType = mailerType;

		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_root_sup_layout";
			info.pack_list.Add ("support_pack");
			bundle_file_info_list.Add (info);

			// Loading runs inside Awake, so the children exist before DoUpdate, IsLoaded or
			// Setting use them.
			Loading();
		}

		protected override void DoUpdate()
		{
			// ルートレイアウトに対してタッチ情報を渡す
			TouchInfo info = InputManager.Instance.GetTouchInfo( 0 );
			
			if( info != null )
			{
				layout.Root.TouchUpdate( info );
			}
			
			switch(m_phase)
			{
			case emPhase.ANIM_IN:
				if(!layout.Root.CheckAnimation())
				{
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				// サポートのメニュ種類分
				for(int i = 0;i < m_menuBtns.Count;i++)
				{
					// Handles a menu button release like the base page: it records the button,
					// turns off touch, plays a sound and passes the index to OffEdgeFunc.
					if(m_menuBtns[i].GetOffEdge())
					{
						m_TouchButton = m_menuBtns[i];
						EnableTouchCheck(false, true );
						m_phase = emPhase.ANIM_TOUCH;
						
						// 効果音再生
						if(m_TouchButton != null)
						{
							GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
						}
						
						// デリゲートを投げる
						if(m_btnDelegate != null)
						{
							m_btnDelegate.OffEdgeFunc(i);
						}
						break;
					}
				}
				// 下部にあるのはメーラーボタン
				if(m_btn.GetOffEdge())
				{
					m_TouchButton = m_btn;
					EnableTouchCheck(false, true );
					m_phase = emPhase.ANIM_TOUCH;
					
					// 効果音再生
					if(m_TouchButton != null)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
					}
					
					// デリゲートを投げる
					if(m_mailerDelegate != null)
					{
						m_mailerDelegate.OffEdgeFunc();
					}
				}
				break;
			case emPhase.ANIM_TOUCH:
				// 押してから
				if(m_TouchButton.IsWaiting())
				{
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;
					
					// 押してから
					int btnIndex = m_menuBtns.FindIndex(
						(clQGuiSupportButton01 obj) =>
						obj == m_TouchButton);

					// 目的の５通りから飛ばす物が違ったので
					// メニューから行くのか、下から行くのか
					if(btnIndex >= 0)
					{
						//　オンエッジでのデリゲート関数発動
						if(m_TouchButton == m_menuBtns[btnIndex])
						{
							if( m_btnDelegate != null )
							{
								// 第一引数:押されたメニューボタン
								m_btnDelegate.AnimeEndFunc(btnIndex);
							}
						}


					}
					// メーラーの送信の場合（その他は下の奴
					else if(m_TouchButton == m_btn)
					{
						if( m_mailerDelegate != null )
						{
							// 第一引数:メーラーの送信のフラグ
							m_mailerDelegate.AnimeEndFunc(m_mailerType);
						}
						
					}
				}
				break;
			}
		}
		
		// サポートの機能を用いる際はこっちを使ってください
		public override void Out()
		{
			if (IsOff()) {
				return;
			}
			// Order differs from the base Out: the remaining children get Out first, then the menu
			// buttons, text and mailer, and only then are these removed from scrspace.
			layout.Root.StartAllAnimGoStop ("en_");	

			// 子供
			for(int i = 0;i < child_list.Count; i++)
			{
				child_list[i].Out();
			}

			// 子供含有
			// サポート変更の子供
			foreach(clQGuiSupportButton01 btn in m_menuBtns)
			{
				btn.Out();
			}
			// テキストの子供
			m_text.Out();
			// メーラーの子供
			m_btn.Out();
			
			// 子レイアウト
			foreach(clQGuiSupportButton01 btnService in m_menuBtns)
			{
				RemoveFromScrollView ("scrspace", btnService, true);
			}
			RemoveFromScrollView ("scrspace", m_text, true);
			RemoveFromScrollView ("scrspace", m_btn, true);
			
			Off ();
		}
		
		// 外部にメニューのデリゲートを設置
		public void SetDelegate(InputDelegate btn,InputDelegate mailer)
		{
			m_btnDelegate = btn;
			
			m_mailerDelegate = mailer;
		}
		
		// ボタンの表示テキスト変更
		public void ChangeMenuTitle(int index,string label)
		{
			// index must be 0 to 2, since Loading creates three buttons.
			m_menuBtns[index].ChangeText(label);
		}
		
		// 読み込み完了
		public bool IsLoaded()
		{
			foreach(clQGuiSupportButton01 btn in m_menuBtns)
			{
				if(!btn.IsReady())
				{
					return false;
				}
			}
			
			// The text and the mailer button must also be ready, as well as all three menu
			// buttons.
			if(!m_text.IsReady()||!m_btn.IsReady())
			{
				return false;
			}
			
			return true;
			
		}
		
		// 先読み用
		public void Loading()
		{
			m_text = new clQGuiSupportText();
			m_btn = new clQGuiSupportButton00();
			
			// サポートに種類はいらないので
			m_menuBtns = new List<clQGuiSupportButton01>();
			
			// Creates three buttons, one for each title Setting assigns.
			m_menuBtns.Add(new clQGuiSupportButton01());
			m_menuBtns.Add(new clQGuiSupportButton01());
			m_menuBtns.Add(new clQGuiSupportButton01());
			
			// 早々にロードしちゃおう
			m_text.Load();
			m_btn.Load();
			
			foreach(clQGuiSupportButton01 btn in m_menuBtns)
			{
				btn.Load();
			}
		}
		
		// 文言の読み込み、設定
		// 文言もらったらボタンを追加して更新..このみたいな関数
		public void Setting()
		{
			// ボタンの文字情報
			ChangeMenuTitle(0,"support_menu_btn_accounting");
			ChangeMenuTitle(1,"support_menu_btn_handingover");
			ChangeMenuTitle(2,"support_menu_btn_etccontact");
			
			// 説明文
			m_text.SetFAQText("support_opinionrequest_txt");
			
			// メーラーボタンのテクスチャ
			// テクスチャ差し替え
			TexUVList uvlist = uvMan.GetTexUVList ( "support_pack" );
			
			// The mailer label is region sup_btntxt_00 of support_pack; clQGuiSupportFAQ_01 uses
			// sup_btntxt_01.
			m_btn.ChangeName(uvlist,uvMan.GetUVData("sup_btntxt_00"));
			
			// 登録
            AddObj(m_menuBtns[0]);
            // Adds the menu buttons first, then the text, then the mailer button, and they appear
            // in that order in scrspace.
            AddObj(m_menuBtns[1]);
            AddObj(m_menuBtns[2]);
			AddObj(m_text);
			AddObj(m_btn);
		}
   }
}
