namespace LandeLor
{
	/// <summary>
	/// Values of the summon (gacha) screens that the scripts pass in.
	/// </summary>
	public static class mdlQuest
	{
		/// <summary>
		/// What a summon is paid with (clQGuiSummonMain_00/01.SetPossessionNum picks the holding
		/// labels and icons by it): gems, friend points, either of the two, or the special
		/// pieces / tickets of an event.
		/// </summary>
		public enum PAY_TYPE
		{
			ST_GEM,
			ST_FRIEND,
			ST_ANY,
			FZ_SPECIAL_PIECE,
			FZ_SPECIAL_TICKET,
		}
	}
}
