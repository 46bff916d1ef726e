namespace LandeLor.Game
{
	/// <summary>
	/// Effect sizes of a monster, from its size code in the monster table ("S", "M", "L", "LL");
	/// the number picks the attack effect layout (clQGuiBtlCardAttack).
	/// </summary>
	public class MonsterEffectEntryData
	{
		public enum eSIZE
		{
			S = 0,
			M,
			L,
			LL,
		}
	}
}
