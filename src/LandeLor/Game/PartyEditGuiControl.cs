/*
 * Drives a party-edit screen over a set of decks, shown one page at a time with four cards per
 * page and five pages in all. Update is meant to be called every frame: it steps a coroutine that
 * waits for SetDeckInfo to supply the decks and then fills the display, and it runs a page-turn
 * state machine. PlayNextPage and PlayPrevPage start the leave animation; Update waits for the
 * list animation to stop, moves and wraps the page index, redraws through InitPage, then plays the
 * enter animation and returns to the idle state. The remaining public methods mostly pass button
 * queries and triggers through to the GUI parts.
 */
using UnityEngine;
using System.Collections;

namespace LandeLor.Game
{
	//パーティ編集GUIに特化したコントロールクラス
	public class PartyEditGuiControl
	{
		#region Private Member

		//パーティ部分割数
		private const int     PARTY_PAGE_NUM    = 5;
		//パーティ内部カード枚数
		private const int     PARTY_CARD_NUM    = 4;

		//管理ページのステート
		private enPageState   m_PageState;
		//現在のページ
		private int           m_NowPage;

		//パーティ編集のGUIパーツ
		private clQGuiPartyEdit m_gui;

		//デッキ情報
		private Deck[]        m_deck;

		//データロードのコルーチン関数
		private IEnumerator   m_data_func = null;

		#endregion

		#region Public Method

		//コンストラクタ
		public PartyEditGuiControl()
		{
			// The GUI parts are loaded first because every later method, including IsReady, reads
			// from them.
			m_gui = new clQGuiPartyEdit();
			m_gui.Load();

			// The state starts idle with page 0, the field's default, so no transition runs until
			// a page button starts one.
			m_PageState = enPageState.PageState_Stay;

			// Creating the iterator does not run it; its first step happens on the first Update.
			m_data_func = UpdateDataLoad();
		}

		//ページ更新
		public void Update()
		{
			//コルーチンでデータ入力
			if( m_data_func != null && !m_data_func.MoveNext() ) {
				// When MoveNext returns false the load has finished, and clearing the field stops
				// it from being stepped again.
				m_data_func = null;
			}

			switch( m_PageState ) {
				case enPageState.PageState_Stay:
					break;

				// Next-page path. For example, from page 4 the index becomes 5, which reaches
				// PARTY_PAGE_NUM and wraps to 0.
				case enPageState.PageState_LeftLeave:
					//出ていくサイドが止まったら
					if( m_gui.ListGui.IsPlaying() == false ) {
						//ページ数を進める
						m_NowPage++;
						// Wrapping keeps m_NowPage within 0 to 4, the only indexes used for m_deck
						// here.
						if( m_NowPage >= PARTY_PAGE_NUM ) {
							m_NowPage = 0;
						}

						//ページ情報更新
						InitPage( m_NowPage );

						//アニメーション開始
						m_gui.ListGui.PlayEnterRight();
						// Moving to an enter state means this branch runs once per turn, even
						// though Update keeps being called.
						m_PageState = enPageState.PageState_RightEnter;
					}
					break;

				// Previous-page path, the mirror of the next-page path. For example, from page 0
				// the index becomes -1 and wraps to 4.
				case enPageState.PageState_RightLeave:
					//出ていくサイドが止まったら
					if( m_gui.ListGui.IsPlaying() == false ) {
						//ページ数を戻す
						m_NowPage--;
						if( m_NowPage < 0 ) {
							m_NowPage = PARTY_PAGE_NUM - 1;
						}

						//ページ情報更新
						InitPage( m_NowPage );

						//アニメーション開始
						m_gui.ListGui.PlayEnterLeft();
						m_PageState = enPageState.PageState_LeftEnter;
					}
					break;

				// Both enter directions end the same way: once the animation stops, page buttons
				// can start a new turn.
				case enPageState.PageState_LeftEnter:
				case enPageState.PageState_RightEnter:
					//入ってくるサイドが止まったら
					if( m_gui.ListGui.IsPlaying() == false ) {
						m_PageState = enPageState.PageState_Stay;
					}
					break;
			}

			//情報切り替えで表示を変更
			if( m_gui.UpdateToggleState() ) {
				// A change of the GUI toggle redraws the current page, so the newly selected view
				// shows current data.
				UpdatePartyInfo();
			}
		}

		//パーティ情報更新(画面切り替え含む)
		public void UpdatePartyInfo()
		{
			// If the GUI is not ready, or no decks have been set, the method returns and leaves
			// the display unchanged. A call from the load coroutine at such a time shows nothing
			// until a later toggle change or page turn.
			if( !IsReady() ) {
				return;
			}

			if( m_deck == null ) {
				return;
			}

			// Only the first PARTY_CARD_NUM cards of the current page are drawn, one per CharaStat
			// slot.
			for( int index = 0; index < PARTY_CARD_NUM; index++ ) {
				//メインカード
				if( m_deck[ m_NowPage ].Cards[index].MainCard != null ) {
					CardData card_data = m_deck[ m_NowPage ].Cards[index].MainCard.Data;

					int    chara_id   = card_data.ID;

					// These calls fill slot index with the main card's picture, rarity and the
					// level, HP, STR and cost figures.
					m_gui.CharaStat[index].SetEnableChara( true );
					m_gui.CharaStat[index].SetRarity( card_data.Rarity );
					m_gui.CharaStat[index].SetCharaTexture( chara_id );

					m_gui.CharaStat[index].Status.SetNumDraw( true );
					m_gui.CharaStat[index].Status.SetNumStr(
						card_data.Lv,
						card_data.HP.ToString(),
						card_data.STR.ToString(),
						card_data.Cost.ToString()
						);

					//追加Abilityの状態変更
					if( card_data.AddAbility[0].OpenLevel == 0 ) {
						//使用不可データの時は表示切る
						m_gui.CharaStat[index].Status.AbilityButton[0].SetDispLock( false, string.Empty );
						// An OpenLevel of 0 marks the slot as unused, so its button gets no icon
						// and cannot be selected.
						m_gui.CharaStat[index].Status.AbilityButton[0].SetChangeIcon( false );
						m_gui.CharaStat[index].Status.AbilityButton[0].SetSelecatable( false );

					} else if( card_data.Lv >= card_data.AddAbility[0].OpenLevel ) {
						//有効状態の時
						m_gui.CharaStat[index].Status.AbilityButton[0].SetDispLock( false, string.Empty );
						// The slot is unlocked when the level has reached OpenLevel. For example,
						// Lv 10 with OpenLevel 10 is unlocked.
						m_gui.CharaStat[index].Status.AbilityButton[0].SetChangeIcon( true );
						m_gui.CharaStat[index].Status.AbilityButton[0].SetSelecatable( true );

					} else {
						//ロック状態の表示
						string lock_text = LanbeTix.Singleton<TextReplace>.Instance.Num(
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Party", "party_org_ability_lv" ),
							card_data.AddAbility[0].OpenLevel
							);

						// In the locked case, for example Lv 8 with OpenLevel 10, the message has
						// 10 put into it and is shown over the button.
						m_gui.CharaStat[index].Status.AbilityButton[0].SetDispLock( true, lock_text );
						m_gui.CharaStat[index].Status.AbilityButton[0].SetChangeIcon( false );
					}

					// Second added ability: the same three cases, applied to button 1.
					if( card_data.AddAbility[1].OpenLevel == 0 ) {
						//使用不可データの時は表示切る
						m_gui.CharaStat[index].Status.AbilityButton[1].SetDispLock( false, string.Empty );
						m_gui.CharaStat[index].Status.AbilityButton[1].SetChangeIcon( false );
						m_gui.CharaStat[index].Status.AbilityButton[1].SetSelecatable( false );

					} else if( card_data.Lv >= card_data.AddAbility[1].OpenLevel ) {
						//有効状態の時
						m_gui.CharaStat[index].Status.AbilityButton[1].SetDispLock( false, string.Empty );
						m_gui.CharaStat[index].Status.AbilityButton[1].SetChangeIcon( true );
						m_gui.CharaStat[index].Status.AbilityButton[1].SetSelecatable( true );

					} else {
						//ロック状態の表示
						string lock_text = LanbeTix.Singleton<TextReplace>.Instance.Num(
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Party", "party_org_ability_lv" ),
							card_data.AddAbility[1].OpenLevel
							);

						m_gui.CharaStat[index].Status.AbilityButton[1].SetDispLock( true, lock_text );
						m_gui.CharaStat[index].Status.AbilityButton[1].SetChangeIcon( false );
					}

					// Support cards use the same two AbilityButtons as the added abilities: a
					// present support card sets the button's character picture, and an empty one
					// switches the character display off.
					for( int i_sup = 0; i_sup < 2; i_sup++ ) {
						//サポートカード
						if( m_deck[ m_NowPage ].Cards[index].SupportCard[i_sup] != null ) {
							int support_chara_id = m_deck[ m_NowPage ].Cards[index].SupportCard[i_sup].Data.ID;

							m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetEnableChara( true );
							m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetTexture( support_chara_id );
							m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetEnableBook( false );

						} else {
							m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetEnableChara( false );
						}
					}

					//クイック魔法名設定
					if( card_data.QuickMagicID < 0 ) {
						// Text slots are 0 quick magic, 1 charge magic, 2 the card's own ability,
						// and 3 and 4 the support cards' abilities. A negative ID leaves the slot
						// blank.
						m_gui.CharaStat[index].Ability.SetText( 0, string.Empty );

					} else {
						// The message key is built from the ID. For example, QuickMagicID 12 gives
						// "qm_id_12" in the "Qm_name" table.
						m_gui.CharaStat[index].Ability.SetText(
							0,
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Qm_name", "qm_id_" + card_data.QuickMagicID )
							);
					}

					//チャージ魔法名設定
					if( card_data.ChargeMagicID < 0 ) {
						m_gui.CharaStat[index].Ability.SetText( 1, string.Empty );
					
					} else {
						m_gui.CharaStat[index].Ability.SetText(
							1,
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Cm_name", "cm_id_" + card_data.ChargeMagicID )
							);
					}
					
					//固有アビ名設定
					if( card_data.AbilityID < 0 ) {
						m_gui.CharaStat[index].Ability.SetText( 2, string.Empty );
					
					} else {
						m_gui.CharaStat[index].Ability.SetText(
							2,
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Ab_name", "ab_id_" + card_data.AbilityID )
							);
					}

					//サポートアビ名設定
					if( m_deck[ m_NowPage ].Cards[index].SupportCard[0] != null ) {
						// The ability name shown is the support card's own AbilityID, read from
						// the "Ab_name" table.
						CardData support_data = m_deck[ m_NowPage ].Cards[index].SupportCard[0].Data;
						m_gui.CharaStat[index].Ability.SetText(
							3,
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Ab_name", "ab_id_" + support_data.AbilityID )
							);

					} else {
						m_gui.CharaStat[index].Ability.SetText( 3, string.Empty );
					}

					if( m_deck[ m_NowPage ].Cards[index].SupportCard[1] != null ) {
						CardData support_data = m_deck[ m_NowPage ].Cards[index].SupportCard[1].Data;
						m_gui.CharaStat[index].Ability.SetText(
							4,
							LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "Ab_name", "ab_id_" + support_data.AbilityID )
							);

					} else {
						m_gui.CharaStat[index].Ability.SetText( 4, string.Empty );
					}

				} else {
					//表示切る
					m_gui.CharaStat[index].SetEnableChara( false );
					// An empty main slot blanks the figures and passes -1 as the level.
					m_gui.CharaStat[index].Status.SetNumStr( -1, string.Empty, string.Empty, string.Empty );
					m_gui.CharaStat[index].Ability.SetText( 0, string.Empty );
					m_gui.CharaStat[index].Ability.SetText( 1, string.Empty );
					m_gui.CharaStat[index].Ability.SetText( 2, string.Empty );

					// Both ability buttons in an empty slot are cleared and then hidden.
					for( int i_sup = 0; i_sup < 2; i_sup++ ) {
						m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetDispLock( false, string.Empty );
						m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetEnableChara( false );
						m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetDispLoading( false );
						m_gui.CharaStat[index].Status.AbilityButton[i_sup].SetChangeIcon( false );
						m_gui.CharaStat[index].Status.AbilityButton[i_sup].Hide();
					}
				}
			}
		}

		#region Coroutin Method

		//データロード
		private IEnumerator UpdateDataLoad()
		{
			//デッキ情報がくるまで待つ
			while( m_deck == null ) {
				// Yielding null pauses until the next Update, so the wait costs one check per
				// frame until decks arrive.
				yield return null;
			}

			//パーティ情報更新
			UpdatePartyInfo();
		}

		#endregion

		//次のページを開くアニメーション開始
		public void PlayNextPage()
		{
			//次のページを呼び出すトランジション
			m_gui.ListGui.PlayLeaveLeft();
			// The page index does not change here; Update changes it once the leave animation has
			// finished.
			m_PageState = enPageState.PageState_LeftLeave;
		}

		//前のページを開くアニメーション開始
		public void PlayPrevPage()
		{
			//前のページを呼び出すトランジション
			m_gui.ListGui.PlayLeaveRight();
			m_PageState = enPageState.PageState_RightLeave;
		}

		//デッキ情報設定
		public void SetDeckInfo( Deck[] decklist )
		{
			// The array is stored as given, not copied. Pages are read as m_deck[0] to m_deck[4],
			// so it needs at least PARTY_PAGE_NUM entries.
			m_deck = decklist;
		}

		//決定ボタン押下連続防止用
		public bool IsPushDecide()
		{
			return m_gui.IsPushDecide();
		}

		//決定ボタン押下
		public void TriggerDecide()
		{
			// The enter sound plays before the GUI handles the decide action.
			GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
			m_gui.TriggerDecide();
		}

		//オートフォーメーションボタン押下連続防止用
		public bool IsPushRandom()
		{
			return m_gui.IsPushRandom();
		}

		//オートフォーメーションボタン押下
		public void TriggerRandom()
		{
			GameManager.Instance.SoundManager.PlaySE( SoundManager.eSoundID.SE_ENTER, false );
			m_gui.TriggerRandom();
		}

		//パーティサイド側のボタン
		public bool IsPushPrevButton()
		{
			return m_gui.IsPushPrevButton();
		}

		public bool IsPushNextButton()
		{
			return m_gui.IsPushNextButton();
		}

		//キャラ変更イベント判定
		public bool IsPushCharaChange( int index )
		{
			// index selects one of the four CharaStat slots.
			return m_gui.CharaStat[index].IsPushCharaChange();
		}

		//キャラ情報確認イベント判定
		public bool IsPushCharaInfo( int index )
		{
			return m_gui.CharaStat[index].IsPushCharaInfo();
		}

		//特性変更判定
		public bool IsPushAbilityChange( int index_chara, int index_ability )
		{
			// index_ability is 0 or 1, the same buttons that show support cards and added
			// abilities.
			return m_gui.CharaStat[index_chara].Status.AbilityButton[index_ability].GetOffEdge();
		}

		//特性情報確認判定
		public bool IsPushAbilityInfo( int index_chara, int index_ability )
		{
			return m_gui.CharaStat[index_chara].Status.AbilityButton[index_ability].IsPushCharaInfo();
		}

		//外部入力受付可判定
		public bool IsReady()
		{
			return m_gui.IsReady();
		}

		//デッキ移動入ってくる
		public void In()
		{
			m_gui.In();
		}

		//デッキ移動出ていく
		public void Out()
		{
			m_gui.Out();
		}

		//削除
		public void Delete()
		{
			m_gui.Delete();
		}

		#endregion

		#region Private Method

		//ページ情報初期化
		internal void InitPage( int page )
		{
			//情報更新
			UpdatePartyInfo();

			//コスト設定(ページのコストを自動生成)
			int cost     = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.CostMax;
			// The total is taken from m_deck[page], so it is computed here instead of being read
			// from the display.
			int now_cost = CalcCost( page );
			// The total is drawn red only when it exceeds the player's CostMax. For example, a
			// total of 12 against a maximum of 10 is red, while exactly 10 is white.
			Color cost_color = ( now_cost > cost )? Color.red: Color.white;

			// The page index is set here as well, so a direct call to InitPage also leaves
			// m_NowPage pointing at the page that is shown.
			m_NowPage = page;
			m_gui.SetPage( page );
			m_gui.SetCostText( now_cost, cost, cost_color );
		}

		//ページ内のコスト計算
		private int CalcCost( int page )
		{
			int cost = 0;

			// All of the page's Cards entries are summed, and empty main slots add nothing. For
			// example, costs 3, 5, an empty slot and 4 give a total of 12.
			foreach( DeckCard deck_card in m_deck[ page ].Cards ) {
				if( deck_card.MainCard != null ) {
					cost += deck_card.MainCard.Data.Cost;
				}
			}

			return cost;
		}

		//外部からの決定ボタンロック設定(コミットなし制限用)
		public void SetDecideLock( bool locked )
		{
			m_gui.SetDecideLock( locked );
		}

		internal int GetNowPage()
		{
			return m_NowPage;
		}

		#endregion
	}
}
