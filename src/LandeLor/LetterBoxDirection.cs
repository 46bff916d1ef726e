namespace LandeLor
{
	/// <summary>
	/// Which side of the screen the base area is fitted to (AppEnv.letterBoxDirection).
	/// Width: the base width fills the screen, so a taller screen gets bars at the top and bottom
	/// (LetterBox draws them only when the screen aspect is below the base aspect).
	/// Height: the base height fills the screen, so a wider screen gets bars left and right.
	/// </summary>
	public enum LetterBoxDirection
	{
		Width,
		Height,
	}
}
