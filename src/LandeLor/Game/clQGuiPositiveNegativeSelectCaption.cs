namespace LandeLor.Game
{
	/// <summary>
	/// A yes/no choice: the number GetTouchButton of the two-button popup gives for each answer.
	/// </summary>
	public class clQGuiPositiveNegativeSelectCaption
	{
		public enum emButton
		{
			BUTTON_POSITIVE = 0,
			BUTTON_NEGATIVE,
		}
	}
}
