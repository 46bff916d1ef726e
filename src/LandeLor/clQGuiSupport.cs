/*
 * Shows a support menu of five option buttons and a notice text inside a scroll area named
 * scrspace. The constructor creates the children and starts loading them. IsLoaded reports when
 * all are ready, and Setting fills in their labels and adds them to the scroll area. DoUpdate
 * waits for the intro animation. On a button release it calls OffEdgeFunc with that button's
 * index, and after the press animation it calls AnimeEndFunc with the same index. Out plays the
 * end animation, removes the children and turns the menu off.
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
	public class clQGuiSupport : clQGuiBase
	{
		InputDelegate m_btnDelegate; 
		
		// 5種類を想定
		private List<clQGuiSupportButton01>  m_btns     ;
		private clQGuiSupportText          m_text     ; 

		// 退くボタンをタッチしている間だけ入る
		private clQGuiButton			 m_TouchButton;

		// サポートの表示
		public clQGuiSupport() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
			m_btns = new List<clQGuiSupportButton01>();
			
			// Creates five buttons, one for each label Setting assigns to indexes 0 to 4.
			for(int i = 0;i < 5;i++)
			{
				m_btns.Add(new clQGuiSupportButton01());
            }

			m_text = new clQGuiSupportText();

			// 早々にロードしちゃおう
			foreach(clQGuiSupportButton01 btn in m_btns)
			{
				btn.Load();
			}
			m_text.Load();
		}

		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_root_sup_layout";
			info.pack_list.Add ("support_pack");
			bundle_file_info_list.Add (info);

			AssetBundleFileInfo buttonInfo = new AssetBundleFileInfo();
			buttonInfo.bundle = "Layout_common";
			buttonInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( buttonInfo );
		}

		// タッチ判定
		protected override void DoUpdate()
		{
			// ルートレイアウトに対してタッチ情報を渡す
			TouchInfo info = InputManager.Instance.GetTouchInfo( 0 );
			
			if( info != null )
			{
				// Touch is forwarded before the phase switch, so the layout gets input even during
				// the intro phase.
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
				// サポートの種類分
				for(int i = 0;i < m_btns.Count;i++)
				{
					// The first released button wins and the loop breaks, so only one press is
					// handled per frame. i is the index passed to OffEdgeFunc.
					if(m_btns[i].GetOffEdge())
					{
						m_TouchButton = m_btns[i];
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
				break;
			case emPhase.ANIM_TOUCH:
				// 押してから
				if(m_TouchButton.IsWaiting())
				{
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;

					// 押してから
					int btnIndex = m_btns.FindIndex(
						(clQGuiSupportButton01 obj) =>
						obj == m_TouchButton);

					//　オンエッジでのデリゲート関数発動
					if( m_btnDelegate != null )
					{
						m_btnDelegate.AnimeEndFunc(btnIndex);
					}
				}
				break;
			}
		}
		// サポートの機能を用いる際はこっちを使ってください
		public override void Out()
		{
			// Returns at once if the menu is already off, so a second call does nothing.
			if (IsOff()) {
				return;
			}
			// Starts the end animations with prefix en_. Then Out is called on every button and
			// the text, and they are removed from scrspace before the remaining children get Out
			// and the menu turns off.
			layout.Root.StartAllAnimGoStop ("en_");	
			
			// 子供含有
			// サポート変更の子供
			foreach(clQGuiSupportButton01 btn in m_btns)
			{
				btn.Out();
			}
			// テキストの子供
			m_text.Out();
			
			// 子レイアウト
            foreach (clQGuiSupportButton01 btnService in m_btns)
            {
                RemoveFromScrollView("scrspace", btnService, true);
            }
            RemoveFromScrollView ("scrspace", m_text, true);

			for(int i = 0;i < child_list.Count; i++)
			{
				child_list[i].Out();
			}
			
			Off ();
		}

        public void AddObj( clQGuiBase obj)
		{
			AddInScrollViewY("scrspace",obj);
		}

		public void RemoveObj(clQGuiBase obj)
		{
			RemoveFromScrollView("scrspace",obj,false);
		}

		// 外部にメニューのデリゲートを設置
		public void SetDelegate(InputDelegate btn)
		{
			m_btnDelegate = btn;
		}

		// 読み込み完了
		public bool IsLoaded()
		{
			// Returns true only when every button and the text report IsReady; one child still
			// loading is enough to return false.
			foreach(clQGuiSupportButton01 btn in m_btns)
			{
				if(!btn.IsReady())
				{
					return false;
				}
			}

			if(!m_text.IsReady())
			{
				return false;
			}

			return true;

		}

		// 先読み用
		public void Loading()
		{
			// カテゴリー
			m_btns = new List<clQGuiSupportButton01>();
			// Replaces the button list and the text with new objects and starts their loads.
			// Objects created earlier are no longer held by these fields, so call this before
			// Setting adds anything to scrspace.
			for(int i = 0;i < 5;i++)
			{
				m_btns.Add(new clQGuiSupportButton01());
			}
			
			// 全カテゴリーの下の説明文
			m_text = new clQGuiSupportText();
			// 早々にロードしちゃおう
			foreach(clQGuiSupportButton01 btn in m_btns)
			{
				btn.Load();
			}
			m_text.Load();
		}

		// 文言の読み込み、設定
		// 文言もらったらボタンを追加して更新..このみたいな関数
		public void Setting()
		{
			// サポート
			// 会計
			m_btns[0].ChangeText("support_menu_btn_accounting");
			// 引き継ぎ
			m_btns[1].ChangeText("support_menu_btn_handingover");
			// その他お問い合わせ
			m_btns[2].ChangeText("support_menu_btn_etccontact");
			// ご意見ご要望
			m_btns[3].ChangeText("support_menu_btn_opinionrequest");
			// ユーザーネーム・クレジットカード情報削除
			m_btns[4].ChangeText("support_menu_btn_cashclear");
			// 下の説明文
			m_text.SetFAQText("support_menu_attention");
			
			// 登録	
            AddObj( m_btns[0] );
            // Buttons are added in index order and the text last, and they appear in that order
            // along the vertical scroll.
            AddObj( m_btns[1] );
            AddObj(m_btns[2]);
            AddObj(m_btns[3]);
            AddObj(m_btns[4]);
			AddObj(m_text);
		}
    }
}
