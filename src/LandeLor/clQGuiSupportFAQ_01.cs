/*
 * A single support topic page with a title, a body text and a mailer button in the scroll area.
 * The constructor stores the title and text message keys and the mailer type. Awake queues the
 * layout and calls Loading to create the three children and start loading them. Setting applies
 * the keys and adds the children. DoUpdate sends the mailer button's release to OffEdgeFunc and,
 * once its animation ends, passes the mailer type to AnimeEndFunc.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiSupportFAQ_01 : clQGuiSupport
	{
		// サポートのボタン
		private clQGuiSupportTitle m_title;
		private clQGuiSupportText m_text;
		private clQGuiSupportButton00 m_btn;
		
		// 各パーツデリゲート
		private InputDelegate m_mailerDelegate;
		
		// 押されたら飛ばすラベル
		private string m_menuLabel;
		// 押されたら飛ばすテキストラベル
		private string m_textLabel;

		// メーラータイプ
		private int m_mailerType;
		
		
		public clQGuiSupportFAQ_01(string menuLabel,string textLabel,int mailerType)
		{
			// どっちのメーラを使うか（その他０、ご意見ご要望１）
			m_mailerType = mailerType;
			// 飛ばすメニュー情報
			m_menuLabel = menuLabel;
			// menuLabel becomes the title and textLabel the body; both are applied only in
			// Setting.
			m_textLabel = textLabel;

		}
		
		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_support";
			info.layout = "support_root_sup_layout";
			info.pack_list.Add ("support_pack");
			bundle_file_info_list.Add (info);
			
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
				// Only the mailer button takes input, so m_btn itself is checked in ANIM_TOUCH and
				// no separate pressed-button field is needed.
				if( m_btn.GetOffEdge())
				{
					EnableTouchCheck(false, true );
					m_phase = emPhase.ANIM_TOUCH;
					
					// 効果音再生
					if(m_btn != null)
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
				if(m_btn.IsWaiting())
				{
					// Turns touch back on after the press animation, then hands over the stored
					// mailer type.
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;
					
					//　オンエッジでのデリゲート関数発動
					if( m_mailerDelegate != null )
					{
						m_mailerDelegate.AnimeEndFunc(m_mailerType);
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
			layout.Root.StartAllAnimGoStop ("en_");	
			
			// 子供含有
			// サポートテキスト
			// 全部
			RemoveFromScrollView("scrspace",m_title,true);
			// Unlike the other support pages, the children leave scrspace before their Out calls.
			RemoveFromScrollView("scrspace",m_text,true);
			// メーラーボタン
			RemoveFromScrollView("scrspace",m_btn,true);
			
			m_title.Out();
			m_text.Out();
			m_btn.Out();
			
			// 子レイアウト
			for(int i = 0;i < child_list.Count; i++)
			{
				child_list[i].Out();
			}
			
			Off ();
		}
		
		// 外部にメニューのデリゲートを設置
		public void SetDelegate(InputDelegate mailer)
		{			
			m_mailerDelegate = mailer;
		}

		// 読み込み完了
		public bool IsLoaded()
		{					
			// 表側だけでもチェック
			if(!m_btn.IsReady()||!m_title.IsReady()||!m_text.IsReady())
			{
				// Any one of the three children still loading is enough to return false.
				return false;
			}
			
			return true;
		}
		
		// 先読み用
		public void Loading()
		{
			//メーラーのロード
			m_btn = new clQGuiSupportButton00();
			
			m_title = new clQGuiSupportTitle();
			m_text = new clQGuiSupportText();
			
			m_btn.Load();
			
			m_title.Load();
			m_text.Load();
		}
		
		// 文言の読み込み、設定
		// 文言もらったらボタンを追加して更新..このみたいな関数
		public void Setting()
		{
			// カテゴリ表示
			m_title.SetTitle(m_menuLabel);
			
			// スクロール下の文言
			m_text.SetFAQText(m_textLabel);
			
			// メーラーボタンのテクスチャ
			// テクスチャ差し替え
			TexUVList uvlist = uvMan.GetTexUVList ( "support_pack" );
			
			// Uses label region sup_btntxt_01 of support_pack for the mailer button.
			m_btn.ChangeName(uvlist,uvMan.GetUVData("sup_btntxt_01"));
			
			// 登録
			AddObj(m_title);
			// Order of addition sets the scroll order: title, then text, then mailer button.
			AddObj(m_text);
			AddObj(m_btn);
		}
	}
}
