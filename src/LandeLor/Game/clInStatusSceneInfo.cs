/*
 * Carries a single user ID, with no other state or behavior.
 */
namespace LandeLor.Game
{
	public class clInStatusSceneInfo
	{
		public long UserId{ get; set; }
	}
}
