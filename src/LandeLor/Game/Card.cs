/*
 * Holds one owned card by wrapping a CardData record, which decks and the card box reach through
 * Data; the record is null until assigned.
 */
namespace LandeLor.Game
{
	//-------------------------------------------------------------------------
	//!Card用クラス.
	//-------------------------------------------------------------------------
	public class Card
	{
		public Card()
		{
		}

		//-------------------------------------------------------------------------
		//!カード情報の設定.
		//-------------------------------------------------------------------------
		public CardData Data
		{
			get
			{
				return m_cardData;
			}
			set
			{
				m_cardData = value;
			}
		}

		CardData m_cardData;
	};

}   //namespace LandeLor.Game
