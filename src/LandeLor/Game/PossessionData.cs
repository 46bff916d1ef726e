/*
 * Plain record pairing card data with in-use and in-party flags.
 */
namespace LandeLor.Game
{
	public class PossessionData
	{
		public CardData _info;
		public bool _use;
		public bool _inParty;
	}
}
