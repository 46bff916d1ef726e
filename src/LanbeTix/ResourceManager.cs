namespace LanbeTix {
	/// <summary>
	/// Older name of ResourcesManager, kept for the files that still import it under this name.
	/// </summary>
	public class ResourceManager : ResourcesManager {
	}
}
