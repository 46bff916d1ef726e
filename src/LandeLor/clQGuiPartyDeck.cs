/*
 * Manages a deck of five battle card children and reports which active card was pressed. Awake
 * creates the cards as children "ch_info_pos_01" to "ch_info_pos_05". SetCardNum records how many
 * cards are in use and plays the matching layout animation. ChangePos plays one of seven position
 * animations and sets the phase, and DoUpdate returns to ON_00 when the animation finishes. In
 * ON_00, the pushed index is cleared every update and then set to the first active card with an
 * off edge, with the enter sound played.
 */
using UnityEngine;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// バトルパーティデッキ
	/// </summary>
	public class clQGuiPartyDeck : clQGuiBase
	{
		private List<clQGuiBattleCard> m_card_list;	// バトルカード
		private int m_cardNum = 0;		// カードの数
		/// <summary>
		/// -1 means no card was pressed during the latest ON_00 update.
		/// </summary>
		private int m_pushNo = -1;		// プッシュ番号
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiPartyDeck() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { 
			m_pushNo = -1;
		}

		/// <summary>
		/// プッシュ番号の取得
		/// </summary>
		public int GetPushNo()
		{
			return m_pushNo;
		}

		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			// バトル
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_battle_party_main_layout";
			info.anim_list.Add("battle_sw_battle_party_card_pos_anim");
			info.anim_list.Add("battle_sw_battle_party_main_anim");

			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
			
			m_card_list = new List<clQGuiBattleCard>();
			for(int ii=0; ii<5; ++ii)
			{
				m_card_list.Add(new clQGuiBattleCard());
			}
			AddChild("ch_info_pos_01", m_card_list[0]);
			AddChild("ch_info_pos_02", m_card_list[1]);
			AddChild("ch_info_pos_03", m_card_list[2]);
			AddChild("ch_info_pos_04", m_card_list[3]);
			AddChild("ch_info_pos_05", m_card_list[4]);
			
			m_cardNum = 0;
		}

		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
			
			foreach(var item in m_card_list)
			{
				// Cards get In here and again each time the deck's own In is called.
				item.In();
			}
		}
		
		/// <summary>
		/// タッチを有効化
		/// </summary>
		public void TouchEnable(bool enable)
		{
			if(m_card_list != null)
			{
				// The null check covers calls made before Awake has built the list.
				m_card_list.ForEach((clQGuiBattleCard card) => {
					card.EnableTouchCheck(enable, true);
				});
			}
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch(m_phase)
			{
			case emPhase.ANIM_IN:
				if(!layout.Root.CheckAnimation())
				{
					m_phase = emPhase.ON_00;
				}
				break;	
			case emPhase.ON_00:
				
				// Cleared at the start of every ON_00 update, so a press is reported for one
				// update only.
				m_pushNo = -1;
				int maxNum = m_card_list.Count;
				// Only the first m_cardNum cards are scanned, capped at the list's five. With
				// m_cardNum 3, cards 3 and 4 are ignored; with 0, no card is scanned.
				if(m_cardNum < maxNum)
				{
					maxNum = m_cardNum;
				}

				for(int ii=0; ii<maxNum; ++ii)
				{
					if(m_card_list[ii].GetOffEdge())
					{
						LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
						m_pushNo = ii;
						break;
					}
				}
				break;	
			case emPhase.ANIM_01:
				if(!layout.Root.CheckAnimation())
				{
					m_phase = emPhase.ON_00;
				}
				break;
				
			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}
		
		/// <summary>
		/// カードの取得
		/// </summary>
		public clQGuiBattleCard GetCard(int chara_no)
		{
			// There is no range check, so chara_no must be 0 to 4 or the list access throws.
			return m_card_list[chara_no];
		}

		/// <summary>
		/// ポジション変更
		/// </summary>
		public void ChangePos(int pos_id)
		{
			// 0 replays the entry animation and moves to ANIM_IN; 1 to 6 play a move animation and
			// move to ANIM_01; any other value changes neither animation nor phase.
			switch(pos_id)
			{
			case 0:	
				layout.Root.StartAllAnimGoStop("in_");
				m_phase = emPhase.ANIM_IN;
				break;
			case 1:	
				layout.Root.StartAllAnimGoStop("go_00_01");
				m_phase = emPhase.ANIM_01;
				break;
			case 2:	
				layout.Root.StartAllAnimGoStop("go_01_00");
				m_phase = emPhase.ANIM_01;
				break;
			case 3:	
				layout.Root.StartAllAnimGoStop("go_00_03");
				m_phase = emPhase.ANIM_01;
				break;
			case 4:	
				layout.Root.StartAllAnimGoStop("go_00_02");
				m_phase = emPhase.ANIM_01;
				break;
			case 5:	
				layout.Root.StartAllAnimGoStop("go_00_04");
				m_phase = emPhase.ANIM_01;
				break;
			case 6:	
				layout.Root.StartAllAnimGoStop("go_04_04");
				m_phase = emPhase.ANIM_01;
				break;
			}
		}
		
		/// <summary>
		/// アニメチェック
		/// </summary>
		public override bool IsAnim()
		{
			// Compares the enum values as numbers, so it is true for every phase declared strictly
			// between ANIM_TOP and ANIM_END.
			if((int)m_phase > (int)emPhase.ANIM_TOP && (int)m_phase < (int)emPhase.ANIM_END)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// カード数セット
		/// </summary>
		public void SetCardNum(int no)
		{
			m_cardNum = no;
			
			// m_cardNum is stored for any value, but only 1 to 5 start an animation. A value above
			// 5 still limits the ON_00 scan to the five existing cards.
			switch(no)
			{
			case 1:	
				layout.Root.StartAllAnimGoStop("1", "1");
				break;
			case 2:	
				layout.Root.StartAllAnimGoStop("2", "2");
				break;
			case 3:	
				layout.Root.StartAllAnimGoStop("3", "3");
				break;
			case 4:	
				layout.Root.StartAllAnimGoStop("4", "4");
				break;
			case 5:	
				layout.Root.StartAllAnimGoStop("5", "5");
				break;
			}
		}
	
		/// <summary>
		/// 表示する
		/// </summary>
		public override void In()
		{
			// There is no phase check, so each call re-enables the layout, calls In on every card
			// and restarts the entry animation through ChangePos(0).
			layout.Root.enabled = true;
			LayoutDraw = true;
			
			foreach(var item in m_card_list)
			{
				item.In();
			}
			
			ChangePos(0);
		}
	}
}
