namespace LandeLor
{
	/// <summary>
	/// Values shared by the event panels.
	/// </summary>
	public static class Define
	{
		/// <summary>
		/// State of an event toggle button: SetToggleState takes 0 (unselected) and 1 (selected);
		/// DISABLE lies past that range.
		/// </summary>
		public enum STATE
		{
			UNSELECTED,
			SELECTED,
			DISABLE,
		}

		/// <summary>
		/// Title image of an event rule panel: "0" normal (ev_titletxt_00), "1" special
		/// (ev_titletxt_01).
		/// </summary>
		public enum TEXTTYPE
		{
			NORMAL,
			SPECIAL,
		}
	}
}
