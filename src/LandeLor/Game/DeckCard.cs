/*
 * One deck slot: a main card plus two support slots. The ability cost is the sum of Cost over
 * whichever supports are present, excludes the main card, and is 0 when both supports are empty.
 */
namespace LandeLor.Game
{
	//-------------------------------------------------------------------------
	//!DeckCard用クラス.
	//-------------------------------------------------------------------------
	public class DeckCard
	{
		public int PartyID = 0;
		public Card MainCard = null;
		public Card[] SupportCard = new Card[2] { null, null };

		public DeckCard()
		{
		}

		//------------------
		// ability cost取得
		//------------------
		public int GetAbilityCost()
		{
			int cost = 0;
			for (int i = 0; i < SupportCard.Length; i++)
			{
				if (SupportCard[i] != null)
				{
					cost += SupportCard[i].Data.Cost;
				}
			}
			return cost;
		}
	}
}   //namespace LandeLor.Game
