namespace LanbeTix {
	/// <summary>
	/// Timer type imported as "mytimer" by LocalSceneBase; nothing in the sources calls it.
	/// </summary>
	public class gs_timer {
	}
}
