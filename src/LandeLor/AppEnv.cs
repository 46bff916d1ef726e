namespace LandeLor
{
	/// <summary>
	/// Settings of the running app that the view layer reads. The game is laid out for a portrait
	/// base screen, so it is fitted to the screen width by default.
	/// </summary>
	public static class AppEnv
	{
		public static LandeLor.LetterBoxDirection letterBoxDirection = LandeLor.LetterBoxDirection.Width;

		/// <summary>
		/// The direction named by where the bars stand: VERTICAL (bars above and below) is the
		/// fit to Width.
		/// </summary>
		public static class LetterBoxDirection
		{
			public const LandeLor.LetterBoxDirection VERTICAL = LandeLor.LetterBoxDirection.Width;
		}
	}
}
