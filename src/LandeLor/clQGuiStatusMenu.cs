/*
 * Runs a player status screen: texts for the player and a character, three ability lines, follow,
 * block and comment buttons, and a scrolling list of panels. Awake queues the status and common
 * assets and attaches every child, so the setters below depend on it having run. DoUpdate is a
 * phase machine. It waits for the intro animation. When a button is released, it turns off touch,
 * plays a sound and calls that button's delegate OffEdgeFunc. Once the press animation ends, it
 * turns touch back on and calls AnimeEndFunc.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;
using LandeLor.Game.Button;

namespace LandeLor
{
	public class clQGuiStatusMenu : clQGuiBase
	{
		// ボタンなど
		private clQGuiStatusBlockButton   m_blockButton  ;
		private clQGuiStatusFollowButton  m_followButton ;
		private clQGuiStatusCommentButton m_comButton    ;

		// 能力バー
		private List<clQGuiAbilityBar>	  m_ability = null;

		// デリゲート
		private InputDelegate 			 m_followDelegate;		// フォローボタン用
		private InputDelegate            m_blockDelegate ;		// ブロックボタン用
		private InputDelegate			 m_comDelegate   ;		// 一言コメント用
		private InputDelegate			 m_forumDelegate ;		// 掲示板ボタン用

		// 退くボタンをタッチしている間だけ入る
		private clQGuiButton			 m_PushButton;

		// キャラクター表示
		private clQGuiCharacter			 m_chara = null;

		// 一言コメント画面を表示させる条件用
		// 他のプレイヤーのメニューを選択した際はfalse
		private bool					m_bEnabledComView = false;
		
		public clQGuiStatusMenu() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		// ユーザー状態
		protected override void Awake()
		{
			// Queues two asset entries: the status layout with its pack, and a pack-only entry for
			// the common bundle.
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_status";
			info.layout = "status_root_status_layout";
			info.pack_list.Add ("status_pack");	
			bundle_file_info_list.Add (info);

			AssetBundleFileInfo buttonInfo = new AssetBundleFileInfo();
			buttonInfo.bundle = "Layout_common";
			buttonInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( buttonInfo );

			// ボタン
			m_blockButton	= new clQGuiStatusBlockButton ();
			m_followButton	= new clQGuiStatusFollowButton();
			m_comButton		= new clQGuiStatusCommentButton();

			// キャラクター
			m_chara = new clQGuiCharacter();

			// 能力
			m_ability = new List<clQGuiAbilityBar>();
			// Creates exactly three ability bars; ChangeAbilityText and DebugChangeAbilityText
			// ignore any index of 3 or more.
			m_ability.Add( new clQGuiAbilityBar() );
			m_ability.Add( new clQGuiAbilityBar() );
			m_ability.Add( new clQGuiAbilityBar() );

			// The strings are the child names given to AddChild. The ability bars go in list
			// order, so m_ability[0] is abi1 and m_ability[2] is abi3.
			AddChild ( "btn_fl", m_followButton );
			AddChild ( "btn_bl", m_blockButton );
			AddChild ( "btn_com", m_comButton );
			AddChild ( "ch", m_chara );
			AddChild ( "abi1", m_ability[0] );
			AddChild ( "abi2", m_ability[1] );
			AddChild ( "abi3", m_ability[2] );

			// 一言コメント画面を表示させる条件用
			m_bEnabledComView = true;

			// 背景にキャラクターを表示するためキャラクターのロードを行わない
			m_chara.NoUseLoading();
		}

		// 呼ばれるたびにタッチの判定を行っている
		protected override void DoUpdate()
		{
			switch(m_phase)
			{
			case emPhase.ANIM_IN:
				// ANIM_IN waits until the root layout has no running animation. Then it turns on
				// touch, starts the looping animations with prefix lo_, and moves to ON_00.
				if(!layout.Root.CheckAnimation())
				{
					EnableTouchCheck(true,true);
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:

				// ルートレイアウトに対してタッチ情報を渡す
				TouchInfo info = InputManager.Instance.GetTouchInfo( 0 );

				if( info != null )
				{
					layout.Root.TouchUpdate( info );
				}

				// タッチ判定（フォロー）
				if( m_followButton.GetOffEdge() && m_followButton.IsEnableDelegate == true )
				{
					m_PushButton = m_followButton;
					EnableTouchCheck(false, true );
					// Turns off touch for this menu and for the main menu while the press
					// animation plays. ANIM_TOUCH later turns touch back on for this menu only.
					BelratorGlobal.Instance.MainMenu.EnableTouchCheck(false,true);
					m_phase = emPhase.ANIM_TOUCH;
					
					// 決定音再生
					if(m_PushButton != null)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
					}
					
					// デリゲートを投げる(フォロー系)
					if(m_followDelegate != null)
					{
						// A false result returns at once. The phase is already ANIM_TOUCH and
						// nothing follows the switch, so the frame ends the same way the break
						// would end it.
						if(m_followDelegate.OffEdgeFunc())
						{
							
						}
						else
						{
							return;
						}
					}
				}
				// ブロック
				else if( m_blockButton.GetOffEdge() && m_blockButton.IsEnableDelegate == true )
				{
					// Follows the same steps as follow, with the block button's own
					// IsEnableDelegate gate and delegate.
					m_PushButton = m_blockButton;
					EnableTouchCheck(false, true );
					BelratorGlobal.Instance.MainMenu.EnableTouchCheck(false,true);
					m_phase = emPhase.ANIM_TOUCH;
					
					// 決定音再生
					if(m_PushButton != null)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
					}
					
					// デリゲートを投げる(ブロック系)
					if(m_blockDelegate != null)
					{
						if(m_blockDelegate.OffEdgeFunc())
						{
							
						}
						else
						{
							return;
						}
					}
				}

				// 一言コメント画面へ
				else if( m_comButton.GetOffEdge() )
				{
					// The comment button has no IsEnableDelegate gate and leaves the main menu's
					// touch on, unlike follow and block.
					m_PushButton = m_comButton;
					EnableTouchCheck(false, true );
					m_phase = emPhase.ANIM_TOUCH;
					
					// 決定音再生
					if(m_PushButton != null)
					{
						GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
					}
					
					// デリゲートを投げる
					if(m_comDelegate != null)
					{
						if(m_comDelegate.OffEdgeFunc())
						{
							
						}
						else
						{
							return;
						}
					}
				}
				break;
			case emPhase.ANIM_TOUCH:
				// 押してから
				if(m_PushButton.IsWaiting())
				{
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;

					//　オンエッジでのデリゲート関数発動
					if(m_followDelegate != null || m_blockDelegate != null || m_comDelegate != null || m_forumDelegate != null)
					{
						// The pressed button decides which delegate gets AnimeEndFunc. Follow and
						// block pass their IsLight state, then clear IsEnableDelegate. A second
						// press of the same button is then ignored until EnbaleFollowBtnDelegate
						// or EnableBlockBtnDelegate is called.
						if(m_PushButton == m_followButton)
						{
							if(m_followDelegate != null) m_followDelegate.AnimeEndFunc(m_followButton.IsLight);
							m_followButton.IsEnableDelegate = false;
						}
						else if(m_PushButton == m_blockButton)
						{
							if(m_blockDelegate != null) m_blockDelegate.AnimeEndFunc(m_blockButton.IsLight);
							m_blockButton.IsEnableDelegate = false;
						}
						// 他のプレイヤーへ通信は行わない
						else if(m_PushButton == m_comButton)
						{
							// The comment delegate gets AnimeEndFunc with no argument, and its
							// button stays pressable.
							if(m_comDelegate != null) m_comDelegate.AnimeEndFunc();
						}
					}
				}
				break;
			}
		}

		// ユーザーレベル変更
		public void ChangePlayerLevel(int lv)
		{
			string msg = MessageManager.Instance.GetMessage("T_my_menu", "mm_cmn_user_lv");
			// TextReplace.Num puts the level number into the template from bank T_my_menu; level
			// 12 becomes 12 in the template's number slot.
			string text = TextReplace.Instance.Num(msg, lv);
			SetText( "root_status_pl_lv" , text ,true,false);
		}

		// ユーザー名変更
		public void ChangePlayerName(string name)
		{
			TextView txtView = (TextView) layout.FindViewByExId("root_status_pl_name");

			// Divides the view width by the character count; a width of 200 with 10 characters
			// gives 20. When that is below the text size, the fourth SetText argument is true,
			// otherwise false.
			float widthPerChar = txtView.Width / name.Length;
			// 横幅にすっぽり収まる
			if(widthPerChar < txtView.TextSize)
			{
				SetText( "root_status_pl_name" , name ,false,true);
			}
			else
			{
				SetText( "root_status_pl_name" , name ,false,false);
			}
		}

		// ユーザーコード変更
		public void ChangePlayerCode(string code)
		{
			SetText( "root_status_pl_code" , code ,true,false);
		}

		// 一言コメント変更
		public void ChangePlayerIntroduction(string intro)
		{
			SetText( "root_status_pl_msg" , intro ,true,false);
		}
		
		// プレイヤー情報一括変更
		public void ChangePlayerInfo(int lv,string name,string code,string intro)
		{
			// Each call writes a different view, so the order of these four calls does not change
			// the result.
			ChangePlayerLevel(lv);
			ChangePlayerName(name);
			ChangePlayerCode(code);
			ChangePlayerIntroduction(intro);
		}

		// キャラクターテクスチャ変更
		public void ChangeCharaTexture(TexUVList list,TexUVData data)
		{
			m_chara.SetCharaTexture(list,data);
		}

		// レアリティ変更
		public void SetCharaInfo(int rairity)
		{
			// Sets the rarity and hides the checkbox and favourite markers on the character.
			m_chara.SetRarity(rairity);
			m_chara.SetDispCheckbox(false);
			m_chara.SetDispFavorite(false);
		}
		
		// キャラレベル変更
		public void ChangeCharaLevel(int lv)
		{
			string msg = MessageManager.Instance.GetMessage("T_my_menu", "mm_status_monster_lv");
			string text =  TextReplace.Instance.Num(msg, lv);
			SetText( "root_status_ch_lv" , text ,true,false);
		}
		
		// キャラ体力変更
		public void ChangeCharaHp(int hp)
		{
			string msg = MessageManager.Instance.GetMessage("T_my_menu", "mm_status_monster_lbl_hp");
			SetText( "root_status_ch_hp" , msg ,true,false);
			// {0,7} right-aligns the number in a field seven characters wide, so 1234 becomes
			// three spaces then 1234. Numbers longer than seven digits are not cut.
			SetText( "root_status_ch_hp_num" , string.Format("{0,7}", hp) ,true,false);
		}
		
		// キャラ攻撃力変更
		public void ChangeCharaAttack(int atk)
		{
			string msg = MessageManager.Instance.GetMessage("T_my_menu", "mm_status_monster_lbl_atk");
			SetText( "root_status_ch_atk" , msg ,true,false);
			SetText( "root_status_ch_atk_num" , string.Format("{0, 7}", atk) ,true,false);
		}
		
		// キャラ情報一括変更
		public void ChangeCharaInfo(string texBank,string texKey,int lv,int hp,int atk)
		{
			// Sets only the level, HP and attack texts; the character image is set through
			// ChangeCharaTexture.
			ChangeCharaLevel(lv);
			ChangeCharaHp(hp);
			ChangeCharaAttack(atk);
		}

		// フォローの光状態
		public void SetFollowState(bool flag)
		{
			// 光点しているかどうかで分ける
			m_followButton.IsLight = flag;
			// IsLight is stored first because ANIM_TOUCH passes it to the follow delegate's
			// AnimeEndFunc after a press.
			m_followButton.ChangeBtnImage(flag);
		}
		// ブロックの光状態
		public void SetBlockState(bool flag)
		{
			// 光点しているかどうかで分ける
			m_blockButton.IsLight = flag;
			// IsLight is kept here too, for the block delegate's AnimeEndFunc.
			m_blockButton.ChangeBtnImage(flag);
		}
		// 一言コメントテクスチャ変更
		public void ChangeComButtonTexture(string bank,string key)
		{
			m_comButton.ChangeTexture(bank,key);
		}

		// ログインユーザー以外にはコメントボタンは表示しない
		public void SetComButtonNoUse()
		{
			m_comButton.nouse = true;
		}
		
		// ログインユーザーでないならば、コードを表示しない
		public void SetCodeNoUse()
		{
			// Hides both the code text and its base frame. Each id is dereferenced directly, so
			// the layout must contain both.
			layout.Root.FindViewByExId ("root_status_pl_code_base").Show = false;
			layout.Root.FindViewByExId ("root_status_pl_code").Show = false;
		}

		// ボタンを使用するかどうか
		// Typeは1が他プレイヤーステータス、2がログインユーザーステータス
		public void SelectStatusType(int type)
		{
			// 自分ではないので、使用しない
			if(type == 1)
			{
				// Only type 1 hides follow and block. Every other value, not just 2, takes the
				// else branch and hides the code and the comment button.
				m_followButton.nouse = true;
				m_blockButton.nouse = true;
			}
			// それ以外はコードとコメントボタンを使用しない
			else
			{
				SetCodeNoUse();
				m_comButton.nouse = true;
			}
		}

		// 一言コメントボタン、中央通信コメント表示
		public void ShowCommentView(bool flag)
		{
			// 表示を行えるようにする（ボタン使用可能状態）
			if(flag == true)
			{
				// A true flag passes false as the first EnableTouchCheck argument to the comment
				// button and the main menu, and a false flag passes true. m_bEnabledComView
				// records the flag as given.
				m_comButton.EnableTouchCheck(false,true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(false,true);
				m_bEnabledComView = true;
			}
			// 表示を行えないようにする（ボタン使用不可）
			else
			{
				m_comButton.EnableTouchCheck(true,true);
				BelratorGlobal.Instance.MainMenu.EnableTouchCheck(true,true);
				m_bEnabledComView = false;
			}
		}

		// 中央通信コメント
		public void SetCommentViewText(string txt)
		{
		}

		// 能力値テキスト変更（テキストメッセージをもらったところからkeyで引いてください
		public void ChangeAbilityText(int index,string bank,string key)
		{
			// Indexes of 3 or more return silently; 0 to 2 reach abi1 to abi3.
			if(index >= m_ability.Count)
			{
				return;
			}

			m_ability[index].ChangeText(bank,key);
		}

		// デバッグ用
		public void DebugChangeAbilityText(int index,string text)
		{
			if(index >= m_ability.Count)
			{
				return;
			}

			m_ability[index].DebugChangeText(text);
		}

		// パネルの登録
		public void AddPanel(clQGuiBase panel)
		{
			// Panels go into the vertical scroll view named list, in the order they are added.
			AddInScrollViewY("list",panel);
		}

		// パネルの削除
		public void RemovePanel(clQGuiBase panel)
		{
			RemoveFromScrollView("list",panel,true);
		}

		// 外部にキャラクター詳細デリゲートを持たせる
		public void SetDelegate(	InputDelegate followDelegate
		                        	, InputDelegate blockDelegate
		                        	, InputDelegate comDeletgate
		                        	, InputDelegate okDelegate
		                        	, InputDelegate backDelegate
		                        	, InputDelegate textDelegate)
		{
			// フォロー
			m_followDelegate = followDelegate;
			// ブロック
			m_blockDelegate = blockDelegate;
			// 一言コメント（値は返さず継続して使用は行える状態）
			m_comDelegate = comDeletgate;
		}

		// 一言コメントの変更
		public void SetCommentText(string txt)
		{
			// テキスト更新
			ChangePlayerIntroduction(txt);
		}

		// 一言コメントの取得
		public string GetCommentText()
		{
			// Returns the text of the intro view, or an empty string when the id does not resolve
			// to a TextView.
			ViewBase commentView = layout.Root.FindViewByExId("root_status_pl_msg");

			// 返されるのは文字列
			if(commentView is TextView)
			{
				TextView text = (TextView)commentView;
				return text.Text;
			}

			return string.Empty;
		}

		// フォローボタンのデリゲートを有効化
		public void EnbaleFollowBtnDelegate()
		{
			// Makes the follow button active again after a press has cleared its flag in
			// ANIM_TOUCH.
			m_followButton.IsEnableDelegate = true;
		}

		// ブロックボタンのデリゲートを有効化
		public void EnableBlockBtnDelegate()
		{
			m_blockButton.IsEnableDelegate = true;
		}
	}
}
