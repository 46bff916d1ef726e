/*
 * Keeps the player's owned cards and a fixed set of deck_max decks. The constructor creates each
 * Deck up front, so every deck slot holds an object. Lookups scan the cards or decks in order,
 * matching by unique ID.
 */
namespace LandeLor.Game
{
	//-------------------------------------------------------------------------
	//!手持ちカードと編成情報クラス.
	//-------------------------------------------------------------------------
	public class CardBox
	{
		public const int deck_max = 5;

		public CardBox()
		{
			for (int i = 0; i < m_deck.Length; ++i)
			{
				m_deck[i] = new Deck();
			}
		}

		public Card[] Cards
		{
			get
			{
				return m_myCards;
			}
			set
			{
				m_myCards = value;
			}
		}

		public Deck[] Decks
		{
			get
			{
				return m_deck;
			}
		}
		/// <summary>
		/// Returns the first owned card whose data has this unique ID, or null when none matches.
		/// </summary>
		public Card FindCardByUniqueID(int UniqueId)
		{
			foreach(Card card in m_myCards)
			{
				if(card.Data.UniqueID == UniqueId)
				{
					return card;
				}
			}
			return null;
		}

		/// <summary>
		/// deck must be 0 to deck_max-1; only the main card of each slot is checked, never the
		/// support cards.
		/// </summary>
		public bool IsSetDeckCard(int deck, long id)
		{
			foreach (DeckCard deckCard in m_deck[deck].Cards)
			{
				if(deckCard.MainCard != null && deckCard.MainCard.Data.UniqueID == id)
				{
					return true;
				}
			}
			return false;
		}

		Card[] m_myCards;
		Deck[] m_deck = new Deck[deck_max];

	}	//class CardBox

}   //namespace LandeLor.Game
