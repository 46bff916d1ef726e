namespace LandeLor.Game.Common
{
	/// <summary>
	/// 78 files import LandeLor.Game.Common, but none of the names they use lives here (the forum
	/// comment record is LandeLor.Net.CommentData). A namespace exists only through a type, so
	/// this empty one keeps those imports valid.
	/// </summary>
	internal static class NamespaceAnchor
	{
	}
}
