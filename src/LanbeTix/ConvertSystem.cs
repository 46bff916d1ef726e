namespace LanbeTix {
	/// <summary>
	/// Conversion helpers. The sources only import it under the alias xecs and call nothing on it.
	/// </summary>
	public static class ConvertSystem {
	}
}
