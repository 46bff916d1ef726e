/*
 * Holds one deck of DECK_CARD_MAX slots, each a DeckCard with a main card and two supports, and
 * answers membership questions by unique ID. Every search goes slot by slot and stops at the first
 * match. Support cards in a slot without a main card are never examined.
 */
namespace LandeLor.Game
{
	//-------------------------------------------------------------------------
	//!Deck用クラス.
	//-------------------------------------------------------------------------
	public class Deck
	{
		public const int DECK_CARD_MAX = 4;

		public Deck()
		{
			for (int i = 0; i < DECK_CARD_MAX; ++i)
			{
				m_deckCards[i] = new DeckCard();
			}
		}

		public DeckCard[] Cards
		{
			get
			{
				return m_deckCards;
			}
			set
			{
				m_deckCards = value;
			}
		}
		//-Deckに編成しているかどうか-
		public bool IsInParty( long uniqueId )
		{
			// Only main cards count here; a card used only as a support returns false.
			foreach (DeckCard deckCard in m_deckCards)
			{
				if ( deckCard.MainCard != null && deckCard.MainCard.Data.UniqueID == uniqueId )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Slots with no main card are skipped, so any supports left there are ignored.
		/// </summary>
		public bool IsInSupport( long uniqueId )
		{
			foreach (DeckCard deckCard in m_deckCards)
			{
				if (deckCard.MainCard != null)
				{
					if (deckCard.SupportCard[0] != null && deckCard.SupportCard[0].Data.UniqueID == uniqueId)
					{
						return true;
					}
					if (deckCard.SupportCard[1] != null && deckCard.SupportCard[1].Data.UniqueID == uniqueId)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Within each slot the main card is checked before the two supports; returns null when
		/// nothing matches.
		/// </summary>
		public Card GetInParty( long uniqueId )
		{
			foreach (DeckCard deckCard in m_deckCards)
			{
				if (deckCard.MainCard != null)
				{
					if (deckCard.MainCard.Data.UniqueID == uniqueId)
					{
						return deckCard.MainCard;
					}
					if (deckCard.SupportCard[0] != null && deckCard.SupportCard[0].Data.UniqueID == uniqueId)
					{
						return deckCard.SupportCard[0];
					}
					if (deckCard.SupportCard[1] != null && deckCard.SupportCard[1].Data.UniqueID == uniqueId)
					{
						return deckCard.SupportCard[1];
					}
				}
			}
			return null;
		}

		DeckCard[] m_deckCards = new DeckCard[DECK_CARD_MAX];

		public void ClearInParty( long uniqueId )
		{
			foreach (DeckCard deckCard in m_deckCards)
			{
				if (deckCard.MainCard != null)
				{
					// Removing a main card also empties both of its supports; only the first
					// matching slot is changed.
					if (deckCard.MainCard.Data.UniqueID == uniqueId)
					{
						deckCard.MainCard = null;
						deckCard.SupportCard[0] = null;
						deckCard.SupportCard[1] = null;
						return;
					}
					if (deckCard.SupportCard[0] != null && deckCard.SupportCard[0].Data.UniqueID == uniqueId)
					{
						deckCard.SupportCard[0] = null;
						return;
					}
					if (deckCard.SupportCard[1] != null && deckCard.SupportCard[1].Data.UniqueID == uniqueId)
					{
						deckCard.SupportCard[1] = null;
						return;
					}
				}
			}
			return;
		}
	}

}   //namespace LandeLor.Game
